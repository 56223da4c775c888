// The start of the game: first launch, title, loading and the opening story, through the boot scene.
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstLaunchWritesDefaultsAndOpensTitle()
	{
		Play.Fresh();
		Assert.Equal("boot", Play.Scene);
		Play.Wait(2f);
		Assert.Equal("boot", Play.Scene);
		Play.Until("begin", 1f);
		Assert.Equal(7, ObscuredPrefs.GetInt("heroCount"));
		Assert.Equal(40, ObscuredPrefs.GetInt("heromaxlevel"));
		Assert.Equal(60, ObscuredPrefs.GetInt("overlvmax"));
		Assert.Equal("English", ObscuredPrefs.GetString("language"));
		var heroes = new GameObject("probe").AddComponent<MyHeroes>();
		heroes.hero.ongame = true;
		heroes.hero.id = "probe";
		heroes.PrefHeroList.Add(heroes.hero);
		heroes.Save("hero_probe", 0);
		heroes.PrefHeroList.Clear();
		heroes.Load("hero_probe");
		heroes.Load("hero_7");
		Assert.Single(heroes.PrefHeroList);
		Assert.Equal("probe", heroes.PrefHeroList[0].id);
		Play.NoErrors();
	}
}
