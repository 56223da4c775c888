/*
 * Shows a running signed total on a TextMesh, and can hide its own object after a set number of
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectControl : MonoBehaviour {

    public float eff;
    public TextMesh effTxt;
    public float enableTime;
    public bool enableStart;

    /// <summary>
    /// Adds _eff to the running total and shows it between ch1 and ch2, green for zero or more and
    /// red below zero. Example: adding 5 and then -8 shows -3 in red.
    /// </summary>
    public void setEff(float _eff,string ch1, string ch2)
    {
        eff += _eff;
        effTxt.text = string.Format("{0}{1}{2}",ch1, eff, ch2);

        if(eff >= 0)
        {
            effTxt.color = new Color(0, 0.5f, 0);
        }
        else
        {
            effTxt.color = new Color(0.5f, 0, 0);
        }
    }

    /// <summary>
    /// Counts whole seconds. With enableTime 3, the object is deactivated on the fourth check,
    /// about three seconds after start.
    /// </summary>
    IEnumerator EnableFalseCorutine()
    {
        float sTime = 0;
        while (true)
        {
            sTime++;

            if (sTime > enableTime)
            {
                gameObject.SetActive(false);
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }
}
