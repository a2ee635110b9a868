using Soomla.Store;

/// <summary>
/// The game's store assets: the one lifetime item, whose purchase unlocks every bus.
/// </summary>
public class SoomlaIAPScript : IStoreAssets {

	public const string NO_ADS_LIFETIME_PRODUCT_ID = "no_ads_lifetime";

	public PurchasableVirtualItem[] GetGoods()
	{
		return new PurchasableVirtualItem[] { new PurchasableVirtualItem (NO_ADS_LIFETIME_PRODUCT_ID) };
	}
}
