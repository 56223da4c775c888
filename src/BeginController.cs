/*
 * Builds the title screen: it shows the title object for the stored language, bumps a stored play
 * counter, picks one of three monster lists at random and spawns each entry with a shadow at a
 * random spot on the left. Entries whose names contain "boss" or "mid" are destroyed at once. The
 * rest walk right in an endless loop, one coroutine each, started a frame apart. TouchScreen later
 * runs AsynchronousLoad on this component by name to leave the scene.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BeginController : MonoBehaviour
{
    List<GameObject> spawnedMonsters;
    List<GameObject> Monsters;
    public GameObject title_kr;
    public GameObject title_eng;
    public GameObject title_jp;

    //등장 될 몬스터
    public List<GameObject> game0Monsters;
    public List<GameObject> game1Monsters;
    public List<GameObject> game2Monsters;

    /// <summary>
    /// Holds the value of "isFirstGame" read before the increment below, so it stays one behind the
    /// stored count for the rest of the scene.
    /// </summary>
    public int gamePlayCnt;

    // Start is called before the first frame update
    void Start()
    {
        gamePlayCnt = ObscuredPrefs.GetInt("isFirstGame");

        if (ObscuredPrefs.GetString("language").Equals("Korean"))
        {
            title_kr.SetActive(true);
        }
        else if (ObscuredPrefs.GetString("language").Equals("Japanese"))
        {
            title_jp.SetActive(true);
        }
        else
        {
            title_eng.SetActive(true);
        }


        // Written after the read. A stored 0 becomes 1 here, which is the value TouchScreen checks
        // to pick the story scene.
        ObscuredPrefs.SetInt("isFirstGame", gamePlayCnt + 1);


        spawnedMonsters = new List<GameObject>();
        Monsters = new List<GameObject>();

        // The int overload of Random.Range excludes the upper bound, so only 0, 1 or 2 come out
        // and the default branch is not reached.
        switch (Random.Range(0, 3))
        {
            case 0:
                Monsters = game0Monsters;
                break;
            case 1:
                Monsters = game1Monsters;
                break;
            case 2:
                Monsters = game2Monsters;
                break;
            default:
                Monsters = game0Monsters;
                break;
        }

        for (int i = 0; i < Monsters.Count; i++)
        {
            GameObject monster = SpwanCharactor(Monsters[i], GenerateRandomPos());
            // The test reads the instance name, which Instantiate forms from the prefab name plus
            // "(Clone)". So the prefab's name decides whether a monster stays and moves.
            if (!monster.name.Contains("boss") && !monster.name.Contains("mid"))
            {
                spawnedMonsters.Add(monster);
            }
            else
            {
                Destroy(monster);
            }
        }

        StartCoroutine("startMoving");
        LoadingTexts.instance.setTipsInBegin();
    }

    void OnDestroy()
    {
        spawnedMonsters = null;
        Monsters = null;
        title_kr = null;
        title_eng = null;
        title_jp = null;
        game0Monsters = null;
        game1Monsters = null;
        game2Monsters = null;
        

    }


    /// <summary>
    /// Instantiates the prefab at pos and adds a shadow loaded from Resources, lowered by the
    /// sprite's half-height and moved 0.07 left so it sits under the feet. Parenting makes the
    /// shadow follow the monster and be destroyed with it. The prefab needs a SpriteRenderer with a
    /// sprite.
    /// </summary>
    GameObject SpwanCharactor(Object _unit, Vector3 pos)
    {
        GameObject character = Instantiate((GameObject)_unit, pos, Quaternion.identity);

        GameObject shadow_prefab = Resources.Load("title_monster_shadow") as GameObject;
        GameObject shadow = Instantiate(shadow_prefab, pos, Quaternion.identity);

        float monsterHeigth = character.GetComponent<SpriteRenderer>().sprite.bounds.extents.y;
        shadow.transform.position += new Vector3(-0.07f, -monsterHeigth, 0f);
        shadow.transform.parent = character.transform;

        return character;
    }


    /// <summary>
    /// Yields one frame between units, so the movers start staggered rather than all in one frame.
    /// </summary>
    IEnumerator startMoving()
    {
        for (int i = 0; i < spawnedMonsters.Count; i++)
        {
            StartCoroutine("moveCharactor", spawnedMonsters[i]);
            yield return 0;
        }
    }

    /// <summary>
    /// Loops forever, moving the unit 10.3 units right at a random 0.5 to 2 units per second. Once
    /// MoveTowards lands exactly on endPos, the next frame snaps it back to startPos. At 1 unit per
    /// second a lap takes about 10.3 seconds.
    /// </summary>
    IEnumerator moveCharactor(GameObject unit)
    {
        Animator mAnimator = unit.GetComponent<Animator>();
        mAnimator.SetBool("move", true);

        Vector3 startPos = unit.transform.position;
        Vector3 endPos = unit.transform.position + new Vector3(10.3f, 0.0f, 0.0f);

        float moveSpeed = Random.Range(0.5f, 2f);

        while (true)
        {
            if (unit.transform.position.Equals(endPos))
            {
                unit.transform.position = startPos;
            }
            unit.transform.position = Vector3.MoveTowards(unit.transform.position, endPos, Time.deltaTime * moveSpeed);
            yield return 0;
        }
    }


    Vector3 GenerateRandomPos()
    {
        // x is fixed at -4, the start of each 10.3-unit walk; y falls between -2.5 and 0.
        return new Vector3(-4, Random.Range(0f, -2.5f), 0);
    }


    /// <summary>
    /// Waits frame by frame until the async load finishes. TouchScreen starts it by its string
    /// name, so renaming it breaks the title screen's exit.
    /// </summary>
    IEnumerator AsynchronousLoad(string scene)
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);

        while (!ao.isDone)
        {
            yield return null;
        }
    }
    /// <summary>
    /// Synchronous load that replaces the current scene at once.
    /// </summary>
    public void loadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
