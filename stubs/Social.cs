// Stand-in for the game services (leaderboard and achievements) behind the engine's Social API:
// not a real service. Signing in succeeds; reports are kept for this run and printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class LocalUser
	{
		public bool authenticated { get; internal set; }

		/// <summary>
		/// Always succeeds at once and calls back with true, unlike Unity, where sign-in goes
		/// through the active social platform and can fail.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Engine.Print("[services] signed in");
			callback(true);
		}
	}

	public static class Social
	{
		static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
		static readonly Dictionary<string, double> progress = new Dictionary<string, double>();

		public static LocalUser localUser { get; private set; } = new LocalUser();

		internal static void Reset()
		{
			bestScores.Clear();
			progress.Clear();
			localUser = new LocalUser();
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Engine.Print("[services] score " + score + " to " + board);
			long best;
			if (!bestScores.TryGetValue(board, out best) || score > best)
				bestScores[board] = score;
			callback(localUser.authenticated);
		}

		public static void ReportProgress(string achievementID, double percent, Action<bool> callback)
		{
			Engine.Print("[services] achievement " + achievementID + " " + percent + "%");
			progress[achievementID] = percent;
			callback(localUser.authenticated);
		}

		public static void ShowLeaderboardUI()
		{
			Engine.Print("[services] leaderboard: " + string.Join(", ", bestScores.Select(s => s.Key + " " + s.Value)));
		}

		public static void ShowAchievementsUI()
		{
			Engine.Print("[services] achievements: " + string.Join(", ", progress.Select(p => p.Key + " " + p.Value + "%")));
		}
	}
}
