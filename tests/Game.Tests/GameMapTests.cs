// The world map ("gamemap"): opening it, entering games and the dungeon, the bottom menu, options and language,
// quests, rate-us, the store version check, the tips panel and the cloud record.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameMapTests
{
	/// <summary>A fresh program straight on the map: English, the tutorial done, the tips loaded as the title does.</summary>
	static GameMapController Map(Action prefs = null)
	{
		// The prefs are written inside Play.Fresh's callback, before the map scene is loaded
		// below, so the map's start-up already reads them.
		Play.Fresh(prefs: () =>
		{
			ObscuredPrefs.SetString("language", "English");
			foreach (string t in new[] { "tuto_stage", "tuto_play", "tuto_gamemap", "tuto_shop1", "tuto_heroes" }) ObscuredPrefs.SetBool(t, true);
			// The caller's prefs run after the defaults, so a case can undo one of them, as
			// FirstVisitShowsTheMapTutorial does by clearing tuto_stage.
			prefs?.Invoke();
		});
		Engine.LoadScene("gamemap");
		// The map is entered directly rather than through the title, so this object is made here
		// by hand.
		new GameObject("LoadingTexts").AddComponent<LoadingTexts>().setTipsInBegin();
		Play.Wait(0.1f);
		return GameMapController.instance;
	}

	/// <summary>
	/// Uses activeInHierarchy, not activeSelf, so an object whose own flag is on still reads as
	/// hidden while any parent is off.
	/// </summary>
	static bool Active(string name) { return Host.Named(name).activeInHierarchy; }
	static void Press(string name) { Host.Named(name).GetComponent<Button>().Press(); }

	[Fact]
	public void MapOpensWithPurseGamesAdRewardAndGoblin()
	{
		GameMapController map = Map(() =>
		{
			ObscuredPrefs.SetLong("lgold", 1234); ObscuredPrefs.SetLong("lcristal", 56); ObscuredPrefs.SetInt("maxGameLv", 1);
			ObscuredPrefs.SetInt("adcount", 120); ObscuredPrefs.SetBool("GameLv0_stage10", true);
		});
		// The purse is shown with a thousands separator: 1234 reads "1,234", while 56 needs none.
		Assert.Equal("1,234", map.gold.text);
		Assert.Equal("56", map.cristal.text);
		// With maxGameLv 1, only the first two of the five games are open;
		// DungeonOpensOnceAndMusicIsKept shows that 7 opens all of them.
		Assert.Equal(new[] { true, true, false, false, false }, map.games.Select(g => g.interactable));
		// A hidden label yields null here, so the check fails if the second game's name is set but
		// not shown.
		Assert.Equal("Graveyard", map.gamesTxt[1].enabled ? map.gamesTxt[1].text : null);
		Assert.True(ObscuredPrefs.GetBool("ad_speed5") && ObscuredPrefs.GetBool("ad_speed4") && !ObscuredPrefs.GetBool("isvip"));
		Assert.Equal("Speed x4,\nSpeed x5 activated!", map.adcountOver.text);
		// Both notices are up right after load; seven seconds later the goblin text has switched
		// from its first-visit form to its info form and the message object is gone.
		Assert.True(Active("adcountMsg") && Active("goblinMsg"));
		Assert.Equal(0.2f, ObscuredPrefs.GetFloat("GoblinluckySpawn"));
		Play.Wait(7f);
		Assert.True(map.goblin_info.enabled && !map.goblin_first.enabled);
		Assert.False(Active("message"));
		Play.NoErrors();
	}

	[Fact]
	public void FirstVisitShowsTheMapTutorial()
	{
		Map(() => ObscuredPrefs.SetBool("tuto_stage", false));
		TutorialController tuto = TutorialController.instance;
		// The tutorial panel comes with its warning cloud, and only the last of the five tutorial
		// buttons can be pressed while it runs.
		Assert.True(Active("tutoPanel") && Active("waringCloudObj"));
		Assert.Equal("Welcome, hero! Monsters have taken over the land.", tuto.tuto_describe.text);
		Assert.Equal(new[] { false, false, false, false, true }, tuto.interactibles.Select(b => b.interactable));
		// Two steps are enough to close the panel.
		Play.Do("call TutorialController.nextStep", "call TutorialController.nextStep");
		Assert.False(Active("tutoPanel"));
		Play.NoErrors();
	}

	[Fact]
	public void AdCountTiersAndVip()
	{
		// Each row holds the ad count, whether VIP is already set, and the expected speed-4
		// unlock, speed-5 unlock and notice: 49 gets nothing, 50 unlocks speed 4 only, 200 unlocks
		// both, and a player already VIP with 500 gets no unlock flags and no notice.
		foreach (var (ads, vip, speed4, speed5, shown) in new[] { (49, false, false, false, false), (50, false, true, false, true), (200, false, true, true, true), (500, true, false, false, false) })
		{
			Map(() => { ObscuredPrefs.SetInt("adcount", ads); ObscuredPrefs.SetBool("isvip", vip); });
			Assert.Equal((speed4, speed5, shown), (ObscuredPrefs.GetBool("ad_speed4"), ObscuredPrefs.GetBool("ad_speed5"), Active("adcountMsg")));
			// VIP ends up set when it was set before or when the count reaches 200; a count of 50
			// leaves it off.
			Assert.Equal(vip || ads >= 200, ObscuredPrefs.GetBool("isvip"));
		}
		Play.NoErrors();
	}

	[Fact]
	public void DungeonOpensOnceAndMusicIsKept()
	{
		GameMapController map = Map(() => { ObscuredPrefs.SetInt("maxGameLv", 7); ObscuredPrefs.SetBool("issound", true); });
		Assert.True(map.games.All(g => g.interactable));
		// The first opening is saved at once in dungeon_open and plays its effect while the open
		// door is still hidden; 6.2 s later the open door and its effect replace the closed one,
		// and its sound plays.
		Assert.True(ObscuredPrefs.GetBool("dungeon_open") && Active("firstOpenEff") && !Active("openDoor0"));
		Play.Wait(6.2f);
		Assert.True(Active("openDoor0") && Active("OpenEff") && !Active("door0"));
		Assert.True(map.openDoor[0].GetComponent<AudioSource>().isPlaying);
		GameObject bgm = map.bgm;
		// A trip to the heroes scene and back checks that the map music survives the scene change.
		Play.Do("call GameMapController.StartSceneByBottom 3");
		Play.Until("myheroes", 2f);
		Engine.LoadScene("gamemap");
		Play.Wait(0.1f);
		// The same bgm object is reused and only one MusicSettings is alive, so coming back adds
		// no second player.
		Assert.Same(bgm, GameMapController.instance.bgm);
		Assert.Single(Host.Live(typeof(MusicSettings)));
		// With dungeon_open already saved, the second visit shows the door open without the
		// first-open effect.
		Assert.True(Active("openDoor0") && !Active("firstOpenEff"));
		Play.NoErrors();
	}

	[Fact]
	public void StartGameGoesThroughLoadingToStages()
	{
		Map(() => ObscuredPrefs.SetInt("maxGameLv", 1));
		// With maxGameLv 1 the fifth game is locked, so this call leaves the program on the map.
		Play.Do("call GameMapController.StartGame 5", "wait 0.2");
		Assert.Equal("gamemap", Play.Scene);
		// Before the dungeon opens, goDungeon shows a not-yet message and sets the door animator's
		// notyet flag; both are cleared within the next 2.2 s.
		Play.Do("call GameMapController.goDungeon", "wait 1");
		Assert.True(Active("NotyetMsg") && GameMapController.instance.door[0].GetBool("notyet"));
		Play.Wait(2.2f);
		Assert.False(Active("NotyetMsg") || GameMapController.instance.door[0].GetBool("notyet"));
		GameObject bgm = GameMapController.instance.bgm;
		Play.Do("call GameMapController.StartGame 1");
		Play.Until("stages", 2f);
		// The two scene lines after the first two must be loading and then stages, so StartGame
		// passes through the loading screen.
		Assert.Equal(new[] { "[scene] loading", "[scene] stages" }, Play.Lines.Where(l => l.StartsWith("[scene] ")).Skip(2).Take(2));
		Assert.Equal(1, ObscuredPrefs.GetInt("nowGameLv"));
		Assert.False(ObscuredPrefs.GetBool("isdungeon"));
		// Unity turns a destroyed object into false, so this shows the map music outlives the move
		// to stages.
		Assert.True(bgm);

		// A second fresh map with the dungeon already open: game 5 now starts, saved as nowGameLv
		// 5 with isdungeon on.
		Map(() => ObscuredPrefs.SetBool("dungeon_open", true));
		Play.Do("call GameMapController.StartGame 5");
		Play.Until("stages", 2f);
		Assert.Equal(5, ObscuredPrefs.GetInt("nowGameLv"));
		Assert.True(ObscuredPrefs.GetBool("isdungeon"));
		Play.NoErrors();
	}

	[Fact]
	public void BottomMenuOpensItsScenes()
	{
		// Bottom buttons 3 to 6 lead to these scenes; of them, only the ending scene (6) drops the
		// map music and clears GameMapController.playing.
		foreach (var (n, scene) in new[] { (3, "myheroes"), (4, "shop"), (5, "avility"), (6, "ending") })
		{
			Map();
			Play.Do("call GameMapController.StartSceneByBottom " + n);
			Play.Until(scene, 2f);
			Assert.Equal(n != 6, Host.Named("bgm") != null);
			Assert.Equal(n != 6, GameMapController.playing);
		}
		Play.NoErrors();
	}

	[Fact]
	public void OptionsFlipPrefsMarksMusicAndLanguage()
	{
		GameMapController map = Map(() => { ObscuredPrefs.SetBool("ismusic", true); ObscuredPrefs.SetBool("issound", true); ObscuredPrefs.SetInt("maxGameLv", 1); });
		Press("optionBtn");
		AudioSource music = map.bgm.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.True(Active("on") && QualitySettings.level == 0);
		// One toggle each for music, low quality and the damage display; the checks come 0.6 s
		// later.
		Play.Do("call OptionController.setOption ismusic", "call OptionController.setOption islow", "call OptionController.setOption attack_hud_on", "wait 0.6");
		Assert.False(ObscuredPrefs.GetBool("ismusic"));
		Assert.False(music.isPlaying);
		OptionController option = Play.Get<OptionController>();
		// Low quality moves QualitySettings from level 0 to 1 and swaps which of the two low marks
		// is shown; the music marks swap as music goes off.
		Assert.True(option.low[0].activeSelf && !option.low[1].activeSelf && QualitySettings.level == 1);
		Assert.True(option.dmg[0].activeSelf && option.music[1].activeSelf && !option.music[0].activeSelf);
		Play.Do("call OptionController.setOption ismusic", "wait 0.6");
		Assert.True(music.isPlaying);

		// Dropdown index i selects langs[i] and saves it as the language, and the map's dungeon
		// label changes in place to names[i] without a scene reload.
		string[] langs = { "Korean", "Chinese", "Japanese", "English" };
		string[] names = { "던전", "地下城", "ダンジョン", "Dungeon" };
		for (int i = 0; i < 4; i++)
		{
			Play.Do("call OptionController.SetDropdownIndex " + i);
			Assert.Equal(langs[i], ObscuredPrefs.GetString("language"));
			Assert.Equal(i, option.langDrop.value);
			Assert.Equal(names[i], Host.Named("dungeon").GetComponentInChildren<Text>().text);
		}
		// Back at index 0, the quest texts follow the language too, not only the map labels.
		Play.Do("call OptionController.SetDropdownIndex 0");
		Assert.Equal("슬라임 10마리 토벌", Host.Named("slime").GetComponent<QuestItemController>().questDescribe.text);
		Play.NoErrors();
	}

	[Fact]
	public void QuestsShowProgressAndPayOnClaim()
	{
		Map(() =>
		{
			ObscuredPrefs.SetInt("maxGameLv", 1); ObscuredPrefs.SetLong("lcristal", 100);
			ObscuredPrefs.SetInt("slime_kill", 25); ObscuredPrefs.SetInt("mushroom_kill", 3);
		});
		QuestController quests = QuestController.instance;
		// All 34 quests are built; 14 show on the first tab and the other 20 on the second, as
		// pressing questTab1 shows.
		Assert.Equal(34, quests.quests.Count);
		Assert.Equal(14, quests.quests.Count(q => q.activeSelf));
		Assert.Equal(1, ObscuredPrefs.GetInt("game1_19"));
		QuestItemController slime = Host.Named("slime").GetComponent<QuestItemController>();
		QuestItemController mushroom = Host.Named("mushroom").GetComponent<QuestItemController>();
		// 25 slime kills against a first goal of 10 show as 10/10, capped at the goal, with a
		// reward of 5; 3 mushroom kills stay short at 3/10.
		Assert.Equal(("10/10", "5"), (slime.questPurpose.text, slime.questReward.text));
		Assert.Equal("3/10", mushroom.questPurpose.text);
		// A claimable quest lights the QuestComplete mark on the map before the panel is opened.
		Assert.True(Active("QuestComplete"));
		Press("questBtn");
		Press("questTab1");
		Assert.Equal(20, quests.quests.Count(q => q.activeSelf));
		Press("questTab0");
		// The mushroom press comes first and pays nothing, since 3/10 is short of its goal; only
		// the slime claim pays.
		mushroom.ClearBtn.GetComponent<Button>().Press();
		slime.ClearBtn.GetComponent<Button>().Press();
		Play.Wait(1f);
		// 100 + 5 = 105, both saved and shown in the map purse.
		Assert.Equal(105, ObscuredPrefs.GetLong("lcristal"));
		Assert.Equal("105", GameMapController.instance.cristal.text);
		// The slime counter moves on to step 2 while the mushroom stays at 1.
		Assert.Equal((2, 1), (ObscuredPrefs.GetInt("game0_0"), ObscuredPrefs.GetInt("game0_1")));
		// The next slime goal is 20 with a reward of 10; the 25 kills already count toward it,
		// capped at 20/20.
		Assert.Equal(("20/20", "10"), (slime.questPurpose.text, slime.questReward.text));
		Play.NoErrors();
	}

	[Fact]
	public void FourthStepCompletesAndTheLastCountsTheHuntBonus()
	{
		Map(() =>
		{
			ObscuredPrefs.SetLong("lcristal", 0); ObscuredPrefs.SetInt("game0_0", 3); ObscuredPrefs.SetInt("game0_1", 4);
			ObscuredPrefs.SetInt("slime_kill", 60); ObscuredPrefs.SetInt("huntclear_0", 12); ObscuredPrefs.SetInt("mushroom_kill", 60);
		});
		QuestItemController slime = Host.Named("slime").GetComponent<QuestItemController>();
		QuestItemController mushroom = Host.Named("mushroom").GetComponent<QuestItemController>();
		// The mushroom quest, at step 4 with its goal met, is already shown as completed on load.
		Assert.True(mushroom.ClearTxt.activeSelf);
		// A completed quest can no longer be claimed, after a load or right after its last claim.
		Assert.False(mushroom.ClearBtn.GetComponent<Button>().interactable);
		// Loading counted that completed mushroom quest, raising huntclear_0 from 12 to 13.
		Assert.Equal(13, ObscuredPrefs.GetInt("huntclear_0"));
		Press("questBtn");
		// This claim finishes the slime quest, marks game0_0_clear and lifts huntclear_0 to 15,
		// which announces the Meadow bonus and closes the quest panel.
		slime.ClearBtn.GetComponent<Button>().Press();
		Assert.True(slime.ClearTxt.activeSelf && ObscuredPrefs.GetBool("game0_0_clear"));
		Assert.Equal(15, ObscuredPrefs.GetInt("huntclear_0"));
		Assert.Equal("All hunts in Meadow done! +100 crystals", GameMapController.instance.huntclear.text);
		Assert.False(Active("QuestPanel"));
		// After reopening the panel, a second press on the finished slime quest leaves its step at
		// 4.
		Press("questBtn");
		slime.ClearBtn.GetComponent<Button>().Press();
		Play.Wait(1f);
		// 115 crystals from 0: the 100 of the hunt bonus plus 15 from the claim.
		Assert.Equal((4, 115L), (ObscuredPrefs.GetInt("game0_0"), ObscuredPrefs.GetLong("lcristal")));
		Play.NoErrors();
	}

	[Fact]
	public void RateUsAtTheReviewStage()
	{
		try
		{
			// Each row holds the popup's automatic answer and the expected isreview and
			// reivew_stage after a map load with stage 5 of the first game cleared; Rate and
			// Decline both end the review at stage 0, while Remind leaves it off at reivew_stage
			// 1.
			foreach (var (answer, review, stage) in new[] { (MNRateUsPopup.Choice.Rate, true, 0), (MNRateUsPopup.Choice.Decline, true, 0), (MNRateUsPopup.Choice.Remind, false, 1) })
			{
				MNRateUsPopup.autoAnswer = answer;
				// shownCount is static and grows across loads, so each row compares against its
				// own starting value.
				int shown = MNRateUsPopup.shownCount;
				Map(() => ObscuredPrefs.SetBool("GameLv0_stage5", true));
				Assert.Equal(shown + 1, MNRateUsPopup.shownCount);
				Assert.Equal((review, stage), (ObscuredPrefs.GetBool("isreview"), ObscuredPrefs.GetInt("reivew_stage")));
				if (answer == MNRateUsPopup.Choice.Rate) Assert.Equal(Scenes.VersionUrl, Application.openedUrls.Last());
			}
			// With no automatic answer, none of these three loads may show the popup: one with the
			// review done, one at reivew_stage 1 and one at reivew_stage 9.
			MNRateUsPopup.autoAnswer = MNRateUsPopup.Choice.None;
			int before = MNRateUsPopup.shownCount;
			Map(() => { ObscuredPrefs.SetBool("GameLv0_stage5", true); ObscuredPrefs.SetBool("GameLv0_stage10", true); ObscuredPrefs.SetBool("isreview", true); });
			Map(() => { ObscuredPrefs.SetBool("GameLv0_stage5", true); ObscuredPrefs.SetInt("reivew_stage", 1); });
			Map(() => { ObscuredPrefs.SetBool("GameLv0_stage5", true); ObscuredPrefs.SetInt("reivew_stage", 9); });
			Assert.Equal(before, MNRateUsPopup.shownCount);
			Play.NoErrors();
		}
		finally { MNRateUsPopup.autoAnswer = MNRateUsPopup.Choice.None; }
	}

	[Fact]
	public void StoreVersionCheck()
	{
		// HttpListener needs a concrete port, so a listener on port 0 lets the operating system
		// pick a free one, which is released before the HTTP server binds it.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		using var server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		// The handler reads page on each request, so each table row only changes this variable.
		string page = "";
		Task.Run(async () =>
		{
			while (server.IsListening)
			{
				HttpListenerContext ctx;
				// GetContextAsync throws once the server is stopped in the finally below, which
				// ends the loop.
				try { ctx = await server.GetContextAsync(); } catch { return; }
				byte[] body = System.Text.Encoding.UTF8.GetBytes(page);
				// Only /store answers 200; any other path gets 404 with the same body.
				ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == "/store" ? 200 : 404;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
		});
		try
		{
			// The version is padded with spaces inside the softwareVersion element, so the check
			// has to read it through the padding.
			string Page(string version) { return "<div itemprop=\"softwareVersion\"> " + version + "  </div></html>"; }
			// the last two: the version at the very end of the page, and a page without it
			foreach (var (path, body, shown, same) in new[] { ("/store", Page("1.0.1"), true, false), ("/store", Page(Application.version), false, true),
				("/gone", Page("1.0.1"), false, false), ("/store", "<div itemprop=\"softwareVersion\">1.0.1", true, false), ("/store", "<html></html>", false, false) })
			{
				// A newer version shows the panel; the current Application.version shows none and
				// counts as same; a 404 shows nothing and is not same.
				page = body;
				// This environment variable points the version check at the local server, and the
				// finally clears it.
				Environment.SetEnvironmentVariable("GAME_VERSION_URL", "http://127.0.0.1:" + port + path);
				Map();
				Play.Wait(0.2f);
				Assert.Equal(shown, Active("VersionPanel"));
				if (shown) { Press("update"); Assert.Equal(Scenes.VersionUrl, Application.openedUrls.Last()); }
				Assert.Equal(same, Play.Get<VersionCheckController>().isSamePlayStoreVersion);
			}
			Play.NoErrors();
		}
		finally { Environment.SetEnvironmentVariable("GAME_VERSION_URL", null); server.Stop(); }
	}

	[Fact]
	public void AchievementsAndTheCloudRecordReachTheirStandIns()
	{
		// The achievement record is static and cleared first, so only this case's unlocks are
		// counted.
		PlayGamesPlatform.achievements.Clear();
		Map(() => { ObscuredPrefs.SetLong("lgold", 1234); ObscuredPrefs.SetLong("lcristal", 56); });
		// Of the two keys, only GameLv0_stage10 maps to an achievement; GameLv0_stage3 unlocks
		// nothing.
		Play.Do("call GamePlayController.UnlockAchievement GameLv0_stage10", "call GamePlayController.UnlockAchievement GameLv0_stage3");
		Assert.Equal(new[] { "ACHIEVEMENT_ID_1" }, PlayGamesPlatform.achievements.Keys.ToArray());

		// The record carries the prefs, the killed-boss count under the name the game reads included; its load
		// restores them and goes through the loading screen back to the map.
		ObscuredPrefs.SetInt("killedboss", 4);
		// setisSave picks the direction before saveOrLoad runs: true writes the record, false
		// reads it.
		Play.Do("call GamePlayController.setisSave true", "call GamePlayController.saveOrLoad");
		// The record is written as lastgame1.sav, with its prefs as key:value pairs between bars.
		string record = File.ReadAllText(Path.Combine(PlayGamesPlatform.SavedGameFolder, "lastgame1.sav"));
		Assert.Contains("|killedboss:4|", record);
		// These values are changed after the save, so the load has to bring back 1234, 56 and 4.
		ObscuredPrefs.SetLong("lgold", 1);
		ObscuredPrefs.SetLong("lcristal", 1);
		ObscuredPrefs.SetInt("killedboss", 0);
		// Loading the record takes the program through the loading scene back to the map, where
		// the restored purse is shown.
		Play.Do("call GamePlayController.setisSave false", "call GamePlayController.saveOrLoad");
		Play.Until("loading", 1);
		Play.Until("gamemap", 10);
		Play.Wait(0.1f);
		Assert.Equal(("1,234", "56"), (GameMapController.instance.gold.text, GameMapController.instance.cristal.text));
		Assert.Equal(4, ObscuredPrefs.GetInt("killedboss"));
		Play.NoErrors();
	}

	[Fact]
	public void CloudRecordAddsThePlayedTimeAndLoadsOutsideTheMap()
	{
		Map(() => ObscuredPrefs.SetLong("lgold", 1234));
		string meta = Path.Combine(PlayGamesPlatform.SavedGameFolder, "lastgame1.txt");
		Play.Do("call GamePlayController.setisSave true", "call GamePlayController.saveOrLoad");
		// The second line of the record's text file holds the played time as a TimeSpan.
		TimeSpan first = TimeSpan.Parse(File.ReadAllLines(meta)[1]);
		Play.Wait(60f);
		Play.Do("call GamePlayController.saveOrLoad");
		// A second save 60 s later adds the time played since, to within 0.1 s.
		Assert.InRange((TimeSpan.Parse(File.ReadAllLines(meta)[1]) - first).TotalSeconds, 59.9, 60.1);

		// loaded from the shop, the record still goes through the loading screen to the map
		ObscuredPrefs.SetLong("lgold", 1);
		// The record is loaded while the shop scene is open, and the load still ends on the map.
		Play.Do("call GameMapController.StartSceneByBottom 4");
		Play.Until("shop", 2f);
		Play.Do("call GamePlayController.setisSave false", "call GamePlayController.saveOrLoad");
		Play.Until("loading", 1);
		Play.Until("gamemap", 10);
		// lgold goes from 1 back to the 1234 of the saved record.
		Assert.Equal(1234, ObscuredPrefs.GetLong("lgold"));
		Play.NoErrors();
	}

	[Fact]
	public void TipsPanelListsTipsByTab()
	{
		Map();
		Press("optionBtn");
		Press("tipBtn");
		Play.Wait(0.1f);
		TipController tips = Play.Get<TipController>();
		Assert.Equal(50, tips.tipList.Count);
		Assert.Equal(45, tips.tipList.Count(t => t.activeSelf));
		Assert.Equal("Tap a monster to make every hero attack it.", tips.tipList[0].GetComponent<TipItemController>().tipTxt.text);
		Press("dungeonTab");
		// Switching to the dungeon tab hides tip 44, which the first tab showed, and shows tip 45.
		Assert.Equal(new[] { false, true }, new[] { tips.tipList[44].activeSelf, tips.tipList[45].activeSelf });
		Play.NoErrors();
	}
}
