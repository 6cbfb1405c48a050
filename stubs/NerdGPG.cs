// Stand-in for the Google Play Games plug-in: no account and no server; sign-in is local and each
// leaderboard's best score is kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NerdGPG {
	private static NerdGPG instance = new NerdGPG();
	private Dictionary<string, long> bestScores = new Dictionary<string, long>();
	internal bool signedIn;

	public static NerdGPG Instance() {
		return instance;
	}

	public bool isSignedIn() {
		return signedIn;
	}

	public void submitScore(string leaderboardId, long score, Action<bool> callback) {
		bestScores.TryGetValue(leaderboardId, out long best);
		bestScores[leaderboardId] = Math.Max(best, score);
		Debug.Log("play games: " + leaderboardId + " got " + score);
		callback?.Invoke(true);
	}

	public void showLeaderBoards(string leaderboardId) {
		Debug.Log(bestScores.TryGetValue(leaderboardId, out long best) ? "play games: " + leaderboardId + " best " + best : "play games: " + leaderboardId + " has no score");
	}
}

namespace UnityEngine.SocialPlatforms {
	public class GPGSocial : ISocialPlatform, ILocalUser {
		public ILocalUser localUser { get { return this; } }

		public void Authenticate(Action<bool> callback) {
			NerdGPG.Instance().signedIn = true;
			callback(true);
		}
	}
}
