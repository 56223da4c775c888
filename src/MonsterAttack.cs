/*
 * Monster projectile that either tweens once to where its target stood or chases the target's
 * transform every frame. It damages a Hero-tagged collider it touches and is destroyed on a hit or
 * after a set lifetime.
 */
using UnityEngine;

public class MonsterAttack : MonoBehaviour
{
    public BoxCollider2D mCollider;
    public int atk;
    public bool isCritical;
    public bool isNoFollow;
    public float obj_speed;
    private Transform pos;

    void Start()
    {
        mCollider = gameObject.GetComponent<BoxCollider2D>();
        // Destroys it after three times obj_speed even without a hit.
        Destroy(gameObject,obj_speed * 3);
    }

    private void OnDestroy()
    {
        mCollider = null;
        pos = null;
    }


    void Update()
    {
        if (pos)
        {
            // In chasing mode, it moves toward the target's current position each frame, with
            // obj_speed as the tween time.
            iTween.MoveUpdate(gameObject, pos.position, obj_speed);
        }
    }

    public void setDmg(int dmg)
    {
        atk = dmg;
    }

    public void Shoot(Transform attackPoint)
    {
        if (isNoFollow)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", attackPoint.position,"easetype",iTween.EaseType.easeOutCubic,"time",obj_speed));
            Invoke("destroyObj", obj_speed);
        }
        else
        {
            pos = attackPoint;
            // Faces right when the target is on the positive x side of the world.
            if (pos.position.x > 0)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }
    }

    void destroyObj()
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Hero"))
        {
            other.GetComponent<HeroControl>().Damaged(atk);
            Destroy(gameObject, 0.1f);
        }
    }
}
