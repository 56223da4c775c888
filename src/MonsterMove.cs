using UnityEngine;
using System.Collections;

/// <summary>
/// Walks the monster around four path points in a loop, flipping its sprite and health bar to face
/// the travel direction and setting its sorting order once per lap.
/// </summary>
public class MonsterMove : MonoBehaviour
{
    //monster 의 기본 정보 가져옴
    public MonsterControl mMonster;
    public Transform[] movePoint = new Transform[4]; //움직일 포지션 4곳을 설정한다.
    public bool moving = true; //몬스터가 움직이는지 체크
    private Animator mAnimator; // monster 애니메이션 (move, dead)
    public int idx;
    public enum Status { Move, Idle, Dead };
    /// <summary>
    /// Shared by every monster: each one reaching point 2 takes the next lower order from 200 and
    /// each reaching point 3 the next higher from 0, so later arrivals draw behind or in front of
    /// earlier ones.
    /// </summary>
    static int orderAsc = 0; static int orderDec = 200;
    private bool ordered = false;
    
    void Start()
    {
        mAnimator = this.gameObject.GetComponent<Animator>();
        if(GameController.instance != null)
            StartCoroutine("moveMonster"); // 움직이도록 설정
    }
    void OnDestroy()
    {
        mMonster = null;
        movePoint = null;
        mAnimator = null;
    }
    IEnumerator moveMonster()
    {
        while (true)
        {
            if (moving && !GetComponent<MonsterDamaged>().isIced && !GetComponent<MonsterDamaged>().isStun)// if move
            {
                SetAnimation(Status.Move);//몬스터 애니 설정
                //idx가 0이면 왼쪽 무브(right), 2이면 오른쪽 무브(left)
                switch (idx)
                {

                    case 0:

                        transform.localScale = new Vector3(1, 1, 1);
                        mMonster.hpCtrl.gameObject.transform.localScale = new Vector3(1, 1, 1);//X 스케일 1로
                        break;

                    case 2:
                        transform.localScale = new Vector3(-1, 1, 1);
                        mMonster.hpCtrl.gameObject.transform.localScale = new Vector3(-1, 1, 1);//X 스케일 -로
                        if (ordered == false)
                        {
                            // The ordered flag makes point 2 and point 3 each assign an order only
                            // once per lap, although this code runs every frame while heading
                            // there.
                            ordered = !ordered;
                            mMonster.GetComponent<SpriteRenderer>().sortingOrder = orderDec--;
                        }
                        break;
                    case 3:
                        if (ordered == true)
                        {
                            ordered = !ordered;
                            mMonster.GetComponent<SpriteRenderer>().sortingOrder = orderAsc++;
                        }
                        break;

                }
                if (this.transform.position != movePoint[idx].position)//현재 몬스터 포지션과 목표포지션이 같지 않다면
                {
                    float speed = mMonster.Calc(mMonster.moveSpeed, mMonster.moveSpeed, mMonster.additionMoveSpeed, mMonster.moveSpeedPercent);
                    // A negative speed would move the monster backwards along the path, so it is
                    // clamped to zero.
                    if (speed < 0) speed = 0;
                    float target = Time.deltaTime * speed;
                    // The step shrinks as time scale grows: at 1x it is 90 percent of speed times
                    // deltaTime, at 2x 80 percent, and at 10x or more zero or negative.
                    transform.position = Vector3.MoveTowards(transform.position, movePoint[idx].position, target - target * (Time.timeScale * 0.1f));
                }
                else
                {
                    idx++;//포지션에 도달했다면다음 포인트로 이동
                    // Each point reached by a goblin bumps goblinDie, so that counter tracks how
                    // many path points the goblin has passed.
                    if (mMonster.name.Equals("goblin") || mMonster.name.Equals("goblinlucky"))
                    {
                        GetComponent<EpicMonsterControl>().goblinDie++;
                    }
                    // Wraps to point 0 so the path loops; movePoint must hold exactly four
                    // entries.
                    if (idx == 4)//4 번에 도달시 0으로 돌아감
                    {
                        idx = 0;
                        // Resets both shared counters whenever a monster that was ordered heads to
                        // point 0 again, so orders stay near their starting values instead of
                        // drifting each lap.
                        orderDec = 200; orderAsc = 0;
                    }
                }
            }
            yield return 0;
        }
    }
    public void SetAnimation(Status stat)//move idle dead 설정
    {
        switch (stat)//enum 에 따라 분류
        {
            case Status.Idle:
                mAnimator.SetBool("move", false);
                break;
            case Status.Move:
                mAnimator.SetBool("move", true);
                break;
            case Status.Dead:
                // Dead can be requested after OnDestroy has cleared the animator, so this returns
                // early; Idle and Move have no such check.
                if (mAnimator == null)
                    return;
                //몬스터 죽는 모션 실행
                mAnimator.SetBool("move", false);
                mAnimator.SetTrigger("dead");
                // Stopped by name because it was started by name in Start; stopping it is what
                // keeps a dead monster from moving.
                StopCoroutine("moveMonster");
                if (GetComponent<MonsterAttackControl>())
                {
                    GetComponent<MonsterAttackControl>().StopAllCoroutines();
                    mAnimator.SetBool("ready", false);
                }
                moving = false;//더 이상 안움직임
                break;
        }
    }
}
