// Stand-in for the online services: Google Play Games sign-in and leaderboards, Everyplay, Nextpeer, PlayerPrefsX.
using System;
using System.Collections.Generic;
using UnityEngine;
using NextpeerSDK;

public enum GPGLeaderboardTimeScope { GPGLeaderboardTimeScopeAllTime }

public class GPGScore
{
	public int rank;
	public long value;
}

public static class GPGManager
{
	public static Action<List<GPGScore>> loadScoresSucceededEvent;
}

public static class PlayGameServices
{
	public static bool signedIn;
	// Replaced, never changed in place, so a snapshot of the field keeps its contents.
	public static Dictionary<string, long> best = new Dictionary<string, long>();

	// The device remembers a player who signed in on an earlier launch; here it is kept in PlayerPrefs.
	public static void attemptSilentAuthentication()
	{
		signedIn = PlayerPrefs.GetInt("GPGSignedIn") == 1;
	}

	public static void authenticate()
	{
		signedIn = true;
		PlayerPrefs.SetInt("GPGSignedIn", 1);
		Debug.Log("Google Play: signed in");
	}

	public static bool isSignedIn()
	{
		return signedIn;
	}

	public static void submitScore(string leaderboardId, long score)
	{
		long old;
		if (!best.TryGetValue(leaderboardId, out old) || score > old)
			best = new Dictionary<string, long>(best) { [leaderboardId] = score };
	}

	// Only the local player has scores here, so the best one ranks first.
	public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope scope, bool friendsOnly, bool aroundPlayer)
	{
		long score;
		if (best.TryGetValue(leaderboardId, out score))
			Engine.Later(() => GPGManager.loadScoresSucceededEvent?.Invoke(new List<GPGScore> { new GPGScore { rank = 1, value = score } }));
	}

	public static void showLeaderboards()
	{
		Debug.Log("Google Play: leaderboards shown");
	}
}

public static class Everyplay
{
	public static bool IsSupported()
	{
		// Fixed false, so Everyplay reads as unavailable on every device, whereas the Everyplay
		// SDK answers true where it can run.
		return false;
	}

	public static bool IsRecordingSupported()
	{
		return false;
	}

	public static void ShowSharingModal()
	{
		Debug.Log("Everyplay: sharing is not supported on this device");
	}

	public static void Show()
	{
		Debug.Log("Everyplay: shown");
	}

	public static void PauseRecording()
	{
		Debug.Log("Everyplay: recording paused");
	}

	public static void ResumeRecording()
	{
		Debug.Log("Everyplay: recording resumed");
	}
}

// Global, as GUIController calls it without the NextpeerSDK using.
public static class Nextpeer
{
	public static bool inTournament;
	public static uint lastScore;
	public static event Action<NPTournamentStartDataContainer> DidTournamentStartWithDetails;
	public static event Action DidTournamentEnd;

	public static bool IsNextpeerSupported()
	{
		// Fixed true on every platform, whereas Nextpeer's SDK answers false where it cannot run.
		return true;
	}

	public static void Init(string key, NPGameSettings settings)
	{
		Debug.Log("Nextpeer: init");
	}

	public static void LaunchDashboard()
	{
		Debug.Log("Nextpeer: tournament starts");
		// A tournament starts on the next frame with no dashboard or opponents, whereas Nextpeer
		// opens its dashboard and lets the player choose.
		Engine.Later(() =>
		{
			inTournament = true;
			DidTournamentStartWithDetails?.Invoke(new NPTournamentStartDataContainer());
		});
	}

	public static bool IsCurrentlyInTournament()
	{
		return inTournament;
	}

	public static void ReportControlledTournamentOverWithScore(uint score)
	{
		lastScore = score;
		End("score " + score);
	}

	public static void ReportForfeitForCurrentTournament()
	{
		End("forfeit");
	}

	static void End(string how)
	{
		inTournament = false;
		Debug.Log("Nextpeer: tournament over, " + how);
		Engine.Later(() => DidTournamentEnd?.Invoke());
	}
}

namespace NextpeerSDK
{
	public enum NPRankingDisplayStyle { COUNTRY }

	public class NPGameSettings
	{
		public NPRankingDisplayStyle RankingDisplayStyle;
	}

	public class NPTournamentStartDataContainer
	{
	}
}

public static class PlayerPrefsX
{
	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static bool GetBool(string key)
	{
		return PlayerPrefs.GetInt(key) == 1;
	}
}
