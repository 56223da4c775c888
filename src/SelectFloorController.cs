/*
 * A press-and-hold button that steps StageController's dungeonFloor down, or up when isNext is
 * set, repeating faster the longer it is held and refreshing the floor label.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SelectFloorController : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances and copied from StageController on the first press; 0 means it has
    /// not been copied yet.
    /// </summary>
    public static int maxFloor;
    public Image mImg;
    public Sprite downImg, upImg;
    public bool isDown, isNext;

    private void OnMouseDown()
    {
        mImg.sprite = downImg;
        if (!isDown)
        {
            isDown = true;
            // Started by name so that OnMouseUp can stop it by the same name; isDown keeps a
            // second press from starting a second loop.
            StartCoroutine("setDungeonFloor", isNext);
        }
    }

    private void OnMouseUp()
    {
        mImg.sprite = upImg;
        isDown = false;
        StopCoroutine("setDungeonFloor");
    }

    IEnumerator setDungeonFloor(bool _is)
    {
        float time = 0.5f;
        float count = 0;

        if (maxFloor == 0)
        {
            maxFloor = StageController.instance.maxFloor;
        }

        while (true)
        {
            // Steps 1 and 2 wait 0.5 s, steps 3 and 4 wait 0.25 s, and later steps wait 0.05 s.
            if (count == 2)
            {
                time = 0.25f;
            }
            if (count == 4)
            {
                time = 0.05f;
            }

            if (!_is)
            {
                StageController.instance.dungeonFloor--;
                // A step below floor 1 is undone, and the loop ends without refreshing the label.
                if (StageController.instance.dungeonFloor == 0)
                {
                    StageController.instance.dungeonFloor = 1;
                    break;
                }
            }
            else
            {
                if (StageController.instance.dungeonFloor < maxFloor)
                {
                    StageController.instance.dungeonFloor++;
                }
                else
                {
                    break;
                }
            }
            StageController.instance.dungeonMaxFloorTxt.text = string.Format(StageController.instance.dungeon_max, StageController.instance.dungeonFloor);
            count++;
            yield return new WaitForSeconds(time);
        }
    }
}
