// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): one local user who
// signs in at once (unless a test sets Social.signInSucceeds false). The achievement and leaderboard
// screens show nothing but are counted. Google Play Games' SignOut signs this same user out.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string id { get; }
	}

	sealed class LocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }
		public string id { get { return authenticated ? Social.userId : ""; } }
		public void Authenticate(Action<bool> callback)
		{
			authenticated = Social.signInSucceeds;
			Debug.Log("[social] sign-in " + (authenticated ? "succeeded" : "failed"));
			callback?.Invoke(authenticated);
		}
		internal void SignOut() { authenticated = false; }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	// The scripts only name this namespace in a using directive.
	static class Placeholder { }
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		/// <summary>Test hooks: whether sign-in succeeds, the signed-in user's id, and how often each screen was asked for.</summary>
		public static bool signInSucceeds = true;
		public static string userId = "local_player";
		public static int achievementsUIShown, leaderboardUIShown;

		static readonly LocalUser user = new LocalUser();
		public static ILocalUser localUser { get { return user; } }
		internal static void SignOut() { user.SignOut(); }

		public static void ShowAchievementsUI() { achievementsUIShown++; }
		public static void ShowLeaderboardUI() { leaderboardUIShown++; }
	}
}
