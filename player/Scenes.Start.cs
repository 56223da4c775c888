// Scene builders for the start of the game: the boot scene, the title ("begin"), "loading" and the opening story.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The first scene: first-launch defaults, billing and the ad object kept across scenes.</summary>
	[Scene("boot")]
	static void Boot()
	{
		Build.Camera();
		Build.Obj<IphoneResController>("IphoneResController");
		Build.Obj<IapSingletonController>("IapSingletonController");
		GameObject ads = Build.Obj("adController");
		ads.AddComponent<AdmobController>();
		Build.Obj<BrivoTorSceneController>("BrivoTorSceneController").Set("adController", ads);
		Build.Obj<MyHeroes>("MyHeroes");
	}

	/// <summary>The title: the logo for the saved language, walking monsters, a touch to start.</summary>
	[Scene("begin")]
	static void Begin()
	{
		Build.Camera();
		Build.Obj<LoadingTexts>("LoadingTexts");
		GameObject canvas = Build.Canvas();
		BeginController begin = Build.Obj<BeginController>("BeginController");
		Build.Hidden("title_kr", canvas.transform);
		Build.Hidden("title_eng", canvas.transform);
		Build.Hidden("title_jp", canvas.transform);
		begin.Set("title_kr", Host.Named("title_kr")).Set("title_eng", Host.Named("title_eng")).Set("title_jp", Host.Named("title_jp"));
		string[][] games = { new[] { "slime", "mushroom", "snail" }, new[] { "skeleton", "zombie", "ghost" }, new[] { "orc", "farmerorc", "boss_balensa" } };
		for (int g = 0; g < 3; g++)
		{
			var list = new System.Collections.Generic.List<GameObject>();
			foreach (string id in games[g])
			{
				GameObject m = (GameObject)Resources.Load("Monster/" + id);
				if (m != null) list.Add(m);
			}
			begin.Set("game" + g + "Monsters", list);
		}
		GameObject touch = Build.Obj("TouchScreen", canvas.transform);
		touch.MakeRect();
		touch.AddComponent<TouchScreen>().Set("touchScreen", touch.GetComponent<RectTransform>());
	}

	/// <summary>Loading: a tip of the language with its picture, one hero or monster picture, then the next scene.</summary>
	[Scene("loading")]
	static void Loading()
	{
		Build.Camera();
		GameObject canvas = Build.Canvas();
		LoadingController loading = Build.Obj<LoadingController>("LoadingController", canvas.transform);
		GameObject tipPanel = Build.Obj("tipPanel", canvas.transform);
		var tipImg = new GameObject[4];
		for (int i = 0; i < tipImg.Length; i++) tipImg[i] = Build.Hidden("tip_img" + i, tipPanel.transform);
		loading.Set("tipPanel", tipPanel).Set("tipImg", tipImg)
			.Length("loadingImg_monster", 3).Length("loadingImg_hero", 3);
		loading.Set("sleepMode", Build.Hidden("sleepMode", canvas.transform));
	}

	/// <summary>The opening story, typed a character at a time.</summary>
	[Scene("beginstory")]
	static void BeginStory()
	{
		Build.Camera();
		GameObject canvas = Build.Canvas();
		Build.Obj<StoryController>("StoryController", canvas.transform);
	}
}
