/*
 * Bridges Nextpeer tournaments into the game. Start subscribes to the tournament start and end
 * events and initialises the SDK only where Nextpeer is supported. A starting tournament hides the
 * level panel and loads the loading scene. An ending one reports a forfeit if a tournament is
 * still active, then ends the multiplayer game.
 */
using UnityEngine;
using NextpeerSDK;

public class NextpeerController : SingletonBehaviour<NextpeerController> {
	
	public bool nextpeerSupported;

	private void Start() {
		NPGameSettings settings = new NPGameSettings();
		settings.RankingDisplayStyle = NPRankingDisplayStyle.COUNTRY;

		Nextpeer.DidTournamentStartWithDetails += StartGame;
		Nextpeer.DidTournamentEnd += EndGame;
		if (Nextpeer.IsNextpeerSupported()) {
			nextpeerSupported = true;
			Nextpeer.Init(PluginsConfiguration.nextpeerAndroidKey, settings);
		} else {
			Debug.Log("Nextpeer not supported");
		}
	}

	private void StartGame(NPTournamentStartDataContainer container) {
		GUIController.instance.panelLevels.SetActive(false);
		Application.LoadLevel("loading");
	}

	private void EndGame() {
		if(Nextpeer.IsCurrentlyInTournament()) {
			Nextpeer.ReportForfeitForCurrentTournament();
		}
		GUIController.instance.EndMultiplayerGame();
	}

	public void PlayerExitsTournament(uint finalScore) {
		if(Nextpeer.IsCurrentlyInTournament()) {
			Nextpeer.ReportControlledTournamentOverWithScore(finalScore);
		}
	}
}
