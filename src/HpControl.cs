/*
 * Draws a monster's health bar from its HP. showHP scales the bar and, for "mid" types, also
 * prints the number. Visible shows the bar, and for other types starts a countdown coroutine that
 * hides it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpControl : MonoBehaviour
{
    public MonsterControl mMonster;

    public Transform bar;
    public TextMesh hpTxt;
    private int timer = 0;
    private bool timerOn = false;

    public bool isVisible = true;

    public void showHP()
    {
        // Clamps negative HP to 0 and hides the bar. The scale below still runs, so the bar ends
        // at zero width.
        if (mMonster.getHp() <= 0){
            mMonster.setHp(0);
            this.gameObject.SetActive(false);
        }

        if (mMonster.type.Contains("mid")) {
            hpTxt.text = mMonster.getHp().ToString("N0");
        }

        // Example: 30 HP of 120 initial gives an x scale of 0.25.
        bar.localScale = new Vector3((float)mMonster.getHp() / (float)mMonster.getInitHp(), 1, 1);
    }
    public void Visible() {
        timer = 10;
        // The object is activated before StartCoroutine, since Unity can't start a coroutine on an
        // inactive object. Repeat calls during a countdown just reset timer to 10.
        this.gameObject.SetActive(true);

        if (!mMonster.type.Contains("mid") && !timerOn) {
            StartCoroutine("unVisible");
        }
    }

    IEnumerator unVisible()
    {
        timerOn = true;
        while (true)
        {
            // The timer is decremented before waiting, so a fresh 10 hides the bar about 9 seconds
            // later; deactivating the object also stops this coroutine.
            timer--;
            if (timer == 0)
            {
                this.gameObject.SetActive(false);
                timerOn = false;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    public void forGC()
    {
        mMonster = null;
        bar = null;
        hpTxt = null;
    }
}
