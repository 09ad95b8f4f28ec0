// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): a sign-in stand-in. Authenticate signs a local player in
// on the next frame unless the host sets HostAuthenticateFails; achievements and scores reported while signed in are kept
// (ReportedProgress, ReportedScores) so a run can read them.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		// Host switch: sign-in answers false while this is true.
		public static bool HostAuthenticateFails;

		// What was reported while signed in: achievement id -> progress, leaderboard id -> last score.
		public static readonly Dictionary<string, double> ReportedProgress = new Dictionary<string, double>();
		public static readonly Dictionary<string, long> ReportedScores = new Dictionary<string, long>();

		// How often the achievements UI was opened, and which leaderboards were shown, while signed in.
		public static int AchievementsUIShown;
		public static readonly List<string> LeaderboardsShown = new List<string>();

		static PlayGamesPlatform instance;

		readonly LocalUser user = new LocalUser();
		readonly SavedGameClient savedGame;
		readonly List<Action<bool>> pendingSignIns = new List<Action<bool>>();
		SignInRunner runner;

		PlayGamesPlatform()
		{
			savedGame = new SavedGameClient(this);
		}

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
					instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (instance == null)
				instance = new PlayGamesPlatform();
		}

		// Makes this platform the one behind UnityEngine.Social.
		public static void Activate()
		{
			Social.Active = Instance;
		}

		public ILocalUser localUser { get { return user; } }

		public ISavedGameClient SavedGame { get { return savedGame; } }

		// The answer comes on the next frame, as a real sign-in answers later.
		public void Authenticate(Action<bool> callback, bool silent)
		{
			pendingSignIns.Add(callback);
			if (!runner)
			{
				GameObject go = new GameObject("PlayGamesSignIn");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<SignInRunner>();
				runner.platform = this;
			}
		}

		internal void FinishSignIn(SignInRunner from)
		{
			if (runner == from)
				runner = null;
			if (!user.authenticated && !HostAuthenticateFails)
				user.authenticated = true;
			bool success = user.authenticated;
			List<Action<bool>> callbacks = new List<Action<bool>>(pendingSignIns);
			pendingSignIns.Clear();
			foreach (Action<bool> callback in callbacks)
			{
				if (callback != null)
					callback(success);
			}
		}

		// A sign-in the world dropped (its object destroyed first) never answers.
		internal void DropSignIn(SignInRunner from)
		{
			if (runner != from)
				return;
			runner = null;
			pendingSignIns.Clear();
		}

		public void SignOut()
		{
			user.authenticated = false;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated)
				ReportedProgress[achievementID] = progress;
			if (callback != null)
				callback(user.authenticated);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated)
				ReportedScores[board] = score;
			if (callback != null)
				callback(user.authenticated);
		}

		public void ShowAchievementsUI()
		{
			if (user.authenticated)
				AchievementsUIShown++;
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			if (user.authenticated)
				LeaderboardsShown.Add(leaderboardId);
		}

		internal bool SignedIn { get { return user.authenticated; } }

		internal static void Reset()
		{
			if (instance != null && instance.runner)
				UnityEngine.Object.Destroy(instance.runner.gameObject);
			instance = null;
			HostAuthenticateFails = false;
			ReportedProgress.Clear();
			ReportedScores.Clear();
			AchievementsUIShown = 0;
			LeaderboardsShown.Clear();
		}

		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
		}
	}

	// Answers the waiting sign-ins on its first frame, then goes away.
	sealed class SignInRunner : MonoBehaviour
	{
		internal PlayGamesPlatform platform;
		bool done;

		void Update()
		{
			if (done)
				return;
			done = true;
			platform.FinishSignIn(this);
			Destroy(gameObject);
		}

		void OnDestroy()
		{
			if (!done && platform != null)
				platform.DropSignIn(this);
		}
	}

	public class PlayGamesUserProfile
	{
		protected PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
		{
			DisplayName = displayName;
			PlayerId = playerId;
			AvatarUrl = avatarUrl;
		}

		internal string DisplayName { get; private set; }
		internal string PlayerId { get; private set; }
		internal string AvatarUrl { get; private set; }
	}
}
