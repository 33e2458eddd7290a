/*
 * Asks VideoAdsController to show a video ad when pressed.
 */
using UnityEngine;

public class WatchVideo : MonoBehaviour {
	void OnPress(bool pressed)
	{
		if (pressed) {
			SingletonBehaviour<VideoAdsController>.instance.ShowVideoAd ();
		}
	}
}
