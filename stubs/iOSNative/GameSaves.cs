// Stand-in for the iOS native plug-in's game saves (ISN_GameSaves, GK_SavedGame and their results,
// SA.Common.Pattern.Singleton): no device cloud. Saves are files in ISN_GameSaves.SaveFolder under
// Application.persistentDataPath; every result event fires at once. The scripts only reach this on iOS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> where T : class, new()
	{
		static T instance;
		public static T Instance { get { return instance ?? (instance = new T()); } }
	}
}

public class GK_SaveResult
{
	public bool IsSucceeded { get { return Error == null; } }
	/// <summary>Why the save failed, or null.</summary>
	public Exception Error { get; internal set; }
}

public class GK_FetchResult
{
	public bool IsSucceeded { get; internal set; }
	public List<GK_SavedGame> SavedGames { get; internal set; } = new List<GK_SavedGame>();
}

public class GK_SaveDataLoaded
{
	public bool IsSucceeded { get; internal set; }
	public GK_SavedGame SavedGame { get; internal set; }
}

public class GK_SavedGame
{
	internal string file;
	public byte[] Data { get; private set; }
	public event Action<GK_SaveDataLoaded> ActionDataLoaded;

	public void LoadData()
	{
		bool ok;
		try { Data = File.ReadAllBytes(file); ok = true; }
		catch (Exception) { ok = false; }
		ActionDataLoaded?.Invoke(new GK_SaveDataLoaded { IsSucceeded = ok, SavedGame = this });
	}
}

public class ISN_GameSaves : SA.Common.Pattern.Singleton<ISN_GameSaves>
{
	/// <summary>Test hook: the folder the saves are kept in, one file per save name.</summary>
	public static string SaveFolder { get { return Path.Combine(Application.persistentDataPath, "ios_saves"); } }
	public static event Action<GK_SaveResult> ActionGameSaved;
	public static event Action<GK_FetchResult> ActionSavesFetched;

	public void SaveGame(byte[] data, string name)
	{
		var result = new GK_SaveResult();
		try
		{
			Directory.CreateDirectory(SaveFolder);
			File.WriteAllBytes(Path.Combine(SaveFolder, name), data ?? new byte[0]);
		}
		catch (Exception e) { result.Error = e; }
		ActionGameSaved?.Invoke(result);
	}

	public void FetchSavedGames()
	{
		var result = new GK_FetchResult { IsSucceeded = true };
		if (Directory.Exists(SaveFolder))
			result.SavedGames = Directory.GetFiles(SaveFolder).OrderBy(f => f, StringComparer.Ordinal).Select(f => new GK_SavedGame { file = f }).ToList();
		ActionSavesFetched?.Invoke(result);
	}
}
