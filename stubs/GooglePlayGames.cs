// Stand-in for the Play Games sign-in and achievements service (GooglePlayGames): keeps the reported progress in
// memory, prints each request and answers every callback with true.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public sealed class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		sealed class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100; } }
		}

		readonly Dictionary<string, double> _progress = new Dictionary<string, double>();

		public static PlayGamesPlatform Instance { get; private set; }

		public ILocalUser localUser { get { return this; } }

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null)
				Instance = new PlayGamesPlatform();
			Social.Active = Instance;
			EngineHost.Print("play games: activate");
			return Instance;
		}

		public void Authenticate(Action<bool> callback)
		{
			EngineHost.Print("play games: authenticate");
			// Answers true at once with no sign-in, where Play Games can report failure.
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			_progress[achievementID] = Math.Max(progress, _progress.TryGetValue(achievementID, out var old) ? old : 0);
			EngineHost.Print("play games: report progress " + achievementID + " " + progress);
			callback(true);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			// Steps are ignored here: the progress stays where it was, 0 if new, whereas Play
			// Games adds the steps.
			_progress.TryAdd(achievementID, 0);
			EngineHost.Print("play games: increment " + achievementID + " by " + steps);
			callback(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			EngineHost.Print("play games: load achievements");
			callback(_progress.Select(p => new Achievement { id = p.Key, percentCompleted = p.Value }).ToArray());
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			EngineHost.Print("play games: report score " + score + " to " + board);
			callback(true);
		}

		public void ShowAchievementsUI()
		{
			EngineHost.Print("play games: show achievements");
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			EngineHost.Print("play games: show leaderboard " + leaderboardId);
		}
	}
}
