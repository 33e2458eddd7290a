/*
 * Wraps the AdMob plugin. It requests interstitials, which display as soon as they load, and
 * creates or destroys a single bottom-centre banner. Every entry point returns early when
 * GameManager reports that ads are removed.
 */
using UnityEngine;

public class AdMobController : SingletonBehaviour <AdMobController> {

	public bool testing = false;

	private bool bannerShown = false;
	private bool interstitialShown = false;

	void Awake () {

        // If ads are already removed at Awake, no event handlers are registered, so a later
        // interstitial would not auto-display.
        if (GameManager.instance.removeAds) return;

		AdMob.receivedAdEvent += () => {
		};
		
		AdMob.failedToReceiveAdEvent += ( string error ) => {
		};
		
		AdMob.interstitialReceivedAdEvent += () => {
			// Displaying on arrival means ShowAd in effect requests and shows in one step.
			AdMob.displayInterstital();
		};
		
		AdMob.interstitialFailedToReceiveAdEvent += ( string error ) => {
		};
		
	}

	public void ShowAd() {

        if (GameManager.instance.removeAds) return;

		AdMob.requestInterstital(PluginsConfiguration.adMobAndroidInterstitialId, PluginsConfiguration.adMobIOSInterstitialId);
	}

	public void ShowBanner() {

        if (GameManager.instance.removeAds) return;

		// The flag stops repeated calls from creating a second banner; HideBanner and each scene
		// load clear it.
		if (!bannerShown) {
			bannerShown = true;
				AdMob.createBanner( PluginsConfiguration.adMobIOSUnitId, PluginsConfiguration.adMobAndroidUnitId,
					AdMobBanner.Banner, AdMobLocation.BottomCenter );
		}
	}

	public void HideBanner() {

        if (GameManager.instance.removeAds) return;

		bannerShown = false;
		AdMob.destroyBanner();
	}

	void OnLevelWasLoaded() {
		
		interstitialShown = false;
		HideBanner();
	}
}
