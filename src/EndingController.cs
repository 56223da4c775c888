/*
 * Plays the ending: each hero prefab is spawned at a random left-side spot with its gameplay
 * components off and a firework child attached. Heroes start walking right at random 1 to 3 second
 * gaps while the credit panel scrolls up one unit per frame. Once the credit's local y passes
 * 2000, brivotor is shown and each hero is destroyed the next time it finishes a lap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndingController : MonoBehaviour
{
    public List<GameObject> heroes;

    public RectTransform credit;
    public GameObject brivotor;
    void Start()
    {
        for (int i = 0; i < heroes.Count; i++)
        {
            // Overwrites the prefab reference with the spawned instance, so the coroutines move
            // scene objects, not prefabs.
            heroes[i] = SpwanCharactor(heroes[i], GenerateRandomPos());
        }

        StartCoroutine("startMoving");
        StartCoroutine("startCredit");
    }

    void OnDestroy()
    {
        heroes = null;
        credit = null;
        brivotor = null;
    }

    GameObject SpwanCharactor(Object _unit, Vector3 pos)
    {
        GameObject character = Instantiate((GameObject)_unit, pos, Quaternion.identity);
        // HeroControl, BoxCollider2D and ItemControl must exist on every hero. PassiveControl may
        // be absent, hence the check before disabling it.
        character.GetComponent<HeroControl>().enabled = false;
        character.GetComponent<BoxCollider2D>().enabled = false;
        if (character.GetComponent<PassiveControl>())
        {
            character.GetComponent<PassiveControl>().enabled = false;
        }
        character.GetComponent<ItemControl>().enabled = false;


        GameObject shootingStar_prefab = Resources.Load("firework") as GameObject;
        GameObject shootingStar = Instantiate(shootingStar_prefab, pos, Quaternion.identity);
        // Parented so the firework travels with its hero and is destroyed with it.
        shootingStar.transform.parent = character.transform;


        return character;
    }


    IEnumerator startMoving()
    {
        for (int i = 0; i < heroes.Count; i++)
        {
            StartCoroutine("moveCharactor", heroes[i]);
            yield return new WaitForSeconds(Random.Range(1f, 3f));
        }
    }

    /// <summary>
    /// Same lap loop as the title screen but at 1 to 2.5 units per second. The credit check runs
    /// only when a lap ends, so a hero caught mid-walk keeps going until it arrives before being
    /// destroyed.
    /// </summary>
    IEnumerator moveCharactor(GameObject unit)
    {
        Animator mAnimator = unit.GetComponent<Animator>();
        mAnimator.SetBool("move", true);

        Vector3 startPos = unit.transform.position;
        Vector3 endPos = unit.transform.position + new Vector3(10.3f, 0.0f, 0.0f);

        float moveSpeed = Random.Range(1f, 2.5f);

        while (true)
        {
            if (unit.transform.position.Equals(endPos))
            {
                unit.transform.position = startPos;

                if (credit.localPosition.y > 2000)
                {
                    Destroy(unit);
                    yield break;
                }
            }
            unit.transform.position = Vector3.MoveTowards(unit.transform.position, endPos, Time.deltaTime * moveSpeed);
            yield return 0;
        }
    }


    Vector3 GenerateRandomPos()
    {
        // y falls between -4.5 and 1.
        return new Vector3(-4, Random.Range(1f, -4.5f), 0);
    }

    /// <summary>
    /// Moves one unit per frame, so the timing depends on frame rate: at 60 fps, going from y 0 to
    /// past 2000 takes about 33 seconds.
    /// </summary>
    IEnumerator startCredit()
    {
        while (true)
        {
            if (credit.localPosition.y > 2000)
            {
                brivotor.SetActive(true);
                yield break;
            }

            credit.localPosition += new Vector3(0, 1, 0);
            yield return 0;
        }
    }


    /// <summary>
    /// Polls every 0.1 seconds. On Android the Escape key, the back button, leaves through
    /// exitTopBtn.
    /// </summary>
    IEnumerator exit()
    {
        while (true)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKey(KeyCode.Escape))
                {
                    exitTopBtn();
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Sets the scene the loading scene should open next, then switches to the loading scene.
    /// </summary>
    public void exitTopBtn()
    {
        LoadingController.sceneName = "gamemap";
        loadScene("loading");
    }

    IEnumerator AsynchronousLoad(string scene)
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);

        while (!ao.isDone)
        {
            yield return null;
        }
    }
    public void loadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
