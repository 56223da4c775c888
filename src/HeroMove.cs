/*
 * Moves the selected hero toward tapped points inside a fixed box, flips it to face the direction
 * of travel and drives its move, attack and damage animations. Start launches the moveHero
 * coroutine by name, which polls touches each frame to set the target myPosition and steps the
 * hero toward it at the speed HeroControl.Calc returns. selectMyHero toggles the selection flag
 * that moveHero checks; selecting one hero clears selection, range display and highlight on every
 * other living hero in GameController.instance.heroList. HeroSkillControl stops and restarts
 * moveHero by the same name after a shot skill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroMove : MonoBehaviour
{
    public HeroControl myHero;
    public Animator mAnimator;
    /// <summary>
    /// Set when a new target is tapped and cleared on arrival or when the tap lands on a "UI"
    /// collider; the hero only walks while it is true.
    /// </summary>
    public bool moving;
    /// <summary>
    /// Target world position; it starts at the spawn point and is kept inside the box x
    /// -1.35..1.35, y -0.65..2.66 after every qualifying tap.
    /// </summary>
    public Vector3 myPosition;
    public bool selected = false;
    private bool touched = false;
    public SpriteRenderer rangeRender;

    public enum Status
    {
        Move, Idle, Attack, AttackStop, Damage
    }

    // Use this for initialization
    void Start ()
    {
        mAnimator = gameObject.GetComponent<Animator>();
        myPosition = transform.position;

        if (GameController.instance != null)
        {
            // Started by string so that StopCoroutine("moveHero") elsewhere can stop it, since
            // Unity only stops string-started coroutines by name.
            StartCoroutine("moveHero");
        }
    }

    private void OnDestroy()
    {
        myHero = null;
        mAnimator = null;
        rangeRender = null;
    }

    IEnumerator moveHero()
    {
        yield return new WaitForSeconds(0.5f);

        while (true)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    Vector2 pos = new Vector2(touchPos.x, touchPos.y);

                    Collider2D hit = Physics2D.OverlapPoint(pos);
                    // Taps whose world y is -2 or below are ignored entirely, including the clamp
                    // below.
                    if(pos.y > -2)
                    {
                        if (selected)
                        {
                            Vector3 previous = myPosition; 

                            moving = true;
                            Vector3 setPos = Input.GetTouch(0).position;
                            // The screen point gets depth 10, so the conversion returns a point 10
                            // units in front of the camera.
                            setPos.z = 10;
                            myPosition = Camera.main.ScreenToWorldPoint(setPos);
                            // A target below -2 is discarded and the previous target restored.
                            if (myPosition.y < -2)
                            {
                                myPosition = previous;
                            }
                            else if (myPosition.x >= transform.position.x)
                            {
                                // A target at or right of the hero uses scale x 1 and one to the
                                // left uses -1; ArmorRed, when present, is mirrored the same way.
                                transform.localScale = new Vector3(1, 1, 1);
                                if (myHero.ArmorRed)
                                {
                                    myHero.ArmorRed.transform.localScale = new Vector3(1, 1, 1);
                                }
                            }
                            else
                            {
                                transform.localScale = new Vector3(-1, 1, 1);
                                if (myHero.ArmorRed)
                                {
                                    myHero.ArmorRed.transform.localScale = new Vector3(-1, 1, 1);
                                }
                            }

                            if (hit)
                            {
                                if (hit.tag.Equals("UI"))
                                {
                                    // The target has already been replaced, but clearing moving
                                    // keeps the hero in place until a later tap sets it again.
                                    moving = false;
                                    SetAnimation(Status.Idle);
                                }
                            }
                        }
                        
                        // The clamp runs even when this hero is not selected, so it also pulls an
                        // existing target into the box; for example a target at x 2.0 becomes
                        // 1.35.
                        if (myPosition.x < -1.35f)
                        {
                            myPosition.x = -1.35f;
                        }

                        if (myPosition.x > 1.35f)
                        {
                            myPosition.x = 1.35f;
                        }

                        if (myPosition.y < -0.65f)
                        {
                            myPosition.y = -0.65f;
                        }

                        if (myPosition.y > 2.66f)
                        {
                            myPosition.y = 2.66f;
                        }
                    }
                }
            }

            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    touched = false;
                }
            }

            if (transform.position != myPosition)
            {
                if (moving)
                {
                    // MoveTowards advances at most speed × frame time and returns the target
                    // exactly once it is within that step, which is why the exact Equals check
                    // below can end the move.
                    transform.position = Vector3.MoveTowards(transform.position, myPosition, Time.deltaTime * myHero.Calc(myHero.getMoveSpeed(), myHero.getMoveSpeed(), myHero.additionMoveSpeed, myHero.moveSpeedPercent));
                    SetAnimation(Status.Move);

                    if (transform.position.Equals(myPosition))
                    {
                        moving = false;
                        SetAnimation(Status.Idle);
                    }
                }
            }

            // Resumes on the next frame.
            yield return 0;
        }
    }

    /// <summary>
    /// Tapping toggles selection. Only the hero that becomes selected clears the others' state, and
    /// it is drawn at sorting order 4 so it appears on top; a deselected hero gets back its list
    /// position as sorting order.
    /// </summary>
    public void selectMyHero()
    {
        selected = !selected;
        rangeRender.enabled = selected;
        GetComponent<SpriteRenderer>().sortingOrder = selected ? 4 : GameController.instance.heroList.IndexOf(myHero);
        GameController.instance.myCanvs.heroSelect_bg[myHero.index].SetActive(selected);
        SetAnimation(Status.Idle);

        unSelectOtherhero();
    }

    void unSelectOtherhero()
    {
        if (selected)
        {
            for (int i = 0; i < GameController.instance.heroList.Count; i++)
            {
                // The hero itself is skipped by id and dead heroes are left untouched; each other
                // hero's sorting order is reset to its list position i.
                if (GameController.instance.heroList[i].id != myHero.id && GameController.instance.heroList[i].isDead == false)
                {
                    int idx = GameController.instance.heroList[i].index;
                    GameController.instance.heroList[i].GetComponent<HeroMove>().selected = false;
                    GameController.instance.heroList[i].GetComponent<HeroMove>().rangeRender.enabled = false;
                    GameController.instance.heroList[i].GetComponent<HeroMove>().SetAnimation(Status.Idle);
                    GameController.instance.heroList[i].GetComponent<SpriteRenderer>().sortingOrder = i;
                    GameController.instance.myCanvs.heroSelect_bg[idx].SetActive(false);
                }
            }
        }
    }

    public void SetAnimation(Status stat)
    {
        if (mAnimator)
        {
            // Idle and Move only set the "move" bool, Attack and Damage fire triggers, and
            // AttackStop matches no case and changes nothing; without an Animator every call does
            // nothing.
            switch (stat)
            {
                case Status.Idle:
                    mAnimator.SetBool("move", false);
                    break;
                case Status.Move:
                    mAnimator.SetBool("move", true);
                    break;
                case Status.Attack:
                    mAnimator.SetTrigger("attack");
                    break;
                case Status.Damage:
                    mAnimator.SetTrigger("damage");
                    break;
            }
        }
    }
}
