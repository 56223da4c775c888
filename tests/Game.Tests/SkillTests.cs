// Skills in the battle ("playgame"): hero skills and passives, bosses, special monsters, drops and tutorials,
// driven as the player does: skill buttons, touches on the field, waiting.
using System;
using System.Globalization;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkillTests
{
	/// <summary>A fresh start, the given heroes (hero_1..) with that much exp in the party, then the stage entered
	/// as the stage screen would, the battle tutorials done; then the test's own prefs.</summary>
	public static GameController Enter(int game, int stage, int exp, string[] heroes, Action prefs = null)
	{
		Play.Fresh();
		Play.Wait(0.1f);
		Play.Party(exp, heroes);
		foreach (string t in new[] { "tuto_play", "tuto_play2", "tuto_skill" }) ObscuredPrefs.SetBool(t, true);
		ObscuredPrefs.SetInt("heroCount", heroes.Length);
		// Heroes stand where the player dragged them: along the top of the monsters' walk.
		for (int i = 0; i < 4; i++) ObscuredPrefs.SetVector3("heropos" + i, new Vector3(-1f + 0.7f * i, 1.2f, 0f));
		ObscuredPrefs.SetInt("nowGameLv", game);
		ObscuredPrefs.SetInt("stage", stage);
		ObscuredPrefs.SetBool("isdungeon", game == 5);
		prefs?.Invoke();
		Engine.LoadScene("playgame");
		Play.Wait(0.1f);
		return Play.Get<GameController>();
	}

	/// <summary>Plays frames until the condition holds, at most the given seconds.</summary>
	static void Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 30 && !done(); i++) Engine.Frame();
		Assert.True(done());
	}

	/// <summary>A touch on the field at a world point (the main camera looks at the origin, 10 units high).</summary>
	static void TouchAt(Vector3 world)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		Play.Do(FormattableString.Invariant($"touch {screen.x} {screen.y}"));
	}

	static MonsterControl Near(GameController game, Vector3 at, float range)
	{
		return game.monsterList.FirstOrDefault(m => m.getHp() > 0 && Vector2.Distance(m.transform.position, at) < range);
	}

	[Fact]
	public void HeroesCastShootFieldAndBuffSkillsFromTheirButtons()
	{
		GameController game = Enter(1, 1, 3300, new[] { "noob_knight", "noob_magition" });
		HeroControl knight = game.heroList[0], mage = game.heroList[1];
		// Level 12 heroes: skills every 5 levels are at level 2, every 10 at level 1; the buttons show the values
		// of XML/HeroSkill grown by XML/HeroSkillLevelUp (PushiRo: 30-45 + 3-4 x 2, cooldown 8 - 0.2).
		SkillInfo push = game.myCanvs.herosSkill[0].GetComponent<SkillInfo>();
		Assert.Equal(("PushiRo", 2, 36, 53, 7.8f), (push.skillName, push.skillLv, push.minAtk, push.maxAtk, (float)Math.Round(push.skillCool, 2)));
		Play.Do("down SkillInfo#1", "wait 1.1");
		Assert.True(push.desCribe.activeSelf);
		Play.Do("up SkillInfo#1", "wait 0.2");
		Assert.False(push.desCribe.activeSelf);

		// Buff: LionRage raises the knight's attack while it lasts.
		Play.Do("call HeroSkillControl#1.HeroSkillButton2", "wait 0.1");
		Assert.Equal(20f, (float)knight.atkPercent);
		Assert.False(game.myCanvs.herosSkill[1].enabled);

		// Field: Flame burns the monsters that walk into it around the mage.
		MonsterControl burnt = null;
		Until(() => (burnt = Near(game, mage.transform.position, 2.1f)) != null, 20f);
		long before = burnt.getHp();
		Play.Do("call HeroSkillControl#2.HeroSkillButton2", "wait 0.1");
		FieldSkill flame = Host.Live(typeof(FieldSkill)).Cast<FieldSkill>().Single(f => f.gameObject.activeInHierarchy);
		Assert.Equal(("Flame", "Field", 2f), (flame.mName, flame.tag, flame.range));
		Assert.Equal(flame.maxatk, burnt.GetComponent<MonsterDamaged>().maxatk);

		// Shoot: the button starts aiming, a touch within range fires PushiRo at that point; it stuns what it hits.
		MonsterControl target = null;
		Until(() => (target = Near(game, knight.transform.position, 2.2f)) != null, 20f);
		Play.Do("call HeroSkillControl#1.HeroSkillButton1");
		Assert.True(HeroSkillControl.onShoot && knight.mSkills.skillRange.activeSelf);
		long hp = target.getHp();
		TouchAt(target.transform.position);
		ShootSkill shot = Host.Live(typeof(ShootSkill)).Cast<ShootSkill>().Single(s => s.gameObject.activeInHierarchy);
		Assert.Equal(("PushiRo", "Shoot_Splash", 36, 53), (shot.skillName, shot.tag, shot.minatk, shot.maxatk));
		Play.Wait(0.5f);
		Assert.True(target.getHp() < hp && target.GetComponent<MonsterDamaged>().isStun);

		// The cooldown fills the button back up, and the button comes back half a second early.
		Image button = game.myCanvs.herosSkill[0].GetComponent<Image>();
		Assert.False(game.myCanvs.herosSkill[0].enabled);
		Assert.InRange(button.fillAmount, 0.01f, 0.2f);
		Play.Wait(7.3f);
		Assert.True(game.myCanvs.herosSkill[0].enabled);
		Play.NoErrors();
	}

	[Fact]
	public void ThunderGodGivesItsAnimatorLayersBackAtItsEnd()
	{
		GameController game = Enter(1, 1, 20000, new[] { "Unique/liana" });
		Animator animator = game.heroList[0].mAnimator;
		animator.SetLayerWeight(1, 1f);
		animator.SetLayerWeight(2, 1f);
		// Liana's layers 1 and 2 give way to layer 4 for the 8 seconds of ThunderGod; then they are back and 3 stays off.
		Play.Do("call HeroSkillControl#1.HeroSkillButton2", "wait 1");
		Assert.Equal((0f, 0f, 1f), (animator.GetLayerWeight(1), animator.GetLayerWeight(2), animator.GetLayerWeight(4)));
		Play.Wait(9f);
		Assert.Equal((1f, 1f, 0f, 0f), (animator.GetLayerWeight(1), animator.GetLayerWeight(2), animator.GetLayerWeight(3), animator.GetLayerWeight(4)));
		Play.NoErrors();
	}

	[Fact]
	public void PassivesActAtStartAndOnAttack()
	{
		GameController game = Enter(1, 1, 3300, new[] { "noob_knight", "noob_magition", "ddongcat", "noob_archer" });
		HeroControl knight = game.heroList[0], archer = game.heroList[3];
		// At start the archer's CriticalPassive (a stat passive) adds 5% attack and 5 + 0.2 x level critical chance.
		Assert.Equal(51 + (int)(51 * 0.05f), archer.getAtk());
		Assert.Equal(11.65f + 7.4f, archer.getCriticalChance(), 3);
		// On attack: the mage's fire burns and the cat's slow slows (26% at level 12) what they hit, each with its
		// mark (Attack_Passive/FireAttack, SlowAttack); each knight hit moves a point of its passive into its attack.
		MonsterControl hit = null;
		Until(() => (hit = game.monsterList.FirstOrDefault(m => m.transform.Find("FireAttack(Clone)") && m.transform.Find("SlowAttack(Clone)"))) != null, 10f);
		Assert.True(hit.GetComponent<MonsterDamaged>().passiveFireAttack);
		Assert.Equal(0.8f * 0.74f, hit.getMoveSpeed(), 3);
		Until(() => knight.atkPercent >= 2, 15f);
		Assert.Equal(22, knight.mPassive.getAtk() + (int)(float)knight.atkPercent);
		Play.NoErrors();
	}

	[Fact]
	public void BossStageIsFoughtToTheBossDeath()
	{
		GameController game = Enter(0, 10, 9500, new[] { "noob_knight", "noob_magition", "noob_archer" }, () => ObscuredPrefs.SetInt("gamespeed", 3));
		// A boss stage opens with the boss warning instead of the countdown; the boss comes with the last round.
		Assert.True(game.bossSpawnEff.activeSelf && !game.myCanvs.timePanel.activeSelf);
		MonsterControl boss = null;
		Until(() => (boss = game.monsterList.FirstOrDefault(m => m.type == "boss")) != null, 30f);
		Assert.Equal("boss_grimac", boss.id);
		Assert.True(game.bossApeaer.activeSelf && !game.bossSpawnEff.activeSelf);
		BossControl control = boss.GetComponent<BossControl>();
		BossSkillControl skills = boss.GetComponent<BossSkillControl>();

		// The boss hits back (BossControl), and at half health grimac rages: triple attack, its aura, its rage swing.
		int heroHp = game.heroList.Sum(h => h.getHp());
		Until(() => skills.SkillEffect[0].activeSelf, 20f);
		Assert.Equal(("skill1_attack", 30, 60), (control.attackAnim, boss.getMinAtk(), boss.getMaxAtk()));
		Assert.True(game.heroList.Sum(h => h.getHp()) < heroHp);
		// The boss panel follows its health.
		Assert.Equal(boss.getHp().ToString("N0"), game.bossInfo.hpTxt.text);
		Assert.Equal((float)boss.getHp() / boss.getInitHp(), game.bossInfo.hpBar.fillAmount, 3);

		// Its death pays its gold (455 of the stage and 20 of the monster) and counts a boss; the stage clears.
		long gold = game.gold;
		for (int i = 0; i < 600 && !boss.isDead; i++) { gold = game.gold; Engine.Frame(); }
		Assert.Equal(gold + 475, (long)game.gold);
		Assert.Equal(("0", 1), (game.bossInfo.hpTxt.text, game.killedBoss));
		Until(() => game.stageClearDialog.gameObject.activeSelf, 5f);
		Play.NoErrors();
	}

	/// <summary>A monster put on the field as GameController.spawnMonster puts one, with its Monster.xml data.</summary>
	static MonsterControl Spawn(GameController game, string id, Vector3 at)
	{
		GameObject go = ObjectPool.Instantiate("Monster/" + id, id, game.inintMobsObj, at);
		MonsterControl mob = go.GetComponent<MonsterControl>();
		XmlLoader.setLoadFrom("XML/Monster");
		GameController.MonsterStatus s = XmlLoader._MonsterLoadByXml(id);
		mob.type = s.type;
		mob.setHp(s.hp); mob.setInitHp(s.hp); mob.setArmor(s.armor); mob.setGold(s.gold); mob.setMoveSpeed(s.moveSpeed);
		mob.setMinAtk(s.minAtk); mob.setMaxAtk(s.maxAtk); mob.setAtkRange(s.atkRange); mob.setAtkSpeed(s.atkSpeed);
		game.monsterList.Add(mob);
		return mob;
	}

	[Fact]
	public void BossSkillsCastTheirPrefabsAndSummons()
	{
		GameController game = Enter(0, 1, 0, new[] { "noob_knight", "noob_magition" }, () => ObscuredPrefs.SetInt("gamespeed", 3));
		MonsterControl skeleton = Spawn(game, "boss_skeleton", new Vector3(2.2f, -1.4f, 0));
		MonsterControl child = Spawn(game, "boss_satanchild", new Vector3(-2.2f, -1.4f, 0));
		skeleton.GetComponent<BossSkillControl>().skillTime[0] = 1;
		Play.Wait(0.1f);
		// The enraged satan child's orb (level 2) doubles both its damages; released, it flies at a hero and fells it
		// (the bosses walk the bottom of the field, out of their own reach).
		child.GetComponent<BossSkillControl>().StartCoroutine("satanObe", 2);
		Play.Wait(0.1f);
		BossSkills orb = Host.Live(typeof(BossSkills)).Cast<BossSkills>().Single(b => b.skillName == "satanObe");
		Assert.Equal((3000, 5000), (orb.MinDmg, orb.MaxDmg));
		// The skeleton king calls ten skeletons (its first summon) after its five-second cast.
		Until(() => game.monsterList.Count(m => m.id == "skeleton") == 10, 10f);
		Until(() => game.heroList.Any(h => h.isDead), 5f);
		Play.NoErrors();
	}

	[Fact]
	public void BossSkillTimersComeBackAndGrimacRagesOnce()
	{
		GameController game = Enter(0, 1, 100000, new[] { "noob_knight", "noob_magition", "noob_archer" }, () => ObscuredPrefs.SetInt("gamespeed", 3));
		// Grimac under half health rages for 30 s; the punches after it (every 1 to 10 s here) bring no new rage.
		MonsterControl grimac = Spawn(game, "boss_grimac", new Vector3(-2.2f, -1.4f, 0));
		grimac.setInitHp(1000000);
		grimac.setHp(500000);
		GameObject rage = grimac.GetComponent<BossSkillControl>().SkillEffect[0];
		grimac.GetComponent<BossSkillControl>().skillTime[0] = 1;
		Until(() => rage.activeSelf, 1f);
		Until(() => !rage.activeSelf, 12f);
		Until(() => Host.Live(typeof(BossSkills)).Cast<BossSkills>().Any(b => b.skillName == "grimacPunch"), 15f);
		Play.Wait(0.1f);
		Assert.False(rage.activeSelf);
		// Balensa's huge attack draws its target once a second; a draw on a fallen hero gives the other skills'
		// timers back, so the fire arrow still comes.
		game.heroList[1].Damaged(int.MaxValue / 2);
		game.heroList[2].Damaged(int.MaxValue / 2);
		BossSkillControl balensa = Spawn(game, "boss_balensa", new Vector3(2.2f, -1.4f, 0)).GetComponent<BossSkillControl>();
		balensa.skillTime[2] = 1;
		Until(() => Host.Live(typeof(BossSkills)).Any(b => b.name == "fireArrowBoom"), 60f);
		Play.NoErrors();
	}

	[Fact]
	public void StunsAndArmorCursesWearOff()
	{
		GameController game = Enter(0, 1, 0, new[] { "noob_knight" });
		HeroControl knight = game.heroList[0];
		// A stun hitting a stunned archer adds nothing: once the stun is over the archer shoots again.
		MonsterControl archer = Spawn(game, "dark_archer", knight.transform.position + new Vector3(0f, -0.6f, 0f));
		// Its attack as a stage gives it (Monster.xml atk, atkrange, atkspeed), standing still.
		archer.setMinAtk(20); archer.setAtkRange(2f); archer.setAtkSpeed(2f); archer.level = 1;
		archer.setMoveSpeed(0f);
		Play.Wait(0.1f);
		archer.GetComponent<MonsterDamaged>().StartCoroutine("StartStun", 1f);
		archer.GetComponent<MonsterDamaged>().StartCoroutine("StartStun", 1f);
		Play.Wait(1.2f);
		int hp = knight.getHp();
		Until(() => knight.getHp() < hp, 10f);
		archer.killSelf();
		// A hero cursed by the crystal golem and in an acid rain (which shares the curse mark) leaves the rain, then the
		// curse: both armors come back.
		float armor = knight.getArmor();
		MonsterControl golem = Spawn(game, "mid_crystalgolem", knight.transform.position);
		golem.setMoveSpeed(0f);
		golem.GetComponent<MonsterSkillControl>().SkillEffect[0].SetActive(true);
		Play.Wait(0.1f);
		var acid = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("MonsterSkill/AcidRain"), knight.transform.position, Quaternion.identity);
		Play.Wait(0.1f);
		Assert.Equal(armor - 30f, knight.getArmor());
		acid.transform.position = new Vector3(0f, -5f, 0f);
		Play.Wait(0.1f);
		golem.transform.position = new Vector3(0f, -5f, 0f);
		Play.Wait(0.1f);
		Assert.Equal((armor, false), (knight.getArmor(), knight.isReduceArmor));
		// Cursed again and in a rain that goes first, the golem's death gives the curse's armor back.
		golem.transform.position = knight.transform.position;
		acid.transform.position = knight.transform.position;
		Play.Wait(0.1f);
		acid.transform.position = new Vector3(0f, -5f, 0f);
		Play.Wait(0.1f);
		golem.killSelf();
		Play.Wait(1.1f);
		Assert.Equal((armor, false), (knight.getArmor(), knight.isReduceArmor));
		Play.NoErrors();
	}

	[Fact]
	public void SpecialMonstersSpawnAtTheirRatesAndAct()
	{
		GameController game = Enter(0, 1, 9500, new[] { "noob_knight", "noob_magition", "noob_archer" }, () =>
		{
			foreach (string s in new[] { "BoommanSpawn", "IcemanSpawn", "GoblinSpawn" }) ObscuredPrefs.SetFloat(s, 100f);
			ObscuredPrefs.SetInt("gamespeed", 3);
		});
		// After the first slime come a boomman and a goblin; the iceman stays home while icemanon is off.
		var seen = new System.Collections.Generic.List<string>();
		Action look = () => seen.AddRange(game.monsterList.Select(m => m.id).Where(id => id != "slime" && !seen.Contains(id)));
		Until(() => { look(); return seen.Count == 2; }, 15f);
		Assert.Equal(new[] { "boomman", "goblin" }, seen);
		// The goblin pays 2000 gold and 2 to 4 crystals (besides its own 20) when it falls; the boomman blows up (Effect/boomman).
		MonsterControl goblin = game.monsterList.First(m => m.id == "goblin");
		long gold = game.gold;
		Until(() => goblin.isDead && game.cristal > 0, 10f);
		Assert.InRange(game.gold - gold, 2020, 2060);
		Assert.InRange((long)game.cristal, 2, 4);
		Assert.Contains(Host.Live(typeof(SpecialMonsterControl)), c => c.name == "boomman(Clone)" && c.transform.parent != null);
		// With icemanon the iceman comes too, and its frost freezes the monsters around where it fell.
		Play.Do("call GameController.setIcemanBtn");
		Until(() => { look(); return seen.Contains("iceman"); }, 15f);
		Until(() => game.monsterList.Any(m => m.GetComponent<MonsterDamaged>().isIced), 10f);
		Play.NoErrors();
	}

	[Fact]
	public void EpicAndMidUnitsUseTheirSkills()
	{
		GameController game = Enter(0, 1, 0, new[] { "noob_knight" });
		HeroControl knight = game.heroList[0];
		// Along the bottom of the field, out of the knight's reach: the dark energy's shield makes the monsters
		// in it immune to blows until it falls.
		MonsterControl slime = Spawn(game, "slime", new Vector3(0f, -1.4f, 0));
		MonsterControl energy = Spawn(game, "mid_darkenergy", new Vector3(0.3f, -1.4f, 0));
		Play.Wait(0.2f);
		Assert.True(slime.physic_immune);
		energy.killSelf();
		Play.Wait(1.1f);
		Assert.False(slime.physic_immune);
		// The black slime splits into two slimes (MonsterSummonControl) when it falls.
		Spawn(game, "mid_blackslime", new Vector3(1f, -1.4f, 0)).killSelf();
		Play.Wait(2.2f);
		Assert.Equal(3, game.monsterList.Count(m => m.id == "slime"));
		// The healman heals every living hero by HealmanAvility (100) when it falls.
		knight.Damaged(150);
		int hp = knight.getHp();
		Spawn(game, "healman", new Vector3(-1f, -1.4f, 0)).killSelf();
		Play.Wait(1.1f);
		Assert.Equal(Math.Min(hp + 100, knight.getTotalHp()), knight.getHp());
		// In game 0 the lucky goblin comes at half health and pays 5000 gold and 5 to 9 crystals.
		MonsterControl lucky = Spawn(game, "goblinlucky", new Vector3(-2f, -1.4f, 0));
		Play.Wait(0.1f);
		Assert.Equal(100, lucky.getHp());
		long gold = game.gold;
		lucky.killSelf();
		Play.Wait(1.1f);
		Assert.Equal(gold + 20 + 5000, (long)game.gold);
		Assert.InRange((long)game.cristal, 5, 9);
		Play.NoErrors();
	}

	[Fact]
	public void DropsGoIntoItemsAndTheItemPanel()
	{
		// A dungeon floor: its boss, felled for the first time, surely drops each of its pieces (tier 1 up to floor 100).
		GameController game = Enter(5, 1, 0, new[] { "noob_knight" });
		MonsterControl druid = Spawn(game, "boss_druid", new Vector3(0f, -1.4f, 0));
		druid.GetComponent<ItemDropController>().heroScrollRate = 100f;
		druid.killSelf();
		Play.Wait(0.1f);
		string[] pieces = { "dragonSword_1", "dragonShield_1", "dragonBoots_1", "dragonRing_1" };
		Assert.Equal(pieces, game.item.ItemsList.Select(i => i.id));
		Assert.NotEqual("", ObscuredPrefs.GetString("Items"));
		Assert.True(ObscuredPrefs.GetBool("boss_druid_1_clear"));
		// The sure first drop leaves the boss's own drop rates as they were set.
		Assert.Equal(new[] { 10f, 10f, 10f, 10f }, druid.GetComponent<ItemDropController>().bossDropRate);
		// The hero scroll goes straight into the count of scrolls; each drop shows as a row of the item panel.
		Assert.Equal(1, ObscuredPrefs.GetInt("heroscroll"));
		DungeonItemInfo[] rows = game.itemPanel.GetComponentsInChildren<DungeonItemInfo>();
		Assert.Equal(new[] { "HeroScroll" }.Concat(pieces), rows.Select(r => r.name));
		Assert.Equal(("Hero Scroll", "1"), (rows[0].itemName.text, rows[0].itemCnt.text));
		// A second scroll counts up on the same row.
		MonsterControl skeleton = Spawn(game, "skeleton", new Vector3(1f, -1.4f, 0));
		skeleton.GetComponent<ItemDropController>().heroScrollRate = 100f;
		skeleton.killSelf();
		Play.Wait(0.1f);
		Assert.Equal((2, "2"), (ObscuredPrefs.GetInt("heroscroll"), rows[0].itemCnt.text));
		Play.NoErrors();
	}

	[Fact]
	public void BattleTutorialsShowAndStepThrough()
	{
		GameController game = Enter(0, 1, 440, new[] { "noob_knight", "noob_magition" }, () =>
		{
			foreach (string t in new[] { "tuto_play", "tuto_play2", "tuto_skill" }) ObscuredPrefs.SetBool(t, false);
		});
		TutorialController tuto = Play.Get<TutorialController>();
		// The first battle waits for its tutorial (XML/TutorialText "play"): three steps, the last one "OK!".
		Assert.True(tuto.tutoPanel.activeSelf && tuto.tutoBg.activeSelf && !game.myCanvs.fucntionBtn.interactable);
		Assert.Equal(("Monsters walk around the field. Your heroes attack them automatically.", "Next"), (tuto.tuto_describe.text, tuto.tuto_btn.text));
		Play.Do("wait 3", "call TutorialController.nextStep", "call TutorialController.nextStep");
		Assert.Empty(game.monsterList);
		Assert.Equal("OK!", tuto.tuto_btn.text);
		// "OK!" puts the pointer where its step says, read the same on a comma-decimal device.
		TutorialController.TutoInfo step = tuto.mTutos[2];
		step.point = "1.5,-2.5,0";
		tuto.mTutos[2] = step;
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Play.Do("call TutorialController.nextStep");
		}
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal(new Vector3(1.5f, -2.5f, 0f), tuto.pointObj.transform.position);
		Assert.True(ObscuredPrefs.GetBool("tuto_play") && !tuto.tutoPanel.activeSelf);
		// Round 2 stops the game for the "play2" tutorial; its end gives the speed back.
		Until(() => tuto.tutoPanel.activeSelf, 30f);
		Assert.Equal((0f, "The buttons below change the game speed, auto skill and more."), (Time.timeScale, tuto.tuto_describe.text));
		Play.Do("call TutorialController.nextStep", "call TutorialController.nextStep");
		Assert.True(ObscuredPrefs.GetBool("tuto_play2"));
		Assert.Equal(1f, Time.timeScale);
		// The hero's fifth level brings the "skill" tutorial, which stops the game until stepped through.
		Until(() => tuto.tutoPanel.activeSelf, 30f);
		Assert.Equal((5, 0f, "Your hero learned a skill! Skill buttons appear at the bottom."), (game.heroList[0].getLevel(), Time.timeScale, tuto.tuto_describe.text));
		Play.Do("call TutorialController.nextStep", "call TutorialController.nextStep");
		Assert.True(ObscuredPrefs.GetBool("tuto_skill"));
		Assert.Equal(1f, Time.timeScale);
		Play.NoErrors();
	}

	[Fact]
	public void AutoSkillCastsOnceAMonsterIsInRange()
	{
		GameController game = Enter(1, 1, 3300, new[] { "noob_magition" }, () => ObscuredPrefs.SetBool("autoskill", true));
		// With auto skill on, ten seconds in, FireBall flies from the mage's attack spot at the nearest monster in
		// its range, without a touch, and its button cools down.
		Until(() => Host.Live(typeof(ShootSkill)).Any(s => s.gameObject.activeInHierarchy), 25f);
		Assert.False(game.myCanvs.herosSkill[0].enabled);
		Assert.False(HeroSkillControl.onShoot && game.heroList[0].mSkills.skillRange.activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void ShootButtonInAutoModeFliesAtTheNearestMonster()
	{
		GameController game = Enter(1, 1, 3300, new[] { "noob_magition" }, () => ObscuredPrefs.SetBool("autoskill", true));
		// Pressed before auto skill's first cast, FireBall flies at the monster beside the mage, not at a point
		// never tapped.
		MonsterControl slime = Spawn(game, "slime", new Vector3(-1.9f, 1.2f, 0));
		long hp = slime.getHp();
		Play.Do("call HeroSkillControl#1.HeroSkillButton1", "wait 1");
		Assert.True(slime.getHp() < hp);
		Play.NoErrors();
	}

	[Fact]
	public void FlameBurnsBetweenItsOwnBounds()
	{
		GameController game = Enter(0, 1, 0, new[] { "noob_knight" });
		MonsterControl slime = Spawn(game, "slime", new Vector3(0f, -1.4f, 0));
		var flame = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("HeroSkill/Flame"), slime.transform.position, Quaternion.identity);
		flame.GetComponent<FieldSkill>().setInfo("Flame", "Field", 10, 30, 4f, 0f, 1f);
		Play.Wait(0.1f);
		MonsterDamaged burning = slime.GetComponent<MonsterDamaged>();
		Assert.Equal((10, 30, "Field"), (burning.minatk, burning.maxatk, burning.Tag));
		Play.NoErrors();
	}

	[Fact]
	public void SkillButtonsGrowWithMagicAndReadDecimalsInAnyLocale()
	{
		// A level 9 mage, 10 exp short of level 10, wearing a ring of magic 2: at level 10 FireBall reaches level 2.
		GameController game = Enter(0, 1, 2240, new[] { "noob_magition" }, () =>
		{
			var records = new GameObject("records").AddComponent<MyHeroes>();
			records.PrefHeroList.Add(new MyHeroes.HeroInfo { id = "noob_magition", type = "Normal", ongame = true, exp = 2240, weapon = "0", shield = "0", boots = "0", ring = "knightRing_3" });
			records.Save("hero_1", 0);
			UnityEngine.Object.Destroy(records.gameObject);
			ObscuredPrefs.SetInt("gamespeed", 3);
		});
		SkillInfo fireBall = game.myCanvs.herosSkill[0].GetComponent<SkillInfo>();
		Assert.Equal((1, 2), (fireBall.skillLv, fireBall.magicAtk));
		Until(() => fireBall.skillLv == 2, 30f);
		// The button's grown attack is what a fresh reading of the data gives, magic included.
		(int, int) shown = (fireBall.minAtk, fireBall.maxAtk);
		fireBall.setSkillStatus();
		Assert.Equal((fireBall.minAtk, fireBall.maxAtk), shown);
		// The data's decimals read the same where a comma is the decimal separator.
		float range = fireBall.range;
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		try
		{
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			fireBall.setSkillStatus();
		}
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		Assert.Equal(range, fireBall.range);
		Play.NoErrors();
	}

	[Fact]
	public void FlowerBuffGivesItsHpBackWhenItsObjectGoes()
	{
		GameController game = Enter(0, 1, 0, new[] { "noob_knight" });
		HeroControl knight = game.heroList[0];
		int total = knight.getTotalHp();
		// A Flower buff of 20% hp and 2 armor rides on the knight; its object goes before its time is up.
		var flower = new GameObject("FlowerBuff");
		flower.transform.SetParent(knight.transform);
		flower.AddComponent<BuffSkill>().setInfo("FlowerBuff", "Untagged", 20, 2f, 0, 0f, 0f, 0f, 0f, 0f, 0f, 10f, 1f);
		Play.Wait(0.1f);
		Assert.Equal(total + total / 5, knight.getTotalHp());
		UnityEngine.Object.Destroy(flower);
		Play.Wait(1.1f);
		Assert.Equal((total, total), (knight.getTotalHp(), knight.getHp()));
		// One that runs to its end gives it back the same way.
		flower = new GameObject("FlowerBuff");
		flower.transform.SetParent(knight.transform);
		flower.AddComponent<BuffSkill>().setInfo("FlowerBuff", "Untagged", 20, 2f, 0, 0f, 0f, 0f, 0f, 0f, 0f, 1f, 1f);
		Play.Wait(2.1f);
		Assert.Equal((total, total), (knight.getTotalHp(), knight.getHp()));
		Play.NoErrors();
	}
}
