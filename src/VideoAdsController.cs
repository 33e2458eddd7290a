/*
 * Plays a rewarded video, trying Vungle first and AdColony second, and then either resumes play
 * from the continue screen or unlocks a pending level. Callers set adForContinue or levelToUnlock
 * before calling ShowVideoAd. While an ad plays, showingAd is true and the music is off. If no
 * video can be shown, GUIController is told and adForContinue is cleared.
 */
using UnityEngine;

public class VideoAdsController : SingletonBehaviour<VideoAdsController> {

	[HideInInspector]
	public int levelToUnlock = -1;
	/// <summary>
	/// In both completion handlers this is checked before levelToUnlock. A continue reward
	/// therefore leaves any pending level untouched.
	/// </summary>
	public bool adForContinue;
	
	private bool showingAd;

	void Awake() {
		
		Vungle.onAdEndedEvent += OnVungleAdWatched;
		Vungle.init (PluginsConfiguration.vungleAndroidId, PluginsConfiguration.vungleIOSId);

		// Availability changes are ignored, and ShowVideoAd polls each network instead.
		AdColony.OnAdAvailabilityChange = (available,zoneId) => {
			return;
		};
		AdColony.OnVideoFinished += OnAdColonyAdWatched;
		AdColony.Configure(PluginsConfiguration.adColonyAppVersion, PluginsConfiguration.adColonyAndroidAppId, PluginsConfiguration.adColonyAndroidZoneId);
	}
	
	void Start () {
		
	}

	public void ShowVideoAd() {
		// When showingAd is already true, both branches fail. The call then reports that no video
		// is available and clears adForContinue.
		if(Vungle.isAdvertAvailable() && !showingAd) {
			SingletonBehaviour<GameManager>.instance.MusicOff();
			showingAd = true;
			Vungle.displayAdvert(false);
		} else if (AdColony.IsVideoAvailable(PluginsConfiguration.adColonyAndroidZoneId) && !showingAd) {
			SingletonBehaviour<GameManager>.instance.MusicOff();
			showingAd = true;
			AdColony.ShowVideoAd(PluginsConfiguration.adColonyAndroidZoneId);
		} else {
			SingletonBehaviour<GUIController>.instance.VideoNotAvailable(adForContinue);
			adForContinue = false;
		}
	}
	
	/// <summary>
	/// A finished Vungle ad always grants the reward, with no watched check as AdColony has.
	/// </summary>
	void OnVungleAdWatched() {
		SingletonBehaviour<GameManager>.instance.MusicOn();
		showingAd = false;
		if (adForContinue) {
			adForContinue = false;
			SingletonBehaviour<GUIController>.instance.ResumeFromContinue();
		} else {
			UnlockLevel();
		}
	}
	
	void OnAdColonyAdWatched(bool watched) {
		SingletonBehaviour<GameManager>.instance.MusicOn();
		showingAd = false;
		// An AdColony video that was not fully watched restores the music but grants nothing. Both
		// reward flags stay set for a retry.
		if (watched) {
			if (adForContinue) {
				adForContinue = false;
				SingletonBehaviour<GUIController>.instance.ResumeFromContinue();
			} else {
				UnlockLevel();
			}
		}
	}
	
	void UnlockLevel() {
		if (levelToUnlock != -1) {
			SingletonBehaviour<GameManager>.instance.UnlockLevel(levelToUnlock);
			levelToUnlock = -1;
			SingletonBehaviour<GUIController>.instance.CloseUnlockLevel();
		}
	}
	
}
