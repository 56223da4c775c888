/*
 * Shows the map for the saved game level and can move the party images back to their default
 * positions, saving those positions.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PositionController : MonoBehaviour
{
    public static PositionController instance;
    public Image[] partyImgs;
    public GameObject[] maps;
    public Vector3[] resetPos;

    void Start()
    {
        instance = this;
        maps[ObscuredPrefs.GetInt("nowGameLv")].SetActive(true);
    }

    private void OnDestroy()
    {
        instance = null;
        partyImgs = null;
        maps = null;
    }

    public void resetPosCick()
    {
        for (int i = 0; i < resetPos.Length; i++)
        {
            // Positions are stored per slot as heropos0, heropos1 and so on; partyImgs needs at
            // least as many entries as resetPos.
            ObscuredPrefs.SetVector3(string.Format("heropos{0}", i), resetPos[i]);
            partyImgs[i].transform.position = resetPos[i];
        }
    }
}
