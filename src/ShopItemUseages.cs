/// <summary>
/// What a shop item gives when bought (BrickManager.OnPurchasedProduct).
/// </summary>
public enum ShopItemUseages
{
    BuyCoin,
    AntiAd,
    TwitterFollow,
    RateApp,
    InstallAnotherApp,
    DailyCoinPackage,
    DailyCoinPackageX2
}
