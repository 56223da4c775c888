/*
 * Spawns a floating text object for a damage or buff value, with its color, size and parent chosen
 * by a tag. It does nothing when the controller's islow flag is set.
 */
using UnityEngine;

public class DamageTextControl : MonoBehaviour
{
    public static void HudText(long dmg, Vector3 pos, string tag)
    {
        if (GameController.instance.islow)
        {
            return;
        }

        // Offsets scatter overlapping numbers: each axis moves by -0.1 to 0.3, so the text drifts
        // mostly up and right.
        float xVal = Random.Range(-0.1f, 0.3f);
        float yVal = Random.Range(-0.1f, 0.3f);

        pos += new Vector3(xVal, yVal, 0);

        // The prefab is loaded and instantiated anew on every call.
        GameObject hudTextPrefab = Resources.Load("HudTextUI") as GameObject;
        GameObject clone = Instantiate(hudTextPrefab, pos, Quaternion.identity);
        clone.transform.SetParent(GameController.instance.myCanvs.MessagePanel);
        // The position is written again after reparenting under the message panel.
        clone.transform.position = pos;

        switch (tag)
        {
            // Each tag picks an RGB color and a number passed as SetHudText's third argument;
            // Shoot_Splash and Field share orange at 13, and Critical is red at 15.
            case "Special":
                clone.GetComponent<HudTextUI>().SetHudText(dmg.ToString(), new Color(255f / 255f, 64f / 255f, 255f / 255f, 255f / 255f), 15);
                break;
            case "Critical":
                clone.GetComponent<HudTextUI>().SetHudText(dmg.ToString(), new Color(255f / 255f, 0f / 255f, 0f / 255f, 255f / 255f), 15);
                break;
            case "Shoot_Splash":
                clone.GetComponent<HudTextUI>().SetHudText(dmg.ToString(), new Color(255f / 255f, 128f / 255f, 0f / 255f, 255f / 255f), 13);
                break;
            case "Field":
                clone.GetComponent<HudTextUI>().SetHudText(dmg.ToString(), new Color(255f / 255f, 128f / 255f, 0f / 255f, 255f / 255f), 13);
                break;
            case "Passive_Attack":
                clone.GetComponent<HudTextUI>().SetHudText(dmg.ToString(), new Color(255f / 255f, 255f / 255f, 0f / 255f, 255f / 255f), 12);
                break;
            case "Heal":
                // Heal and Armor rebuild the language table on each call, put the localized label
                // before the value, halve the animation speed and move the text under the monster
                // info panel.
                GameController.instance.lang = new Lang("MonsterSkillInfo", GameController.instance.curruntLang, false);
                string healInfo = GameController.instance.lang.getString(tag);
                clone.GetComponent<HudTextUI>().SetHudText(healInfo + dmg, new Color(0f / 255f, 255f / 255f, 0f / 255f, 255f / 255f), 10);
                clone.GetComponent<Animator>().speed = 0.5f;

                clone.transform.SetParent(GameController.instance.monsterInfo.transform);
                break;
            case "Armor":
                GameController.instance.lang = new Lang("MonsterSkillInfo", GameController.instance.curruntLang, false);
                string buffInfo = GameController.instance.lang.getString(tag);
                clone.GetComponent<HudTextUI>().SetHudText(buffInfo + dmg, new Color(255f / 255f, 204f / 255f, 128f / 255f, 255f / 255f), 10);
                clone.GetComponent<Animator>().speed = 0.5f;

                clone.transform.SetParent(GameController.instance.monsterInfo.transform);
                break;
            default:
                // Any other tag, including Normal, shows white at 10.
                clone.GetComponent<HudTextUI>().SetHudText(dmg.ToString(), new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f), 10);
                break;

        }
    }
}
