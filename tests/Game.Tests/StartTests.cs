// The start of the game: first launch, title, loading and the opening story, through the boot scene.
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test boots the game with Play.Fresh and follows the scenes from "boot" through "begin" to
/// "loading", the story and the map.
/// </summary>
public class StartTests
{
	[Fact]
	public void FirstLaunchWritesDefaultsAndOpensTitle()
	{
		Play.Fresh();
		Assert.Equal("boot", Play.Scene);
		// The boot scene stays for at least 2 s before the title opens.
		Play.Wait(2f);
		Assert.Equal("boot", Play.Scene);
		Play.Until("begin", 1f);
		Assert.Equal(7, ObscuredPrefs.GetInt("heroCount"));
		Assert.Equal(40, ObscuredPrefs.GetInt("heromaxlevel"));
		Assert.Equal(60, ObscuredPrefs.GetInt("overlvmax"));
		Assert.Equal(1, ObscuredPrefs.GetInt("GameLv4_stage"));
		Assert.Equal(new Vector3(1f, 0f, 1f), ObscuredPrefs.GetVector3("heropos3"));
		Assert.Equal("English", ObscuredPrefs.GetString("language"));
		// Checks MyHeroes Save and Load directly: a record marked ongame is saved under
		// hero_probe, then the list is cleared and refilled by loading.
		var heroes = new GameObject("probe").AddComponent<MyHeroes>();
		heroes.hero.ongame = true;
		heroes.hero.id = "probe";
		heroes.PrefHeroList.Add(heroes.hero);
		heroes.Save("hero_probe", 0);
		heroes.PrefHeroList.Clear();
		heroes.Load("hero_probe");
		heroes.Load("hero_7");
		// After both loads the list holds only the probe, so loading hero_7 added nothing.
		Assert.Single(heroes.PrefHeroList);
		Assert.Equal("probe", heroes.PrefHeroList[0].id);
		Play.NoErrors();
	}

	[Fact]
	public void LaterLaunchKeepsPrefsAndSystemLanguage()
	{
		// The first launch stores the system language in use at that moment.
		Application.systemLanguage = SystemLanguage.Korean;
		string dir = Play.Fresh();
		Play.Until("begin", 3f);
		Play.Wait(0.1f);
		Application.systemLanguage = SystemLanguage.English;
		Assert.Equal("Korean", ObscuredPrefs.GetString("language"));
		Assert.True(Host.Named("title_kr").activeSelf);
		Assert.False(Host.Named("title_eng").activeSelf);
		ObscuredPrefs.SetInt("heroCount", 9);
		// Starting again on the same directory keeps the prefs written so far, so heroCount stays
		// 9 and the language stays Korean.
		Play.Fresh(dir: dir);
		Play.Until("begin", 3f);
		Play.Wait(0.1f);
		Assert.Equal(9, ObscuredPrefs.GetInt("heroCount"));
		Assert.Equal(2, ObscuredPrefs.GetInt("isFirstGame"));
	}

	[Fact]
	public void TitleLoadingAndStoryOnFirstVisit()
	{
		Play.Fresh();
		Play.Until("begin", 3f);
		Play.Wait(0.1f);
		Assert.True(Host.Named("title_eng").activeSelf);
		// The walking title monster is the animator with "move" set, and it carries a shadow
		// child.
		Animator walker = Host.Live(typeof(Animator)).Cast<Animator>().First(a => a.GetBool("move"));
		Assert.NotNull(walker.transform.Find("title_monster_shadow(Clone)"));
		float x = walker.transform.position.x;
		Play.Wait(0.5f);
		Assert.True(walker.transform.position.x > x);
		Assert.Equal(50, LoadingTexts.instance.tipList.Count);
		Play.Do("down TouchScreen", "wait 0.1");
		Assert.Equal("loading", Play.Scene);
		string tip = Play.Get<LoadingController>().tip.text;
		// The tip shown comes from the first 45 of the 50 tips.
		Assert.Contains(tip, LoadingTexts.instance.tipList.Take(45).Select(t => t.txt));
		Play.Until("beginstory", 1f);
		// After 3.5 s the story is still typing, so only a prefix of the text is shown.
		Play.Wait(3.5f);
		string story = new Lang("SystemText", "English").getString("begin_story");
		string typed = Play.Get<StoryController>().story.text;
		Assert.True(typed.Length > 0 && typed.Length < story.Length && story.StartsWith(typed));
		Play.NoErrors();
		Play.Do("call StoryController.LoadGameMap");
		Play.Until("loading", 1f);
	}

	[Fact]
	public void LaterVisitGoesToMapAndSleepModeShowsOnlyItself()
	{
		// These prefs are written before boot, so the title treats this launch as a later visit
		// with sleep mode on.
		Play.Fresh(prefs: () => { ObscuredPrefs.SetInt("isFirstGame", 3); ObscuredPrefs.SetBool("issleepmode", true); });
		Play.Until("begin", 3f);
		Play.Do("down TouchScreen", "wait 0.1");
		Assert.Equal("loading", Play.Scene);
		Assert.True(Host.Named("sleepMode").activeSelf);
		Assert.Equal("", Play.Get<LoadingController>().tip.text);
		Assert.Equal("gamemap", LoadingController.sceneName);
	}

	[Fact]
	public void StoryTypesThenGoesToMap()
	{
		Play.Fresh();
		Play.Wait(0.1f);
		Engine.LoadScene("beginstory");
		string story = new Lang("SystemText", "English").getString("begin_story");
		// Waits 3 s, then 0.1 s per character, then a 0.2 s margin. For a 100-character story that
		// is 13.2 s.
		Play.Wait(3f + story.Length * 0.1f + 0.2f);
		Assert.Equal(story, Play.Get<StoryController>().story.text);
		Play.Until("loading", 4f);
		Assert.Equal("gamemap", LoadingController.sceneName);
	}
}
