// Stand-in for Unity's Social API with UnityEngine.SocialPlatforms and for Google Play Games
// (GooglePlayGames), a sign-in service that is not rebuilt: sign-in always accepts, and the scores
// and achievements reported are kept and shown.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser
	{
		public bool authenticated { get; internal set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Console.WriteLine("Google Play: signed in");
			callback(true);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static LocalUser localUser = new LocalUser();
		static Dictionary<string, long> scores = new Dictionary<string, long>();
		static Dictionary<string, double> achievements = new Dictionary<string, double>();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (localUser.authenticated)
			{
				scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
				Console.WriteLine($"Google Play: score {score} reported to {board}");
			}
			callback(localUser.authenticated);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (localUser.authenticated)
			{
				achievements[achievementID] = progress;
				Console.WriteLine($"Google Play: achievement {achievementID} at {progress}%");
			}
			callback(localUser.authenticated);
		}

		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("Google Play leaderboard:");
			foreach (KeyValuePair<string, long> s in scores)
				Console.WriteLine($"  {s.Key}: {s.Value}");
		}

		public static void ShowAchievementsUI()
		{
			Console.WriteLine("Google Play achievements:");
			foreach (KeyValuePair<string, double> a in achievements)
				Console.WriteLine($"  {a.Key}: {a.Value}%");
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		/// <summary>Makes Google Play the platform behind Social; here it already is.</summary>
		public static void Activate() { }

		public void SignOut()
		{
			UnityEngine.Social.localUser.authenticated = false;
			Console.WriteLine("Google Play: signed out");
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	// A type keeps the namespace in the compiled library, where the scripts name it.
	internal static class Namespace { }
}
