/*
 * Holds the text element that shows a single tip.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipItemController : MonoBehaviour {

    public Text tipTxt;
}
