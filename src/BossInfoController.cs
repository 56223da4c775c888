using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 보스 체력 페널: 보스가 나오면 MonsterControl, BossSkillControl 이 현재 체력을 알려준다.
/// </summary>
public class BossInfoController : MonoBehaviour
{
    public Image hpBar;
    public Text hpTxt;

    public void setBossHp(long hp, long initHp)
    {
        if (hp < 0)
        {
            hp = 0;
        }
        hpTxt.text = hp.ToString("N0");
        hpBar.fillAmount = initHp > 0 ? (float)hp / initHp : 0f;
    }
}
