/*
 * Lets the player pick a game mode, or buy it if it is locked. Pressing an unlocked mode stores it
 * as selected and opens the level list. Pressing a locked fun, kids or baby mode maps it to a shop
 * item and shows a yes/no dialog built from that item. On yes it starts a non-consumable purchase,
 * and a successful purchase unlocks the mode.
 */
using UnityEngine;

public class SelectModeButton : MonoBehaviour {
	public GameManager.GameModes mode;
	public PluginsConfiguration.ShopItems product;
	/// <summary>
	/// Nullable so that a mode with no matching shop item leaves it null and shows no dialog;
	/// OnDialogYes reads it later, after the dialog closes.
	/// </summary>
	PluginsConfiguration.ShopItems? item;

	void OnPress(bool pressed)
	{
		if(pressed)
		{
			if(SingletonBehaviour<GameManager>.instance.IsModeUnlocked(mode))
			{
				SingletonBehaviour<GameManager>.instance.selectedMode = mode;
				SingletonBehaviour<GUIController>.instance.EnterLevels();
			}
			else
			{
				// Cleared on each locked press so that an item from an earlier press cannot carry
				// over to a mode without one.
				item = null;
				switch (mode) 
				{
					case GameManager.GameModes.fun:
						item = PluginsConfiguration.ShopItems.modeFun;
						break;
					case GameManager.GameModes.kids:
						item = PluginsConfiguration.ShopItems.modeKids;
						break;
					case GameManager.GameModes.baby:
						item = PluginsConfiguration.ShopItems.modeBaby;
						break;
				}

				if(item != null)
				{
					// Overwrites the inspector-set product so that the title and message helpers,
					// which read product, describe the item for this mode.
					product = (PluginsConfiguration.ShopItems)item;
					var title = GetTitleForProduct ();
					var message = GetMessageForProduct ();
					DialogManager.Instance.SetLabel ("Yes, Sure!", "No, Thanks!", "CLOSE");
					DialogManager.Instance.ShowSelectDialog (title, message, (result) => 
					{
						if (result) OnDialogYes ();
					});
				}
			}

		}
	}
	
	void OnDialogYes()
	{
		// Looks up the Android product id for the item stored by the press that opened the dialog.
		IAP.purchaseNonconsumableProduct(PluginsConfiguration.shopProductsAndroid[(PluginsConfiguration.ShopItems)item], OnModePurchaseSucceded);
	}
	
	void OnModePurchaseSucceded(bool succeded)
	{
		if(succeded)
		{
			SingletonBehaviour<GameManager>.instance.UnlockMode(mode);
		}
	}

	/// <summary>
	/// Matches substrings of the enum name in a fixed order, so the first hit wins; a name that
	/// matches none gives an empty title.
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
		// Unlike the other checks, this one needs the whole name to equal modeAll.
		if (product.ToString () == "modeAll") {
			return "Best Value Package-Unlocks ALL game modes,Levels, unlimited revives and NO ADS.";
		}
		return string.Empty;
	}
}
