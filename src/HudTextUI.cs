using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Component that would operate on Hud Text Prefab to show and animate it
/// Prefab has Animator on it to perform hude text animations.
/// </summary>
public class HudTextUI : MonoBehaviour
{
    public Text mLabel;

    public void SetHudText(string text, Color color, int size)
    {
        // In low mode the text stays at its prefab state.
        if (ObscuredPrefs.GetBool("islow")) {
            return;
        }

        this.transform.localScale = new Vector3(1, 1, 1);
        mLabel.transform.localScale = new Vector3(1, 1, 1);
        mLabel.text = text;
        mLabel.color = color;
        mLabel.fontSize = size;
    }

    /// <summary>
    /// The hud animation is expected to call this by name at its end.
    /// </summary>
    private void dead()
    {
        this.GetComponent<Animator>().speed = 1;
        Destroy(this.gameObject);
    }

    public void setAnimationSpeed(float speed)
    {
        this.GetComponent<Animator>().speed = speed;
    }

    public void setSize(int size)
    {
        mLabel.fontSize = size;
    }

    void OnDestroy() {
        mLabel = null;
    }
}
