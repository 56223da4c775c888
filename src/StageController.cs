/*
 * Runs the stage-selection screen: it reads saved progress, currency and heroes from
 * ObscuredPrefs, builds either the stage list or the dungeon floor view, and lets the player fill
 * party slots and pick a stage before loading the play scene. Start must run first, because it
 * sets the static instance that StageInfo and other scripts call into, and it fills PrefHeroList
 * before setHeroBoxInContents builds the hero boxes. PrefHeroList, heroBoxList and heroKeys are
 * kept index-aligned, so PrefHeroList[i] describes heroBoxList[i] and is saved under heroKeys[i].
 * Party changes update partyBtn, PositionController.partyImgs and the hero data together, then
 * call Save.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StageController : MonoBehaviour
{
    public static StageController instance;

    private int nowGameLv;

    public List<string> heroKeys = new List<string>();
    public List<MyHeroes.HeroInfo> PrefHeroList = new List<MyHeroes.HeroInfo>();
    public List<GameObject> heroBoxList = new List<GameObject>();

    private int maxStage;
    public int stageCount;

    public Text gold;
    public Text cristal;

    private ObscuredLong myGold;
    private ObscuredLong myCristal;

    public string curruntLang;
    public Lang lang;

    private int herocount;

    public RectTransform heroContents;
    public RectTransform stageContents;

    public bool selectHero;
    public int onGameHeroes;

    public Image[] partyBtn;

    public Sprite nonHeroImg;
    public GameObject PartyArrowPanel;
    public int selectStage;
    public Text playBtnText;
    public GameObject startStageBtn;

    public Button exitBtn;

    public RectTransform canvasPanel;

    public int maxLv;
    public int overLv;
    public int overoverLv;

    public Button repeatBtn;
    public GameObject[] repeat;

	public GameObject isnotVip;
	public Text adCntTxt;

	public GameObject legendTabBtn;

	//dungeon
	public GameObject StagePanel;
	public GameObject DungeonPanel;
	public Text dungeonMaxFloorTxt;
	public Button dungeonBossBtn;

	/// <summary>
	/// Experience per level step for Normal, Epic and Unique heroes; any other type uses the last
	/// entry (see getLevel).
	/// </summary>
	public int[] balance = new int[] { 50, 200, 500, 2000 };

	public int dungeonFloor;
	public int maxFloor;
	public string dungeon_max;

	public List<Button> floors;

	public ItemSetController itemSetController;
	public GameObject repeatAdcnt;

	public RectTransform positionSelect;


	private void Start()
	{
		instance = this;
		curruntLang = ObscuredPrefs.GetString("language");
		maxLv = ObscuredPrefs.GetInt ("heromaxlevel");
        nowGameLv = ObscuredPrefs.GetInt("nowGameLv");

		// Dungeon mode shows unlocked floors; otherwise the numbered stage list is built. Both
		// read progress from the key "GameLv{n}_stage", for example "GameLv2_stage" when nowGameLv
		// is 2.
		if (ObscuredPrefs.GetBool("isdungeon"))
		{
			DungeonPanel.SetActive(true);
			maxFloor = ObscuredPrefs.GetInt(string.Format("GameLv{0}_stage", nowGameLv));
			// A saved value of 0 means no progress yet, so at least floor 1 is open; floors[0]
			// through floors[dungeonFloor - 1] become clickable.
			if (maxFloor == 0) dungeonFloor = 1;
			else dungeonFloor = maxFloor;

			for (int i = 0; i < dungeonFloor; i++)
			{
				floors [i].interactable = true;
			}

			lang = new Lang("SystemText", curruntLang, false);
			dungeon_max = lang.getString("stage_dungeon_max");
			dungeonMaxFloorTxt.text = string.Format (dungeon_max, dungeonFloor);
			// The boss button stays locked until the saved floor reaches 25.
			if(maxFloor < 25) dungeonBossBtn.interactable = false;

			if (!ObscuredPrefs.GetBool ("tuto_dungeon"))
			{
				TutorialController.instance.loadTutoList ("stage_dungeon");
				TutorialController.instance.showTutoPanel ();
			}
		}
		else
		{
			StagePanel.SetActive(true);
			XmlLoader.setLoadFrom("XML/GameLevels");
			stageCount = XmlLoader.getStageCount(string.Format ("game_{0}", nowGameLv));

			maxStage = ObscuredPrefs.GetInt(string.Format("GameLv{0}_stage", nowGameLv));
			// As with floors, no saved progress still unlocks stage 1.
			if (maxStage == 0) maxStage = 1;

			setStages();
		}

		myGold = ObscuredPrefs.GetLong("lgold");
		myCristal = ObscuredPrefs.GetLong("lcristal");

		gold.text = myGold.ToString("N0");
		cristal.text = myCristal.ToString("N0");

		itemSetController.setSetInfo();

		herocount = ObscuredPrefs.GetInt("heroCount");

		// Keys are 1-based: with heroCount 3 this loads "hero_1", "hero_2" and "hero_3". Load
		// skips empty entries, so PrefHeroList can end up shorter than heroKeys.
		for (int i = 0; i < herocount; i++)
		{
			string key = string.Format("hero_{0}",i + 1);
			heroKeys.Add(key);
			Load(key);
		}

		setHeroBoxInContents();

		StartCoroutine("exit");

		if (!ObscuredPrefs.GetBool ("tuto_stage")) 
		{			
			TutorialController.instance.loadTutoList ("stage");
			TutorialController.instance.showTutoPanel ();
			TutorialController.instance.disableBtns (-1);
		}

		// The second stage tutorial shows once, on the first visit after the first tutorial is
		// finished, and its flag is set at once so it does not repeat.
		if (ObscuredPrefs.GetBool ("tuto_stage") && !ObscuredPrefs.GetBool ("tuto_stage2")) 
		{	
			ObscuredPrefs.SetBool ("tuto_stage2", true);

			TutorialController.instance.loadTutoList ("stage2");
			TutorialController.instance.pointObj.gameObject.SetActive(false);
			TutorialController.instance.tutoPanel.transform.position = new Vector3 (0, 2.2f, 0);
			TutorialController.instance.showTutoPanel ();
		}

		if (ObscuredPrefs.GetString ("sorthero_by").Length > 0)
		{
			sortBysortBtns (ObscuredPrefs.GetString ("sorthero_by"));
		}

		// Non-VIP players cannot use the repeat button and instead see their stored ad count.
		if (ObscuredPrefs.GetBool ("isvip"))
        {
			repeatBtn.interactable = true;
		}
        else 
        {
			repeatBtn.interactable = false;
			lang = new Lang("SystemText", curruntLang, false);
			adCntTxt.text = string.Format(lang.getString("stage_adcound_text"), ObscuredPrefs.GetInt ("adcount"));
			repeatAdcnt.SetActive(true);
		}
			
		getOption("isrepeat");

		if (ObscuredPrefs.GetBool("dungeon_open"))
        {
			legendTabBtn.SetActive(true);
		}
    }

	/// <summary>
	/// Drops the static instance and other references when the scene object goes away.
	/// </summary>
	private void OnDestroy()
	{
		instance = null;
		gold = null;
		cristal = null;
		curruntLang = null;
		lang = null;
		heroKeys = null;
		PrefHeroList = null;
		heroBoxList = null;
		heroContents = null;
		stageContents = null;
		partyBtn = null;
		nonHeroImg = null;
		PartyArrowPanel = null;
		playBtnText = null;
		startStageBtn = null;
		exitBtn = null;
		canvasPanel = null;
		repeatBtn = null;
		repeat = null;
		isnotVip = null;
		adCntTxt = null;
		legendTabBtn = null;
		StagePanel = null;
		DungeonPanel = null;
		dungeonMaxFloorTxt = null;
		dungeonBossBtn = null;
		dungeon_max = null;
		floors = null;
		itemSetController = null;
		repeatAdcnt = null;
	}

	/// <summary>
	/// Writes each hero as a BinaryFormatter payload, Base64 encoded, under the key at the same
	/// index in heroKeys, so PrefHeroList order must match heroKeys order when this runs.
	/// </summary>
	public void Save()
	{
		ObscuredPrefs.SetInt ("heroCount", herocount);
		for (int i = 0; i < PrefHeroList.Count; i++)
		{
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream ms = new MemoryStream();
			bf.Serialize(ms, PrefHeroList[i]);
			ObscuredPrefs.SetString(heroKeys[i], System.Convert.ToBase64String(ms.GetBuffer()));
		}
	}

    /// <summary>
    /// Adds a hero only when a non-empty string is stored under the key; a missing key adds
    /// nothing.
    /// </summary>
    public void Load(string key)
    {
		MyHeroes.HeroInfo Hero = new MyHeroes.HeroInfo ();
		
		string str = ObscuredPrefs.GetString(key);

		if (!string.IsNullOrEmpty(str))
		{
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(str));
			Hero = (MyHeroes.HeroInfo)bf.Deserialize(ms);
			PrefHeroList.Add (Hero);	
		}
    }

    /// <summary>
    /// The first loop loads hero box data from XML for each saved hero. The second loop reads
    /// heroBoxList[i] and PrefHeroList[i] together, so they must describe the same hero in the same
    /// order.
    /// </summary>
    public void setHeroBoxInContents()
    {
		XmlLoader.setLoadFrom("XML/Hero");

        for (int i = 0; i < PrefHeroList.Count; i++)
        {
            XmlLoader._HeroesLoadForStageByXml(i, PrefHeroList[i].takeIdx, PrefHeroList[i].type,
                PrefHeroList[i].id);
        }

        for (int i = 0; i < heroBoxList.Count; i++)
        {
            // The level must be set before setHeroLevelUpstats, which scales stats by it.
            heroBoxList[i].GetComponent<StageBoxController>().level = getLevel(i, heroBoxList[i].GetComponent<StageBoxController>());
			heroBoxList[i].GetComponent<StageBoxController>().setHeroIconName(PrefHeroList[i].id, curruntLang);
            heroBoxList[i].GetComponent<StageBoxController>().prefWeapon = PrefHeroList[i].weapon;
            heroBoxList[i].GetComponent<StageBoxController>().prefShield = PrefHeroList[i].shield;
            heroBoxList[i].GetComponent<StageBoxController>().prefBoots = PrefHeroList[i].boots;
            heroBoxList[i].GetComponent<StageBoxController>().prefRing = PrefHeroList[i].ring;
			setHeroLevelUpstats(heroBoxList[i].GetComponent<StageBoxController>());

			heroBoxList[i].GetComponent<StageBoxController>().setHeroStatus(curruntLang);
			heroBoxList[i].name = heroBoxList[i].GetComponent<StageBoxController>().id;
            heroBoxList[i].transform.SetParent(heroContents.transform, false);

            // Heroes saved as in the party get their icon put back into slot onGameidx and are
            // counted in onGameHeroes.
            if (PrefHeroList[i].ongame)
            {
                onGameHeroes++;
                partyBtn[PrefHeroList[i].onGameidx].sprite = heroBoxList[i].GetComponent<StageBoxController>().heroIcon.sprite;
                heroBoxList[i].GetComponent<StageBoxController>().onGamePanel.SetActive(true);
                PositionController.instance.partyImgs[PrefHeroList[i].onGameidx].sprite = heroBoxList[i].GetComponent<StageBoxController>().heroIcon.sprite;
            }
        }
    }

	/// <summary>
	/// "All" shows every hero box; any other value shows only boxes whose type matches. This uses
	/// child i and heroBoxList[i] as the same hero, which sortBysortBtns keeps true through
	/// SetSiblingIndex.
	/// </summary>
	public void setHeroBoxes(string compartType)
	{
		if (compartType.Equals ("All")) 
		{
			for (int i = 0; i < heroContents.childCount; i++)
			{
				heroContents.GetChild (i).gameObject.SetActive (true);
			}
		} 
		else 
		{
			for (int i = 0; i < heroContents.childCount; i++)
			{
				heroContents.GetChild (i).gameObject.SetActive (false);
			}

			for (int i = 0; i < herocount; i++)
			{ 
				if (heroBoxList [i].GetComponent<StageBoxController> ().type.Equals (compartType))
				{
					heroContents.GetChild (i).gameObject.SetActive (true);
				}
			}
		}
	}

	/// <summary>
	/// Remembers the chosen order so that Start can apply it again.
	/// </summary>
	public void sortBysortBtns(string mid)
	{
		ObscuredPrefs.SetString ("sorthero_by", mid);

		if (mid.Equals ("oldest")) {
			heroBoxList.Sort (new SortAsc());
		} 
		else 
		{
			heroBoxList.Sort (new SortDisc(mid));
		}
		for (int i = 0; i < heroBoxList.Count; i++)
		{
			heroBoxList[i].transform.SetSiblingIndex(i);
			heroBoxList[i].GetComponent<StageBoxController> ().index = i;

			// After box i is placed, the matching PrefHeroList entry is swapped into position i by
			// id, so the two lists stay aligned for Save and the index lookups.
			for (int j = 0; j < PrefHeroList.Count; j++)
			{
				if (heroBoxList[i].gameObject.name.Equals(PrefHeroList[j].id))
				{
					MyHeroes.HeroInfo tempInfo = PrefHeroList[i];
					PrefHeroList[i] = PrefHeroList[j];
					PrefHeroList[j] = tempInfo;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Orders boxes from high to low by dps, hp or total level (level + overLv + overoverLv), and
	/// by takeIdx from low to high for any other key.
	/// </summary>
	public class SortDisc : IComparer, IComparer<GameObject>
	{
		private string mid;

		public SortDisc(string what)
		{
			mid = what;
		}

		public int Compare(GameObject x, GameObject y)
		{	
			if (mid.Equals ("dps")) 
			{
				return y.GetComponent<StageBoxController>().dps.CompareTo(x.GetComponent<StageBoxController>().dps);
			} 
			else if (mid.Equals ("hp")) 
			{
				return y.GetComponent<StageBoxController>().Calc_stat.hp.CompareTo(x.GetComponent<StageBoxController>().Calc_stat.hp);
			} 
			else if (mid.Equals ("level")) 
			{
				int lv1 = y.GetComponent<StageBoxController>().level + y.GetComponent<StageBoxController>().overLv + y.GetComponent<StageBoxController>().overoverLv;
				int lv2 = x.GetComponent<StageBoxController>().level + x.GetComponent<StageBoxController>().overLv + x.GetComponent<StageBoxController>().overoverLv;
				return lv1.CompareTo(lv2);
			}
			else 
			{
				return x.GetComponent<StageBoxController>().takeIdx.CompareTo(y.GetComponent<StageBoxController>().takeIdx);
			}
		}

		public int Compare(object x, object y)
		{
			return Compare((GameObject)y, (GameObject)x);
		}
	}

	/// <summary>
	/// Orders boxes by takeIdx from largest to smallest.
	/// </summary>
	public class SortAsc : IComparer, IComparer<GameObject>
	{
		public SortAsc()
		{
		}

		public int Compare(GameObject x, GameObject y)
		{			
			return y.GetComponent<StageBoxController>().takeIdx.CompareTo(x.GetComponent<StageBoxController>().takeIdx);
		}

		public int Compare(object x, object y)
		{
			return Compare((GameObject)x, (GameObject)y);
		}
	}
		
    /// <summary>
    /// With a hero selected, idx is the target slot. If that hero is already in slot i, it trades
    /// places with whoever is in slot idx, whose data moves to slot i, and the count drops by one
    /// so that the later +1 leaves it unchanged. If the hero is not in the party, whoever is in
    /// slot idx is removed first. With no hero selected, tapping a filled slot removes its hero.
    /// </summary>
    public void setHeroToParty(int idx)
    {
		bool noDuplication = true;

		if (selectHero)
		{
			for (int i = 0; i < partyBtn.Length; i++)
			{
				if (partyBtn[i].sprite.Equals(heroBoxList[StageBoxController.selectIdx].GetComponent<StageBoxController>().heroIcon.sprite))
				{
					partyBtn[i].sprite = partyBtn[idx].sprite;
					PositionController.instance.partyImgs [i].sprite = partyBtn [idx].sprite;

					for (int j = 0; j < heroBoxList.Count; j++)
					{
						if(heroBoxList[j].GetComponent<StageBoxController>().heroIcon.sprite.Equals(partyBtn[idx].sprite))
						{
							PrefHeroList [j] = changeHeroData (j, i, true); 
							heroBoxList [j].GetComponent<StageBoxController> ().onGamePanel.SetActive (true);
							noDuplication = false;
							break;
						}
					}
					onGameHeroes -= 1;
				}
			}

			// Only when no hero was moved into the selected hero's old slot is the occupant of idx
			// cleared; otherwise that occupant was just moved.
			if(noDuplication) removeOngameHero(idx);

			partyBtn[idx].sprite = heroBoxList[StageBoxController.selectIdx].GetComponent<StageBoxController>().heroIcon.sprite;
			PrefHeroList [StageBoxController.selectIdx] = changeHeroData (StageBoxController.selectIdx, idx, true); 
			heroBoxList [StageBoxController.selectIdx].GetComponent<StageBoxController> ().onGamePanel.SetActive (true);
			heroBoxList[StageBoxController.selectIdx].GetComponent<StageBoxController>().clickHeroToParty();
			PositionController.instance.partyImgs[idx].sprite = partyBtn[idx].sprite;
			Save ();
			onGameHeroes += 1;

			if (!ObscuredPrefs.GetBool ("tuto_stage") && TutorialController.instance.tutoIdx == 2) 
			{
				TutorialController.instance.showTutoPanel ();
			}

			if (selectStage > 0)
			{
				startStageBtn.SetActive(true);
				playBtnText.text = string.Format("STAGE{0} GO ~ !!", selectStage);
			}
        }
        else
        {
            if (partyBtn[idx].sprite.Equals(nonHeroImg))
            {
                //empty
            }
            else
            {
                removeOngameHero(idx);
				if (onGameHeroes == 0)
				{
					setNoOneInparty ();
				}
				Save();
            }
        }

		// During the first tutorial, the next tutorial step shows once all four slots are filled.
		if (!ObscuredPrefs.GetBool ("tuto_stage") && onGameHeroes == 4) 
		{
			TutorialController.instance.showTutoPanel ();
		}
    }

	public void setNoOneInparty()
	{
		startStageBtn.SetActive(false);
		lang = new Lang("SystemText", curruntLang, false);
		playBtnText.text = lang.getString("stage_noone");
	}

    /// <summary>
    /// Finds the hero by comparing its icon sprite with the slot's sprite, so each hero needs a
    /// distinct icon. It marks the hero as out of the party, resets the slot images to nonHeroImg
    /// and decrements onGameHeroes.
    /// </summary>
    private void removeOngameHero(int idx)
    {
        for (int i = 0; i < heroBoxList.Count; i++)
        {
            if (heroBoxList[i].GetComponent<StageBoxController>().heroIcon.sprite.Equals(partyBtn[idx].sprite))
            {
                MoaBonusController.insatance.DeleteMoaHero(partyBtn[idx].sprite.name);
				PrefHeroList [i] = changeHeroData (i, idx, false); 
                partyBtn[idx].sprite = nonHeroImg;
                PositionController.instance.partyImgs[idx].sprite = nonHeroImg;
                heroBoxList[i].GetComponent<StageBoxController>().onGamePanel.SetActive(false);
                onGameHeroes -= 1;
                break;
            }
        }

		if (!ObscuredPrefs.GetBool ("tuto_stage") && onGameHeroes != 4) 
		{
			TutorialController.instance.disableBtns (-1);				
		}
    }

	/// <summary>
	/// Builds a new HeroInfo with the party flag and slot set, copying the listed fields from
	/// PrefHeroList[heroIdx].
	/// </summary>
	private MyHeroes.HeroInfo changeHeroData(int heroIdx, int atkIdx, bool onGame)
	{
		return new MyHeroes.HeroInfo () 
		{
			ongame = onGame,
			onGameidx = atkIdx,
			takeIdx = PrefHeroList [heroIdx].takeIdx,
			id = PrefHeroList [heroIdx].id,
			exp = PrefHeroList [heroIdx].exp,
			type = PrefHeroList [heroIdx].type,
			weapon = PrefHeroList [heroIdx].weapon,
			shield = PrefHeroList [heroIdx].shield,
			boots = PrefHeroList [heroIdx].boots, 
			ring = PrefHeroList [heroIdx].ring
		};
	}

    /// <summary>
    /// Creates one button per stage, numbered from 1, and locks those past maxStage. For example,
    /// with stageCount 12 and maxStage 3, stages 1 to 3 are clickable, 5 and 10 show the chief
    /// marker and 12 shows the boss marker. Every other stage shows the normal marker.
    /// </summary>
    private void setStages()
    {
        for(int i = 0; i < stageCount; i++)
        {
            var stageBox = Resources.Load("stageInfo") as GameObject;

            GameObject stageButtons = Instantiate(stageBox);

            stageButtons.GetComponent<StageInfo>().stageNo.text = ((i + 1).ToString());

			stageButtons.transform.SetParent(stageContents.transform, false);

            if (i >= maxStage)
            {
                stageButtons.GetComponent<Button>().interactable = false;
            }

            // The last stage only gets the boss marker; the return skips the chief or normal check
            // for it.
            if (i == stageCount - 1)
            {
                stageButtons.GetComponent<StageInfo>().boss.SetActive(true);
                return;
            }

            if ((i + 1) % 5 == 0)
            {
                stageButtons.GetComponent<StageInfo>().cheif.SetActive(true);
            }
            else
            {
                stageButtons.GetComponent<StageInfo>().normal.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Finishing the stage tutorial is recorded here, on the first start. The chosen stage is
    /// stored under "stage" for the play scene before the loading scene opens.
    /// </summary>
    public void startGamePlay()
    {
		if (!ObscuredPrefs.GetBool ("tuto_stage")) 
		{
			ObscuredPrefs.SetBool ("tuto_stage", true);			
		}

		Destroy(GameObject.Find("bgm"));
		GameMapController.playing = false;

		ObscuredPrefs.SetInt ("stage", selectStage);
		loadingScreen ("playgame");
    }

    /// <summary>
    /// Loads the loading scene, which reads LoadingController.sceneName to know which scene comes
    /// next.
    /// </summary>
    private void loadingScreen(string scene)
    {
        LoadingController.sceneName = scene;
        loadScene("loading");
    }

    /// <summary>
    /// Checks for the Android back key every 0.1 s and leaves to the game map once it is pressed.
    /// </summary>
    private IEnumerator exit()
    {
        while (true)
        {
            if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
            {
                returnTotheGameMap("gamemap");
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void returnTotheGameMap(string scene)
    {
        exitBtn.interactable = false;
        loadingScreen (scene);
    }

    private IEnumerator AsynchronousLoad(string scene)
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

	/// <summary>
	/// Level n is reached when exp reaches standardValue × (1 + 2 + … + n). The loop returns the
	/// first level whose next threshold is above the hero's exp and sets needExp to that threshold.
	/// Example: Normal (50) with exp 120: level 1 needs 50, then iLevel becomes 3 and 3 × 50 = 150
	/// &gt; 120, so it returns 2 with needExp 150. When the count reaches maxLv, it returns maxLv
	/// without setting needExp.
	/// </summary>
	public int getLevel(int idx, StageBoxController mHero)
	{
        int iLevel = 0;
        int iRvl = 1;
        int iExp = 0;
        int iLastExp = 0;
        int standardValue = 0;

        int iHeroExp = PrefHeroList[idx].exp;

		mHero.exp = iHeroExp;

        if (PrefHeroList[idx].type.Equals("Normal"))
        {
            standardValue = balance[0];
        }
        else if (PrefHeroList[idx].type.Equals("Epic"))
        {
            standardValue = balance[1];
        }
        else if (PrefHeroList [idx].type.Equals ("Unique")) 
		{
			standardValue = balance[2];
        }
        else
        {
            standardValue = balance[3];
        }

        iLastExp = iRvl * standardValue;

        if (iRvl > 1)
        {
            iHeroExp -= (iExp - iLastExp);
        }

        while (true)
        {
			if (iRvl >= maxLv)
            {
				return iRvl = maxLv;
            }

            iLevel += iRvl;

            iExp = iLevel * standardValue;

            if (iExp > PrefHeroList[idx].exp)
            {
                mHero.needExp = iExp;
                return iRvl;
            }

            iRvl += 1;
        }
	}

    /// <summary>
    /// Applies all stat growth on top of the hero's base stats and expects level, upStat, type, id
    /// and the pref item ids to be set already. The order matters: level growth, over levels,
    /// passive skill and summon bonus come first, then items.
    /// </summary>
    public void setHeroLevelUpstats(StageBoxController mHero)
    {
		if (mHero.level == maxLv)
		{
			mHero.stat.target += mHero.upStat.target;
		}

        // Adds level - 1 steps of growth, one for each level above 1. Attack speed is
        // reduced because a lower value means faster attacks.
        int idx = mHero.level - 1;

        if (idx > 0)
		{			
			mHero.stat.atk += (mHero.upStat.atk * idx);
			mHero.stat.hp += (mHero.upStat.hp * idx);
			mHero.stat.armor += (mHero.upStat.armor * idx);
			mHero.stat.atkspeed -= (mHero.upStat.atkspeed * idx);
			mHero.stat.atkrange += (mHero.upStat.atkrange * idx);
			mHero.stat.movespeed += (mHero.upStat.movespeed * idx);
			mHero.stat.critical += (mHero.upStat.critical * idx);
			mHero.stat.cri_chance += (mHero.upStat.cri_chance * idx);
        }

		// These are controller fields, overwritten for each hero; overoverLv is read only when
		// overLv is exactly 60.
		overLv = ObscuredPrefs.GetInt (mHero.id + "_overLv");
		if(overLv == 60) overoverLv = ObscuredPrefs.GetInt (mHero.id + "_overoverLv");
		else overoverLv = 0;

		if (overLv > 0)
		{
			mHero.overLv = overLv;
			for (int i = 0; i < overLv; i++)
			{
				AddStatus (true, mHero);
			}
			// From over level 45 on, the target value is doubled once.
			if (overLv >= 45) 
			{
				mHero.stat.target *= 2;
			}
		}

		if (overoverLv > 0)
		{
			mHero.overoverLv = overoverLv;
			for (int i = 0; i < overoverLv; i++)
			{
				AddStatus (true, mHero);
			}
		}

		if (mHero.passive.Length > 0)
		{
			mHero.mPassive = XmlLoader.getPassiveSkillInfo (mHero.passive);

			mHero.mPassive.herlv = mHero.level;
			mHero.mPassive.skillLevelUp ();
			mHero.mPassive.setPassiveSkill (mHero.stat);
		}

		// summonbonus is a percentage: with 10, atk 200 becomes 220 and hp 1000 becomes 1200,
		// since hp uses twice the rate. The casts to int drop fractions.
		mHero.stat.atk += (int)(mHero.stat.atk * (ObscuredPrefs.GetFloat("summonbonus") * 0.01f));
		mHero.stat.hp += (int)(mHero.stat.hp * ((ObscuredPrefs.GetFloat("summonbonus") * 0.01f) * 2));

		mHero.weaponInfo = new ItemControl.ItemInfo ();
		mHero.shieldInfo = new ItemControl.ItemInfo ();
		mHero.bootsInfo = new ItemControl.ItemInfo ();
		mHero.ringInfo = new ItemControl.ItemInfo ();

		// An item id of "0" means an empty slot; only non-"0" pref ids are looked up in XML/Item.
		mHero.weaponInfo.id = "0";
		mHero.shieldInfo.id = "0";
		mHero.bootsInfo.id = "0";
		mHero.ringInfo.id = "0";

		XmlLoader.setLoadFrom ("XML/Item");
        if (!mHero.prefWeapon.Equals("0"))
        {
			mHero.weaponInfo = XmlLoader.setItemInfoByXml (mHero.prefWeapon);
        }

        if (!mHero.prefShield.Equals("0"))
        {
			mHero.shieldInfo = XmlLoader.setItemInfoByXml(mHero.prefShield);
        }

        if (!mHero.prefBoots.Equals("0"))
        {
			mHero.bootsInfo = XmlLoader.setItemInfoByXml(mHero.prefBoots);
        }

        if (!mHero.prefRing.Equals("0"))
        {
			mHero.ringInfo = XmlLoader.setItemInfoByXml(mHero.prefRing);
        }

        mHero.mItems = new ItemStauts ();

        mHero.setItemsInfoToHero();

		mHero.Calc_stat.critical = mHero.stat.critical;
		mHero.Calc_stat.cri_chance = mHero.stat.cri_chance;
		mHero.Calc_stat.atkrange = mHero.stat.atkrange;
    }

	/// <summary>
	/// With over set, only atk and hp grow, and Normal heroes get five times the atk step. Without
	/// it, every stat grows by one step and atkspeed falls.
	/// </summary>
	private void AddStatus(bool over, StageBoxController mHero)
	{
		if (over) {
			if (mHero.type.Equals ("Normal")) {
				mHero.stat.atk += (mHero.upStat.atk * 5);
			}
			else {
				mHero.stat.atk += mHero.upStat.atk;
			}
		}
		else {
			mHero.stat.atk += mHero.upStat.atk;
		}

		mHero.stat.hp += mHero.upStat.hp;

		if (!over) {
			mHero.stat.armor += mHero.upStat.armor;
			mHero.stat.atkspeed -= mHero.upStat.atkspeed;
			mHero.stat.atkrange += mHero.upStat.atkrange;
			mHero.stat.movespeed += mHero.upStat.movespeed;
			mHero.stat.critical += mHero.upStat.critical;
			mHero.stat.cri_chance += mHero.upStat.cri_chance;
		}
	}

	/// <summary>
	/// repeat[0] is shown when the pref is true and repeat[1] when it is false, so exactly one of
	/// them is visible.
	/// </summary>
	public void getOption(string pref)
	{
		if (ObscuredPrefs.GetBool (pref)) 
		{
			repeat [0].SetActive (true);
			repeat [1].SetActive (false);
		} 
		else {
			repeat [1].SetActive (true);
			repeat [0].SetActive (false);
		}
	}

	/// <summary>
	/// Flips the stored bool, then refreshes the two indicators.
	/// </summary>
	public void setOption(string arg)
	{
		ObscuredPrefs.SetBool (arg, !ObscuredPrefs.GetBool (arg));
		getOption (arg);
	}

	/// <summary>
	/// true selects floor 1 and false the highest unlocked floor; the start button appears only
	/// while someone is in the party.
	/// </summary>
	public void goDungeonFloor(bool fisrt)
	{
		startStageBtn.SetActive(false);
		if (fisrt) 
		{
			selectStage = 1;
		} 
		else 
		{
			selectStage = dungeonFloor;
		}
		if (onGameHeroes == 0)
		{
			setNoOneInparty();
		} 
		else 
		{
			playBtnText.text = string.Format("DUNGEON {0}F GO ~ !!", selectStage);
			startStageBtn.SetActive(true);
		}
	}

	/// <summary>
	/// Selects a given floor number, with the same rule that the party must not be empty.
	/// </summary>
	public void selectDungeonFloor(int num)
	{
		startStageBtn.SetActive(false);
		selectStage = num;
		if (onGameHeroes == 0)
		{
			setNoOneInparty();
		} 
		else 
		{
			playBtnText.text = string.Format("DUNGEON {0}F GO ~ !!", selectStage);
			startStageBtn.SetActive(true);
		}
	}

	/// <summary>
	/// Handles the boss choice the same way and labels it as a dungeon floor.
	/// </summary>
	public void selectBossStage(int stage)
	{
		startStageBtn.SetActive(false);
		selectStage = stage;
		if (onGameHeroes == 0)
		{
			setNoOneInparty();
		} 
		else 
		{
			playBtnText.text = string.Format("DUNGEON {0}F GO ~ !!", selectStage);
			startStageBtn.SetActive(true);
		}
	}
}
