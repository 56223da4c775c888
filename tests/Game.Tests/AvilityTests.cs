// The ability upgrade screen ("avility") and the ending, entered after the first launch's defaults are written.
using CodeStage.AntiCheat.ObscuredTypes;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AvilityTests
{
	/// <summary>
	/// The prefs hook runs before lgold and lcristal are written, so those two always end up at the
	/// values passed in, and everything is stored before the avility scene loads, so the screen is
	/// built from it.
	/// </summary>
	static AvilityControl Enter(long gold, long cristal, System.Action prefs = null)
	{
		Play.Fresh();
		Play.Until("begin", 3f);
		Play.Wait(0.1f);
		prefs?.Invoke();
		ObscuredPrefs.SetLong("lgold", gold);
		ObscuredPrefs.SetLong("lcristal", cristal);
		Engine.LoadScene("avility");
		Play.Wait(0.1f);
		return Play.Get<AvilityControl>();
	}

	static string Text(string name) { return Host.Named(name).GetComponent<Text>().text; }

	[Fact]
	public void AbilityBoughtTwiceThenRefusedForGold()
	{
		AvilityControl a = Enter(6500, 0);
		Assert.Equal("Lv.1 Boom Man", Text("avility_boomman"));
		Assert.Equal("When caught, gives 2000 gold, 2+ crystals and 5 exp.", Text("avility_goblin_info"));
		Assert.Equal("Appear rate 0%, bonus 0%", Text("avility_goblin_rate"));
		Assert.Equal("When killed, freezes nearby monsters for 3 s.", Text("avility_iceman_info"));
		Assert.Equal("6,500", a.gold.text);

		// Two buys from 6500 leave 500, so the two levels cost 6000 gold in all and take Boom Man
		// from level 1 to level 3.
		Play.Do("call AvilityControl.upAvility 0", "call AvilityControl.upAvility 0");
		Assert.Equal(500, ObscuredPrefs.GetLong("lgold"));
		Assert.Equal(6000, ObscuredPrefs.GetInt("BoommanGold"));
		Assert.Equal(0.03f, ObscuredPrefs.GetFloat("BoommanAvility"), 4);
		Assert.Equal(0.7f, ObscuredPrefs.GetFloat("BoommanSpawn"), 4);
		Assert.Equal("Lv.3 Boom Man", Text("avility_boomman"));
		Assert.StartsWith("Appear rate 0.7", Text("avility_boomman_rate"));
		Assert.Equal("500", a.gold.text);

		// A third buy needs more than the 500 left, so the listener only opens the dialog and
		// leaves BoommanGold and lgold as they were.
		a.avilityUpBtn[0].onClick.Invoke();
		Assert.True(a.dialog.activeSelf);
		Assert.Equal("Not enough gold.", a.dialogTxt.text);
		Assert.Equal(6000, ObscuredPrefs.GetInt("BoommanGold"));
		Assert.Equal(500, ObscuredPrefs.GetLong("lgold"));
		// The dialog must close on its own within 3.1 seconds.
		Play.Wait(3.1f);
		Assert.False(a.dialog.activeSelf);

		// The button is switched off at once, before the map scene is reached within 2 seconds.
		a.exitBtn.onClick.Invoke();
		Assert.False(a.exitBtn.interactable);
		Play.Until("gamemap", 2f);
		Play.NoErrors();
	}

	[Fact]
	public void CrystalsAboveLevelFiveAndTheCaps()
	{
		AvilityControl a = Enter(1000000, 45, () =>
		{
			ObscuredPrefs.SetInt("BoommanGold", 18000);
			ObscuredPrefs.SetInt("GoblinGold", 90000);
			ObscuredPrefs.SetInt("HealmanGold", 45000);
			ObscuredPrefs.SetBool("dungeon_open", true);
		});
		// With these gold levels the costs read in crystals: 9 for Boom Man and 36 for the goblin,
		// and slot 3 shows its crystal icon while slot 1 does not.
		Assert.Equal("9", a.avilityCri[0].text);
		Assert.Equal("36", a.avilityCri[2].text);
		Assert.True(a.avilityCriImg[3].gameObject.activeSelf);
		Assert.False(a.avilityCriImg[1].gameObject.activeSelf);

		// 45 - 9 leaves 36 crystals, and this one buy brings Boom Man to its cap, so the button is
		// disabled, reads MAX and shows no gold cost.
		a.upAvility(0);
		Assert.Equal(36, ObscuredPrefs.GetLong("lcristal"));
		Assert.False(a.avilityUpBtn[0].interactable);
		Assert.Equal("MAX", a.avilityBtnTxt[0].text);
		Assert.Equal("", a.avilityGold[0].text);

		// The goblin's cap is 20 with the dungeon open.
		a.upAvility(2);
		// 36 - 36 leaves 0 crystals; GoblinGold goes from 90000 to 100000 and the next cost reads
		// 40 with the button still usable.
		Assert.Equal(0, ObscuredPrefs.GetLong("lcristal"));
		Assert.Equal(100000, ObscuredPrefs.GetInt("GoblinGold"));
		Assert.True(a.avilityUpBtn[2].interactable);
		Assert.Equal("40", a.avilityCri[2].text);

		// With 0 crystals the buy is refused and HealmanGold stays at 45000.
		a.upAvility(3);
		Assert.Equal("Not enough crystals.", a.dialogTxt.text);
		Assert.Equal(45000, ObscuredPrefs.GetInt("HealmanGold"));
		Play.NoErrors();
	}

	[Fact]
	public void BasicValuesReadAlikeOnACommaDecimalDevice()
	{
		AvilityControl a;
		// The hook sets de-DE inside Enter, so the screen loads under a comma-decimal culture, and
		// the finally puts invariant back even if Enter throws, so later tests are not affected.
		try { a = Enter(6500, 0, () => CultureInfo.CurrentCulture = new CultureInfo("de-DE")); }
		finally { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }
		// This buy runs after the culture is invariant again; 0.02 and 0.6 are one step below the
		// 0.03 and 0.7 after two buys in the first test, so loading under de-DE did not change the
		// stored values.
		a.upAvility(0);
		Assert.Equal(0.02f, ObscuredPrefs.GetFloat("BoommanAvility"), 4);
		Assert.Equal(0.6f, ObscuredPrefs.GetFloat("BoommanSpawn"), 4);
		Play.NoErrors();
	}

	[Fact]
	public void EndingPlaysToItsEndAndLeaves()
	{
		Play.Fresh();
		Play.Until("begin", 3f);
		Play.Wait(0.1f);
		Engine.LoadScene("ending");
		Play.Wait(0.1f);
		// The ending holds seven heroes with their scripts and colliders off, each carrying a
		// firework controller.
		HeroControl[] heroes = Host.Live(typeof(HeroControl)).Cast<HeroControl>().ToArray();
		Assert.Equal(7, heroes.Length);
		Assert.All(heroes, h => Assert.False(h.enabled));
		Assert.All(heroes, h => Assert.False(h.GetComponent<BoxCollider2D>().enabled));
		Assert.All(heroes, h => Assert.NotNull(h.GetComponentInChildren<FireworkCnotroller>()));

		Play.Wait(6f);
		Assert.Contains(Host.Live(typeof(FireworkCnotroller)).Cast<FireworkCnotroller>(), f => f.shoot.activeSelf);
		Assert.True(Play.Get<HeroControl>().GetComponent<Animator>().GetBool("move"));
		GameObject brivotor = Host.Named("brivotor");
		Assert.False(brivotor.activeSelf);

		// By 68 seconds in, brivotor is shown; 12 seconds later no hero is left alive.
		Play.Wait(62f);
		Assert.True(brivotor.activeSelf);
		Play.Wait(12f);
		Assert.Empty(Host.Live(typeof(HeroControl)).Cast<HeroControl>().ToArray());

		Play.Do("call EndingController.exitTopBtn");
		Play.Until("gamemap", 2f);
		Play.NoErrors();
	}
}
