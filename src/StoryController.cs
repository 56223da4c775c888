/*
 * Plays the intro story as a typewriter effect and then moves on. Start launches a coroutine that
 * waits, shows a localized text one character at a time, waits again, and finally calls
 * LoadGameMap, which sets a scene name and switches to the loading scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class StoryController : MonoBehaviour
{
    public Text story;

    private void Start()
    {
        StartCoroutine("storyTexting");
    }

    IEnumerator storyTexting()
    {
        yield return new WaitForSeconds(3f);

        string txt = new Lang("SystemText", ObscuredPrefs.GetString("language"), false).getString("begin_story");


        // The bound is inclusive so the last pass shows the whole text. For "Hi" it shows "", "H",
        // then "Hi", with 0.1 seconds between steps.
        for (int i = 0; i <= txt.Length; i++)
        {
            story.text = txt.Substring(0, i);
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(3f);

        LoadGameMap();
    }

    public void LoadGameMap()
    {
        story = null;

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
