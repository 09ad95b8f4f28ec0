// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms): calls go to the active platform;
// until one is set, Unity's own local platform, which is never signed in and answers false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;

		// Setting null puts Unity's local platform back.
		public static ISocialPlatform Active
		{
			get { return active ?? (active = new LocalPlatform()); }
			set { active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}

		sealed class LocalPlatform : ISocialPlatform
		{
			readonly LocalUser user = new LocalUser();

			public ILocalUser localUser { get { return user; } }

			public void ReportProgress(string achievementID, double progress, Action<bool> callback)
			{
				if (callback != null)
					callback(false);
			}

			public void ReportScore(long score, string board, Action<bool> callback)
			{
				if (callback != null)
					callback(false);
			}

			public void ShowAchievementsUI()
			{
			}
		}

		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
	}
}
