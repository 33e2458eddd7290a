/*
 * Connects to Google Play Games. Awake loads the saved prompt flag and tries a silent sign-in.
 * Start opens the sign-in prompt at most once across launches. Posting scores, loading scores and
 * showing leaderboards run only while signed in, using the leaderboard id for GameManager's
 * selected mode. Loaded scores pass their largest rank to GUIController.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GooglePlayController : SingletonBehaviour<GooglePlayController> {
    
    private bool _userWasPrompt;
    private bool userWasPrompt {
        get {
            return _userWasPrompt;
        }
        // Each assignment is written to PlayerPrefs under GPPrompt, so the prompt stays suppressed
        // on later launches.
        set {
            _userWasPrompt = value;
            PlayerPrefsX.SetBool("GPPrompt", _userWasPrompt);
        }
    }

	void Awake() {
		// Sets the backing field directly so that loading the flag does not write it back.
		_userWasPrompt = PlayerPrefsX.GetBool("GPPrompt");
		GPGManager.loadScoresSucceededEvent += LoadScoresSucceededEvent;
		PlayGameServices.attemptSilentAuthentication();
	}

    void Start() {
        if (!PlayGameServices.isSignedIn() && !userWasPrompt) {
            PlayGameServices.authenticate();
            userWasPrompt = true;
        }
    }

	public void PostScore(int score) {
		if (PlayGameServices .isSignedIn()) {
			PlayGameServices.submitScore(PluginsConfiguration.googlePlayLeaderboards[GameManager.instance.selectedMode], score);
		}
	}
	
	public void GetLeaderboard() {
		if (PlayGameServices.isSignedIn()) {
			PlayGameServices.loadScoresForLeaderboard(PluginsConfiguration.googlePlayLeaderboards[GameManager.instance.selectedMode], GPGLeaderboardTimeScope.GPGLeaderboardTimeScopeAllTime, false, false);
		}
	}
	
	private void LoadScoresSucceededEvent(List<GPGScore> scores) {
	  if (scores.Count == 0)
	    return;
	  // Takes the largest rank value; for example, ranks 3, 7 and 5 give 7.
	  double rank = scores.Max(score => score.rank);
	  GUIController.instance.UpdateRank((int)rank);
	}

	public void OpenLeaderBoards() {
		if (PlayGameServices .isSignedIn()) {
			PlayGameServices.showLeaderboards();
		}
	}
}
