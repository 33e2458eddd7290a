/*
 * Runs in-app purchases and turns each bought product into its in-game reward. Awake initialises
 * the store with the Google key, and Start asks for product data using every id from both platform
 * maps. When the data arrives, Android purchases already in the Purchased state are granted.
 * Restores and purchases both end in ConsumeProduct, which maps a product id back to a ShopItems
 * value and updates GameManager, the AdMob banner and GUIController. An unlockLevel purchase
 * relies on levelToUnlock being set beforehand.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ShopController : SingletonBehaviour<ShopController> {
	
    /// <summary>
    /// Null until RequestProductDataCompleted stores the store's answer.
    /// </summary>
    private List<IAPProduct> shopProducts;
	/// <summary>
	/// -1 means no level is pending. A caller sets it before buying unlockLevel, and UnlockLevel
	/// resets it once the level is granted.
	/// </summary>
	public int levelToUnlock = -1;
	
	void Awake() {
          // Called in Awake so that the store is initialised before Start requests product data.
          IAP.init(PluginsConfiguration.googleIAPKey);
	}

    void Start() {
        IAP.requestProductData(PluginsConfiguration.shopProductsIOS.Values.ToArray(), PluginsConfiguration.shopProductsAndroid.Values.ToArray(), RequestProductDataCompleted);
    }

    void RequestProductDataCompleted(List<IAPProduct> products) {
        shopProducts = products;
        // Every load of product data grants each Purchased Android item again. Items in any other
        // state are skipped.
        if (IAP.androidPurchasedItems.Count > 0) {
            foreach (GooglePurchase p in IAP.androidPurchasedItems) {
                if (p.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
                    ConsumeProduct(p.productId);
            }
        }
    }
    
    public void RestorePurchases() {
        IAP.restoreCompletedTransactions(RestorePurchasesCompleted);
    }
    
    void RestorePurchasesCompleted(string productId) {
        ConsumeProduct(productId);
    }
    
    public void ConsumeProduct(string productId) {
        // The Android pairs are searched before the iOS pairs, and the first match is used. An
        // unknown id gives an empty list, so nothing is granted.
        var matches = PluginsConfiguration.shopProductsAndroid.Concat(PluginsConfiguration.shopProductsIOS).Where(item => item.Value == productId).Select(a => a.Key).ToList();
        if (matches.Count > 0)
            ConsumeProduct(matches[0]);
    }

	/// <summary>
	/// Every item except protection and unlockLevel sets removeAds and destroys the banner. modeAll
	/// unlocks baby, kids and fun plus all levels.
	/// </summary>
	public void ConsumeProduct(PluginsConfiguration.ShopItems shopItem) {
		switch (shopItem) {
		case PluginsConfiguration.ShopItems.modeBaby:
			SingletonBehaviour<GameManager>.instance.removeAds = true;
			AdMob.destroyBanner();
			SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.baby);
			break;
                case PluginsConfiguration.ShopItems.modeFun:
			SingletonBehaviour<GameManager>.instance.removeAds = true;
			AdMob.destroyBanner();
			SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.fun);
			break;
                case PluginsConfiguration.ShopItems.modeKids:
			SingletonBehaviour<GameManager>.instance.removeAds = true;
			AdMob.destroyBanner();
			SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.kids);
			break;
		case PluginsConfiguration.ShopItems.modeAll:
			SingletonBehaviour<GameManager>.instance.removeAds = true;
			AdMob.destroyBanner();
			SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.baby);
			SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.kids);
			SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.fun);
			SingletonBehaviour<GameManager>.instance.UnlockAllLevels();
			break;
		case PluginsConfiguration.ShopItems.removeAds:
			SingletonBehaviour<GameManager>.instance.removeAds = true;
			AdMob.destroyBanner();
			break;
		case PluginsConfiguration.ShopItems.protection:
			SingletonBehaviour<GameManager>.instance.crashProtectionBought = true;
			// Outside a game the flag is only stored. During a game the protection offer closes
			// and the continue screen opens.
			if (SingletonBehaviour<GameManager>.instance.inGame) {
				SingletonBehaviour<GUIController>.instance.CloseBuyProtections();
				SingletonBehaviour<GUIController>.instance.ShowContinue();
			}
			break;
		case PluginsConfiguration.ShopItems.unlockLevel:
			UnlockLevel();
			break;
		}
	}
	
	void UnlockLevel() {
		// With no pending level the purchase grants nothing. The reset stops a later restore of
		// unlockLevel from unlocking the same level again.
		if (levelToUnlock != -1) {
			SingletonBehaviour<GameManager>.instance.UnlockLevel(levelToUnlock);
			SingletonBehaviour<GUIController>.instance.CloseUnlockLevel();
			levelToUnlock = -1;
		}
	}

	
}
