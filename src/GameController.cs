/*
 * Runs one play session. Start reads saved progress, currency, settings and hero data from
 * ObscuredPrefs, then setRoundMonsters pools the monsters and effects for the current game level
 * and stage. A chain of coroutines drives play: StartGameRounds counts down, then startGamePlay
 * starts startRound, which spawns each round's monsters (plus random special and dark-energy ones)
 * and then hands off to checkMonsterCnt, which advances the round when the field is empty or its
 * timer runs out. Stage clear, game over and the repeat loop (startRepeat) either reload the scene
 * or, in dungeon mode, reset in place through startNextFloor. Most coroutines are started and
 * stopped by string name, so those strings must match the method names exactly. Progress and
 * currency go back to ObscuredPrefs through SavePlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameController : MonoBehaviour {
    #region 변수
    public Camera mainCamera;
    public AudioSource playBgm;
    public GameObject inintObjects;
    /// <summary>
    /// Toggled by exitTopBtn and cleared by goOn; while it is true, the time scale is held at zero.
    /// </summary>
    public bool isPaused;   //true면 일시정지
    /// <summary>
    /// Set by startRound the first time the field count exceeds allMonsterCnt, which starts a
    /// 60-second GameOverCount; cleared when that countdown sees the count fall back to the cap, or
    /// by checkMonsterCnt before it starts the final countdown.
    /// </summary>
    public bool countOver;  //지정몹 초과 확인
    /// <summary>
    /// Toggled by SelectAllHeroes; selectHero clears it so that a single-hero selection replaces
    /// the group selection.
    /// </summary>
    public bool selectAll;
    /// <summary>
    /// Set only to true here, by InintMonstersFirst, when any loaded status has type "boss"; it
    /// picks the boss intro in StartGameRounds and the normal timings in setGame.
    /// </summary>
    private bool bossExist; //보스가 있는지
    public GameObject selectAllbtn;
    /// <summary>
    /// Static handle assigned in Start and cleared in OnDestroy; other components and some methods
    /// here reach this controller through it.
    /// </summary>
    public static GameController instance;
    //캔버스 관련
    public CanvasControl myCanvs;
    public GameObject otherCanvas;
    public PlayDialogController stageClearDialog;   //스테이지 클리어 UI
    public Text repeatStage; //다시하기 UI
    /// <summary>
    /// Format string whose {0} startRepeat fills with the remaining repeatTime; loaded in
    /// StartGameRounds.
    /// </summary>
    public string repeatTxt; //다시하기 원본 텍스트
    public GameObject exitDialog;   //스테이지 시작전 정보 UI
    public GameObject gameOverDialog; 
    public Text gameOverStageTxt;   //게임오버 시 스테이지 텍스트
    public GameObject bossApeaer;   //보스등장 이펙트
    public GameObject bossSpawnEff;   //스테이지 보스 등장 이펙트
    public GameObject selectMobArrow;   //타겟몹 체크
    public MonsterInfoController monsterInfo;   //몹 정보 Canvas
    public BossInfoController bossInfo;         //보스 스폰시 체력페널로 변경시키기
    //각 스테이지 별 몬스터들 딕셔너리/리스트
    public Transform spawnPoint;    //몹이 스폰될 포인트
    /// <summary>
    /// Monster key to spawn count for the current round, replaced on each round by setRouonds;
    /// counts come from XML as values that are parsed with int.Parse.
    /// </summary>
    private Dictionary<string, int> monsters_dic;
    /// <summary>
    /// Looked up by spawnMonster with the key "round_" plus start_round, and enumerated by
    /// InintMonstersFirst to pool one object per entry.
    /// </summary>
    public Dictionary<string, MonsterStatus> mMonsterStatus;
    /// <summary>
    /// Every monster spawned this stage is added here. Its Count is compared against allMonsterCnt
    /// for overflow, and a count of zero means the round is cleared.
    /// </summary>
    public List<MonsterControl> monsterList;    //현재 필드위의 몬스터들
    //영웅 스폰 관련
    public MyHeroes myHeroes;
    public List<HeroControl> heroList;  //출전 영웅들
    public List<Color32> myColor;
    /// <summary>
    /// Four placement points, adjusted in Start from the saved "heropos" vectors before heroes are
    /// loaded onto them.
    /// </summary>
    public Transform[] heroPoint = new Transform[4];    //영웅 배치 위치
    public int stage_index; //현재 스테이지
    /// <summary>
    /// Round number, starting at 1. checkMonsterCnt advances it, and a value above rounds means the
    /// last round has been played.
    /// </summary>
    private int start_round; //라운드
    private int rounds;      //총 몇라운드
    public float spawn_time; //몹 스폰 딜레이 시간
    /// <summary>
    /// Measured in checkMonsterCnt ticks of half a second, so 30 ticks is about 15 seconds of
    /// scaled time.
    /// </summary>
    private int round_time; //다음라운드로 넘어갈때 몹이 안잡히면 대기하는 시간
    /// <summary>
    /// Seconds passed to GameOverCount once the last round has started and its timer has expired.
    /// </summary>
    private float gameover_time;  //라운드 폭탄 모든 스테이지 합쳐서 1분
    /// <summary>
    /// First loop index that startRound uses for every monster key in a round; Start sets it to 1
    /// in the boss case, where one monster is already spawned.
    /// </summary>
    private int spawnNumber;   //몹이 out 되었어도 스폰된거 대비해서 유지
    /// <summary>
    /// Incremented on each spawn and written to the monster's idx and sprite sortingOrder, so later
    /// spawns get higher sort values.
    /// </summary>
    public int index;      //필드에 존재하는 몹들이 맨위에 보이지 않도록 인덱스 유지
    //다시하기 GameOver 시 지급
    private long earnedGold;    //얻은 골드
    private long eanredCri;     //얻은 크리스탈
    public int earnedExp;       //얻은 경험치
    //알림이와 재화수량
    public ObscuredLong gold;   //골드(통합식재화아님)
    public ObscuredLong cristal; //크리스탈
    public int heroCount;   //영웅 수
    public int heroExpCount;   //Xp 계산 수
    /// <summary>
    /// Set by CheckHeroAlive when every hero is dead and cleared at the end of startRepeat;
    /// GameOverCount skips the repeat while it is true.
    /// </summary>
    public bool allHeroesDead;  //final 보스가 있음으로 으랴차차한테 밀리면 reset해야함
    //몬스터 총 수
    public int allMonsterCnt;
    //클리어 조건 :nomal의 경우 kill mid의 경우 mid, boss는 boss
    public int killedNormal;
    public int killedMid;
    public int killedBoss;
    //스테이지 유지 관련
    public int nowGameLv;
    /// <summary>
    /// Saved under "GameLv" + level + "_stage". It rises on a clear only when the stage is not the
    /// last one and stage_index is at least maxStage.
    /// </summary>
    private int maxStage;
    private int maxGameLevel;
    public int stageCount;
    /// <summary>
    /// Order matters: each index here pairs with the same index in specialRate and specialStatus,
    /// and index 1 is the slot that setIceman switches on and off.
    /// </summary>
    private string[] specialMonster = new string[] { "boomman", "iceman", "goblin", "healman", "goblinlucky" };   //특수 몬스터 종류
    private MonsterStatus[] specialStatus;
    /// <summary>
    /// Per-spawn chance on a 0 to 100 scale for each special monster, compared against a random
    /// roll in sapwnSpecialMonster.
    /// </summary>
    private float[] specialRate;
    private MonsterStatus darkEnergy;
    /// <summary>
    /// Rolled between 1 and 9 in InintSpecialMonster; dark energy spawns only when the value is
    /// above 0 and below dark_spawn, and the value is reset to 0 afterwards.
    /// </summary>
    private int dark_sRate;
    private int dark_spawn;
    //게임내 언어
    public string curruntLang;
    public Lang lang;
    //게임 배경
    public GameObject[] gameMaps;   //게임별 배경
    public AudioSource heroDeadSound;
    public List<GameObject[]> inintMonsterLists;    //게임 시작시 몹 리스트
    public GameObject inintMobsObj;
    //공격 화살표 표시여부
    public bool atkDisplay;
    //슬로우모드
    public bool islow;
    //던전관련 
    public GameObject DungeonPanel;
    public Items item;
    //다시하기
    public int repeatTime;
    //스테이지 클리어 시에만 모든아이템 획득 불가
    public Transform itemPanel;
    public ItemSetController itemSetController;
    public List<GameObject> itemLists = new List<GameObject>();  //획득한 아이템 오브젝트들
    public bool isStageClear;
    //다시하기 결과 별 
    public int clearTimes;
    public int failedTiems;

    #endregion
    // Use this for initialization
    
    void Start () {
        // Assigned first so that any code reaching this controller through instance during the
        // rest of Start finds it.
        instance = this;
        atkDisplay =  ObscuredPrefs.GetBool ("attack_hud_on");
        islow = ObscuredPrefs.GetBool ("islow");
        gold = ObscuredPrefs.GetLong ("lgold");
        cristal = ObscuredPrefs.GetLong ("lcristal");
        allMonsterCnt = ObscuredPrefs.GetInt ("monstercount");
        killedNormal = ObscuredPrefs.GetInt ("killednormal");
        killedMid = ObscuredPrefs.GetInt ("killedmid");
        killedBoss = ObscuredPrefs.GetInt ("killedboss");
        stage_index = ObscuredPrefs.GetInt("stage");
        nowGameLv = ObscuredPrefs.GetInt("nowGameLv");
        // XmlLoader reads from whichever source was set last, and other methods switch it, so each
        // query sequence sets it first.
        XmlLoader.setLoadFrom("XML/GameLevels");
        stageCount = XmlLoader.getStageCount("game_"+nowGameLv); //하나의 게임 안에 스테이지가 몇개인지
        maxStage = ObscuredPrefs.GetInt("GameLv" + nowGameLv + "_stage");    //Maxstage이므로
        maxGameLevel = ObscuredPrefs.GetInt("maxGameLv");
        itemSetController.setSetInfo();
        heroCount = ObscuredPrefs.GetInt("heroCount");
        // Keys are "hero_1" to "hero_n". Load appends to PrefHeroList only when the key holds
        // data, so PrefHeroList can end up shorter than heroCount.
        for (int i = 0; i < heroCount; i++) {
            heroKeys.Add("hero_" + (i + 1));    //그림의 네이미을 키값과 동일하게
            Load("hero_" + (i + 1));
        }
        spawnNumber = 0;    //스폰되어진 몹 수(재스폰시 영웅레벨에 따라 시작 스폰몹 다르게)
        //Gamemap
        gameMaps[nowGameLv].SetActive(true);
        for (int i = 1; i <= heroCount; i++) {
            myHeroes.Load("hero_" + i);
        }
        //Canvas
        myCanvs.goldMount.text = gold.ToString("N0");
        myCanvs.cristalMount.text = cristal.ToString("N0");
        gameOverStageTxt.text = "Stage " + stage_index;
        stageClearDialog.msg.text = "STAGE" + stage_index + " CLEAR";
        //Special Monster setting
        specialRate = new float[5];
        specialRate[0] = ObscuredPrefs.GetFloat("BoommanSpawn");
        specialRate[1] = ObscuredPrefs.GetFloat("IcemanSpawn");
        specialRate[2] = ObscuredPrefs.GetFloat("GoblinSpawn");
        specialRate[3] = ObscuredPrefs.GetFloat("HealmanSpawn");
        specialRate[4] = ObscuredPrefs.GetFloat("GoblinluckySpawn");
        //dack_energy
        dark_spawn = 3;
        dark_sRate = 0;
        ///round게임시작
        setRoundMonsters();
        //영웅 리스트 불러와서 뿌림
        heroList = new List<HeroControl>();
        heroList.Clear();
        // Offsets apply in sequence, so earlier shifts change the later tests: y 0.3 becomes 1.3
        // and then 1.8; y 0.2 becomes 1.2 and stops; y -0.3 becomes 0.7; y -0.8 becomes -0.1; y
        // -1.5 is set to -0.5. x moves 0.2 away from zero, and x 0 goes to -0.2.
        for (int i = 0; i < heroPoint.Length; i++) {
            Vector3 poss = ObscuredPrefs.GetVector3("heropos" + i);
            if (poss.x > 0) { 
                poss.x += 0.2f;
            } else
            {
                poss.x -= 0.2f;
            }
            if (poss.y >= 0) {
                poss.y += 1f;
            }
            if (poss.y > 1.25f) { 
                poss.y += 0.5f;
            }
            if (poss.y < 0 && poss.y > -0.5f) {
                poss.y += 1f;
            }
            if (poss.y < -0.5f && poss.y > -1f) {
                poss.y += 0.7f;
            }
            if (poss.y < -1f) {
                poss.y = -0.5f;
            }
            heroPoint[i].transform.position = poss;
        }
        // LoadMyHero places the saved heroes on the adjusted points and returns the list that
        // every later hero loop uses.
        heroList = myHeroes.LoadMyHero(heroPoint);
        heroExpCount = heroList.Count;  //경험치 계산시 전투에 투입된 수로 각패널 보여지도록
        GamePlayMoaController.instance.setMoaHeroes();
        //보스스폰의 경우
        if (nowGameLv == 4 && stage_index == 4) {
            spawnNumber = 1;
            spawnMonster(0);
            index += 1;
            setMonstersCount();
            bossApeaer.SetActive(true);
        }
        //ExitProcess 
        StartCoroutine ("exit");
        //튜토리얼
        if (!ObscuredPrefs.GetBool ("tuto_play")) {
            TutorialController.instance.loadTutoList ("play");
            TutorialController.instance.showTutoPanel ();
            myCanvs.fucntionBtn.interactable = false;
        } else {
            if (ObscuredPrefs.GetBool ("isdungeon") && !ObscuredPrefs.GetBool ("tuto_playdungeon1") && stage_index == 1) {
                TutorialController.instance.loadTutoList ("play_dungeon1");
                TutorialController.instance.showTutoPanel ();
            } else {
                StartCoroutine ("StartGameRounds", 5f);
                StartCoroutine ("clickMonster");
            }
        }

        item.LoadItems(); //몹 드랍과 보상시 경험치
        //---자동스킬
        setAuto();
        //---다시하기설정
        setRepeat();
        //---얼음냥설정
        setIceman();
        //---잠금모드 여부
        if (ObscuredPrefs.GetBool("issleepmode")) {
            setSleepToLowMode();
        }
    }

    /// <summary>
    /// Clears the static instance and the scene references. myCanvs.forGC runs before myCanvs is
    /// set to null, because the reference is gone afterwards.
    /// </summary>
    private void OnDestroy() {
        instance = null;
        mainCamera=null;
        playBgm=null;
        inintObjects=null;
        selectAllbtn=null;
        myCanvs.forGC();
        myCanvs = null;
        otherCanvas=null;
        stageClearDialog=null;
        repeatStage=null;
        exitDialog=null;
        gameOverDialog=null;
        gameOverStageTxt=null;
        bossApeaer=null;
        bossSpawnEff=null;
        selectMobArrow=null;
        monsterInfo=null;
        bossInfo=null;
        heroPoint=null;
        spawnPoint=null;
        gameMaps=null;
        heroDeadSound=null;
        inintMonsterLists=null;
        inintMobsObj=null;
        DungeonPanel=null;
        heroKeys=null;
        PrefHeroList=null;
        item=null;
        itemPanel=null;
        itemSetController=null;
        itemLists=null;
        XmlLoader.forGC();
    }

    // 모든 몬스터두어놓기(풀링)
    void InintMonstersFirst() {
        IDictionaryEnumerator monsterEnumarator = mMonsterStatus.GetEnumerator();
        while (monsterEnumarator.MoveNext()) {
            MonsterStatus status = (MonsterStatus)monsterEnumarator.Value;
            if (status.type.Equals("boss")) {
                bossExist = true;
            }
            GameObject mob = ObjectPool.Instantiate("Monster/" + status.mName, status.mName, inintObjects, inintObjects.transform.position);
            mob.SetActive(false);
        }
    }

    /// <summary>
    /// Pools one of each special monster and loads its stats. The loop leaves XmlLoader pointed at
    /// XML/Monster, which the dark-energy lookup below depends on.
    /// </summary>
    void InintSpecialMonster() {
        specialStatus = new MonsterStatus[specialMonster.Length];
        for (int i = 0; i < specialMonster.Length; i++) {
            GameObject specialMob = ObjectPool.Instantiate("Monster/" + specialMonster[i], specialMonster[i], inintObjects, inintObjects.transform.position);
            specialMob.SetActive(false);
            XmlLoader.setLoadFrom("XML/Monster");
            specialStatus[i] = XmlLoader._MonsterLoadByXml(specialMonster[i]);
        }
        // Dark energy is possible only in game levels 2 and 3 on stages that are not multiples of
        // 5; for example, stage 10 skips it. Otherwise dark_sRate keeps its current value.
        if (nowGameLv > 1 && nowGameLv < 4 && stage_index % 5 != 0) { //다크에너지
            darkEnergy = XmlLoader._MonsterLoadByXml("mid_darkenergy");
            //다크에너지 등장 확률
            dark_sRate = Random.Range(1, 10);
        }

    }

    /// <summary>
    /// Pools every asset in Resources/Effect. Each asset is cast to GameObject, so a non-GameObject
    /// asset in that folder would throw InvalidCastException.
    /// </summary>
    void InintEffects() {
        //공격 이펙트를 풀링?
        object[] effects = Resources.LoadAll("Effect");
        for (int i = 0; i < effects.Length; i++) {
            GameObject gameEffect = ObjectPool.Instantiate("Effect/" + ((GameObject)effects[i]).name, ((GameObject)effects[i]).name, inintObjects, inintObjects.transform.position);
            gameEffect.SetActive(false);
        }
    }
	
    /// <summary>
    /// The countdown loop runs while limit is at least 0, so a limit of 5 shows 0:05 down to 0:00,
    /// which is six one-second ticks. Scaled time is used, so a pause stops the countdown.
    /// </summary>
    private IEnumerator StartGameRounds(float limit) {
        //보스의 경우
        if (bossExist) {
            bossSpawnEff.SetActive(true);
        } else {
            myCanvs.timePanel.SetActive(true);
            lang = new Lang("SystemText", curruntLang, false);
            if (ObscuredPrefs.GetBool ("isdungeon"))
            {
                myCanvs.timeMsg.text = string.Format (lang.getString("dungeon_start"), ObscuredPrefs.GetInt ("stage"));
            } else
            {
                myCanvs.timeMsg.text = lang.getString ("play_time_start");
            }
        }
        // Rebuilt here so that repeatTxt is loaded in the boss branch too, where the first Lang is
        // not created.
        lang = new Lang("SystemText", curruntLang, false);
        repeatTxt = lang.getString("play_time_repeat");
        while (limit >= 0) {
            int min = (int)(limit / 60);
            int sec = (int)(limit % 60);
            string strTime = "{0}:{1}";
            strTime = string.Format(strTime, min, sec.ToString("00"));
            myCanvs.time.text = strTime;
            limit -= 1;
            yield return new WaitForSeconds(1f);
        }
        myCanvs.timePanel.SetActive(false);
        myCanvs.timeMobImgs[0].SetActive(true);
        myCanvs.timeMobImgs[2].SetActive(true);
        if (bossExist)
        {
            bossSpawnEff.SetActive (false);
        }
        // Rounds start only after the countdown finishes; startGamePlay starts startRound and
        // CheckHeroAlive.
        startGamePlay();
        GameSpeedControl.instance.InintSpeed ();
    }

    #region 게임 진행 관련
    //라운드 너무 오래지속 될시
    private IEnumerator GameOverCount(float limit) {
        lang = new Lang("SystemText", curruntLang, false);
        if (start_round > rounds) { 
            myCanvs.timeMsg.text =lang.getString("play_time_last");
        }

        myCanvs.timePanel.SetActive(true);
        while (limit >= 0) {
            int min = (int)(limit / 60);
            int sec = (int)(limit % 60);
            string strTime = string.Format("{0}:{1}", min, sec.ToString("00"));
            myCanvs.time.text = strTime;
            limit -= 1;
            //몹 초과시 끝내기
            if (countOver && monsterList.Count <= allMonsterCnt)
            {
                countOver = false;
                myCanvs.timePanel.SetActive (false);
                yield break;
            }
            if (monsterList.Count == 0)
            {
                //GamePLayMAX 스테이지 넘어갔을 때에만 갱신
                if (stageCount != stage_index && stage_index >= maxStage)
                {
                    maxStage++;
                }
                yield return new WaitForSeconds (3f);
                StageCleared();
                UnselectAllHeroes();
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
        otherCanvas.SetActive (true);
        gameOverDialog.SetActive (true);
        // Stopping these by name keeps further spawns and round advances from running behind the
        // game-over dialog.
        StopCoroutine ("startRound");
        StopCoroutine ("checkMonsterCnt");
        //다시하기가 켜진 상태이고 && 영웅들이 전멸되어진 상태가 아닐시
        if (ObscuredPrefs.GetBool ("isrepeat") && !allHeroesDead) {
            StartCoroutine (startRepeat ());
        } else {
            for (int i = 0; i < heroList.Count; i++) {
                heroList[i].GetComponent<FindEnemy>().StopAllCoroutines();
            }
        }
    }

    /// <summary>
    /// Normal and boss stages use a 10 s repeat delay, 30 round ticks and a 90 s final countdown;
    /// dungeon stages without a boss use 5, 15 and 120.
    /// </summary>
    private void setGame () {
        start_round = 1;
        if (!ObscuredPrefs.GetBool ("isdungeon") || bossExist) {
            repeatTime = 10;
            round_time = 30;    //다음라운드 시작 시간 
            gameover_time = 90f; //게임 끝날때까지 카운팅 할 시간
        } else {
            repeatTime = 5;
            round_time = 15;
            gameover_time = 120f;
        }
        rounds = XmlLoader.getRoundCount("game_" + nowGameLv, "stage_" + stage_index);
        myCanvs.round.text = "ROUND " + start_round + "/" + rounds;
    }

    /// <summary>
    /// Reloads stage data for the current stage_index. XML monsters come first, then pooling,
    /// specials, effects and timings. monsterList is replaced, so any earlier entries are no longer
    /// tracked.
    /// </summary>
    public void setRoundMonsters() {
        //게임환경에 맞춰져있는 몹들의 스테이터스 읽어들이는 법 (by xml)
        XmlLoader.setLoadFrom("XML/GameLevels");
        XmlLoader.InintMonsters("game_" + nowGameLv, "stage_" + stage_index);
        InintMonstersFirst();
        InintSpecialMonster();
        InintEffects();
        setGame();

        curruntLang = ObscuredPrefs.GetString("language");
        //몬스터 리스트
        monsterList = new List<MonsterControl>();
        monsterList.Clear();
        //라운드에서 필요한 몹과 각 입장수
        monsters_dic = new Dictionary<string, int>();
    }
    #endregion
    #region ets
    //다시하기 버튼
    public void startNextFloor(bool isNext)
    {
        isStageClear = false;
        if (isNext)
        {
            stage_index += 1;
            ObscuredPrefs.SetInt("stage",stage_index);
        }
        if (DungeonPanel.activeSelf)
        {
            DungeonPanel.SetActive(false);
            otherCanvas.SetActive(false);
            for (int i = 0; i < heroList.Count; i++)
            {
                if (heroList[i].GetComponent<HeroSkillControl>())
                {
                    // Zeroes every skill cooldown on heroes that have a HeroSkillControl, so
                    // skills are ready on the new floor.
                    for (int j = 0; j < heroList[i].mSkills.skillCoolLeftTime.Length; j++)
                    {
                        heroList[i].mSkills.skillCoolLeftTime[j] = 0;
                    }
                }
            }
            if (AutoSkillController.instance.isAuto)
            {
                AutoSkillController.instance.Invoke("firstStart", 10f);
            }
        }
        // Dead heroes are revived and every hero gets a large heal, so each floor starts at full
        // health.
        for (int i = 0; i < instance.heroList.Count; i++)
        {
            if (heroList[i].isDead) {
                heroList[i].revibe();
            }
            heroList[i].healToHero(900000000, false);
        }
        //스테이지에 대한 정보를 다시 stageIndex에 맞는걸로로
        setRoundMonsters();
        // All of this object's coroutines are stopped before the countdown, input and exit loops
        // are restarted, so earlier round or countdown loops do not run alongside the new ones.
        StopAllCoroutines();
        StartCoroutine("StartGameRounds", 5f);
        StartCoroutine("clickMonster");
        StartCoroutine("exit");
        GameSpeedControl.instance.Invoke("InintSpeed",3f);
        //영웅들을 원래 인덱스의 자리에 다시 위치시키기
        for (int i = 0; i < heroList.Count; i++) {
            // Heroes are moved back to the placement point stored in their own index.
            iTween.MoveTo(heroList[i].gameObject, iTween.Hash("position", heroPoint[heroList[i].index], "easetype", iTween.EaseType.easeInElastic, "time", 1f));
        }
    }

    //새롭게 라운드 정보를 불러옴
    private void startGamePlay()
    {
        //라운드
        myCanvs.round.text = "ROUND " + start_round + "/" + rounds;
        // Started by name, which lets CheckHeroAlive, GameOverCount and startNextFloor stop them
        // by the same names.
        StartCoroutine("startRound");
        StartCoroutine ("CheckHeroAlive");
    }
	
    //라운드 관련
    private void setRouonds() {
        monsters_dic.Clear();
        //몬스터XML을 게임 환경에 맞는 키로 읽어들이도록 함
        monsters_dic = XmlLoader._RoundLoadByXml("game_" + nowGameLv, "stage_" + stage_index, "round_" + start_round);
        // The round 2 tutorial freezes time with a time scale of 0; tuto_functionOpen later
        // briefly unfreezes it.
        if (start_round == 2 && !ObscuredPrefs.GetBool ("tuto_play2")) {
            myCanvs.fucntionBtn.interactable = true;
            Time.timeScale = 0f;
            TutorialController.instance.loadTutoList ("play2");
            TutorialController.instance.showTutoPanel ();
        }
    }

    /// <summary>
    /// Ticks every half second of scaled time. An empty field advances the round at once;
    /// otherwise, after round_time ticks the round advances anyway. Past the last round, an empty
    /// field clears the stage and a timeout runs GameOverCount.
    /// </summary>
    private IEnumerator checkMonsterCnt() {
        int checkTime = 0;
        while (true) {
            if (monsterList.Count == 0) {
                myCanvs.next.gameObject.SetActive(false);
                start_round += 1;
                if (start_round <= rounds) {
                    startGamePlay();
                }
                if (start_round > rounds)
                {
                    if (stageCount != stage_index && stage_index >= maxStage)
                    {
                        maxStage++;
                    }
                    yield return new WaitForSeconds(3f);
                    StageCleared();
                    UnselectAllHeroes();
                }
                yield break;
            }
            checkTime++;
            myCanvs.next.gameObject.SetActive(true);
            // checkTime is incremented before it is shown, so with round_time 30 the label reads
            // 29 first and the round advances on the tick that reaches 0.
            myCanvs.next.text = "NEXT " + (round_time - checkTime);
            if (checkTime == round_time)
            {
                myCanvs.next.gameObject.SetActive(false);
                start_round += 1;
                if (start_round <= rounds)
                {
                    startGamePlay();
                }
                if (start_round > rounds) {
                    // A running overflow countdown is stopped first, so only the final
                    // GameOverCount is left running.
                    if (countOver) {
                        StopCoroutine("GameOverCount");
                        countOver = false;
                    }
                    yield return StartCoroutine("GameOverCount",gameover_time);
                }
                yield break;
            }
            yield return new WaitForSeconds(.5f);
         }
     }

    /// <summary>
    /// For each monster key, spawns from spawnNumber up to the count. For example, with spawnNumber
    /// 1 and counts {a: 3, b: 2}, it spawns a at 1 and 2 and b at 1, three monsters in total. Each
    /// spawn waits spawn_time and then rolls the specials.
    /// </summary>
    private IEnumerator startRound() {

        XmlLoader.setLoadFrom("XML/GameLevels");
        setRouonds();
        IDictionaryEnumerator monsterEnumarator = monsters_dic.GetEnumerator();

        while (monsterEnumarator.MoveNext()) {
            int spawnCount = int.Parse(monsterEnumarator.Value.ToString());
            for (int i = spawnNumber; i < spawnCount; i++) {
                spawnMonster(i);
                if (monsterEnumarator.Key.ToString().Contains("boss"))
                {
                    bossApeaer.SetActive(true);
                }
                index += 1;
                setMonstersCount();
                // Only the first spawn past the cap starts the 60-second countdown; countOver
                // blocks further starts until it is cleared.
                if (!countOver && monsterList.Count > allMonsterCnt) {
                    countOver = true;
                    lang = new Lang("SystemText", curruntLang, false);
                    if (ObscuredPrefs.GetBool ("isdungeon"))
                    {
                        myCanvs.timeMsg.text = string.Format (lang.getString("dungeon_start"), ObscuredPrefs.GetInt ("stage"));
                    } else
                    {
                        myCanvs.timeMsg.text = lang.getString("play_time_mobcountover");
                    }
                    StartCoroutine("GameOverCount",60f);

                }
                yield return new WaitForSeconds(spawn_time);
                yield return StartCoroutine("sapwnSpecialMonster");
                //다크에너지
                if (dark_sRate > 0 && dark_sRate<dark_spawn) {
                    yield return StartCoroutine("spawnDarkEnergy");
                    dark_sRate = 0;
                }
            }
        }
        // Started only after every spawn of the round, so the round timer does not run during
        // spawning.
        StartCoroutine("checkMonsterCnt");
    }
    #endregion
    #region 몬스터들
    //몬스터들 스폰하기(Dic Key값, 라운드 몬스터 어느정도 생성시켰는지, )
    public void spawnMonster(int number) {
        MonsterStatus status ;
        mMonsterStatus.TryGetValue ("round_" + start_round, out status);
        GameObject mon = ObjectPool.Instantiate("Monster/" + status.mName, status.mName,inintMobsObj, spawnPoint.position);
        mon.GetComponent<MonsterControl>().id = status.mName;
        mon.GetComponent<MonsterControl>().type = status.type;
        mon.GetComponent<MonsterControl>().level = status.level;
        mon.GetComponent<MonsterControl>().setHp(status.hp);
        mon.GetComponent<MonsterControl>().setInitHp(status.hp);
        mon.GetComponent<MonsterControl>().setArmor(status.armor);
        mon.GetComponent<MonsterControl>().setGold(status.gold);
        mon.GetComponent<MonsterControl>().setExp(status.exp);
        mon.GetComponent<MonsterControl>().setMoveSpeed(status.moveSpeed);
        if (status.type.Contains("archer")) {
            mon.GetComponent<MonsterControl>().setMinAtk(status.minAtk);
            mon.GetComponent<MonsterControl>().setAtkRange(status.atkRange);
            mon.GetComponent<MonsterControl>().setAtkSpeed(status.atkSpeed);
        }
        if (status.type.Equals("boss")) {
            mon.GetComponent<MonsterControl>().setMinAtk(status.minAtk);
            mon.GetComponent<MonsterControl>().setMaxAtk(status.maxAtk);
            mon.GetComponent<MonsterControl>().setAtkRange(status.atkRange);
            mon.GetComponent<MonsterControl>().setAtkSpeed(status.atkSpeed);
        }
            // The sort order is the index before the caller increments it, so the first monster of
            // a session gets 0.
            mon.GetComponent<MonsterControl>().idx=index;
            mon.GetComponent<MonsterControl>().GetComponent<SpriteRenderer>().sortingOrder = index;
        monsterList.Add(mon.GetComponent<MonsterControl>());
    }

    /// <summary>
    /// Rolls each special once per call with a float from 0 to 100 and spawns it when the roll is
    /// at or below its rate; for example, a rate of 5 gives about a 5% chance. A rate of 0 passes
    /// only on a roll of exactly 0. Specials go to the scene root and get no level, and each one
    /// spawned adds a 1-second wait.
    /// </summary>
    private IEnumerator sapwnSpecialMonster(){
        for (int i = 0; i < specialMonster.Length; i++) {
            float specialMob = Random.Range(0f, 100f);
            if (specialMob <= specialRate[i]) {
                GameObject spMob = ObjectPool.Instantiate("Monster/" + specialMonster[i], specialMonster[i], null, spawnPoint.position);
                spMob.GetComponent<MonsterControl>().id = specialStatus[i].mName;
                spMob.GetComponent<MonsterControl>().type = specialStatus[i].type;
                spMob.GetComponent<MonsterControl>().setHp(specialStatus[i].hp);
                spMob.GetComponent<MonsterControl>().setInitHp(specialStatus[i].hp);
                spMob.GetComponent<MonsterControl>().setArmor(specialStatus[i].armor);
                spMob.GetComponent<MonsterControl>().setGold(specialStatus[i].gold);
                spMob.GetComponent<MonsterControl>().setExp(specialStatus[i].exp);
                spMob.GetComponent<MonsterControl>().setMoveSpeed(specialStatus[i].moveSpeed);
                monsterList.Add(spMob.GetComponent<MonsterControl>());
                index += 1;
                spMob.GetComponent<MonsterControl>().idx=index;
                spMob.GetComponent<MonsterControl>().GetComponent<SpriteRenderer>().sortingOrder = index;
                yield return new WaitForSeconds(1f);
            }
        }
    }

    /// <summary>
    /// Spawns one dark-energy monster at the spawn point, scaling its HP by stage and game level.
    /// </summary>
    private IEnumerator spawnDarkEnergy() {
        GameObject spMob = ObjectPool.Instantiate("Monster/mid_darkenergy", "mid_darkenergy", null, spawnPoint.position);
        spMob.GetComponent<MonsterControl>().id = darkEnergy.mName;
        spMob.GetComponent<MonsterControl>().type = darkEnergy.type;
        // Integer division with a floor of 1: stage 3 gives 1, stage 9 gives 2, stage 14 gives 3.
        int hpUp = stage_index / 4;
        if (hpUp == 0) {
            hpUp = 1;
        }
        if (nowGameLv == 2) {
            spMob.GetComponent<MonsterControl>().setHp(darkEnergy.hp*hpUp);
            spMob.GetComponent<MonsterControl>().setInitHp(darkEnergy.hp*hpUp);
        } else {
            // Other levels also multiply by 20; for example, base HP 1000 on stage 9 gives 40000.
            spMob.GetComponent<MonsterControl>().setHp(darkEnergy.hp * 20 * hpUp);
            spMob.GetComponent<MonsterControl>().setInitHp(darkEnergy.hp * 20 * hpUp);
        }
        spMob.GetComponent<MonsterControl>().setArmor(darkEnergy.armor);
        spMob.GetComponent<MonsterControl>().setGold(darkEnergy.gold);
        spMob.GetComponent<MonsterControl>().setExp(darkEnergy.exp);
        spMob.GetComponent<MonsterControl>().setMoveSpeed(darkEnergy.moveSpeed);
        monsterList.Add(spMob.GetComponent<MonsterControl>());
        index += 1;
        spMob.GetComponent<MonsterControl>().idx=index;
        spMob.GetComponent<MonsterControl>().GetComponent<SpriteRenderer>().sortingOrder = index;
        yield return new WaitForSeconds(1f);
    }
    #endregion
    #region 캐릭터 컨트롤

    /*영웅선택시 이동할 수 있는 범위가 나타나며,
     이후 다른 영웅을 선택하면 지나간 영웅영역 화살표는 사라짐*/
    public void selectHero(Image heroImg) {
        for (int i = 0; i < heroList.Count; i++) {
            if (heroImg.sprite.name.Equals(heroList[i].id)) {
                if (selectAll) {
                    UnselectAllHeroes();
                }
                selectAll = false;
                heroList[i].GetComponent<HeroMove>().myPosition = heroList[i].GetComponent<HeroMove>().transform.position;
                heroList[i].gameObject.GetComponent<HeroMove>().selectMyHero();
            }
        }    
    }
    /// <summary>
    /// Drops the selection on every hero, records each one's position and hides its range display.
    /// </summary>
    public void UnselectAllHeroes() {
        for (int i = 0; i < heroList.Count; i++) {
            heroList[i].GetComponent<HeroMove>().selected = false;
            heroList[i].GetComponent<HeroMove>().myPosition = heroList[i].GetComponent<HeroMove>().transform.position;
            heroList[i].GetComponent<HeroMove>().rangeRender.enabled = false;
        }
    }

    /// <summary>
    /// Each call flips the group selection. Only living heroes are changed, and deselecting returns
    /// them to Idle. The four heroSelect_bg entries match the fixed four placement points.
    /// </summary>
    public void SelectAllHeroes() {
        selectAll = !selectAll;

        for (int j = 0; j < 4; j++) {
            myCanvs.heroSelect_bg[j].SetActive(false);
        }
        for (int i = 0; i < heroList.Count; i++) {
            if (!heroList[i].isDead) {
                heroList[i].GetComponent<HeroMove>().selected = selectAll;
                heroList[i].GetComponent<HeroMove>().myPosition = heroList[i].GetComponent<HeroMove>().transform.position;
                heroList[i].GetComponent<HeroMove>().rangeRender.enabled = selectAll;
                if (!selectAll) {
                    heroList[i].GetComponent<HeroMove>().SetAnimation(HeroMove.Status.Idle);
                }
            }
        }
        if (selectAll) {
            selectAllbtn.SetActive(false);
        } else {
            selectAllbtn.SetActive(true);
        }
    }
    //영웅들의 생사를 측정해 맵 이동 보스 스테이지까지 못가는 것 실패하면 머무니까
    private IEnumerator CheckHeroAlive() {
        while (true) {
            int allDead = 0;
            for (int i = 0; i < heroList.Count; i++) {
                if (heroList[i].isDead) {
                    allDead++;
                }
            }
            if (allDead == heroList.Count) {
                allHeroesDead = true;
                //이부분을 안일해줌으로서 다시시작했을 때 몹이 이동하는 경우가 나타났음
                StopCoroutine("startRound");
                StopCoroutine("checkMonsterCnt");
                // The time scale is reset to 1 so that the dialog and any repeat countdown run
                // even if time was frozen or sped up.
                Time.timeScale = 1f;
                if (ObscuredPrefs.GetBool ("isrepeat") && !gameOverDialog.activeSelf)
                {
                    otherCanvas.SetActive (true);
                    gameOverDialog.SetActive (true);
                    StartCoroutine (startRepeat());
                    yield break;
                } else
                {
                    otherCanvas.SetActive (true);
                    gameOverDialog.SetActive (true);
                }

            }
            yield return new WaitForSeconds(.5f);
        }
    }

    /// <summary>
    /// Polls only the first touch, and only while it is Stationary, every 0.15 s of scaled time, so
    /// it does not poll while the time scale is 0. A monster is targeted only when no skill shot is
    /// in progress, and the target is set through the static FindEnemy.mainTarget.
    /// </summary>
    private IEnumerator clickMonster() {
        while (true) {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Stationary)
                {
                    Vector3 theTouch = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    Vector2 touchPos = new Vector2(theTouch.x, theTouch.y);
                    Collider2D atkedMob = Physics2D.OverlapPoint(touchPos);
                    if (atkedMob != null && atkedMob)
                    {
                        if (atkedMob.tag.Equals("Monster") && !HeroSkillControl.onShoot)
                        {
                            atkedMob.GetComponent<MonsterControl>().setThisTarget(selectMobArrow);
                            FindEnemy.mainTarget = atkedMob.GetComponent<MonsterControl>();
                            monsterInfo
                            .setMonsterInfo(atkedMob.GetComponent<MonsterControl>().type, atkedMob.GetComponent<MonsterControl>().level,
                            atkedMob.GetComponent<MonsterControl>().id, atkedMob.GetComponent<MonsterControl>().getHp(), atkedMob.GetComponent<MonsterControl>().getInitHp(),
                            (int)atkedMob.GetComponent<MonsterControl>().getArmor());
                            monsterInfo.setArmorInfo(atkedMob.GetComponent<MonsterControl>().getArmor(), atkedMob.GetComponent<MonsterControl>().getPlusArmor());
                        }
                    }
                }
            }

            yield return new WaitForSeconds(.15f);
        }
    }
    #endregion

    //스테이지 clear
    private void StageCleared() {
        isStageClear = true;
        otherCanvas.SetActive(true);
        GamePlayController.instance.ReportScore(killedNormal,true);
        Time.timeScale = 1f;
        if (!ObscuredPrefs.GetBool ("isdungeon"))
        {
            stageClearDialog.setEarnInfo(earnedGold, eanredCri, earnedExp);
            stageClearDialog.setKilledInfo (killedNormal, killedMid, killedBoss);
            stageClearDialog.gameObject.SetActive(true);
            //해당 스테이지에 대하여 True인지 확인
            if (ObscuredPrefs.GetBool ("GameLv" + nowGameLv + "_stage" + stage_index)) {
                if (stageCount == stage_index) {
                    stageClearDialog.nextStageBtn.gameObject.SetActive (false);
                    if (nowGameLv == maxGameLevel) {
                        maxGameLevel++;
                    }
                }
            }//처음 클리어한 스테이지인 경우
            else { 
                //보상 지급재화에 대해서 지급해주어야함
                string gold_arr = XmlLoader.getDataByElementName ("XML/GameLevelClearRewards", "rewards/game" + nowGameLv + "/stage[@id = 'GameLv" + nowGameLv + "_stage" + stage_index + "']", "gold");
                string cri_arr = XmlLoader.getDataByElementName ("XML/GameLevelClearRewards", "rewards/game" + nowGameLv + "/stage[@id = 'GameLv" + nowGameLv + "_stage" + stage_index + "']", "cri");
                stageClearDialog.setfirstInfo (gold_arr, cri_arr);
                stageClearDialog.StartCoroutine ("firstClearSetBtns");
                // The XML reward values must be plain integers, or int.Parse throws.
                gold += int.Parse (gold_arr);
                cristal += int.Parse (cri_arr);
                myCanvs.goldMount.text = gold.ToString ("N0");
                myCanvs.cristalMount.text = cristal.ToString ("N0");
                //마지막 스테이지면 다음스테이지 이동 가능하지 않게
                if (stageCount == stage_index) {
                    stageClearDialog.nextStageBtn.gameObject.SetActive (false);
                    if (!ObscuredPrefs.GetBool ("finalclear") && nowGameLv == 4) { //마지막 클리어일 때와 그 이전을 위해서
                        ObscuredPrefs.SetBool ("finalclear", true);
                    }
                    if (nowGameLv == maxGameLevel) {
                        maxGameLevel++;
                    }
                }
                ObscuredPrefs.SetBool ("GameLv" + nowGameLv + "_stage" + stage_index, true);
            }
            GamePlayController.instance.UnlockAchievement("GameLv" + nowGameLv + "_stage" + stage_index);
            stage_index=stage_index+1;
            SavePlayerPrefs();

        } else {
            // The saved max is compared before SavePlayerPrefs overwrites it, so the legend rate
            // bonus is given only once for each new dungeon maximum.
            if (ObscuredPrefs.GetInt ("GameLv" + nowGameLv + "_stage", maxStage) < maxStage) {
                float plus= ObscuredPrefs.GetFloat ("legendrate");
                ObscuredPrefs.SetFloat ("legendrate", plus + 0.005f);
                GamePlayController.instance.ReportScore (maxStage, false);
            }
            SavePlayerPrefs ();
            DungeonPanel.SetActive (true);
            DungeonPanel.GetComponent<DungeonClearController>().resetDungeonClearInfo();
            if (ObscuredPrefs.GetBool ("isdungeon") && !ObscuredPrefs.GetBool ("tuto_playdungeon2")) {
                TutorialController.instance.loadTutoList ("play_dungeon2");
                TutorialController.instance.showTutoPanel ();
                TutorialController.instance.tutoPanel.transform.position = new Vector3 (0f, -1.5f, 0f);
                // The dungeon tutorial turns repeat off, so the check below hides the repeat
                // label.
                ObscuredPrefs.SetBool ("isrepeat", false);
                setRepeat ();
                ObscuredPrefs.SetBool ("tuto_playdungeon2", true);
            }
            //클리어 후 다시 스테이지 시간 부여 및 상황 리셋
            if (ObscuredPrefs.GetBool ("isrepeat")) {
                StartCoroutine ("startRepeat");
            } else {
                repeatStage.gameObject.SetActive (false);
            }
        }
        if (AutoSkillController.instance.isAuto)
        {
            AutoSkillController.instance.StopAllCoroutines();
        }
        // Non-VIP clears count toward the interstitial threshold used by loadAd. VIP players on a
        // repeating non-dungeon stage start the repeat countdown here.
        if (!ObscuredPrefs.GetBool ("isvip"))
        {
            ObscuredPrefs.SetInt ("interstital_count", ObscuredPrefs.GetInt ("interstital_count") + 1);
        } else if (ObscuredPrefs.GetBool ("isrepeat") && !ObscuredPrefs.GetBool ("isdungeon"))
        {
            StartCoroutine (startRepeat());
        }
    }
    /// <summary>
    /// Counts down repeatTime and then replays: dungeons reset in place through startNextFloor,
    /// other stages reload the scene. An open game-over dialog marks the run as a failure.
    /// </summary>
    IEnumerator startRepeat() {
        //던전에서 클리어 실패의 경우 실수를 파악할 수 있도록 몇번 실패했는지 확인하기
        if (ObscuredPrefs.GetBool("isdungeon"))
        {
            if (gameOverDialog.activeSelf)
            {
                failedTiems++;
            } else
            {
                clearTimes++;
            }
            // Example: 60 clears and 40 failures make 100, so the collected item objects are
            // destroyed and the list starts empty.
            if ((clearTimes + failedTiems) % 100 == 0)
            {
                for (int i = 0; i < itemLists.Count; i++) {
                    //획득 횟수에 따른 초기화
                    Destroy(itemLists[i]);
                }
                itemLists.Clear();
                itemLists = new List<GameObject>();
            }
            myCanvs.clearSucces.text = clearTimes.ToString();
            myCanvs.clearFail.text = failedTiems.ToString();
        }
        //활성화 시키고
        //다시하기 Status , startRound 끝내고
        repeatStage.gameObject.SetActive(true);
        while (true) {
            // The value is decremented before it is shown, so a repeatTime of 10 displays 9 to 0
            // and acts about 9 seconds after the first display.
            repeatTime -= 1;
            repeatStage.text = string.Format(repeatTxt, repeatTime);

            if (repeatTime == 0) {
                //4시간전에 플레이 게임(재시도 포함한)시 최적화를 위해서 garbage collrect 삼
                System.GC.Collect();
                if (ObscuredPrefs.GetBool ("isdungeon")) {
                    // After a dungeon failure, the field monsters are destroyed, the round check
                    // is restarted, the dialogs are closed, and, with auto skills on, the skill
                    // cooldowns are cleared and auto skills restart after 10 seconds.
                    if (gameOverDialog.activeSelf) {
                        for (int i = 0; i < monsterList.Count; i++) {
                            Destroy(monsterList[i].gameObject);
                        }
                        setMonstersCount();
                        countOver = false;
                        StartCoroutine("checkMonsterCnt",10f);
                        if (AutoSkillController.instance.isAuto)
                        {
                            for (int i = 0; i < heroList.Count; i++)
                            {
                                if (heroList[i].GetComponent<HeroSkillControl>())
                                {
                                    for (int j = 0; j < heroList[i].mSkills.skillCoolLeftTime.Length; j++)
                                    {
                                        heroList[i].mSkills.skillCoolLeftTime[j] = 0;
                                    }
                                }
                            }
                            AutoSkillController.instance.StopAllCoroutines();
                            AutoSkillController.instance.Invoke("firstStart", 10f);
                        }
                        gameOverDialog.SetActive(false);
                        otherCanvas.SetActive(false);
                    }
                    //실패와 성공여부 상관없이 다시하기 시에 영웅 리스트 재정렬
                    startNextFloor(false);
                    repeatTime = 5;
                } else {                     
                    // After a game over, stage_index is unchanged because StageCleared did not
                    // run, so false reloads the same stage. After a clear, true undoes
                    // StageCleared's increment; for example, clearing stage 3 gives 4, and the
                    // repeat reloads stage 3.
                    if (gameOverDialog.activeSelf) {
                        startAgainNextStage(false);
                    } else {
                        startAgainNextStage(true);
                    }
                    repeatTime = 10;
                }
                repeatStage.gameObject.SetActive(false);
                allHeroesDead = false;           
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }
    #region 다른 기능관련
    /// <summary>
    /// Jitters the camera inside a circle of radius shakePower for about times seconds in 0.05 s
    /// steps, then puts it back at (0, 0, -10). It is skipped at speed 3 or higher.
    /// </summary>
    private IEnumerator ShakeMap(float times) {

        if (GameSpeedControl.instance.timeSpeed >= 3) {
            yield break;
        }
        float mTime = 0f;
        float shakePower = 0.05f;

        while (true) {
            if (shakePower > 0)
            {
                // The power falls by 5 times deltaTime each step and resets to 0.05 once it
                // reaches zero, giving a repeating decay. It can dip below zero for one step,
                // which only mirrors the offset.
                shakePower -= 5f * Time.deltaTime;
            } else {
                shakePower = 0.05f;
            }
            Vector3 shakePos = Random.insideUnitCircle * shakePower;
            mainCamera.transform.position = new Vector3(shakePos.x, shakePos.y, -10f);    

            if (mTime >= times) {
                mainCamera.transform.position = new Vector3(0f, 0f, -10f);
                yield break;
            }
            mTime += 0.05f;
            yield return new WaitForSeconds(0.05f);           
        }
    }

    private IEnumerator exit() { 
        while (true) {
            if (Application.platform == RuntimePlatform.Android) {
                // The Android back key toggles pause unless the game-over or clear dialog is open.
                // A held key toggles it once: the poll waits for its release.
                if (Input.GetKey(KeyCode.Escape)) {     
                    if (!gameOverDialog.activeSelf && !stageClearDialog.gameObject.activeSelf) {
                        exitTopBtn();
                    }
                    while (Input.GetKey(KeyCode.Escape)) yield return null;
                }
            }
            // Real time, since a pause sets the time scale to zero.
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    /// <summary>
    /// Stores the target scene in LoadingController.sceneName and switches to the scene named
    /// "loading".
    /// </summary>
    public void loadingScreen(string scene) {
        LoadingController.sceneName = scene;
        loadScene("loading");
    }

    /// <summary>
    /// When again is true, it steps stage_index back to undo StageCleared's increment. The stage is
    /// saved and the speed reset to 1 before the scene reloads.
    /// </summary>
    public void startAgainNextStage(bool again) {
        if (again) {
            stage_index=stage_index-1;
        }
        ObscuredPrefs.SetInt("stage", stage_index);
        Time.timeScale = GameSpeedControl.instance.timeSpeed=1f;
        if (!ObscuredPrefs.GetBool ("isvip")) {
            loadAd();
        }
        loadingScreen("playgame");
    }

    /// <summary>
    /// Reloads the play scene with the saved stage unchanged.
    /// </summary>
    public void GameOverStageAgain() {
        Time.timeScale = GameSpeedControl.instance.timeSpeed = 1f;
        if (!ObscuredPrefs.GetBool ("isvip")) {
            loadAd();
        }
        loadingScreen("playgame");
    }

    /// <summary>
    /// Pausing sets the time scale to 0. Resuming restores GameSpeedControl.timeSpeed rather than
    /// 1, which keeps the chosen game speed.
    /// </summary>
    public void exitTopBtn() {
        isPaused = !isPaused;
        if (isPaused) {
            Time.timeScale = 0;
            otherCanvas.SetActive(true);
            exitDialog.SetActive(true);
        } else {
            Time.timeScale = GameSpeedControl.instance.timeSpeed;
            otherCanvas.SetActive(false);
            exitDialog.SetActive(false);
        }
    }

    /// <summary>
    /// StageCleared increments the counter for non-VIP players. At 3 or more it is reset, adcount
    /// is incremented, and an interstitial is shown.
    /// </summary>
    private void loadAd() {
        if (ObscuredPrefs.GetInt ("interstital_count") >= 3) {
            ObscuredPrefs.SetInt ("interstital_count", 0);
            int cnt = ObscuredPrefs.GetInt("adcount");
            ObscuredPrefs.SetInt("adcount", cnt + 1);
            AdmobController.instance.ShowInterstitialAd();
        }
    }

    //해당 버튼은 다이얼로그 내부에서 누른다
    public void exitBtn(bool gameover) {
        Time.timeScale = GameSpeedControl.instance.timeSpeed = 1f;
        ObscuredPrefs.SetBool ("isdungeon", false);
        if (!ObscuredPrefs.GetBool ("finalclear") && nowGameLv == 4 && stage_index == 17 && start_round == 11) {
            ObscuredPrefs.SetBool ("finalclear", true);
            loadingScreen("ending");
        } else {
            if (!ObscuredPrefs.GetBool ("isvip")) {
                loadAd();
            }
            loadingScreen("gamemap");
        }
    }
    //재시작은 다이얼로그 내부에서 누른다
    public void goOn() {
        isPaused = false;
        exitDialog.SetActive(false);
        otherCanvas.SetActive(false);
        Time.timeScale = GameSpeedControl.instance.timeSpeed;
    }
    #endregion
    #region UI 정보 변경
    /// <summary>
    /// Displays the field count as current/cap, for example "12/30".
    /// </summary>
    public void setMonstersCount() {
        myCanvs.mobCount.text = monsterList.Count + "/" + allMonsterCnt;
    }
    #endregion
    #region 캐시관련

    public List<string> heroKeys = new List<string>();
    public List<MyHeroes.HeroInfo> PrefHeroList=new List<MyHeroes.HeroInfo>();
    public MyHeroes.HeroInfo hero= new MyHeroes.HeroInfo ();
    /// <summary>
    /// Cap for both currencies; 9e18 stays below the largest long value.
    /// </summary>
    public ObscuredLong MAXGOLDCRY = 9000000000000000000L;

    /// <summary>
    /// The earned total always grows by plus. The balance is clamped at MAXGOLDCRY, and the text is
    /// updated only when no clamping occurs.
    /// </summary>
    public void addGold(long plus)
    {
        earnedGold += plus;
        if (MAXGOLDCRY <= gold +plus)
        {
            gold = MAXGOLDCRY;
        } else
        {
            gold += plus;
            //Text Update
            myCanvs.goldMount.text = gold.ToString ("N0");
        }

    }

    public void addcristal(long plus)
    {
        eanredCri += plus;
        if (MAXGOLDCRY <= cristal + plus)
        {
            cristal = MAXGOLDCRY;
        } else
        {
            cristal += plus;
            //Text Update
            myCanvs.cristalMount.text =cristal.ToString ("N0");
        }

    }

    /// <summary>
    /// Writes currency, kill counts, the max game level and this level's max stage, then saves the
    /// heroes. stage_index is not written here.
    /// </summary>
    public void SavePlayerPrefs()
    {
        ObscuredPrefs.SetLong("lgold", gold);
        ObscuredPrefs.SetLong("lcristal", cristal);
        ObscuredPrefs.SetInt("monstercount",allMonsterCnt);
        ObscuredPrefs.SetInt ("maxGameLv", maxGameLevel);
        ObscuredPrefs.SetInt("killednormal", killedNormal);
        ObscuredPrefs.SetInt("killedmid", killedMid);
        ObscuredPrefs.SetInt("killedboss", killedBoss);
        ObscuredPrefs.SetInt ("GameLv" + nowGameLv + "_stage", maxStage);
        saveHeroes();
    }

    /// <summary>
    /// Rebuilds each saved hero entry with its current summed experience, cast to int, from the
    /// hero in heroList at the same position. This requires heroList to be at least as long as
    /// myHeroes.heroKeys, with matching order.
    /// </summary>
    private void saveHeroes()
    {
        for (int i = 1; i <= myHeroes.heroKeys.Count; i++)
        {     
            MyHeroes.HeroInfo newinfo;
            newinfo = new MyHeroes.HeroInfo ();

            newinfo.ongame = myHeroes.PrefHeroList [i - 1].ongame;
            newinfo.onGameidx = myHeroes.PrefHeroList [i - 1].onGameidx;
            newinfo.takeIdx = myHeroes.PrefHeroList [i - 1].takeIdx;
            newinfo.id = myHeroes.PrefHeroList[i - 1].id;
            newinfo.type = myHeroes.PrefHeroList[i - 1].type;
            newinfo.exp = (int)heroList[i - 1].getSumExp();
            newinfo.weapon = myHeroes.PrefHeroList[i - 1].weapon;
            newinfo.shield = myHeroes.PrefHeroList[i - 1].shield;
            newinfo.boots = myHeroes.PrefHeroList[i - 1].boots;
            newinfo.ring = myHeroes.PrefHeroList[i - 1].ring;
            myHeroes.PrefHeroList[i - 1] = newinfo;
            myHeroes.Save(myHeroes.heroKeys[i - 1],i-1);
        }
    }

    //load할 때와 save할때 기준이 다름 load는 0부터 savehero는 1부터
    //save     추가된 영웅이 처음인경우면 추가는 0 아닌경우에는 0+heroCount을 수행해야함하므로
    //load할 때부턴 0부터 heroCount-1까지
    public void Load(string key) {
        string hJson = ObscuredPrefs.GetString(key);
        if (!string.IsNullOrEmpty(hJson)) {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(hJson));
            hero = (MyHeroes.HeroInfo)bf.Deserialize(ms);
            PrefHeroList.Add(hero);
        }
    }


    /// <summary>
    /// Serializes the first heroCount entries of PrefHeroList as Base64 under the matching
    /// heroKeys, so both lists need at least heroCount entries.
    /// </summary>
    public void savePrefHeroes()
    {
        for (int i = 0; i < instance.heroCount; i++)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, PrefHeroList[i]);
            ObscuredPrefs.SetString(heroKeys[i], System.Convert.ToBase64String(ms.GetBuffer()));          
        }
        ObscuredPrefs.SetInt("heroCount", instance.heroCount);

    }
    //The hero already exists?
    public bool existHero(string id) {
        for (int i = 0; i < PrefHeroList.Count; i++) {
            if (PrefHeroList[i].id.Equals(id)) {
                return true;
            }
        }
        return false;
     }
    #endregion
    #region onoff
    public void loadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Index 0 is the on indicator and index 1 the off indicator; the repeat and iceman toggles
    /// below follow the same pattern.
    /// </summary>
    public void setAuto() {
        if (ObscuredPrefs.GetBool("autoskill")) {
            myCanvs.autoskillOnOff[0].SetActive(true);
            myCanvs.autoskillOnOff[1].SetActive(false);
        } else
        {
            myCanvs.autoskillOnOff[0].SetActive(false);
            myCanvs.autoskillOnOff[1].SetActive(true);
        }
        
    }
    public void setAutoByBtn()
    {
        // The preference is flipped first, so the read below sees the new value.
        ObscuredPrefs.SetBool("autoskill", !ObscuredPrefs.GetBool("autoskill"));
        setAuto();
        if (ObscuredPrefs.GetBool("autoskill"))
        {
            AutoSkillController.instance.isAuto = true;
            AutoSkillController.instance.StartCoroutine("startAutoSkills");
        }
        else
        {
            AutoSkillController.instance.isAuto = false;
            AutoSkillController.instance.StopAllCoroutines();
        }
    }
    /// <summary>
    /// For non-VIP players, the repeat button is disabled and the ad count text is shown; the on
    /// and off indicators follow the "isrepeat" preference either way.
    /// </summary>
    public void setRepeat() {
        if (!ObscuredPrefs.GetBool ("isvip")) {
            myCanvs.repeatBtn.interactable = false;
            lang = new Lang ("SystemText", curruntLang, false);
            myCanvs.adCntTxt.text = string.Format(lang.getString("stage_adcound_text"), ObscuredPrefs.GetInt ("adcount"));
            myCanvs.isnotVip.SetActive (true);
        }
        if (ObscuredPrefs.GetBool ("isrepeat"))
        {
            myCanvs.repeatOnOff[0].SetActive(true);
            myCanvs.repeatOnOff[1].SetActive(false);
        }
        else
        {
            myCanvs.repeatOnOff[0].SetActive(false);
            myCanvs.repeatOnOff[1].SetActive(true);
        }

    }
    public void setRepeatByBtn()
    {
        // Both counters are reset on each toggle, so the shown results cover only the current
        // repeat session.
        ObscuredPrefs.SetBool("isrepeat", !ObscuredPrefs.GetBool("isrepeat"));
        //다시하기 원할 때 누르면 횟수 정보 초기화
        clearTimes = 0;
        failedTiems = 0;
        setRepeat();
    }
    public void setIcemanBtn()
    {
        ObscuredPrefs.SetBool("icemanon", !ObscuredPrefs.GetBool("icemanon"));
        setIceman();
    }
    /// <summary>
    /// When the iceman is off, its specialRate slot is set to 0, so the spawn roll passes only on
    /// exactly 0. Turning it on restores the saved rate. specialRate must already be allocated, as
    /// Start does before calling this.
    /// </summary>
    public void setIceman() {

        if (ObscuredPrefs.GetBool("icemanon")) {
            specialRate[1] = ObscuredPrefs.GetFloat("IcemanSpawn");
            myCanvs.icemanOnOff[0].SetActive(true);
            myCanvs.icemanOnOff[1].SetActive(false);
        } else
        {
            specialRate[1] = 0f;
            myCanvs.icemanOnOff[0].SetActive(false);
            myCanvs.icemanOnOff[1].SetActive(true);
        }
    }

    /// <summary>
    /// Drops to 15 fps, lowers the quality unless low mode is already on, and raises the canvas
    /// sort order so the sleep panel draws above other canvases.
    /// </summary>
    public void setSleepToLowMode() {
        myCanvs.sleepmodePanel.SetActive(true);
        Application.targetFrameRate = 15;
        ObscuredPrefs.SetBool("issleepmode", true);
        if (!ObscuredPrefs.GetBool ("islow")) {
            QualitySettings.SetQualityLevel(1);
            islow = true;
        }
        myCanvs.GetComponent<Canvas>().sortingOrder = 999;
    }

    /// <summary>
    /// Returns to 30 fps and restores the quality only when the saved low-mode preference is off.
    /// </summary>
    public void closeSleepMode() {
        myCanvs.sleepmodePanel.SetActive(false);
        Application.targetFrameRate = 30;
        ObscuredPrefs.SetBool("issleepmode", false);
        if (!ObscuredPrefs.GetBool ("islow"))
        {
            QualitySettings.SetQualityLevel(0);
            islow = false;
        }
        myCanvs.GetComponent<Canvas>().sortingOrder = 0;
    }
    #endregion
    #region 튜토리얼
    /// <summary>
    /// Applies only during the round 2 tutorial. Time is unfrozen so that the 0.5 s Invoke, which
    /// uses scaled time, can run and freeze it again.
    /// </summary>
    public void tuto_functionOpen() {
        if (!ObscuredPrefs.GetBool ("tuto_play2") && start_round == 2)
        {
            Time.timeScale = 1f;
            TutorialController.instance.showTutoPanel ();
            TutorialController.instance.setPoint ();
            Invoke("setTiemScale",0.5f);
        }

    }

    private void setTiemScale() {
        Time.timeScale = 0f;
    }
    #endregion

    #region 데이터 클래스
    [System.Serializable]
    public class MonsterStatus {
        public string mName;
        public string type;
        public int level;
        public long hp;
        public float armor;
        public float moveSpeed;
        public int gold;
        public int exp;
        public int minAtk;
        public int maxAtk;
        public float atkRange;
        public float atkSpeed;

        /*각각의 몬스터 종류에 대하여 정보를 읽어오기-->이녀석은 몬스터 타입만 읽어오면 충분
            각각의 몬스터 정보는 다른 곳에서 */
        public MonsterStatus() { }
        
    }
    #endregion
    
}
