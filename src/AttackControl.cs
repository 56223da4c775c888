/*
 * Moves a projectile toward an attack point, lowers its damage by the target's armor and shows a
 * damage number on hitting its own target. Callers set the target and damage, then call Shoot
 * before the first frame, since Shoot reads the target's armor and atk and Start reads the stored
 * point.
 */
using UnityEngine;
using UnityEngine.UI;
public class AttackControl : MonoBehaviour
{
    public MonsterControl target;
    public BoxCollider2D mCollider;
    private Transform pos;

    private Vector3 addPos = new Vector3(0, 0, 0);

    public int atk;
    public int index;
    public bool isCritical;

    public float obj_speed;

    public HeroControl mHero;
    public PassiveControl passive;
    public ItemControl mItem;

    private Transform thisTransform;

    private void OnDestroy()
    {
        target = null;
        mCollider = null;
        pos = null;
        mHero = null;
        passive = null;
        mItem = null;
    }

    void Start()
    {
        thisTransform = transform;
        float angle = AngleBetweenVector2(thisTransform.position, pos.position);
        thisTransform.Rotate(0, 0, angle);
    }

    void Update()
    {
        // Destroy is deferred to the end of the frame, so the move below still runs once after the
        // target is gone.
        if (!target || target.getHp() <= 0)
        {
            Destroy(gameObject);
        }
        if (pos)
            iTween.MoveUpdate(gameObject, pos.position, obj_speed);
    }

    int getClacDmg(int dmg, float armor)
    {
        // Positive armor cuts by DamageReduction: armor 10 gives 37.5 percent, so 100 becomes 62.
        // Zero or negative armor adds 1 - 0.94^-armor: armor -10 turns 100 into about 146, and
        // armor 0 leaves it unchanged.
        if (armor > 0)
        {
            return (int)(dmg - (dmg * DamageReduction(armor) / 100f));
        }
        else
        {
            return dmg + (int)(dmg * (1 - Mathf.Pow(0.94f, -armor)));
        }
    }

    float DamageReduction(float armor)
    {
        return (0.06f * armor) / (1 + 0.06f * armor) * 100f;
    }

    public void setDmg(int dmg)
    {
        this.atk = dmg;
    }

    public void setCritical(bool cri)
    {
        this.isCritical = cri;
    }

    public void setIndex(int idx)
    {
        this.index = idx;
    }

    public void setTarget(MonsterControl mob)
    {
        this.target = mob;
    }
    public void Shoot(Transform attackPoint)
    {
        addPos = new Vector3(0, 0, 0);
        this.pos = attackPoint;
        atk = getClacDmg(atk, target.getArmor());
        // An attack point at x 2.43 or beyond shifts the damage text 0.7 units left.
        if(pos.position.x >= 2.43)
        {
            addPos = new Vector3(-0.7f, 0, 0);
        }
    }

    float AngleBetweenVector2(Vector3 vec1, Vector3 vec2)
    {
        Vector2 diference = vec2 - vec1;
        // Vector3.Angle is unsigned, from 0 to 180, so the sign makes points below turn clockwise;
        // a point straight down gives -90.
        float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;

        return Vector3.Angle(Vector3.right, diference) * sign;
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.gameObject) return;

        MonsterControl mon = other.GetComponent<MonsterControl>();

        if (other.gameObject && other.CompareTag("Monster"))
        {
            // Physically immune monsters take the hit as zero damage, and the text shows 0.
            if (other.gameObject && mon.physic_immune) { atk = 0; }

            if (other.gameObject && GameController.instance.atkDisplay && target.Equals(mon))
            {

                if (other.gameObject && isCritical && pos)
                {
                    DamageTextControl.HudText(atk, pos.position + addPos, "Critical");
                }
                else if (other.gameObject && !isCritical && pos)
                {
                    DamageTextControl.HudText(atk, pos.position + addPos, "Normal");
                }
                else
                {
                    return;
                }
            }

            // Any Monster-tagged collider ends the projectile after 0.1 s; without pos, the text
            // branch returns first.
            Destroy(gameObject, 0.1f);
        }

    }
}
