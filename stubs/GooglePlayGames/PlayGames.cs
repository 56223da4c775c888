// Stand-in for the Google Play Games plug-in (GooglePlayGames, .BasicApi, .BasicApi.SavedGame): no
// service. Sign-in is Social.localUser's; achievements and scores reported while signed in are kept in
// PlayGamesPlatform.achievements / scores; saved games are files in PlayGamesPlatform.SavedGameFolder
// (under Application.persistentDataPath) that open/commit/read really write and read. Every callback is
// called at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;
		static PlayGamesClientConfiguration config = new PlayGamesClientConfiguration(false);
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
		public static bool DebugLogEnabled;

		/// <summary>Test hooks: achievement id to reported progress, every score reported (board, score),
		/// how often the leaderboard screen was asked for, and the saved-game folder.</summary>
		public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		public static readonly List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();
		public static int leaderboardUIShown;
		public static string SavedGameFolder { get { return Path.Combine(Application.persistentDataPath, "playgames_saves"); } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { config = configuration; }
		public static void Activate() { Log("activated"); }
		internal static void Log(string line) { if (DebugLogEnabled) Debug.Log("[play games] " + line); }
		internal static bool SignedIn { get { return Social.localUser.authenticated; } }

		public ISavedGameClient SavedGame { get { return new SavedGameClient(config.savedGames); } }

		public void SignOut() { Social.SignOut(); Log("signed out"); }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (SignedIn)
			{
				achievements[achievementID] = achievements.TryGetValue(achievementID, out double was) ? Math.Max(was, progress) : progress;
				Log("achievement " + achievementID + " " + progress);
			}
			callback?.Invoke(SignedIn);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (SignedIn)
			{
				scores.Add(new KeyValuePair<string, long>(board, score));
				Log("score " + score + " on " + board);
			}
			callback?.Invoke(SignedIn);
		}

		public void ShowLeaderboardUI() { leaderboardUIShown++; }
	}
}

namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// One value only; the plug-in also offers ReadNetworkOnly.
	/// </summary>
	public enum DataSource { ReadCacheOrNetwork }

	public class PlayGamesClientConfiguration
	{
		internal readonly bool savedGames;
		internal PlayGamesClientConfiguration(bool savedGames) { this.savedGames = savedGames; }

		public class Builder
		{
			bool savedGames;
			public Builder EnableSavedGames() { savedGames = true; return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(savedGames); }
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>Success, or why a request failed: not signed in, or saved games not enabled in the configuration / a file error.</summary>
	public enum SavedGameRequestStatus { Success = 1, InternalError = -2, AuthenticationError = -3 }
	public enum ConflictResolutionStrategy { UseLongestPlaytime }

	/// <summary>
	/// Only the played time is given here; the plug-in's metadata also reports the file name, the
	/// description, whether it is open and when it was last modified.
	/// </summary>
	public interface ISavedGameMetadata { TimeSpan TotalTimePlayed { get; } }

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
	}

	public struct SavedGameMetadataUpdate
	{
		internal TimeSpan? playedTime;
		internal string description;

		public struct Builder
		{
			TimeSpan? playedTime;
			string description;
			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) { playedTime = newPlayedTime; return this; }
			public Builder WithUpdatedDescription(string newDescription) { description = newDescription; return this; }
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { playedTime = playedTime, description = description }; }
		}
	}

	sealed class SavedGameMetadata : ISavedGameMetadata
	{
		internal string file;
		/// <summary>The played time of the last commit (the second line of &lt;filename&gt;.txt), or zero.</summary>
		public TimeSpan TotalTimePlayed { get { string t = file + ".txt"; return File.Exists(t) && TimeSpan.TryParse(File.ReadAllLines(t)[1], CultureInfo.InvariantCulture, out TimeSpan v) ? v : TimeSpan.Zero; } }
	}

	/// <summary>Each saved game is SavedGameFolder/&lt;filename&gt;.sav; a commit also writes &lt;filename&gt;.txt
	/// with the description and played time.</summary>
	sealed class SavedGameClient : ISavedGameClient
	{
		readonly bool enabled;
		internal SavedGameClient(bool enabled) { this.enabled = enabled; }

		SavedGameRequestStatus Check()
		{
			if (!PlayGamesPlatform.SignedIn) return SavedGameRequestStatus.AuthenticationError;
			return enabled ? SavedGameRequestStatus.Success : SavedGameRequestStatus.InternalError;
		}

		/// <summary>
		/// The source and resolutionStrategy arguments are ignored: each name maps to one local
		/// file, so nothing is fetched or merged as the plug-in would.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			SavedGameRequestStatus status = Check();
			bool bad = string.IsNullOrEmpty(filename) || filename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
			// A bad name is answered with InternalError; the plug-in has a separate BadInputError
			// status, and also TimeoutError, neither of which this stub reports.
			if (status == SavedGameRequestStatus.Success && bad) status = SavedGameRequestStatus.InternalError;
			PlayGamesPlatform.Log("open saved game " + filename + ": " + status);
			callback(status, status == SavedGameRequestStatus.Success ? new SavedGameMetadata { file = Path.Combine(PlayGamesPlatform.SavedGameFolder, filename) } : null);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			SavedGameRequestStatus status = Check();
			var game = metadata as SavedGameMetadata;
			if (status == SavedGameRequestStatus.Success && game == null) status = SavedGameRequestStatus.InternalError;
			if (status == SavedGameRequestStatus.Success)
			{
				try
				{
					Directory.CreateDirectory(PlayGamesPlatform.SavedGameFolder);
					File.WriteAllBytes(game.file + ".sav", updatedBinaryData ?? new byte[0]);
					// An update built without a played time or description writes a blank line for
					// it, so TotalTimePlayed then reads zero; the plug-in leaves fields that were
					// not set as they were.
					File.WriteAllText(game.file + ".txt", updateForMetadata.description + "\n" + updateForMetadata.playedTime + "\n");
				}
				catch (Exception) { status = SavedGameRequestStatus.InternalError; }
			}
			PlayGamesPlatform.Log("commit saved game: " + status);
			callback(status, game);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			SavedGameRequestStatus status = Check();
			byte[] data = null;
			var game = metadata as SavedGameMetadata;
			if (status == SavedGameRequestStatus.Success && game == null) status = SavedGameRequestStatus.InternalError;
			if (status == SavedGameRequestStatus.Success)
			{
				try
				{
					string path = game.file + ".sav";
					data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
				}
				catch (Exception) { status = SavedGameRequestStatus.InternalError; }
			}
			PlayGamesPlatform.Log("read saved game: " + status);
			completedCallback(status, data);
		}
	}
}
