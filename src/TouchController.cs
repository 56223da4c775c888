/*
 * Lets the player drag a party member's marker inside a square of ±1.2 world units and stores the
 * spot under "heropos{partyIdx}", restoring it on start once "GameLv0_stage1" is set.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TouchController : MonoBehaviour 
{
	public int partyIdx;
	public GameObject party;

	private Vector3 myPosition;

    private string heropos = "heropos{0}";

    void Start()
    {
		if (ObscuredPrefs.GetBool("GameLv0_stage1"))
        {
			party.transform.position = ObscuredPrefs.GetVector3(string.Format(heropos, partyIdx));           			
        }
    }

	void OnDestroy()
	{
		heropos = null;
		party = null;
	}

	/// <summary>
	/// Saves the last dragged position held in myPosition.
	/// </summary>
	void OnMouseUp()
	{
		ObscuredPrefs.SetVector3 (string.Format(heropos, partyIdx), myPosition);
	}

    void OnMouseDrag()
    {
        // A depth of 10 gives ScreenToWorldPoint a fixed distance from the camera.
        Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10);

		myPosition = Camera.main.ScreenToWorldPoint(curScreenSpace);

		if (myPosition.x < -1.2f)
		{
			myPosition.x = -1.2f;
		}
		if (myPosition.x > 1.2f)
		{
			myPosition.x = 1.2f;
		}
		if (myPosition.y < -1.2f)
		{
			myPosition.y = -1.2f;
		}
		if (myPosition.y > 1.2f)
		{
			myPosition.y = 1.2f;
		}
		party.transform.position = myPosition;
    }
}
