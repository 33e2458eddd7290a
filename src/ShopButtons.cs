/*
 * Offers one shop product from a button press. It shows a yes/no dialog titled and described by
 * the product, buys the product on yes, and hands it to ShopController when the purchase succeeds.
 * unlockLevel is bought as a consumable so that it can be bought again, and every other product is
 * bought as non-consumable.
 */
using UnityEngine;

public class ShopButtons : MonoBehaviour {
	public PluginsConfiguration.ShopItems product;

	void OnPress(bool pressed)
	{
		if (pressed) {
			var title = GetTitleForProduct ();
			var message = GetMessageForProduct ();
			DialogManager.Instance.SetLabel ("Yes, Sure!", "No, Thanks!", "CLOSE");
			// The callback runs when the dialog closes; only a true result starts a purchase, and
			// a false result does nothing.
			DialogManager.Instance.ShowSelectDialog (title, message, (result) => 
			{
				if (result) {
					OnDialogYes ();
				}
			});
		}
	}

	void OnPurchaseCompleted(bool succeded)
	{
		if(succeded)
		{
			// Runs only on success, so a failed purchase leaves the game state unchanged here.
			SingletonBehaviour<ShopController>.instance.ConsumeProduct(product);
		}
	}

	void OnDialogYes()
	{
		// Both kinds of purchase use the Android product id table, keyed by the enum value.
		if (product == PluginsConfiguration.ShopItems.unlockLevel) {
			IAP.purchaseConsumableProduct (PluginsConfiguration.shopProductsAndroid [product], OnPurchaseCompleted);
		} else {
			IAP.purchaseNonconsumableProduct (PluginsConfiguration.shopProductsAndroid [product], OnPurchaseCompleted);
		}
	}

	/// <summary>
	/// Checks substrings of the enum name in a fixed order, so the first hit wins; an unmatched
	/// name yields an empty string.
	/// </summary>
	private string GetTitleForProduct()
	{
		if (product.ToString().Contains ("modeBaby")) {
			return "Would you like to unlock Mode Baby?";
		}
		if (product.ToString().Contains ("modeFun")) {
			return "Would you like to unlock Mode Fun?";
		}
		if(product.ToString().Contains("modeKids"))
		{
			return "Would you like to unlock Mode Kids?";
		}
		if(product.ToString().Contains("unlockLevel"))
		{
			return "Would you like to unlock Unlock level?";
		}
		if(product.ToString().Contains("removeAds"))
		{
			return "Would you like to Remove Ads?";
		}
		if (product.ToString ().Contains ("protection")) {
			return "Would you like to Unlock Protection?";
		}
		if (product.ToString ().Contains ("modeAll")) {
			return "Would you like to unlock Mode All?";
		}
		return string.Empty;
	}

	private string GetMessageForProduct()
	{
		if(product.ToString().Contains("modeBaby"))
		{
			return "The perfect package for you toddler. Lots of revives, no time limit, No Ads!";

		}
		if(product.ToString().Contains("modeFun"))
		{
			return "In Fun mode you get more time, Free crash protections and NO ADS for FREE";
		}
		if(product.ToString().Contains("modeKids"))
		{
			return "Kids mode will let your kids play with lots more time, some revives and No Ads!";
		}
		if(product.ToString().Contains("unlockLevel"))
		{
			return "Unlock level allows you to open any level you choose to easily!";
		}
		if(product.ToString().Contains("removeAds"))
		{
			return "Remove the ads from the game and help support our game company by doing this";
		}
		if (product.ToString ().Contains ("protection")) {
			return "protection";
		}
		if (product.ToString () == "modeAll") {
			return "Best Value Package-Unlocks ALL game modes,Levels, unlimited revives and NO ADS.";
		}
		return string.Empty;
	}
}
