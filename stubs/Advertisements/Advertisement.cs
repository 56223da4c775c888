// Stand-in for the Unity Ads plug-in (UnityEngine.Advertisements): no ad network. A rewarded ad is always
// ready and "shown" at once: the caller's resultCallback gets ShowResult.Finished (or the result a test sets).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		/// <summary>Test hooks: whether an ad is ready, the result every show reports, and what was shown.</summary>
		public static bool ready = true;
		public static ShowResult result = ShowResult.Finished;
		public static int shownCount;
		public static string gameId;

		public static void Initialize(string gameId) { Advertisement.gameId = gameId; }
		public static bool IsReady(string placementId) { return ready; }
		public static void Show(string placementId, ShowOptions options)
		{
			shownCount++;
			Debug.Log("[ads] " + placementId + " shown: " + result);
			options?.resultCallback?.Invoke(result);
		}
	}
}
