/*
 * Runs the loading scene. Unless sleep mode is saved, it shows a random tip with its picture and a
 * random hero or monster image, then starts loading the scene named in the static sceneName.
 * Callers must set sceneName before this scene starts, since Start reads it and OnDestroy clears
 * it. The two repeating coroutines, when started, redraw the tip and the image every five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class LoadingController : MonoBehaviour
{
    //로딩 씬으로 넘어왔을 때 실제 씬 이름
    public static string sceneName;
    public Text tip;
    public Text loading;

    //팁 관련
    public GameObject tipPanel;
    public GameObject[] tipImg;

    //이미지 관련
    public GameObject heroPanel;
    public GameObject monsterPanel;
    public GameObject[] loadingImg_monster;
    public GameObject[] loadingImg_hero;

    public string curruntLang;
    public Lang lang;
    public RectTransform canvasPanel;

    public GameObject sleepMode;
    private void OnDestroy() {
        sceneName = null;
        tip = null;
        loading = null;
        tipPanel = null;
        tipImg = null;
        heroPanel = null;
        monsterPanel = null;
        loadingImg_monster = null;
        loadingImg_hero = null;
        curruntLang = null;
        lang = null;
        canvasPanel = null;
        sleepMode = null;
    }
    // Use this for initialization
    private void Start()
    {
        // In sleep mode only the sleep overlay shows, but the scene load below still starts.
        if (ObscuredPrefs.GetBool("issleepmode"))
        {
            sleepMode.SetActive(true);
        }
        else {
            curruntLang = ObscuredPrefs.GetString("language");

            getTip();

            setLoadingImg();
        }

        loadScene(sceneName);
    }

    public void getTip()
    {
        int leng = LoadingTexts.instance.tipList.Count;
        int idx = 0;

        // Integer Random.Range excludes its max: with the dungeon open the index runs from 44 to
        // leng - 1, otherwise from 0 to 44.
        if(ObscuredPrefs.GetBool("dungeon_open"))
        {
            idx = Random.Range(44, leng);
        }
        else
        {
            idx = Random.Range(0, 45);
        }

        tip.text = LoadingTexts.instance.tipList[idx].txt;

        // An img of "none" means the tip has no picture, so the whole panel is hidden.
        if (LoadingTexts.instance.tipList[idx].img.Equals("none"))
        {
            tipPanel.SetActive(false);
        }
        else
        {
            // All tip images are hidden first, so only those named like the tip's img end up
            // shown, or none if no name matches.
            for (int j = 0; j < tipImg.Length; j++)
            {
                tipImg[j].SetActive(false);
            }
            tipPanel.SetActive(true);

            for (int j = 0; j < tipImg.Length; j++)
            {
                if (tipImg[j].name.Equals(LoadingTexts.instance.tipList[idx].img))
                    tipImg[j].SetActive(true);
            }
        }
    }

    IEnumerator getTipCoroutine()
    {
        while (true) { 
            getTip();
            yield return new WaitForSeconds(5f);
        }
    }


    public void setLoadingImg()
    {
        for(int i = 0; i < loadingImg_monster.Length; i++)
        {
            loadingImg_monster[i].SetActive(false);
        }

        for(int j = 0; j < loadingImg_hero.Length; j++)
        {
            loadingImg_hero[j].SetActive(false);
        }

        monsterPanel.SetActive(false);
        heroPanel.SetActive(false);

        // Integer Range(0, 2) yields 0 or 1, a coin flip between the monster panel and the hero
        // panel.
        int all = Random.Range(0, 2);

        if (all == 0)
        {
            monsterPanel.SetActive(true);

            // Each image array needs at least one entry, since an element is indexed from it.
            int part = Random.Range(0, loadingImg_monster.Length);

            loadingImg_monster[part].SetActive(true);
        }
        else {
            heroPanel.SetActive(true);

            int part = Random.Range(0, loadingImg_hero.Length);

            loadingImg_hero[part].SetActive(true);
        }
    }

    IEnumerator setLoadingImgCoroutine()
    {
        while (true)
        {
            setLoadingImg();
            yield return new WaitForSeconds(5f);
        }
    }

    IEnumerator AsynchronousLoad()
    {
        // Yields once per frame until the load reports done.
        AsyncOperation ao = SceneManager.LoadSceneAsync(sceneName);

        while (!ao.isDone)
        {
            yield return null;
        }
    }

    public void loadScene(string scene)
    {
        // Starts the async load, which activates the scene when finished by default; the returned
        // operation is not kept.
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
    }
}
