// Test helpers: each test starts the program afresh on its own data folder with a fixed seed, then drives it
// with the player's own commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static readonly List<string> Lines = new List<string>();

	/// <summary>A fresh start on an empty data folder; prefs may be set before the boot scene runs.</summary>
	public static string Fresh(int seed = 7, Action prefs = null, string dir = null)
	{
		dir = dir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Lines.Clear();
		Engine.Output = Lines.Add;
		Application.persistentDataPath = dir;
		GameMapController.playing = false; // a static the map keeps across scene loads: a new program starts it false
		typeof(GamePlayController).GetField("lastCloudSave", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0f); // likewise the cloud save's clock
		if (prefs != null) { prefs(); PlayerPrefs.Flush(); }
		Host.Start(dir, seed);
		return dir;
	}

	/// <summary>Runs player commands, one a line.</summary>
	public static void Do(params string[] lines) { foreach (string l in lines) Host.Run(l); }

	public static void Wait(float seconds) { Engine.Play(seconds); }

	public static T Get<T>(int n = 1) where T : Component { return (T)Host.Find(typeof(T).Name + "#" + n); }

	public static string Scene { get { return Engine.SceneName; } }

	/// <summary>Plays frames until the scene is that one, at most the given seconds.</summary>
	public static void Until(string scene, float seconds = 10f)
	{
		for (int i = 0; i < seconds * 30 && Engine.SceneName != scene; i++) Engine.Frame();
		Assert.Equal(scene, Engine.SceneName);
	}

	/// <summary>The party as the stage screen saves it: hero_1.. records in play, "Type/id" or a Normal hero's id.</summary>
	public static void Party(int exp, string[] heroes)
	{
		var records = new GameObject("records").AddComponent<MyHeroes>();
		for (int i = 0; i < heroes.Length; i++)
		{
			string[] hero = heroes[i].Split('/');
			records.PrefHeroList.Add(new MyHeroes.HeroInfo { id = hero[hero.Length - 1], type = hero.Length > 1 ? hero[0] : "Normal", ongame = true, onGameidx = i, takeIdx = i, exp = exp, weapon = "0", shield = "0", boots = "0", ring = "0" });
			records.Save("hero_" + (i + 1), i);
		}
		UnityEngine.Object.Destroy(records.gameObject);
	}

	public static void NoErrors() { Assert.Empty(Engine.Errors.Select(e => e.ToString())); }
}
