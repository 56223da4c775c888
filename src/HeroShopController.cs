/*
 * Runs the hero-summon and item shop screen. Start reads the player's gold, crystals, heroes and
 * items from ObscuredPrefs, and the screen then draws heroes from three rarity pools paid in gold
 * or crystals, and buys items at full price or sells them at half. A summon is armed by
 * spawnHeroByGold or spawnHeroByCri and started by summonOkbtn. Its coroutine rolls a rarity for
 * each draw and hands the matching pool to summonHero, which adds the hero, raises its experience,
 * level or over-level, then saves. After every summon the changed pools drive new rates, button
 * states and the gold price. PrefHeroList and heroKeys stay index-aligned so Save can write each
 * hero under its key, and gold and crystals are written back to prefs whenever they change.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HeroShopController : MonoBehaviour
{
	/// <summary>
	/// Set in Start and cleared in OnDestroy, so it is null before the shop starts and after it is
	/// torn down.
	/// </summary>
	public static HeroShopController instance;

	public Text gold;
	public Text cristal;
	/// <summary>
	/// Kept in memory and mirrored to the "lgold" pref after each change; getGold returns the plain
	/// value.
	/// </summary>
	private ObscuredLong myGold;
	/// <summary>
	/// Gold price of one draw: 2000 from Start, multiplied by setNeedGold as pools empty; a 10-draw
	/// costs ten times this.
	/// </summary>
	private ObscuredLong needGold;
	private ObscuredLong myCristal;
	/// <summary>
	/// Crystal price of one draw, set to 100 in Start.
	/// </summary>
	private ObscuredLong needCri;
	private int gameLevel;
	/// <summary>
	/// Roll thresholds on a 0 to 100 scale for gold draws: unique when the roll is at most
	/// goldUniqueRate, epic when above it and at most goldEpicRate, normal otherwise. With 10 and 1
	/// that is 1% unique, 9% epic and 90% normal. A value of -1 turns a tier off because the roll
	/// is never negative.
	/// </summary>
	public ObscuredFloat goldEpicRate = 10f;
	public ObscuredFloat goldUniqueRate = 1f;
	/// <summary>
	/// Crystal draws give unique when the roll is at most this and epic otherwise, so 10 means 10%
	/// unique and 90% epic.
	/// </summary>
	public ObscuredFloat criUniqueRate = 10f;

	public Button heroTab;
	public Button itemTab;
	public Button dItemTab;
	public Button shopTab;
	public Button closeBtn;
	public Button skipBtn;

	public GameObject heroLoadPos;

	public Text heroName;
	public GameObject heroNameNormalBg;
	public GameObject heroNameEpicBg;
	public GameObject heroNameUniqueBg;
	public Animator circle1Bg;
	public Animator circle2Bg;
	public GameObject circle1;
	public GameObject circle2;
	public GameObject circle3;
	public GameObject epicEffect;
	public GameObject uniqueEffect;
	public GameObject papperLeft;
	public GameObject papperRight;

	/// <summary>
	/// Name of the coroutine summonOkbtn starts; it must match a method name exactly.
	/// </summary>
	private string summonBy;
	public string summonHeroType;

	private int summonTimes = 1;
	public Button[] summonButtons;
	public Button[] tabBtns;
	public Button AdBtn;

	public GameObject summonedHero;
	public Transform summonPoint;
	public Transform summonedPoint;

	public GameObject SpawnedHeroPanel;
	/// <summary>
	/// Result cards of recent draws, oldest first, capped at ten by spwanedHeroInfo.
	/// </summary>
	public List<GameObject> spawnedList = new List<GameObject>();
	public GameObject makeSureDialog;
	public GameObject dialog;
	public Text dialogTxt;

	/// <summary>
	/// Owned heroes; Save writes PrefHeroList[i] under heroKeys[i], so both lists must keep the
	/// same order.
	/// </summary>
	public List<MyHeroes.HeroInfo> PrefHeroList = new List<MyHeroes.HeroInfo>();
	public List<string> heroKeys = new List<string>();
	public string curruntLang;
	public Lang lang;
	public int herocount;
	/// <summary>
	/// Summon pools per rarity. The code treats each value as the hero's level: 0 marks a hero not
	/// yet owned, maxLv sends a draw to the over-level branch, and a hero whose over-level reaches
	/// overLvMax is removed.
	/// </summary>
	public Dictionary<string, int> normalHero_dic;
	public Dictionary<string, int> epicHero_dic;
	public Dictionary<string, int> uniqueHero_dic;
	public int maxLv;
	public int overLvMax;

	public RectTransform ItemContents;
	public Items item;
	public List<GameObject> itemBoxList = new List<GameObject>();
	public ItemDetailController itemDetail;
	public int selectItemIdx;
	public GameObject buyDialog;
	public Button buyBtn;
	public Button SellBtn;
	public Text itemCountTxt;
	public ObscuredInt itemCount;
	public ObscuredLong buySellGold;
	public ObscuredLong buySellCry;
	public bool buyOrSell = false;
	public Text buyOrSellTxt;
	public Text sellGoldTxt;
	public Text sellCryTxt;

	/// <summary>
	/// Summon stat bonus in percent; each new hero adds bonus (5), and the HP label shows twice
	/// this value.
	/// </summary>
	ObscuredFloat summonBonus;
	float bonus = 5f;
	public GameObject bonusPanel;
	public Text bonus_atk;
	public Text bonus_hp;
	public Text heroGrade;

	public Button returnExitBtn;

	public RectTransform canvasPanel;
	public Text needGoldTxt1;
	public Text needGoldTxt10;
	/// <summary>
	/// Let setNeedGold raise the price at most once for the normal pool and once for the epic pool.
	/// </summary>
	bool normalCntzero = false;
	bool epicCntzero = false;

	/// <summary>
	/// Ceiling for gold and crystals in addGold and addCristal; it lies below long.MaxValue, so
	/// adding an int to any value at or under it cannot overflow.
	/// </summary>
	public ObscuredLong MAXGOLDCRY = 9000000000000000000;

	/// <summary>
	/// Set by the summon coroutines so summonHero knows which currency to give back and which
	/// upgrade rule to use.
	/// </summary>
	bool summonByGold = false;

	public Text howCry;

	public bool isDungeonItem;
	public GameObject dungeonTab;

	public Button maxBtn;

	public long getCristal()
	{
		return (long)myCristal;
	}

	public long getGold()
	{
		return (long)myGold;
	}

	void Start()
	{
		instance = this;

		curruntLang = ObscuredPrefs.GetString("language");
		lang = new Lang("SystemText", curruntLang, false);

		// Ad reward text: 50 plus 2 per stage of game level 5 when any is cleared, else 40; stage
		// 5 shows 60.
		if (ObscuredPrefs.GetInt("GameLv5_stage") > 0)
		{
			howCry.text = string.Format(lang.getString("shop_howmany_by_ad"), 50 + ObscuredPrefs.GetInt("GameLv5_stage") * 2);
		}
		else
		{
			howCry.text = string.Format(lang.getString("shop_howmany_by_ad"), 40);
		}

		item.LoadItems(); //아이템 불러오고

		// Must follow LoadItems, because each shop box copies its owned count from item.ItemsList.
		LoadItemResources(); //아이템 리스트 출력

		gameLevel = ObscuredPrefs.GetInt("maxGameLv"); //게임레벨

		myGold = ObscuredPrefs.GetLong("lgold");
		myCristal = ObscuredPrefs.GetLong("lcristal");
		gold.text = myGold.ToString("N0"); //골드랑 크리
		cristal.text = myCristal.ToString("N0");

		herocount = ObscuredPrefs.GetInt("heroCount"); //히어로수
		// Builds the keys hero_1 to hero_N in order and loads the hero stored under each into
		// PrefHeroList.
		for (int i = 0; i < herocount; i++)
		{
			string key = string.Format("hero_{0}", i + 1);
			heroKeys.Add(key);
			Load(key);
		}

		maxLv = ObscuredPrefs.GetInt("heromaxlevel"); 
		overLvMax = ObscuredPrefs.GetInt("overlvmax");

		// The pools are built from PrefHeroList, so the heroes must be loaded first.
		normalHero_dic = XmlLoader.getHeroListForShop("Normal", PrefHeroList); //노말히어로 리스트
		epicHero_dic = XmlLoader.getHeroListForShop("Epic", PrefHeroList); //에픽히어로 리스트
		uniqueHero_dic = XmlLoader.getHeroListForShop("Unique", PrefHeroList); //유니크히어로 리스트

		needGold = 2000; //하나 스폰할때 들어가는 골드
		needCri = 100; //하나 스폰할때 들어가는 크리스탈

		// needGold must be set before these, since both end in setNeedGold, which multiplies it.
		// If the normal and epic pools are both empty, the first call turns 2000 into 10000 and
		// the second into 20000.
		setCriRates();
		setGoldRates();

		summonBonus = ObscuredPrefs.GetFloat("summonbonus");
		bonus_atk.text = string.Format("{0}%",summonBonus);
		bonus_hp.text = string.Format("{0}%", summonBonus*2);

		// Back-key watcher, started by name so the summon coroutines can stop and restart it.
		StartCoroutine("exit");


		// First visit: open the shop tutorial and grant its crystals 0.2 s later in loadTutos.
		if (!ObscuredPrefs.GetBool("tuto_shop0"))
		{
			TutorialController.instance.loadTutoList("shop");
			TutorialController.instance.showTutoPanel();
			TutorialController.instance.disableBtns(-1);
			Invoke("loadTutos", 0.2f);
		}

		if (ObscuredPrefs.GetBool("tuto_shop0") && !ObscuredPrefs.GetBool("tuto_shop1"))
		{
			TutorialController.instance.disableBtns(1);
		}

		// After the dungeon tutorial, open the dungeon-shop tutorial; setIsDungeonItem later marks
		// it done.
		if (ObscuredPrefs.GetBool("tuto_playdungeon2") && !ObscuredPrefs.GetBool("tuto_shopdungeon"))
		{
			TutorialController.instance.loadTutoList("shop_dungeon");
			TutorialController.instance.showTutoPanel();
		}

		if (ObscuredPrefs.GetBool("dungeon_open"))
		{
			dungeonTab.SetActive(true);
		}
  }

	/// <summary>
	/// Clearing the static instance makes later callers see null instead of a destroyed shop; the
	/// static ItemBoxController.beforImg is cleared as well.
	/// </summary>
	void OnDestroy()
	{
		instance = null;
		gold = null;
		cristal = null;
		heroTab = null;
		itemTab = null;
		dItemTab = null;
		shopTab = null;
		closeBtn = null;
		skipBtn = null;
		heroLoadPos = null;
		heroName = null;
		heroNameNormalBg = null;
		heroNameEpicBg = null;
		heroNameUniqueBg = null;
		circle1Bg = null;
		circle2Bg = null;
		circle1 = null;
		circle2 = null;
		circle3 = null;
		epicEffect = null;
		uniqueEffect = null;
		papperLeft = null;
		papperRight = null;
		summonBy = null;
		summonHeroType = null;
		summonButtons = null;
		tabBtns = null;
		AdBtn = null;
		summonedHero = null;
		summonPoint = null;
		summonedPoint = null;
		SpawnedHeroPanel = null;
		spawnedList = null;
		makeSureDialog = null;
		dialog = null;
		dialogTxt = null;
		curruntLang = null;
		lang = null;
		PrefHeroList = null;
		heroKeys = null;
		normalHero_dic = null;
		epicHero_dic = null;
		uniqueHero_dic = null;
		ItemContents = null;
		item = null;
		itemBoxList = null;
		itemDetail = null;
		buyDialog = null;
		buyBtn = null;
		SellBtn = null;
		itemCountTxt = null;
		buyOrSellTxt = null;
		sellGoldTxt = null;
		sellCryTxt = null;
		bonusPanel = null;
		bonus_atk = null;
		bonus_hp = null;
		heroGrade = null;
		returnExitBtn = null;
		canvasPanel = null;
		needGoldTxt1 = null;
		needGoldTxt10 = null;
		howCry = null;
		dungeonTab = null;
		maxBtn = null;

		ItemBoxController.beforImg = null;
	}

	/// <summary>
	/// tuto_shop0_given keeps the 100-crystal gift to one time, even if the tutorial reopens before
	/// tuto_shop0 is set by the first crystal summon.
	/// </summary>
	void loadTutos()
	{
		if (!ObscuredPrefs.GetBool("tuto_shop0") && !ObscuredPrefs.GetBool("tuto_shop0_given"))
		{
			addCristal(100);
			ObscuredPrefs.SetBool("tuto_shop0_given", true);
		}
	}

	/// <summary>
	/// Rates change here only for empty pools and are never put back to their defaults. An empty
	/// epic pool makes every crystal draw unique (100), and an empty unique pool makes every draw
	/// epic (-1). The later check wins when both apply. With both pools empty, the crystal buttons
	/// (indexes 2 and 3) are disabled.
	/// </summary>
	void setCriRates()
	{
		if (epicHero_dic.Count == 0)
		{
			criUniqueRate = 100;
		}
		if (uniqueHero_dic.Count == 0)
		{
			criUniqueRate = -1;
		}

		if (uniqueHero_dic.Count == 0 && epicHero_dic.Count == 0)
		{
			summonButtons[2].interactable = false;
			summonButtons[3].interactable = false;
		}
		else {
			summonButtons[2].interactable = true;
			summonButtons[3].interactable = true;
		}
		setNeedGold();
	}

	/// <summary>
	/// The checks run in order and later ones override earlier ones, which settles the combined
	/// cases. Normal and unique both empty passes the unique-only block (10, -1) and ends at (100,
	/// -1), so every gold draw is epic. With all three pools empty, the gold buttons (0 and 1) are
	/// disabled and the name text shows the all-heroes message.
	/// </summary>
	void setGoldRates()
	{
		if (normalHero_dic.Count == 0) //노말이 없으면 에픽 90퍼 유니크 10퍼
		{
			goldEpicRate = 100;
			goldUniqueRate = 10;
		}

		if (epicHero_dic.Count == 0) //에픽이 없으면 유니크 10퍼
        {
			goldEpicRate = -1;
			goldUniqueRate = 10;
		}

		if (uniqueHero_dic.Count == 0) //유니크만 없을 때
		{
			goldEpicRate = 10;
			goldUniqueRate = -1;
		}

		if (normalHero_dic.Count == 0 && epicHero_dic.Count == 0) //노말 에픽 없으면 유니크 100퍼
		{
			goldEpicRate = -1;
			goldUniqueRate = 100;
		}

		if (uniqueHero_dic.Count == 0 && normalHero_dic.Count == 0) //유니크 노말 없으면 에픽 100퍼
		{
			goldEpicRate = 100;
			goldUniqueRate = -1;
		}

		if (uniqueHero_dic.Count == 0 && epicHero_dic.Count == 0) //에픽이랑 유니크 없으면 노말 100퍼
		{
			goldEpicRate = -1;
			goldUniqueRate = -1;
		}

		if (uniqueHero_dic.Count == 0 && epicHero_dic.Count == 0 && normalHero_dic.Count ==0) //전부 없으면 뽑기 불가
        {
			summonButtons[0].interactable = false;
			summonButtons[1].interactable = false;

			heroName.enabled = true;
			lang = new Lang("SystemText", curruntLang, false);
			heroName.text = lang.getString("shop_allhero");
        }
        else
        {
			summonButtons[0].interactable = true;
			summonButtons[1].interactable = true;
		}		

		setNeedGold();
	}

	/// <summary>
	/// Only arms the summon; nothing is spent until summonOkbtn confirms.
	/// </summary>
	public void spawnHeroByGold(int times)
	{
		summonTimes = times;
		summonBy = "sawpnByGoldCorutine";
	}

	public void spawnHeroByCri(int times)
	{
		summonTimes = times;
		summonBy = "sawpnByCriCorutine";
	}

	public void summonOkbtn()
	{
		
		// Removes the model shown by the previous summon before a new one starts.
		Destroy(summonedHero);
		StartCoroutine(summonBy, summonTimes);
		makeSureDialog.SetActive(false);
	}

	/// <summary>
	/// The full price is checked before any draw, so 10 draws at 2000 need 20000 gold. Gold is then
	/// taken after each draw and saved at once.
	/// </summary>
	IEnumerator sawpnByGoldCorutine(int times)
	{
		summonByGold = true;
		if (myGold < needGold*times)
		{
			lang = new Lang("SystemText", curruntLang, false);
			StartCoroutine("showDialog", lang.getString("shop_notgold"));
			yield break;
		}
		skipBtn.gameObject.SetActive(true);
		// A 10-draw runs at triple time scale, which also shortens every WaitForSeconds, and
		// clears the previous result cards.
		if (times == 10) {
			Time.timeScale = 3.0f;
			destroyAllSpwanHeroInfo ();
		}
		// The back-key watcher is stopped so the scene cannot be left in the middle of a summon.
		StopCoroutine("exit");
		setBtnsInteractible(false);

		for (int i = 0; i < times; i++)
		{
			summonHeroType = string.Empty;
			setEffectsToFalse();
			// Animations run only while the skip button is visible; Skip hides it, so the
			// remaining draws go straight to results.
			if (skipBtn.gameObject.activeSelf)
			{
				StartCoroutine("summonHeroCircleEffect");
			}

			// Roll in [0, 100]; the rate fields describe how the thresholds map to rarities.
			float rand = UnityEngine.Random.Range(0f, 100f);

			if (rand > goldUniqueRate && rand <= goldEpicRate)
            {
				summonHeroType = "Epic";
				yield return StartCoroutine (summonHero(epicHero_dic));
			}
			else if(rand <= goldUniqueRate)
            {
				summonHeroType = "Unique";
				yield return StartCoroutine(summonHero(uniqueHero_dic));
			}
			else 
			{
				summonHeroType = "Normal";

				yield return StartCoroutine(summonHero(normalHero_dic));
			}

			myGold = myGold - needGold;
			gold.text = myGold.ToString("N0");
			ObscuredPrefs.SetLong("lgold", myGold);

			// Effects are hidden three seconds later, without holding up the next draw.
			StartCoroutine(SetObjectsFalse());
			circleOff();
		}		
		setBtnsInteractible(true);
		Time.timeScale = 1.0f;

		// Draws can remove maxed heroes from a pool, so rates, button states and the gold price
		// are worked out again; setNeedGold may raise the price for the next summon.
		setGoldRates();
		setCriRates();
		

		StartCoroutine("exit");
		skipBtn.gameObject.SetActive(false);

    GamePlayController.instance.SaveToCloud();
  }

	/// <summary>
	/// Unlike the gold path, crystals are taken and saved before each draw. Crystal draws never use
	/// the normal pool.
	/// </summary>
	IEnumerator sawpnByCriCorutine(int times)
	{
		summonByGold = false;

		if (myCristal < needCri*times)
		{
			lang = new Lang("SystemText", curruntLang, false);
			StartCoroutine("showDialog", lang.getString("shop_notcri"));
			yield break;
		}

		skipBtn.gameObject.SetActive(true);
		if (times == 10) {
			Time.timeScale = 3.0f;
			destroyAllSpwanHeroInfo ();
		}

		StopCoroutine("exit");
		setBtnsInteractible(false);
		for (int i = 0; i < times; i++)
		{
			summonHeroType = string.Empty;
			setEffectsToFalse();

			myCristal = myCristal - needCri;
			cristal.text = myCristal.ToString("N0");
			ObscuredPrefs.SetLong("lcristal", myCristal);

			if (skipBtn.gameObject.activeSelf)
			{
				StartCoroutine("summonHeroCircleEffect");
			}
			float rand = UnityEngine.Random.Range(0f, 100f);

			if (rand <= criUniqueRate)
			{
				summonHeroType = "Unique";

				yield return StartCoroutine(summonHero(uniqueHero_dic));
			}
			else
			{
				summonHeroType = "Epic";
				yield return StartCoroutine(summonHero(epicHero_dic));
			}
			StartCoroutine(SetObjectsFalse());
			circleOff();			
		}
		setBtnsInteractible(true);
		Time.timeScale = 1.0f;


		
		setGoldRates();
		setCriRates();

		StartCoroutine("exit");
		skipBtn.gameObject.SetActive(false);


		// The first crystal summon completes the first shop tutorial step and moves the tutorial
		// on.
		if (!ObscuredPrefs.GetBool("tuto_shop0"))
		{
			ObscuredPrefs.SetBool("tuto_shop0", true);
			TutorialController.instance.showTutoPanel();
			TutorialController.instance.disableBtns(1);
		}

		GamePlayController.instance.SaveToCloud();
  }

	/// <summary>
	/// Locks or unlocks navigation and every summon button around a summon. The dungeon item tab is
	/// touched only while its tab is shown, the bonus panel follows the flag, and the grade label
	/// is always hidden. Unlocking enables all summon buttons, so setGoldRates and setCriRates must
	/// run afterwards to disable those whose pools are empty.
	/// </summary>
	void setBtnsInteractible(bool btn)
	{
		heroTab.interactable = btn;
		itemTab.interactable = btn;
		if (dungeonTab.activeSelf)
		{
			dItemTab.interactable = btn;
		}
		shopTab.interactable = btn;
		closeBtn.interactable = btn;
		AdBtn.interactable = btn;

		for (int i = 0; i < summonButtons.Length; i++)
		{
			summonButtons[i].interactable = btn;
		}

		bonusPanel.SetActive(btn);
		heroGrade.gameObject.SetActive(false);
	}

	/// <summary>
	/// Clears the previous draw's effects and model before the next draw.
	/// </summary>
	void setEffectsToFalse()
	{
		epicEffect.SetActive(false);
		uniqueEffect.SetActive(false);
		Destroy(summonedHero);
	}

	/// <summary>
	/// Waits three seconds of scaled time, so it ends sooner at the raised time scales.
	/// </summary>
	IEnumerator SetObjectsFalse()
	{
		yield return new WaitForSeconds(3.0f);
		epicEffect.SetActive(false);
		uniqueEffect.SetActive(false);
		papperLeft.SetActive(false);
		papperRight.SetActive(false);
	}

	void circleOff()
    {
		circle1Bg.enabled = false;
		circle2Bg.enabled = false;
		circle1.SetActive(false);
		circle2.SetActive(false);
		circle3.SetActive(false);
	}

	/// <summary>
	/// Runs beside summonHero: circle 1 at once, circle 2 after 4 s, circle 3 after 3 more.
	/// summonHero waits 5 s and then 5 s more, so the model appears after circle 3 on the same
	/// clock.
	/// </summary>
	IEnumerator summonHeroCircleEffect()
	{
		MakeEffect("Sound/Shop_spwanHero", transform.position);

		circle1Bg.enabled = true;
		circle1.SetActive(true);
		StartCoroutine("fadeAlpha", circle1.GetComponent<Image>());
		yield return new WaitForSeconds(4.0f);
		circle2Bg.enabled = true;
		circle2.SetActive(true);
		StartCoroutine("fadeAlpha", circle2.GetComponent<Image>());
		yield return new WaitForSeconds(3.0f);
		circle3.SetActive(true);
		yield return new WaitForSeconds(3.0f);
	}

	/// <summary>
	/// Resets alpha to 0, then adds 10/255 alpha every 0.05 s. The byte counter rises by 5 and the
	/// loop stops when it reads 255, after 50 additions; 255 is exactly 51 times 5, so the counter
	/// reaches it before it could wrap.
	/// </summary>
	IEnumerator fadeAlpha(Image img)
	{
		img.color = new Color32(255, 255, 255, 0);
		byte time = 0;
		while (true)
		{
			time += 5;
			if (time == 255)
				break;

			img.color += new Color32(0, 0, 0, 10);
			yield return new WaitForSeconds(0.05f);
		}
	}

	/// <summary>
	/// Picks a hero id from the pool at random with equal odds. It plays the reveal unless skipped,
	/// then updates the hero by one of four rules: not owned (value 0), at maxLv, gold draw, or
	/// crystal draw. The caller must set summonHeroType and summonByGold first.
	/// </summary>
	IEnumerator summonHero(Dictionary<string, int> summon)
	{
		if (summon.Count == 0)
		{
			// The pool emptied during this summon and the rates are only set again after it: nothing
			// comes out, so nothing is paid. Crystals were taken before the draw and are given back;
			// gold is taken after it, so the same amount is added first.
			if (summonByGold) myGold = myGold + needGold;
			else addCristal((int)needCri);
			yield break;
		}

		string msg = string.Empty;

		List<string> keyList = new List<string>(summon.Keys);
		int rand = UnityEngine.Random.Range(0, keyList.Count);


		// Over-levels above maxLv are kept per hero id in prefs, apart from the pool value.
		int maxOverLv = ObscuredPrefs.GetInt(string.Format("{0}_overLv", keyList[rand]));
		// Reveal only when not skipped: 5 s of build-up, the rarity effect, 5 s more, then the
		// model is spawned at summonPoint and moved to summonedPoint over 2 s.
		if (skipBtn.gameObject.activeSelf)
		{
			yield return new WaitForSeconds(5.0f);

			string heroPath;

			if (summonHeroType.Equals("Epic"))
			{
				epicEffect.SetActive(true);
				heroPath = "Hero/Epic/{0}";
			}
			else if(summonHeroType.Equals("Unique"))
			{
				uniqueEffect.SetActive(true);
				heroPath = "Hero/Unique/{0}";
			}
			else
			{
				heroPath = "Hero/Normal/{0}";

			}

			yield return new WaitForSeconds(5.0f);
			if (summonedHero)
			{
				Destroy(summonedHero);
			}

			summonedHero = LoadHeroResources(string.Format(heroPath, keyList[rand]), summonPoint.position);
			if (summonHeroType.Equals("Epic"))
			{
				heroNameEpicBg.SetActive(true);
				heroNameNormalBg.SetActive(false);
				heroNameUniqueBg.SetActive(false);
				MakeEffect("Sound/Shop_spwanHero_Epic", transform.position);
			}
			else if (summonHeroType.Equals("Unique"))
			{
				heroNameNormalBg.SetActive(false);
				heroNameEpicBg.SetActive(false);
				heroNameUniqueBg.SetActive(true);
				papperLeft.SetActive(true);
				papperRight.SetActive(true);
				MakeEffect("Sound/Shop_spwanHero_Unique", transform.position);
			}
			else
			{
				MakeEffect("Sound/Shop_spwanHero_Normal", transform.position);
				heroNameNormalBg.SetActive(true);
				heroNameEpicBg.SetActive(false);
				heroNameUniqueBg.SetActive(false);
			}
			summonedHero.SetActive(true);

			iTween.MoveTo(summonedHero, summonedPoint.position, 2.0f);
		}

		// New hero: the starting experience depends on gameLevel and rarity. Each value is exactly
		// where setLevel reaches the level floor that addExp and addLevel use for that game level,
		// e.g. Normal 500 gives level 5 and 39000 gives level 40.
		if (summon[keyList[rand]] == 0)
		{
			msg = "NEW";

			MyHeroes.HeroInfo newHero;
			newHero = new MyHeroes.HeroInfo();
			newHero.ongame = false;
			newHero.id = keyList[rand];
			newHero.type = summonHeroType;

			if (gameLevel == 1)
			{
				if (summonHeroType.Equals("Normal"))
				{
					newHero.exp = 500;
				}
				else if (summonHeroType.Equals("Epic"))
				{
					newHero.exp = 2000;
				}
				else
				{
					newHero.exp = 5000;
				}
			}
			else if (gameLevel == 2)
			{
				if (summonHeroType.Equals("Normal"))
				{
					newHero.exp = 39000;
				}
				else if (summonHeroType.Equals("Epic"))
				{
					newHero.exp = 38000;
				}
				else
				{
					newHero.exp = 22500;
				}
			}
			else if (gameLevel >= 3)
			{
				if (summonHeroType.Equals("Normal"))
				{
					newHero.exp = 39000;
				}
				else if (summonHeroType.Equals("Epic"))
				{
					newHero.exp = 87000;
				}
				else
				{
					newHero.exp = 95000;
				}
			}
			else
			{
 				newHero.exp = 0;
			}

			newHero.weapon = "0";
			newHero.shield = "0";
			newHero.boots = "0";
			newHero.ring = "0";

			// takeIdx and the new key hero_{n} both come from the incremented herocount, so Save
			// writes one more numbered entry and stores the new count.
			int newTakeIdx = ++herocount;

			heroKeys.Add(string.Format("hero_{0}", newTakeIdx));
			newHero.takeIdx = newTakeIdx;
			PrefHeroList.Add(newHero);
			// Re-added with its level from setLevel, so the next draw of this id takes an upgrade
			// branch instead of NEW.
			summon.Remove(keyList[rand]);
			summon.Add(keyList[rand], setLevel(newHero.exp,newHero.type));

			// Each new hero adds 5 points to the summon bonus, so 10% attack / 20% HP becomes 15%
			// / 30%, stored at once.
			bonusPanel.SetActive(true);
			summonBonus += bonus;
			bonus_atk.text = string.Format("{0}%", summonBonus);
			bonus_hp.text = string.Format("{0}%", summonBonus*2);
			ObscuredPrefs.SetFloat("summonbonus", summonBonus);
			heroGrade.gameObject.SetActive(true);
			if (summonHeroType.Equals("Epic"))
			{
				heroGrade.text = new Lang("SystemText", curruntLang, false).getString("myhero_hero_epictab");
			}
			else if(summonHeroType.Equals("Unique"))
			{
				heroGrade.text = new Lang("SystemText", curruntLang, false).getString("myhero_hero_uniquetab");
			}
			else
            {
				heroGrade.text = new Lang("SystemText", curruntLang, false).getString("myhero_hero_normaltab");
			}
		}
		else if (summon[keyList[rand]] == maxLv)
		{

			// Hero at the level cap: gold adds 1 over-level, while crystals add 2 to 4 (the int
			// upper bound of Random.Range is exclusive), clamped at overLvMax, with upperLv cut to
			// the gain actually made. At 8 with overLvMax 10, a roll of 4 gives 12, which is set
			// to 10, and the message reads MAX+2.
			int upperLv = 1;
			if (summonByGold)
			{
				maxOverLv += upperLv;
			}
			else
            {
				upperLv = UnityEngine.Random.Range(2, 5);
				maxOverLv += upperLv;
				if (maxOverLv >= overLvMax)
				{
					upperLv -= (maxOverLv - overLvMax);
					maxOverLv = overLvMax;
				}
			}
			
			msg = string.Format("MAX+{0}", upperLv);
			ObscuredPrefs.SetInt(string.Format("{0}_overLv", keyList[rand]), maxOverLv);
		}
		else if (summonByGold)
		{
			// Owned hero below the cap on a gold draw: the message shows the same amount addExp
			// adds, e.g. 250 × 3 = 750 EXP for a Normal at gameLevel 2.
			addExp(keyList[rand], summon);
			if (summonHeroType.Equals("Normal"))
			{
				msg = string.Format("{0}EXP", 250 * (gameLevel+1));
			}
			else if (summonHeroType.Equals("Epic"))
			{
				msg = string.Format("{0}EXP", 1000 * (gameLevel + 1));
			}
			else
            {
				msg = string.Format("{0}EXP", 2500 * (gameLevel + 1));

			}
		}
		else
		{
			// Crystal draw: addLevel raises the hero one level.
			addLevel(keyList[rand], summon);
			msg = "LEVEL UP";
		}

		lang = new Lang("HeroNameText", curruntLang, false);
		string lvNameTxt = "Lv.{0} {1}";
		// The shown level is the pool level plus the over-level, e.g. 60 + 3 shows Lv.63.
		heroName.text = string.Format(lvNameTxt, summon[keyList[rand]] + maxOverLv, lang.getString(keyList[rand]));
		heroName.enabled = true;
		spwanedHeroInfo(keyList[rand], msg, heroName.text, summonHeroType);
		// Every hero is saved after each draw, not only at the end of the summon.
		Save();

		// A hero whose over-level reaches overLvMax leaves the pool and is not drawn again this
		// session.
		if (maxOverLv >= overLvMax)
		{
			maxOverLv = overLvMax;
			summon.Remove(keyList[rand]);
		}
	}

	/// <summary>
	/// Builds a result card from the SpawnedHero prefab with the hero's snapshot sprite, message,
	/// name text and rarity, placed under SpawnedHeroPanel. Only ten are kept: when ten exist, the
	/// oldest is destroyed before the new one is added.
	/// </summary>
	void spwanedHeroInfo(string heroId, string msg, string _lvName, string _type)
	{
		GameObject ori = Resources.Load("SpawnedHero") as GameObject;
		GameObject inst = Instantiate(ori);

		Image img = Resources.Load<Image>(string.Format("Herosnap/{0}", heroId));
		inst.GetComponent<SpawnedHeroInfo>().heroImg.sprite = img.sprite;
		inst.GetComponent<SpawnedHeroInfo>().info.text = msg;
		inst.GetComponent<SpawnedHeroInfo>().lvName = _lvName;
		inst.GetComponent<SpawnedHeroInfo>().type = _type;
		inst.GetComponent<SpawnedHeroInfo>().heroId = heroId;
		inst.transform.SetParent(SpawnedHeroPanel.transform, false);

	
		if (spawnedList.Count == 10)
		{
			Destroy(spawnedList[0]);
			spawnedList.RemoveAt(0);
		}
		spawnedList.Add(inst);
	}

	/// <summary>
	/// Destroys the cards from the last to the first, then empties the list.
	/// </summary>
	void destroyAllSpwanHeroInfo() {
		for (int i = spawnedList.Count - 1; i >= 0; i--) {
			Destroy (spawnedList [i]);
		}
		spawnedList.Clear ();
	}

	/// <summary>
	/// Stops the Animator on every card now in spawnedList.
	/// </summary>
	public void disableAnimationSpawnHeroInfo()
    {
		Animator[] animationList = new Animator[spawnedList.Count];
		for (int i = 0; i < spawnedList.Count; i++)
        {
			animationList[i] = spawnedList[i].GetComponent<Animator>();
			animationList[i].enabled = false;
		}
	}

	/// <summary>
	/// Replaces the first PrefHeroList entry with this id by a copy whose experience is first
	/// raised to a floor for the game level, then increased. Each floor is the exact start of a
	/// level: at gameLevel 2, a Normal below level 40 jumps to 39000 = 50 × 780. The gain is 250,
	/// 1000 or 2500 times (gameLevel + 1), and the pool value is refreshed from setLevel. With no
	/// matching id, nothing changes.
	/// </summary>
	void addExp(string summonId, Dictionary<string, int> summon)
	{
		for (int i = 0; i < PrefHeroList.Count; i++)
		{

			if (PrefHeroList[i].id.Equals(summonId))
			{
				MyHeroes.HeroInfo UpdateHero;
				UpdateHero = new MyHeroes.HeroInfo();

				UpdateHero.ongame = PrefHeroList[i].ongame;
				UpdateHero.onGameidx = PrefHeroList[i].onGameidx;
				UpdateHero.takeIdx = PrefHeroList[i].takeIdx; 
				UpdateHero.id = PrefHeroList[i].id;
				UpdateHero.type = PrefHeroList[i].type;
				UpdateHero.exp = PrefHeroList[i].exp;

				// The level comes from the stored experience, before any floor is applied.
				int heroLv = setLevel(PrefHeroList[i].exp, UpdateHero.type);

				if (gameLevel == 1)
				{
					if (PrefHeroList[i].type.Equals("Normal"))
					{
						if(heroLv < 5)
							UpdateHero.exp = 500;
					}
					else if (PrefHeroList[i].type.Equals("Epic"))
					{
						if (heroLv < 5)
							UpdateHero.exp = 2000;
					}
					else
					{
						if(heroLv <5)
							UpdateHero.exp = 5000;
					}
				}
				else if (gameLevel == 2)
				{
					if (PrefHeroList[i].type.Equals("Normal"))
					{
						if (heroLv < 40)
							UpdateHero.exp = 39000;
					}
					else if (PrefHeroList[i].type.Equals("Epic"))
					{
						if (heroLv < 20)
							UpdateHero.exp = 38000;
					}
					else
					{
						if (heroLv < 10)
							UpdateHero.exp = 22500;
					}
				}
				else if (gameLevel >= 3)
				{
					if (PrefHeroList[i].type.Equals("Normal"))
					{
						if(heroLv < 40)
							UpdateHero.exp = 39000;
					}
					else if (PrefHeroList[i].type.Equals("Epic"))
					{
						if (heroLv < 30)
							UpdateHero.exp = 87000;
					}
					else
					{
						if(heroLv < 20)
							UpdateHero.exp = 95000;
					}
				}
				
				// A Normal at level 45 on gameLevel 2 keeps its experience here and then gains
				// 750.
				if (PrefHeroList[i].type.Equals("Normal"))
				{
					UpdateHero.exp += 250 * (gameLevel + 1);
				}
				else if (PrefHeroList[i].type.Equals("Epic"))
				{
					UpdateHero.exp += 1000 * (gameLevel + 1);
				}
				else
				{
					UpdateHero.exp += 2500 * (gameLevel + 1);

				}

				UpdateHero.weapon = PrefHeroList[i].weapon;
				UpdateHero.shield = PrefHeroList[i].shield;
				UpdateHero.boots = PrefHeroList[i].boots;
				UpdateHero.ring = PrefHeroList[i].ring;

				PrefHeroList[i] = UpdateHero;

				summon.Remove(summonId);
				summon.Add(summonId, setLevel(UpdateHero.exp, UpdateHero.type));
				break;
			}
		}
	}

	/// <summary>
	/// Uses the same copy-and-replace and floors as addExp, but the gain is the type's level step
	/// times the current level: 50, 200 or 500 × level. In setLevel the gap from level L to L+1 is
	/// exactly that step times L. So a hero with no floor applied rises by one level unless maxLv
	/// caps it: a Normal at 500 (level 5) gains 250 and reaches 750, the start of level 6.
	/// </summary>
	void addLevel(string summonId, Dictionary<string, int> summon)
	{
		for (int i = 0; i < PrefHeroList.Count; i++)
		{

			if (PrefHeroList[i].id.Equals(summonId))
			{

				MyHeroes.HeroInfo UpdateHero;
				UpdateHero = new MyHeroes.HeroInfo();

				UpdateHero.ongame = PrefHeroList[i].ongame;
				UpdateHero.onGameidx = PrefHeroList[i].onGameidx;
				UpdateHero.takeIdx = PrefHeroList[i].takeIdx; 
				UpdateHero.id = PrefHeroList[i].id;
				UpdateHero.type = PrefHeroList[i].type;
				UpdateHero.exp = PrefHeroList[i].exp;

				int heroLv = setLevel(PrefHeroList[i].exp, UpdateHero.type);

				if (gameLevel == 1)
				{
					if (PrefHeroList[i].type.Equals("Normal"))
					{
						if (heroLv < 5)
							UpdateHero.exp = 500;
					}
					else if (PrefHeroList[i].type.Equals("Epic"))
					{
						if (heroLv < 5)
							UpdateHero.exp = 2000;
					}
					else
					{
						if (heroLv < 5)
							UpdateHero.exp = 5000;
					}
				}
				else if (gameLevel == 2)
				{
					if (PrefHeroList[i].type.Equals("Normal"))
					{
						if (heroLv < 40)
							UpdateHero.exp = 39000;
					}
					else if (PrefHeroList[i].type.Equals("Epic"))
					{
						if (heroLv < 20)
							UpdateHero.exp = 38000;
					}
					else
					{
						if (heroLv < 10)
							UpdateHero.exp = 22500;
					}
				}
				else if (gameLevel >= 3)
				{
					if (PrefHeroList[i].type.Equals("Normal"))
					{
						if (heroLv < 40)
							UpdateHero.exp = 39000;
					}
					else if (PrefHeroList[i].type.Equals("Epic"))
					{
						if (heroLv < 30)
							UpdateHero.exp = 87000;
					}
					else
					{
						if (heroLv < 20)
							UpdateHero.exp = 95000;
					}
				}

				if (PrefHeroList[i].type.Equals("Normal"))
				{
					UpdateHero.exp += 50 * heroLv;
				}
				else if (PrefHeroList[i].type.Equals("Epic"))
				{
					UpdateHero.exp += 200 * heroLv;
				}
				else
				{
					UpdateHero.exp += 500 * heroLv;

				}
				UpdateHero.weapon = PrefHeroList[i].weapon;
				UpdateHero.shield = PrefHeroList[i].shield;
				UpdateHero.boots = PrefHeroList[i].boots;
				UpdateHero.ring = PrefHeroList[i].ring;

				PrefHeroList[i] = UpdateHero;

				summon.Remove(summonId);
				summon.Add(summonId, setLevel(UpdateHero.exp, UpdateHero.type));
				break;
			}
		}
	}

	/// <summary>
	/// Hiding the skip button makes the loops and summonHero skip the remaining animations, and the
	/// time scale of 100 hurries waits still running; the summon coroutine sets the scale back to 1
	/// when it ends.
	/// </summary>
	public void Skip()
	{
		skipBtn.gameObject.SetActive(false);
		Time.timeScale = 100.0f;
	}

	/// <summary>
	/// Writes the hero count, then each hero serialized with BinaryFormatter and Base64-encoded,
	/// under the key at the same index in heroKeys.
	/// </summary>
	public void Save()
	{
		ObscuredPrefs.SetInt("heroCount", herocount);

		for (int i = 0; i < PrefHeroList.Count; i++)
		{
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream ms = new MemoryStream();

			bf.Serialize(ms, PrefHeroList[i]);
			ObscuredPrefs.SetString(heroKeys[i], Convert.ToBase64String(ms.GetBuffer()));
		}
	}

	/// <summary>
	/// Instantiates a hero prefab as a display model, keeping the prefab's name, and destroys its
	/// collider, rigidbody and the listed hero components; PassiveControl is removed only when
	/// present.
	/// </summary>
	public GameObject LoadHeroResources(string path, Vector3 pos)
	{
		GameObject ori = Resources.Load(path) as GameObject;
		GameObject inst = Instantiate(ori, pos, Quaternion.identity);
		inst.name = ori.name;

		Destroy(inst.GetComponent<BoxCollider2D>());
		Destroy(inst.GetComponent<HeroMove>());
		Destroy(inst.GetComponent<HeroControl>());
		Destroy(inst.GetComponent<HeroSkillControl>());
		Destroy(inst.GetComponent<Rigidbody2D>());
		Destroy(inst.GetComponent<FindEnemy>());
		Destroy(inst.GetComponent<ItemControl>());

		if (inst.GetComponent<PassiveControl>())
		{
			Destroy(inst.GetComponent<PassiveControl>());
		}
		return inst;
	}

	/// <summary>
	/// Adds the hero stored under key to PrefHeroList; an empty or missing value adds nothing.
	/// </summary>
	public void Load(string key)
	{
		MyHeroes.HeroInfo load;
		load = new MyHeroes.HeroInfo();


		string Base64String = ObscuredPrefs.GetString(key);

		if (!string.IsNullOrEmpty(Base64String))
		{
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(Base64String));


			load = (MyHeroes.HeroInfo)bf.Deserialize(ms);
			
				PrefHeroList.Add(load);
			
		}
	}

	/// <summary>
	/// Level from experience: with step 50 for Normal, 200 Epic, 500 Unique and 2000 Legend, the
	/// loop returns the first L whose step × (1 + … + L) exceeds exp, capped at maxLv. Normal with
	/// 500: the totals 50, 150, 300 and 500 do not exceed it, 750 does, so level 5. An exp of 0
	/// gives level 1.
	/// </summary>
	public int setLevel(int exp, string type)
	{
		int lv = 0;
		int plusHeroLv;
		int countToLevel = 1;
		int levelByCount = exp;
		if (type.Equals("Epic"))
		{
			plusHeroLv = 200;
		}
		else if (type.Equals("Unique"))
		{
			plusHeroLv = 500;
		}
		else if (type.Equals("Legend"))
        {
			plusHeroLv = 2000;
        }
		else
		{
			plusHeroLv = 50;
		}


		while (true)
		{
			if (countToLevel >= maxLv)
			{
				countToLevel = maxLv;
				break;
			}
			lv = lv + countToLevel;

			levelByCount = lv * plusHeroLv;

			if (levelByCount > exp)
			{
				break;
			}
			countToLevel += 1;
		}

		return countToLevel;
	}


	/// <summary>
	/// Creates one shop box per item id from XmlLoader, copying the owned count from item.ItemsList
	/// when there is one. The boxes are then sorted by gold price, lowest first, parented under
	/// ItemContents and numbered by their sorted position in idx. Tab 0 is shown first.
	/// </summary>
	void LoadItemResources()
	{
		List<string> itemList = XmlLoader.getItemListForShop();
		
		for (int i=0; i < itemList.Count; i++)
        {
			GameObject ori = Resources.Load("Shop_ItemBox") as GameObject;
			GameObject inst = Instantiate(ori);
			for (int j = 0; j < item.ItemsList.Count; j++)
			{
				if (item.ItemsList[j].id.Equals(itemList[i]))
				{
					inst.GetComponent<ItemBoxController>().cnt = item.ItemsList[j].count;
					break;
				}
			}
			inst.GetComponent<ItemBoxController>().setItem(itemList[i]);
			inst.name = itemList[i];
			
			itemBoxList.Add(inst);
		}

		itemBoxList.Sort(new SortItemDisc());
		for (int i = 0; i < itemBoxList.Count; i++)
		{
			itemBoxList[i].transform.SetParent(ItemContents.transform, false);
			itemBoxList[i].GetComponent<ItemBoxController>().idx = i;
		}

		selectItemTab(0);
	}

	/// <summary>
	/// Compares boxes by their item's gold price cast to int, lowest first; the non-generic Compare
	/// casts and forwards.
	/// </summary>
	public class SortItemDisc : IComparer, IComparer<GameObject>
	{
		public int Compare(GameObject x, GameObject y)
		{
			
			return ((int)x.GetComponent<ItemBoxController>().itemInfo.gold).CompareTo((int)y.GetComponent<ItemBoxController>().itemInfo.gold);
		}
		public int Compare(object x, object y)
		{
			return Compare((GameObject)x, (GameObject)y);
		}
	}

	/// <summary>
	/// Shows only the boxes whose item parts value equals the argument and hides the rest.
	/// </summary>
	public void selectItemTab(int parts)
	{
		for (int i = 0; i < itemBoxList.Count; i++)
		{
			if (itemBoxList[i].GetComponent<ItemBoxController>().itemInfo.parts == parts)
			{
				itemBoxList[i].SetActive(true);
			}
			else
			{
				itemBoxList[i].SetActive(false);
			}
		}
	}

	public void SaveGoldandCri()
	{
		ObscuredPrefs.SetLong("lgold", myGold);
		ObscuredPrefs.SetLong("lcristal", myCristal);
	}

	/// <summary>
	/// Records whether the selected item comes from the dungeon list, which decides where
	/// buyOrSellItem and the dialogs read it. The dungeon-shop tutorial pointer is shown and marked
	/// done on the first dungeon selection that follows the dungeon tutorial while the tab is
	/// shown.
	/// </summary>
	public void setIsDungeonItem(bool tf)
    {
		isDungeonItem = tf;
		if(isDungeonItem && ObscuredPrefs.GetBool("tuto_playdungeon2")
			&& !ObscuredPrefs.GetBool("tuto_shopdungeon") && dungeonTab.activeSelf)
        {
			TutorialController.instance.showTutoPanel();
			TutorialController.instance.setPoint();
			TutorialController.instance.tutoPanel.transform.position = new Vector3(0f, -2f, 0f);
			ObscuredPrefs.SetBool("tuto_shopdungeon", true);
		}
	}

	/// <summary>
	/// Completes the dialog for itemCount units of the selected shop or dungeon item. Totals are
	/// summed unit by unit: buying needs both totals covered, while selling pays half of each
	/// total, truncated, so 3 units at 150 gold return 450 × 0.5 = 225. Stock and the box count
	/// change by itemCount, then items, gold and crystals are saved and the count goes back to 0.
	/// </summary>
	public void buyOrSellItem()
	{
		ItemControl.ItemInfo itemInfo;
		if (isDungeonItem)
		{
			itemInfo = DungeonItemController.instance.itemBoxList[selectItemIdx].GetComponent<DungeonItemBoxController>().itemInfo;
		}
		else
		{
			itemInfo = itemBoxList[selectItemIdx].GetComponent<ItemBoxController>().itemInfo;
		}
		
		if (buyOrSell)
		{
			long sumGold = 0;
			long sumCri = 0;
			for (int i = 0; i < itemCount; i++)
			{
				sumGold += itemInfo.gold;
				sumCri += itemInfo.cri;
			}
			if (myGold < sumGold)
			{
				// Not enough for the whole quantity: the dialog closes and nothing is spent.
				StartCoroutine("showDialog", lang.getString("shop_notgold"));
				buyDialog.SetActive(false);
				return;
			}
			else if (myCristal < sumCri)
			{
				StartCoroutine("showDialog", lang.getString("shop_notcri"));
				buyDialog.SetActive(false);
				return;
			}
			else
			{
				if(sumGold != 0)
                {
					// Spending is shown as a negative floating amount.
					HudText(-sumGold, gold.transform.position, "gold");
				}				
				if(sumCri != 0)
                {
					HudText(-sumCri, cristal.transform.position, "cri");
				}
				myGold -= sumGold;
				myCristal -= sumCri;
				for (int i = 0; i < itemCount; i++)
				{
					item.addItem(itemInfo.id);
				}

				if (!isDungeonItem)
				{
					itemBoxList[selectItemIdx].GetComponent<ItemBoxController>().cnt += itemCount;
					itemBoxList[selectItemIdx].GetComponent<ItemBoxController>().setItemCnt();
				}
				else
				{
					DungeonItemController.instance.itemBoxList[selectItemIdx].GetComponent<DungeonItemBoxController>().cnt += itemCount;
					DungeonItemController.instance.itemBoxList[selectItemIdx].GetComponent<DungeonItemBoxController>().setItemCnt();
				}

				// Buying the wood sword during the item tutorial completes that step and points to
				// the next one, lowered by 0.5 on devices flagged isIphoneX.
				if (!ObscuredPrefs.GetBool("tuto_shop1") && itemInfo.id.Equals("woodSword"))
				{
					float safeareaY = 0;
					if (Application.platform == RuntimePlatform.IPhonePlayer && IphoneResController.instance != null && IphoneResController.instance.isIphoneX)
					{
						safeareaY = -0.5f;
					}

					ObscuredPrefs.SetBool("tuto_shop1", true);
					TutorialController.instance.showTutoPanel();
					TutorialController.instance.pointObj.transform.position = new Vector3(2.5f, 4.0f+safeareaY, 0f);
					TutorialController.instance.pointObj.transform.Rotate(0, 0, 180);
				}

			}
		}
		else
		{
			long sumGold = 0;
			long sumCri = 0;
			for (int i = 0; i < itemCount; i++)
			{
				
				sumGold += itemInfo.gold;
				sumCri += itemInfo.cri;
			}
			sumGold = (long)(sumGold * 0.5f);
			sumCri = (long)(sumCri * 0.5f);
			if (sumGold != 0)
			{
				HudText(sumGold, gold.transform.position, "gold");
			}
			
			if (sumCri != 0)
			{
				HudText(sumCri, cristal.transform.position, "cri");
			}
			myGold += sumGold;
			myCristal += sumCri;
			for (int i=0; i<itemCount; i++)
			{
				
				item.deleteItem(itemInfo.id);
			}
			

			if (!isDungeonItem)
			{
				itemBoxList[selectItemIdx].GetComponent<ItemBoxController>().cnt -= itemCount;
				itemBoxList[selectItemIdx].GetComponent<ItemBoxController>().setItemCnt();
			}
			else
			{
				DungeonItemController.instance.itemBoxList[selectItemIdx].GetComponent<DungeonItemBoxController>().cnt -= itemCount;
				DungeonItemController.instance.itemBoxList[selectItemIdx].GetComponent<DungeonItemBoxController>().setItemCnt();
			}

		}
		gold.text = myGold.ToString("N0");
		cristal.text = myCristal.ToString("N0");
		MakeEffect("Sound/Shop_buy", transform.position);
		item.saveItems();
		SaveGoldandCri();
		itemCount = 0;
		itemCountTxt.text = itemCount.ToString();
		

		buyDialog.SetActive(false);
	}

	/// <summary>
	/// Opens the dialog for one unit. Buying checks only that a single unit is affordable, since
	/// buyOrSellItem checks the full quantity, and the max button is off for buying; selling needs
	/// at least one owned. Unit prices show at full price for buying and at half, truncated, for
	/// selling, so 75 gold sells for 37.
	/// </summary>
	public void showBuyOrSellDialog(bool buy)
	{
		
		ItemControl.ItemInfo itemInfo;
		if (isDungeonItem)
		{
			itemInfo = DungeonItemController.instance.itemBoxList[selectItemIdx].GetComponent<DungeonItemBoxController>().itemInfo;
		}
		else
		{
			itemInfo = itemBoxList[selectItemIdx].GetComponent<ItemBoxController>().itemInfo;
		}

		lang = new Lang("SystemText", curruntLang, false);
		if (buy)
		{
			maxBtn.interactable = false;
			buyOrSell = true;
			buyOrSellTxt.text = lang.getString("shop_buyitem");


			if (itemInfo.Equals(null))
			{
				StartCoroutine("showDialog", lang.getString("shop_selectitem"));
				return;
			}
			else if (myGold < itemInfo.gold)
			{
				StartCoroutine("showDialog", lang.getString("shop_notgold"));
				buyDialog.SetActive(false);
				return;
			}
			else if (myCristal < itemInfo.cri)
			{
				StartCoroutine("showDialog", lang.getString("shop_notcri"));
				buyDialog.SetActive(false);
				return;
			}
			buyDialog.SetActive(true);
		}
		else
		{
			maxBtn.interactable = true;
			buyOrSell = false;
			buyOrSellTxt.text = lang.getString("shop_sellitem");

			if (item.getItemCnt(itemInfo.id) > 0)
			{
				buyDialog.SetActive(true);
			}
			else
			{
				StartCoroutine("showDialog", lang.getString("shop_noitem"));
			}

		}

		itemCount = 1;

		itemCountTxt.text = itemCount.ToString();

		if (!buyOrSell)
		{
			buySellGold = (long)(itemInfo.gold * 0.5f);
			buySellCry = (long)(itemInfo.cri * 0.5f);
		}
		else
		{
			buySellGold = (long)itemInfo.gold;
			buySellCry = (long)itemInfo.cri;
		}
		sellGoldTxt.text = buySellGold.ToString("N0");
		sellCryTxt.text = buySellCry.ToString("N0");

	}

	/// <summary>
	/// Sets the count to every owned unit and shows the totals from the unit prices set by
	/// showBuyOrSellDialog, e.g. 4 owned at 37 shows 148.
	/// </summary>
	public void itemCntToMax()
	{
		ItemControl.ItemInfo itemInfo;
		if (isDungeonItem)
		{
			itemInfo = DungeonItemController.instance.itemBoxList[selectItemIdx].GetComponent<DungeonItemBoxController>().itemInfo;
		}
		else
		{
			itemInfo = itemBoxList[selectItemIdx].GetComponent<ItemBoxController>().itemInfo;
		}
		itemCount = item.getItemCnt(itemInfo.id);
		itemCountTxt.text = item.getItemCnt(itemInfo.id).ToString();
		sellGoldTxt.text = (buySellGold * itemCount).ToString("N0");
		sellCryTxt.text = (buySellCry * itemCount).ToString("N0");
	}

	/// <summary>
	/// Hides the reveal effects and the summoned model when leaving the summon view, without
	/// destroying the model.
	/// </summary>
	public void changeTab()
    {
		
		papperLeft.SetActive(false);
		papperRight.SetActive(false);
        epicEffect.SetActive(false);
        uniqueEffect.SetActive(false);

		if (summonedHero)
		{
			summonedHero.SetActive(false);
		}
		
	}

	/// <summary>
	/// Shows a message for 2 s of scaled time; turning the dialog off first restarts it when it is
	/// already open.
	/// </summary>
	IEnumerator showDialog(string txt)
	{
		dialog.SetActive(false);
		dialogTxt.text = txt;
		dialog.SetActive(true);
		yield return new WaitForSeconds(2.0f);
		dialog.SetActive(false);
	}

	/// <summary>
	/// Starts the item tutorial until tuto_shop1 is set; tuto_shop1_given keeps the 2000 gold gift
	/// to one time.
	/// </summary>
	public void itemTutorial()
	{
		if (!ObscuredPrefs.GetBool("tuto_shop1"))
		{
            if (!ObscuredPrefs.GetBool("tuto_shop1_given"))
            {
				ObscuredPrefs.SetBool("tuto_shop1_given", true);
				addGold(2000);
			}
			TutorialController.instance.loadTutoList("item");
			TutorialController.instance.showTutoPanel();
		}

	}

	/// <summary>
	/// Raises the draw price once when the normal pool empties (×5) and once when the epic pool
	/// empties (×2); because of the else, one call applies at most one of them. The labels show the
	/// single and ten-draw prices, e.g. 10000 and 100000.
	/// </summary>
	void setNeedGold()
    {
		if (normalHero_dic.Count == 0 && normalCntzero == false)
        {
			normalCntzero = true;
			needGold = needGold * 5;
		}
        else if(epicHero_dic.Count == 0 && epicCntzero == false)
        {
			epicCntzero = true;
			needGold = needGold * 2;
		}
		needGoldTxt1.text = needGold.ToString();
		needGoldTxt10.text = (needGold * 10).ToString();
	}

	/// <summary>
	/// Spawns the prefab at pos as a child of this object, so it goes away with the shop.
	/// </summary>
	void MakeEffect(string path, Vector3 pos)
	{
		GameObject Effect = Resources.Load(path) as GameObject;
		GameObject inst = Instantiate(Effect);
		inst.transform.position = pos;
		inst.transform.parent = transform;
	}

	/// <summary>
	/// Floating amount under the scene object named Canvas, blue for crystals and yellow for gold;
	/// skipped entirely when the islow pref is set.
	/// </summary>
	void HudText(long res, Vector3 pos, string tag)
	{
		if (ObscuredPrefs.GetBool("islow"))
		{
			return;
		}
		GameObject hudtext = Resources.Load("HudTextUI") as GameObject;
		GameObject inst = Instantiate(hudtext, pos, Quaternion.identity);
		inst.transform.SetParent(GameObject.Find("Canvas").GetComponent<Canvas>().transform, false);
		inst.transform.position = pos;
		inst.GetComponent<HudTextUI>().setAnimationSpeed(0.2f);
		if (tag.Equals("cri"))
        {
			inst.GetComponent<HudTextUI>().SetHudText (res.ToString(), new Color(0.0f, 0.5f, 1.0f, 1.0f), 15);
		}
        else
        {
			inst.GetComponent<HudTextUI>().SetHudText(res.ToString(), new Color(1.0f, 1.0f, 0.0f, 1.0f), 15);
		}
		
	}

    /// <summary>
    /// Tells the loading scene to open the game map next, then switches to it.
    /// </summary>
    void loadingScreen()
    {
        LoadingController.sceneName = "gamemap";
        loadScene("loading");
    }
    #region Escape
    /// <summary>
    /// On Android, checks the back key every 0.1 s of scaled time and leaves through exitBtn,
    /// ending after it fires.
    /// </summary>
    IEnumerator exit()
    {
        while (true)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKey(KeyCode.Escape))
                {
                    exitBtn();
                    yield break;
                }
            }

            yield return new WaitForSeconds(0.1f);
        }

    }

    /// <summary>
    /// Disables its button so the exit runs once, saves the heroes, then goes to the map through
    /// the loading scene.
    /// </summary>
    public void exitBtn()
    {
		returnExitBtn.interactable = false;
		Save();
        loadingScreen();
    }
    #endregion

    /// <summary>
    /// Clamps at MAXGOLDCRY, saves at once and shows the added amount as floating text.
    /// </summary>
    public void addGold(int _gold)
    {
		if (myGold + _gold >= MAXGOLDCRY)
		{
			myGold = MAXGOLDCRY;
		}
		else
		{
			myGold += _gold;
		}
		
		gold.text = myGold.ToString("N0");
		ObscuredPrefs.SetLong("lgold", myGold);
		HudText(_gold, gold.transform.position, "gold");
    }

    /// <summary>
    /// Same clamp and immediate save as addGold, for crystals; summonHero also uses it to give back
    /// the price of a draw from an empty pool.
    /// </summary>
    public void addCristal(int cri)
    {
		if (myCristal + cri >= MAXGOLDCRY)
		{
			myCristal = MAXGOLDCRY;
		}
		else
		{
			myCristal += cri;
		}
		
		cristal.text = myCristal.ToString("N0");
		ObscuredPrefs.SetLong("lcristal", myCristal);
		HudText(cri, cristal.transform.position, "cri");
    }

    /// <summary>
    /// Starts an asynchronous scene load and yields each frame until it completes.
    /// </summary>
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
