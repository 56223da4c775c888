/*
 * Runs the heroes screen. Start reads currency, settings and saved heroes from ObscuredPrefs and
 * deserializes each hero into PrefHeroList. It then builds the item inventory boxes and fills each
 * hero box with its level, extra levels, equipped items and computed stats and dps. Hero boxes in
 * heroBoxList, the children of contents and the PrefHeroList entries are kept in matching order.
 * The fields overLv and overoverLv are shared scratch state: they are set for one box just before
 * setHeroLevelUpstats reads them. Spending or adding gold and cristal updates the label and the
 * prefs at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using CodeStage.AntiCheat.ObscuredTypes;

using System.IO;
public class MyHeroesController : MonoBehaviour
{

    /// <summary>
    /// Set in Start and cleared in OnDestroy. MyHeroItemController.showItemDetail reaches the item
    /// detail panel through it, so it is null before Start runs and after this object is destroyed.
    /// </summary>
    public static MyHeroesController instance;
    public Text gold;
    public Text cristal;
    /// <summary>
    /// Balances are held as ObscuredLong in memory. They are loaded from and saved to the "lgold"
    /// and "lcristal" prefs, and the gold and cristal Text fields mirror them.
    /// </summary>
    ObscuredLong myGold;
    ObscuredLong myCristal;
    public string curruntLang;
    public Lang lang;

    /// <summary>
    /// Slot keys hero_1 to hero_N, built in Start. Save writes PrefHeroList[i] under heroKeys[i],
    /// so the two lists are paired by index.
    /// </summary>
    public List<string> heroKeys = new List<string>();//영웅 고유 키값이들어있는 리스트
    public List<MyHeroes.HeroInfo> PrefHeroList = new List<MyHeroes.HeroInfo>();//영웅 정보 리스트
    public List<GameObject> heroBoxList = new List<GameObject>();//영웅 박스들의 리스트

    /// <summary>
    /// Read from "heroCount" in Start and written back unchanged by Save; nothing here changes it.
    /// </summary>
    int herocount;//보유중인 영웅의 수
    public RectTransform contents;//영웅 리스트들의 상위 프리팹
    public RectTransform heroPosition;//파티장착시 스폰될 영웅의 위치객체
    public RectTransform itemContents;//아이템 리스트의 상위 프리팹
    public GameObject heroDetailPanel;//영웅 상세보기 
    public Items item;//아이템들
    public ItemDetailController itemDetail;//아이템 자세히보기
    public List<GameObject> itemBoxList = new List<GameObject>();//아이템 박스들의 리스트

    public Button exitBtn;//버튼들
    public GameObject loadingObj;//로딩오브젝트

    /// <summary>
    /// Counted in Load; a hero of any other type, such as "Legend", is not counted.
    /// </summary>
    public int nCnt;//노말 영웅의 수
    public int eCnt;//에픽 영웅의 수
    public int uCnt;//유니크 영웅의 수
    public RectTransform canvasPanel;//화면전체 크기로 씌워질 패널
    public int maxLv;//최대 레벨
    /// <summary>
    /// Scratch values for the box being processed in setAllHeroBoxInContents. setHeroLevelUpstats
    /// reads these fields rather than the box's own, so they must be set for that box first.
    /// </summary>
    public int overLv;//가중치 레벨
    public int overoverLv;//추가 가중치 레벨
    public GameObject legendTabBtn;//전설 카테고리가 생성될 탭 버튼의 오브젝트
    public ObscuredInt overoverMaxLv;
    public ItemSetController itemSetController;
    //아이템 강화에 들어가는 비용
    public int[] balance = { 50, 200, 500, 2000 };//강화 얼마넣으면 레벨업? 50,200,500,2000

    /// <summary>
    /// Dropping the static instance here means MyHeroesController.instance no longer points at a
    /// destroyed component.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
        gold = null;
        cristal = null;

        lang = null;

        heroKeys = null;//영웅 고유 키값이들어있는 리스트
        PrefHeroList = null;//영웅 정보 리스트
        heroBoxList = null;//영웅 박스들의 리스트
        contents = null;//영웅 리스트들의 상위 프리팹
        heroPosition = null;//파티장착시 스폰될 영웅의 위치객체
        itemContents = null;//아이템 리스트의 상위 프리팹
        heroDetailPanel = null;//영웅 상세보기 
        item = null;//아이템들
        itemDetail = null;//아이템 자세히보기
        itemBoxList = null;//아이템 박스들의 리스트

        exitBtn = null;//버튼들
        loadingObj = null;//로딩오브젝트
        canvasPanel = null;//화면전체 크기로 씌워질 패널
        legendTabBtn = null;//전설 카테고리가 생성될 탭 버튼의 오브젝트
        itemSetController = null;
    }

    public ObscuredLong getMygold()
    {
        return myGold;
    }
    /// <summary>
    /// Subtracts the argument, so this spends gold; a negative value would add. The label uses "N0"
    /// for thousands separators, e.g. 1500 minus 200 shows "1,300", and the new total is saved
    /// immediately.
    /// </summary>
    public void setMygold(long _gold)
    {
        myGold = (ObscuredLong)myGold - _gold;
        gold.text = myGold.ToString("N0");
        ObscuredPrefs.SetLong("lgold", myGold);
    }

    public ObscuredLong getMycry()
    {
        return myCristal;
    }
    /// <summary>
    /// Works the same way for cristal: it subtracts, relabels with "N0" and saves to "lcristal".
    /// </summary>
    public void setMycry(long _cry)
    {
        myCristal = (ObscuredLong)myCristal - _cry;
        cristal.text = myCristal.ToString("N0");
        ObscuredPrefs.SetLong("lcristal", myCristal);
    }


    /// <summary>
    /// Order matters here. Saved heroes must be in PrefHeroList before setAllHeroBoxInContents,
    /// which matches boxes to them by id. The stored sort runs only after the boxes have their
    /// level, takeIdx and dps.
    /// </summary>
    void Start()
    {
        instance = this;
        curruntLang = ObscuredPrefs.GetString("language");
        myGold = ObscuredPrefs.GetLong("lgold");//가진 골드량 가져오기
        myCristal = ObscuredPrefs.GetLong("lcristal");//가진 크리스탈 가져오기
        gold.text = myGold.ToString("N0");//골드를 설정
        cristal.text = myCristal.ToString("N0");//크리스탈을 설정

        maxLv = ObscuredPrefs.GetInt("heromaxlevel");
        herocount = ObscuredPrefs.GetInt("heroCount");//저장된 영웅의 수를 가져온다


        // Keys are 1-based, so a heroCount of 3 gives hero_1, hero_2 and hero_3.
        for (int i = 0; i < herocount; i++)
        {
            string key = string.Format("hero_{0}", i + 1);//영웅의 키값 (hero_1 , hero_2 ...)
            heroKeys.Add(key);
            Load(key);
        }


        lang = new Lang("SystemText", curruntLang, false);

        LoadItems(); //가지고있는 정보들로 인벤 로드
        itemSetController.setSetInfo();
        XmlLoader._AllHeroesLoadByXml();   //모든 영웅 로드
        setAllHeroBoxInContents();//영웅의 리스트를 출력해준다

        // The exit coroutine polls for the Android back key while this object lives.
        StartCoroutine("exit");

        // The two tutorial checks are independent, so both panels can be requested in the same
        // Start.
        if (!ObscuredPrefs.GetBool("tuto_heroes"))
        {
            TutorialController.instance.loadTutoList("heroes");
            TutorialController.instance.showTutoPanel();
        }
        if (ObscuredPrefs.GetBool("tuto_playdungeon2") && !ObscuredPrefs.GetBool("tuto_heroesdungeon"))
        {
            TutorialController.instance.loadTutoList("heroes_dungeon");
            TutorialController.instance.showTutoPanel();
        }
        // An empty stored value means no sort was chosen, and the boxes keep the order they were
        // built in.
        if (ObscuredPrefs.GetString("sorthero_by").Length > 0)
        {
            sortBysortBtns(ObscuredPrefs.GetString("sorthero_by"));
        }
        if (ObscuredPrefs.GetBool("dungeon_open"))
        {
            legendTabBtn.SetActive(true);
        }
    }


    /// <summary>
    /// Each hero is written as Base64 of its BinaryFormatter bytes under heroKeys[i], so heroKeys
    /// needs at least PrefHeroList.Count entries. Because sortBysortBtns reorders PrefHeroList but
    /// not heroKeys, a hero can land under a different slot key than the one it was loaded from.
    /// </summary>
    public void Save()//정보들 저장
    {
        ObscuredPrefs.SetInt("heroCount", herocount);//영웅 수 저장
        for (int i = 0; i < PrefHeroList.Count; ++i)//모든 영웅들 갯수
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, PrefHeroList[i]);//각 영웅들 정보 저장
            ObscuredPrefs.SetString(heroKeys[i], System.Convert.ToBase64String(ms.GetBuffer()));
        }
    }
    /// <summary>
    /// A missing or empty string adds nothing to PrefHeroList, although Start has already added the
    /// key to heroKeys. Text that is not valid Base64 makes Convert.FromBase64String throw.
    /// </summary>
    public void Load(string key)//영웅 정보 불러오기
    {
        MyHeroes.HeroInfo h = new MyHeroes.HeroInfo();
        string stringData = ObscuredPrefs.GetString(key);
        if (!string.IsNullOrEmpty(stringData))
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(stringData));

            h = (MyHeroes.HeroInfo)bf.Deserialize(ms);
            PrefHeroList.Add(h);
            if (h.type.Equals("Normal"))//영웅의 타입에 맞게 카운팅
            {
                nCnt++;
            }
            else if (h.type.Equals("Epic"))
            {
                eCnt++;
            }
            else if (h.type.Equals("Unique"))
            {
                uCnt++;
            }
        }


    }



    /// <summary>
    /// "All" shows every child of contents. Any other type hides every child, then shows child i
    /// when heroBoxList[i] has that type. This relies on child order matching heroBoxList order,
    /// which the parenting loop and SetSiblingIndex maintain.
    /// </summary>
    public void setHeroBoxes(string compartType)//영웅 카테고리 
    {
        if (compartType.Equals("All"))//모두
        {
            for (int i = 0; i < contents.childCount; i++)
            {
                contents.GetChild(i).gameObject.SetActive(true);
            }
        }
        else//해당 타입
        {
            for (int i = 0; i < contents.childCount; i++)
            {
                contents.GetChild(i).gameObject.SetActive(false);
            }


            for (int i = 0; i < heroBoxList.Count; i++)
            {
                if (heroBoxList[i].GetComponent<HeroBoxController>().type.Equals(compartType))
                {
                    contents.GetChild(i).gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Each box is first reset to an unowned default. If a saved hero has the same id, the box then
    /// gets its takeIdx, level, extra levels, in-game marker, level text and items before its stats
    /// are computed. For example, level 30 with overLv 60 and overoverLv 5 shows "Lv.95".
    /// </summary>
    public void setAllHeroBoxInContents()
    {
        Lang Heronamelang = new Lang("HeroNameText", curruntLang, false);
        string engName = string.Empty;

        for (int i = 0; i < heroBoxList.Count; i++)
        {
            engName = Heronamelang.getString(heroBoxList[i].GetComponent<HeroBoxController>().id);

            heroBoxList[i].GetComponent<HeroBoxController>().index = i;
            // Unowned boxes get distinct negative take indices: box 0 gets -1 and box 3 gets -4.
            // This keeps them below any non-negative takeIdx in the take-order sorts.
            heroBoxList[i].GetComponent<HeroBoxController>().takeIdx = -1 - i;
            heroBoxList[i].GetComponent<HeroBoxController>().level = 0;
            heroBoxList[i].GetComponent<HeroBoxController>().setHeroIconName(heroBoxList[i].GetComponent<HeroBoxController>().id, engName);
            heroBoxList[i].GetComponent<HeroBoxController>().setItems("0", "0", "0", "0");
            // These are reset for every box because setHeroLevelUpstats below reads these shared
            // fields. Without the reset, an unowned box would get the previous owned hero's extra
            // levels.
            overLv = 0;
            overoverLv = 0;
            for (int j = 0; j < PrefHeroList.Count; j++)
            {
                if (PrefHeroList[j].id.Equals(heroBoxList[i].GetComponent<HeroBoxController>().id))
                {
                    heroBoxList[i].GetComponent<HeroBoxController>().index = i;
                    heroBoxList[i].GetComponent<HeroBoxController>().takeIdx = PrefHeroList[j].takeIdx;
                    heroBoxList[i].GetComponent<HeroBoxController>().level = getLevel(j);
                    overLv = ObscuredPrefs.GetInt(string.Format("{0}_overLv", heroBoxList[i].GetComponent<HeroBoxController>().id));
                    // overoverLv is read only when overLv is exactly 60; any other overLv leaves
                    // it at 0 even if a value is stored.
                    if (overLv == 60)
                    {
                        overoverLv = ObscuredPrefs.GetInt(string.Format("{0}_overoverLv", heroBoxList[i].GetComponent<HeroBoxController>().id));
                    }
                    else
                    {
                        overoverLv = 0;
                    }

                    if (PrefHeroList[j].ongame)
                    {
                        heroBoxList[i].GetComponent<HeroBoxController>().ongameImg.SetActive(true);
                    }
                    heroBoxList[i].GetComponent<HeroBoxController>().setHeroIconName(PrefHeroList[j].id, engName);
                    // The SpawnedHeroInfo component is enabled only when level plus overLv exceeds
                    // maxLv. overoverLv is not part of this test, though it is included in the
                    // displayed level.
                    if (heroBoxList[i].GetComponent<HeroBoxController>().level + overLv > maxLv)
                    {
                        heroBoxList[i].GetComponent<HeroBoxController>().heroLevel.GetComponent<SpawnedHeroInfo>().enabled = true;
                    }
                    heroBoxList[i].GetComponent<HeroBoxController>().heroLevel.text = string.Format("Lv.{0}", heroBoxList[i].GetComponent<HeroBoxController>().level + overLv + overoverLv);
                    heroBoxList[i].GetComponent<HeroBoxController>().setItems(PrefHeroList[j].weapon, PrefHeroList[j].shield, PrefHeroList[j].boots, PrefHeroList[j].ring);
                    break;
                }
            }
            setHeroLevelUpstats(heroBoxList[i].GetComponent<HeroBoxController>());

            // SetParent appends the box as the last child, so children end up in heroBoxList
            // order. Passing false keeps the box's local layout values.
            heroBoxList[i].transform.SetParent(contents.transform, false);
            heroBoxList[i].name = engName;
            // Level 0 means no saved hero matched. Such boxes are dimmed, and their button is
            // disabled while the heroes tutorial is unfinished. Legend boxes always have the
            // button disabled and get a darker icon.
            if (heroBoxList[i].GetComponent<HeroBoxController>().level == 0)
            {
                if (!ObscuredPrefs.GetBool("tuto_heroes"))
                {
                    heroBoxList[i].GetComponent<Button>().enabled = false;
                }
                heroBoxList[i].GetComponent<Image>().color = new Color32(100, 100, 100, 255);
                heroBoxList[i].GetComponent<HeroBoxController>().heroIcon.color = new Color32(200, 200, 200, 255);
                if (heroBoxList[i].GetComponent<HeroBoxController>().type.Equals("Legend"))
                {
                    heroBoxList[i].GetComponent<HeroBoxController>().heroIcon.color = new Color32(15, 15, 15, 255);
                    heroBoxList[i].GetComponent<Button>().enabled = false;
                }
            }
        }
        loadingObj.SetActive(false);
    }
    /// <summary>
    /// The choice is saved so Start can reapply it. "oldest" sorts by takeIdx ascending; "dps",
    /// "hp" and "level" sort that value descending; any other string sorts by takeIdx descending.
    /// Child order and each box's index then follow the new list order.
    /// </summary>
    public void sortBysortBtns(string mid)
    {
        ObscuredPrefs.SetString("sorthero_by", mid);
        if (mid.Equals("oldest"))
        {
            heroBoxList.Sort(new SortHeroAsc());
        }
        else
        {
            heroBoxList.Sort(new SortHeroDisc(mid));
        }

        int owned = 0;
        for (int i = 0; i < heroBoxList.Count; i++)
        {
            // Moves each PrefHeroList entry whose id matches the box's hero id to the next owned
            // position, so the saved heroes follow the boxes' order. Boxes of heroes not owned have
            // no entry and take no position.
            heroBoxList[i].transform.SetSiblingIndex(i);
            heroBoxList[i].GetComponent<HeroBoxController>().index = i;
            for (int j = 0; j < PrefHeroList.Count; j++)
            {
                if (heroBoxList[i].GetComponent<HeroBoxController>().id.Equals(PrefHeroList[j].id))
                {
                    MyHeroes.HeroInfo  h = PrefHeroList[owned];
                    PrefHeroList[owned] = PrefHeroList[j];
                    PrefHeroList[j] = h;
                    owned++;
                    break;
                }
            }
        }

    }


    /// <summary>
    /// Creates one box for each entry in item.ItemsList. cnt is set before setItem because setItem
    /// copies cnt into the count label. After the sort by gold, boxes are parented in order, and
    /// idx records each box's sorted position, which showItemDetail passes to the detail panel. The
    /// method ends by showing parts 0.
    /// </summary>
    public void LoadItems()
    {
        item.LoadItems();
        XmlLoader.setLoadFrom("XML/Item");

        for (int i = 0; i < item.ItemsList.Count; i++)
        {
            var MyHero_ItemBox = Resources.Load("myHero_ItemBox") as GameObject;
            GameObject temp = Instantiate(MyHero_ItemBox);
            temp.GetComponent<MyHeroItemController>().cnt = item.ItemsList[i].count;
            temp.GetComponent<MyHeroItemController>().setItem(item.ItemsList[i].id);
            temp.name = item.ItemsList[i].id;
            itemBoxList.Add(temp);

        }
        itemBoxList.Sort(new SortItemDisc());
        for (int i = 0; i < itemBoxList.Count; i++)
        {
            itemBoxList[i].transform.SetParent(itemContents.transform, false);

            itemBoxList[i].GetComponent<MyHeroItemController>().idx = i;

        }
        selectItemTab(0);
    }
    /// <summary>
    /// The generic Compare returns y compared to x, which gives descending order. The non-generic
    /// Compare swaps its arguments first, so it orders the opposite way.
    /// List&lt;GameObject&gt;.Sort with this comparer uses the generic one.
    /// </summary>
    public class SortHeroDisc : IComparer, IComparer<GameObject>
    {
        string mid;
        public SortHeroDisc(string what)
        {
            mid = what;
        }
        public int Compare(object x, object y)
        {
            return Compare((GameObject)y, (GameObject)x);
        }
        public int Compare(GameObject x, GameObject y)
        {
            if (mid.Equals("dps"))
            {
                // When either box has level 0, the pair is ordered by takeIdx descending instead.
                // For example, an owned x with takeIdx 2 against an unowned y with -3 returns -1,
                // so the owned box comes first.
                if (y.GetComponent<HeroBoxController>().level == 0)
                {
                    return y.GetComponent<HeroBoxController>().takeIdx.CompareTo(x.GetComponent<HeroBoxController>().takeIdx);

                }
                else if (x.GetComponent<HeroBoxController>().level == 0)
                {
                    return y.GetComponent<HeroBoxController>().takeIdx.CompareTo(x.GetComponent<HeroBoxController>().takeIdx);
                }
                return y.GetComponent<HeroBoxController>().dps.CompareTo(x.GetComponent<HeroBoxController>().dps);

            }
            else if (mid.Equals("hp"))
            {
                return y.GetComponent<HeroBoxController>().Calc_stat.hp.CompareTo(x.GetComponent<HeroBoxController>().Calc_stat.hp);
            }

            else if (mid.Equals("level"))
            {
                // Total level is level + overLv + overoverLv, the same number shown in the level
                // text.
                int ylv = y.GetComponent<HeroBoxController>().level + y.GetComponent<HeroBoxController>().overLv + y.GetComponent<HeroBoxController>().overoverLv;
                int xlv = x.GetComponent<HeroBoxController>().level + x.GetComponent<HeroBoxController>().overLv + x.GetComponent<HeroBoxController>().overoverLv;
                return ylv.CompareTo(xlv);

            }
            return y.GetComponent<HeroBoxController>().takeIdx.CompareTo(x.GetComponent<HeroBoxController>().takeIdx);

        }
    }
    /// <summary>
    /// Ascending takeIdx. Unowned boxes carry the negative values assigned in
    /// setAllHeroBoxInContents.
    /// </summary>
    public class SortHeroAsc : IComparer, IComparer<GameObject>
    {
        public SortHeroAsc()
        {
        }
        public int Compare(object x, object y)
        {
            return Compare((GameObject)x, (GameObject)y);
        }
        public int Compare(GameObject x, GameObject y)
        {
            return x.GetComponent<HeroBoxController>().takeIdx.CompareTo(y.GetComponent<HeroBoxController>().takeIdx);
        }
    }


    /// <summary>
    /// Orders item boxes by itemInfo.gold truncated to int, highest first. Both overloads keep the
    /// argument order, so they agree.
    /// </summary>
    public class SortItemDisc : IComparer, IComparer<GameObject>
    {
        public SortItemDisc()
        {
        }
        public int Compare(object x, object y)
        {
            return Compare((GameObject)x, (GameObject)y);
        }
        public int Compare(GameObject x, GameObject y)
        {
            return ((int)y.GetComponent<MyHeroItemController>().itemInfo.gold).CompareTo((int)x.GetComponent<MyHeroItemController>().itemInfo.gold);
        }
    }
    /// <summary>
    /// Shows boxes whose itemInfo.parts equals the argument and whose count is not zero, and hides
    /// the rest. With parts 0 and the heroes tutorial unfinished, showTutoPanel is called once for
    /// each box shown.
    /// </summary>
    public void selectItemTab(int parts)
    {
        for (int i = 0; i < itemBoxList.Count; i++)
        {
            if (itemBoxList[i].GetComponent<MyHeroItemController>().itemInfo.parts == parts && itemBoxList[i].GetComponent<MyHeroItemController>().cnt != 0)
            {
                if (parts == 0 && !ObscuredPrefs.GetBool("tuto_heroes"))
                {
                    TutorialController.instance.showTutoPanel();
                }
                itemBoxList[i].SetActive(true);
            }
            else
            {
                itemBoxList[i].SetActive(false);
            }
        }
    }
    private void loadingScreen()
    {
        LoadingController.sceneName = "gamemap";
        loadScene("loading");
    }
    /// <summary>
    /// Checks every 0.1 seconds. Only on Android does holding Escape trigger the return, after
    /// which the coroutine ends, so the switch is requested once.
    /// </summary>
    IEnumerator exit()
    {
        while (true)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKey(KeyCode.Escape))
                {
                    returnTotheGameMap();
                    yield break;

                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Disabling the exit button keeps it from starting the switch again. loadingScreen stores
    /// "gamemap" in LoadingController.sceneName, then opens the "loading" scene synchronously.
    /// </summary>
    public void returnTotheGameMap()
    {
        exitBtn.interactable = false;

        loadingScreen();
    }



    IEnumerator AsynchronousLoad(string scene)
    {

        AsyncOperation ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene);

        while (!ao.isDone)
        {
            yield return null;
        }
    }
    public void loadScene(string scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
    }
    /// <summary>
    /// Adds to the balance rather than subtracting, shows a floating number at the cristal label,
    /// and writes the label with plain ToString().
    /// </summary>
    public void addCristal(int cri)
    {
        HudText(cri, cristal.transform.position,"cri");
        myCristal = (ObscuredLong)myCristal + cri;
        cristal.text = myCristal.ToString();
        ObscuredPrefs.SetLong("lcristal", myCristal);

    }
    /// <summary>
    /// Does nothing when the "islow" pref is set. The popup is parented to the object named
    /// "Canvas" with worldPositionStays false, so the world position is assigned again afterwards.
    /// The tag "cri" selects blue; anything else gives yellow.
    /// </summary>
    private void HudText(int res, Vector3 pos, string tag)
    {
        if (ObscuredPrefs.GetBool("islow"))
        {
            return;
        }
        var HudTextUI = Resources.Load("HudTextUI") as GameObject;
        GameObject tmp = Instantiate(HudTextUI, pos, Quaternion.identity);
        tmp.transform.SetParent(GameObject.Find("Canvas").GetComponent<Canvas>().transform, false);
        tmp.transform.position = pos;
        tmp.GetComponent<HudTextUI>().setAnimationSpeed(0.2f);
        if(tag.Equals("cri"))
        {
            tmp.GetComponent<HudTextUI>().SetHudText(res.ToString(), new Color(0, 0.5f, 1, 1), 15);
        }else
        {
            tmp.GetComponent<HudTextUI>().SetHudText(res.ToString(), new Color(1, 1, 0, 1), 15);
        }
        
    }

    /// <summary>
    /// The coefficient comes from balance by type: 50 for Normal, 200 for Epic, 500 for Unique and
    /// 2000 for any other type. Reaching level L needs exp of at least the coefficient times
    /// 1+2+...+(L-1).
    /// </summary>
    public int getLevel(int idx)
    {
        int i = 0;
        int level = 1;
        int ExpCost = 0;
        int needtmpExp = 0;
        int expCoff = 0;
        float tmpExp = PrefHeroList[idx].exp;
        if (PrefHeroList[idx].type.Equals("Normal"))
        {
            expCoff = balance[0];
        }
        else if (PrefHeroList[idx].type.Equals("Epic"))
        {
            expCoff = balance[1];
        }
        else if (PrefHeroList[idx].type.Equals("Unique"))
        {
            expCoff = balance[2];
        }
        else
        {
            expCoff = balance[3];
        }
        ExpCost = level * expCoff;

        if (level > 1)
        {
            tmpExp = tmpExp - (needtmpExp - ExpCost);
        }

        // For example, a Normal hero with 300 exp passes thresholds 50, 150 and 300, since none is
        // above 300, and reaches level 4. The next threshold, 500, exceeds 300, so 4 is returned.
        // The cap is checked before each step, so a maxLv of 1 or less returns maxLv at once.
        while (true)
        {
            if (level >= maxLv)
                return level = maxLv;
            i += level;
            needtmpExp = i * expCoff;
            if (needtmpExp > PrefHeroList[idx].exp)
                return level;
            level++;
        }
    }
    //영웅의 레벨에 따른 능력 오르는 수치
    public void setHeroLevelUpstats(HeroBoxController mHero)
    {
        // Adds to mHero.stat in place, so it expects base stats on entry; a second call on the
        // same box adds the growth again. A hero at or above maxLv gains upStat.target once.
        if (mHero.level >= maxLv)
        {
            mHero.stat.target += mHero.upStat.target;
        }
        // Per-level growth is applied as (level-1) steps, one for each level above 1, so only
        // level 1 keeps the base stats.
        int tmpLv = mHero.level - 1;
        if (tmpLv > 0)
        {
            mHero.stat.atk = mHero.stat.atk + mHero.upStat.atk * tmpLv;
            mHero.stat.hp = mHero.stat.hp + mHero.upStat.hp * tmpLv;
            mHero.stat.armor = mHero.stat.armor + mHero.upStat.armor * tmpLv;
            // atkspeed decreases with level, which raises the per-second rate used for dps below.
            mHero.stat.atkspeed = mHero.stat.atkspeed - mHero.upStat.atkspeed * tmpLv;
            mHero.stat.atkrange = mHero.stat.atkrange + mHero.upStat.atkrange * tmpLv;
            mHero.stat.movespeed = mHero.stat.movespeed + mHero.upStat.movespeed * tmpLv;
            mHero.stat.critical = mHero.stat.critical + mHero.upStat.critical * tmpLv;
            mHero.stat.cri_chance = mHero.stat.cri_chance + mHero.upStat.cri_chance * tmpLv;
        }
        // Extra levels come from this controller's fields, not from mHero. Each one applies
        // AddStatus(true), which raises only atk and hp. From 45 extra levels on, target doubles,
        // after any maxLv bonus has been added.
        if (overLv > 0)
        {
            mHero.overLv = overLv;
            for (int i = 0; i < overLv; ++i)
            {
                AddStatus(true, mHero);
            }
            if (overLv >= 45)//45가중치 이상은 타겟 2배
            {
                mHero.stat.target *= 2;
            }
        }
        if (overoverLv > 0)
        {
            mHero.overoverLv = overoverLv;
            for (int i = 0; i < overoverLv; ++i)
            {
                AddStatus(true, mHero);
            }
        }


        // An empty passive string skips this step. Otherwise the passive gets the hero's base
        // level, levels up and applies itself to stat.
        if (mHero.passive.Length > 0)
        {
            mHero.mPassive = XmlLoader.getPassiveSkillInfo(mHero.passive);
            mHero.mPassive.herlv = mHero.level;
            mHero.mPassive.skillLevelUp();
            mHero.mPassive.setPassiveSkill(mHero.stat);
        }
        //그에 따른 장착 정보 스텟들 갱신

        mHero.weaponInfo = new ItemControl.ItemInfo();
        mHero.shieldInfo = new ItemControl.ItemInfo();
        mHero.bootsInfo = new ItemControl.ItemInfo();
        mHero.ringInfo = new ItemControl.ItemInfo();
        // "0" marks an empty slot, the same value setItems receives for unowned boxes. Only slots
        // other than "0" are looked up in the item XML.
        mHero.weaponInfo.id = "0";
        mHero.shieldInfo.id = "0";
        mHero.bootsInfo.id = "0";
        mHero.ringInfo.id = "0";
        XmlLoader.setLoadFrom("XML/Item");
        if (!mHero.weapon.name.Equals("0"))
        {
            mHero.weaponInfo = XmlLoader.setItemInfoByXml(mHero.weapon.name);
        }
        if (!mHero.shield.name.Equals("0"))
        {
            mHero.shieldInfo = XmlLoader.setItemInfoByXml(mHero.shield.name);
        }
        if (!mHero.boots.name.Equals("0"))
        {
            mHero.bootsInfo = XmlLoader.setItemInfoByXml(mHero.boots.name);
        }
        if (!mHero.ring.name.Equals("0"))
        {
            mHero.ringInfo = XmlLoader.setItemInfoByXml(mHero.ring.name);
        }
        mHero.mItems = new ItemStauts();
        mHero.setItemsInfoToHero();//장착한 아이템 정보들 불러오기
        // After setItemsInfoToHero, critical, cri_chance and atkrange in Calc_stat are overwritten
        // with the hero's own stat values.
        mHero.Calc_stat.critical = mHero.stat.critical;
        mHero.Calc_stat.cri_chance = mHero.stat.cri_chance;

        mHero.Calc_stat.atkrange = mHero.stat.atkrange;

        // Converts Calc_stat.atkspeed to a per-second rate. Values of 0 or below map to fixed
        // rates of 10, 12.5 or 100 by range, so 1/x is taken only for positive values. For
        // example, atk 120 with atkspeed 0.5 gives 2 per second and dps 240.
        float tmp_atkspeed = mHero.Calc_stat.atkspeed;
        if (mHero.Calc_stat.atkspeed <= -5)
        {
            tmp_atkspeed = 100;
        }
        else if (mHero.Calc_stat.atkspeed <= -1)
        {
            tmp_atkspeed = 12.5f;
        }
        else if (mHero.Calc_stat.atkspeed > -1 && mHero.Calc_stat.atkspeed <= 0)
        {
            tmp_atkspeed = 10f;
        }
        else
        {
            tmp_atkspeed = 1 / mHero.Calc_stat.atkspeed;
        }
        mHero.dps = (long)(mHero.Calc_stat.atk * tmp_atkspeed);
    }


    /// <summary>
    /// With over true, a Normal hero gains five times upStat.atk and other types gain it once. hp
    /// always grows, while the remaining stats grow only when over is false.
    /// </summary>
    public void AddStatus(bool over, HeroBoxController mHero)//level up 할때
    {

        if (over && mHero.type.Equals("Normal"))
        {
            mHero.stat.atk += mHero.upStat.atk * 5;
        }
        else
        {
            mHero.stat.atk += mHero.upStat.atk;
        }

        mHero.stat.hp += mHero.upStat.hp;
        if (!over)
        {
            mHero.stat.armor += mHero.upStat.armor;
            mHero.stat.atkspeed -= mHero.upStat.atkspeed;
            mHero.stat.atkrange += mHero.upStat.atkrange;
            mHero.stat.movespeed += mHero.upStat.movespeed;
            mHero.stat.critical += mHero.upStat.critical;//일반치명
            mHero.stat.cri_chance += mHero.upStat.cri_chance;//치명타율
        }
    }
}
