// Stand-in for the ad plugins (AdMob, Vungle, AdColony, Tapjoy, InMobi, MobileCore): state kept, calls printed.
using System;
using UnityEngine;

public enum AdMobBanner { Banner }

public enum AdMobLocation { BottomCenter }

public static class AdMob
{
	public static bool bannerShown;
	public static event Action receivedAdEvent;
	public static event Action<string> failedToReceiveAdEvent;
	public static event Action interstitialReceivedAdEvent;
	public static event Action<string> interstitialFailedToReceiveAdEvent;

	public static void createBanner(string iosUnitId, string androidUnitId, AdMobBanner type, AdMobLocation location)
	{
		Banner(true);
	}

	public static void destroyBanner()
	{
		Banner(false);
	}

	static void Banner(bool shown)
	{
		if (bannerShown != shown)
		{
			bannerShown = shown;
			Debug.Log(shown ? "AdMob: banner shown" : "AdMob: banner hidden");
		}
	}

	public static void requestInterstital(string androidId, string iosId)
	{
		// Every interstitial request reports a loaded ad on the next frame and never raises the
		// failure event, while the AdMob SDK can fail to fill a request.
		Engine.Later(() => interstitialReceivedAdEvent?.Invoke());
	}

	public static void displayInterstital()
	{
		Debug.Log("AdMob: interstitial shown");
	}
}

public static class Vungle
{
	public static bool available;
	public static event Action onAdEndedEvent;

	public static void init(string androidId, string iosId)
	{
		Debug.Log("Vungle: init");
	}

	public static bool isAdvertAvailable()
	{
		return available;
	}

	public static void displayAdvert(bool closable)
	{
		Debug.Log("Vungle: video shown");
		// No video plays and the ended event fires on the next frame, unlike Vungle, which raises
		// it when the viewer closes the ad.
		Engine.Later(() => onAdEndedEvent?.Invoke());
	}
}

public enum ADCVideoZoneType { Interstitial, Rewarded }

public static class AdColony
{
	public static bool available;
	public static Action<bool, string> OnAdAvailabilityChange;
	public static event Action<bool> OnVideoFinished;

	public static void Configure(string version, string appId, string zoneId)
	{
		Debug.Log("AdColony: configured");
	}

	public static bool IsVideoAvailable(string zoneId)
	{
		return available;
	}

	public static void ShowVideoAd(string zoneId)
	{
		Debug.Log("AdColony: video shown");
		Engine.Later(() => OnVideoFinished?.Invoke(true));
	}
}

public static class TapjoyPlugin
{
	public static event Action<int> getTapPointsSucceeded, spendTapPointsSucceeded, tapPointsEarned;
	public static event Action getTapPointsFailed, spendTapPointsFailed, awardTapPointsSucceeded, awardTapPointsFailed, connectCallSucceeded, connectCallFailed;

	public static void EnableLogging(bool on)
	{
	}

	public static void RequestTapjoyConnect(string appId, string secret)
	{
		Engine.Later(() => connectCallSucceeded?.Invoke());
	}
}

public static class InMobiAndroid
{
	public static void init(string appId, object options)
	{
		Debug.Log("InMobi: init");
	}
}

namespace UnityAndroid
{
	public class MobilecoreAndroid
	{
		public MobilecoreAndroid(string appId, int level, GameObject receiver, string[] units)
		{
			Debug.Log("MobileCore: init");
		}
	}
}
