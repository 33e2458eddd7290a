/*
 * Static read-only settings for the game's store, advertising, analytics and leaderboard plugins.
 * Each purchasable item is a ShopItems value mapped to one store product id per platform.
 * ShopController sends the values of both product maps to the store and searches them in reverse
 * to turn a returned product id back into a ShopItems value. Leaderboard ids are mapped per
 * GameManager.GameModes value in the same way.
 */
using UnityEngine;
using System.Collections.Generic;

public class PluginsConfiguration {

	//PLUGIN KEYS//
	public static readonly string googleIAPKey = "YOUR_GOOGLE_IAP_PUBLIC_KEY";
	/// <summary>
	/// Product ids on the App Store. ShopController.ConsumeProduct(string) searches the Android map
	/// first and this map second, and the first value that matches wins. If the same id appeared in
	/// both maps, the Android entry's key would decide the reward.
	/// </summary>
	public static readonly Dictionary<ShopItems, string> shopProductsIOS = new Dictionary<ShopItems, string> {
		{ShopItems.modeBaby, "skull.swampboat.shop.mode_baby"},
		{ShopItems.modeFun, "skull.swampboat.shop.mode_fun"},
		{ShopItems.modeKids, "skull.swampboat.shop.mode_kids"},
		{ShopItems.modeAll, "skull.swampboat.shop.mode_all"},
		{ShopItems.removeAds, "skull.swampboat.shop.removeads"},
		{ShopItems.protection, "skull.swampboat.shop.protection"},
		{ShopItems.unlockLevel, "skull.swampboat.shop.unlock_level"},
	};

	/// <summary>
	/// Product ids on Google Play, e.g. "removeads" resolves to ShopItems.removeAds. The values of
	/// both maps are passed together to IAP.requestProductData.
	/// </summary>
	public static readonly Dictionary<ShopItems, string> shopProductsAndroid = new Dictionary<ShopItems, string> {
		{ShopItems.modeBaby, "mode_baby"},
		{ShopItems.modeFun, "mode_fun"},
		{ShopItems.modeKids, "mode_kids"},
		{ShopItems.modeAll, "mode_all"},
		{ShopItems.removeAds, "removeads"},
		{ShopItems.protection, "protection"},
		{ShopItems.unlockLevel, "unlock_level"},
	};

	/// <summary>
	/// ShopController.ConsumeProduct(ShopItems) has a case for each member. A member added without
	/// a case would make its purchase grant nothing.
	/// </summary>
	public enum ShopItems {
		modeBaby,
		modeFun,
		modeKids,
		removeAds,
		protection,
		unlockLevel,
		modeAll
	}

	//Flurry
	public static readonly string flurryIOSKey = "YOUR_FLURRY_IOS_KEY";
	public static readonly string flurryAndroidKey = "YOUR_FLURRY_ANDROID_KEY";


	//Vungle
	public static readonly string vungleIOSId = "YOUR_VUNGLE_IOS_ID";
	/// <summary>
	/// VideoAdsController passes the Android id and then the iOS id to Vungle.init.
	/// </summary>
	public static readonly string vungleAndroidId = "YOUR_VUNGLE_ANDROID_ID";


	//Nextpeer
	public static readonly string nextpeerIOSKey = "YOUR_NEXTPEER_IOS_KEY";
	public static readonly string nextpeerAndroidKey = "YOUR_NEXTPEER_ANDROID_KEY";


	//Admob
	public static readonly string adMobPublisherId = "YOUR_ADMOB_PUBLISHER_ID";
	public static readonly string adMobAndroidUnitId = "YOUR_ADMOB_ANDROID_UNIT_ID";
	public static readonly string adMobIOSUnitId = "YOUR_ADMOB_IOS_UNIT_ID";
	public static readonly string adMobAndroidInterstitialId = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID";
	public static readonly string adMobIOSInterstitialId = "YOUR_ADMOB_IOS_INTERSTITIAL_ID";


	//AdColony
	public static readonly string adColonyAppVersion = "1.0";
	/// <summary>
	/// VideoAdsController configures AdColony with the app version and the Android app and zone ids
	/// only. It also uses the Android zone id to check for and show videos.
	/// </summary>
	public static readonly string adColonyAndroidAppId = "YOUR_ADCOLONY_ANDROID_APP_ID";
	public static readonly string adColonyAndroidZoneId = "YOUR_ADCOLONY_ANDROID_ZONE_ID";
	public static readonly string adColonyIOSAppId = "YOUR_ADCOLONY_IOS_APP_ID";
	public static readonly string adColonyIOSZoneId = "YOUR_ADCOLONY_IOS_ZONE_ID";


	//Everyplay
	public static readonly string everyplayRedirectURI = "https://m.everyplay.com/auth";
	public static readonly string everyplayClientId = "YOUR_EVERYPLAY_CLIENT_ID";
	public static readonly string everyplaySecret = "YOUR_EVERYPLAY_SECRET";


	//Tap Joy
	public static readonly string tapJoyAndroidId = "YOUR_TAPJOY_ANDROID_ID";
	/// <summary>
	/// TapJoyController connects with the Android id and secret in Start.
	/// </summary>
	public static readonly string tapJoyAndroidSecret = "YOUR_TAPJOY_ANDROID_SECRET";
	public static readonly string tapJoyIOSId = "YOUR_TAPJOY_IOS_ID";
	public static readonly string tapJoyIOSSecret = "YOUR_TAPJOY_IOS_SECRET";

	//Chartboost
	public static readonly string chartboostAndroidAppId = "YOUR_CHARTBOOST_ANDROID_APP_ID";
	public static readonly string chartboostAndroidAppSignature = "YOUR_CHARTBOOST_ANDROID_APP_SIGNATURE";

	//InMobi
	public static readonly string InMobiAppID = "YOUR_INMOBI_APP_ID";

	//Supersonic
	public static readonly string SupersonicAndroidAppID = "YOUR_SUPERSONIC_ANDROID_APP_ID";
	


	//Leaderboards//
	public static readonly Dictionary<GameManager.GameModes, string> googlePlayLeaderboards = new Dictionary<GameManager.GameModes, string> {
		{GameManager.GameModes.normal, "normal"},
		{GameManager.GameModes.fun, "fun"},
		{GameManager.GameModes.kids, "kids"},
		{GameManager.GameModes.baby, "baby"}};
	/// <summary>
	/// Both leaderboard maps cover the same four modes: normal, fun, kids and baby. Reading a mode
	/// missing from a map with the indexer would throw KeyNotFoundException.
	/// </summary>
	public static readonly Dictionary<GameManager.GameModes, string> gameCenterLeaderboards = new Dictionary<GameManager.GameModes, string> {
		{GameManager.GameModes.normal, "normal"},
		{GameManager.GameModes.fun, "fun"},
		{GameManager.GameModes.kids, "kids"},
		{GameManager.GameModes.baby, "baby"}};
}
