/*
 * Holds the name, image and count UI slots of one dungeon item.
 */
using UnityEngine;
using UnityEngine.UI;
public class DungeonItemInfo : MonoBehaviour
{
    public Text itemName;
    public Image itemImg;
    public Text itemCnt;
}
