/*
 * Shop button that plays a rewarded Unity Ads video instead of taking payment. init fills the
 * title, icon and highlight effect from the product's row in the "shop" table. Buy tells the
 * server that in-app use has started and then shows the ad. The ad's result callback ends that
 * in-app state, and only a fully watched ad asks the server for the reward.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdButton : BuyShopButton
{
    [SerializeField]
    private UILabel _titleLabel;
    [SerializeField]
    private UITexture _ProductIconTexture;

    private string _zoneId = "rewardedVideo";

    public override void init(int productID)
    {
        _ID = productID;
        CSVData csvShop = ClassSingleton<CSVDataManager>.Instance.GetData("shop");
        _titleLabel.stringId = csvShop.GetIntValue(productID, "NAME_ID");
        string iconName = csvShop.GetStringValue(productID, "ICON");
        _ProductIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ResourceIcon", iconName, false);
        _TwinkleEffect.SetActive(csvShop.GetBoolValue(productID, "IS_SHOW_EFFECT"));

        // Once the user's ViewUnityAd count reaches 10, the button stays visible but Buy returns
        // without doing anything.
        if (10 <= GSingleton<UserManager>.UniqueInstance.UserInfo.ViewUnityAd)
        {
            _isCanBuy = false;
        }
    }

    public override void Buy()
    {
        if (!_isCanBuy)
            return;

        LimitedSingleton<UIManager>.Instance.CloseWindow();
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SetStartUseInApp();
        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_StartUseInAppRequest);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
        ShowAdPlacement();
    }

    private void ShowAdPlacement()
    {
        if (string.IsNullOrEmpty(_zoneId))
        {
            // An empty zone id is passed to Advertisement.Show as null rather than as an empty
            // string.
            _zoneId = null;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show(_zoneId, options);
    }

    private void HandleShowResult(ShowResult result)
    {
        // This runs for every result, so the in-app state that Buy started also ends when the ad
        // is skipped or fails.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SetStopUseInApp();
        switch (result)
        {
            case ShowResult.Finished:
                NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ViewUnityAdRequest);
                // The loading popup opens only if the reward request was actually sent.
                if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
                    LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }
}
