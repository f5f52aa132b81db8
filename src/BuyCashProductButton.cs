/*
 * Sells a real-money store product. init resolves the store-specific product ID from the "shop"
 * table, taking ONESTORE_ID on One Store and ANDROID_ID otherwise, and fills the price and
 * currency from the billing product. Buy shows a loading popup and hands that ID to
 * InAppPurchaseManager with a success callback and a failure callback. On success the raw receipt
 * plus its signature is stored in PlayerPrefs under "purchaseID" and sent to the server in a
 * CI_UseShop packet. On failure an error popup offers to send the error text as a log.
 */
using UnityEngine;
using LitJson;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;
using System.Collections.Generic;
using System;

public class BuyCashProductButton : BuyShopButton
{
    /// <summary>
    /// Set only when the billing product is found in init; Buy and the analytics call both read it.
    /// </summary>
    private string _inappProductID;

    [SerializeField]
    private UILabel _discountText;

    static private Dictionary<string, int> s_mapProductType;
    private static PopupUIWindowBase.OnClickAction ss_delBuySuccess;


    public override void init(int productID)
    {
        base.init(productID);
        CSVData shop = ClassSingleton<CSVDataManager>.Instance.GetData("shop");
        CSVData shopProduct = ClassSingleton<CSVDataManager>.Instance.GetData("shop_product");

        string inappProductID;

        //스토어 구분, 원스토어가 아니면 구글플레이.
        if (Util.IsOneStore() == false)
        {
            inappProductID = shop.GetStringValue(productID, "ANDROID_ID");
        }
        else
        {
            inappProductID = shop.GetStringValue(productID, "ONESTORE_ID");
        }

        int discountRate = shop.GetIntValue(productID, "DISCOUNT");

        _discountText.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.DISCOUNT_STRING), discountRate);

        // If the store has not returned this product, init stops here. The cost label then keeps
        // the table price from the base init and _inappProductID stays unset.
        BillingProduct cashProduct = MonoSingleton<InAppPurchaseManager>.UniqueInstance.GetProduct(inappProductID);

        if (cashProduct == null)
            return;

        _Money.text = cashProduct.CurrencyCode;
        _inappProductID = inappProductID;

        _Cost.text = cashProduct.Price.ToString();
    }

    public override void Buy()
    {
        //결제 시 әּ컴넷 막는 용도
        LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();

        // The delegate type's signature decides which CashPurchaseSuccess and CashPurchaseFiled
        // overloads are bound here.
        MonoSingleton<InAppPurchaseManager>.UniqueInstance.InAppBuyItem(_inappProductID,
            new InAppPurchaseManager.delPurchaseResult(CashPurchaseSuccess), new InAppPurchaseManager.delPurchaseResult(CashPurchaseFiled));
    }

    /// <summary>
    /// Parses Google-style purchase JSON and maps the store productId strings "1001" to "1005" onto
    /// shop IDs 1 to 5, leaving anything else at 0. It sends the purchase token and signature
    /// through purchaseSuccessResult2 only after the user confirms the popup.
    /// </summary>
    private void purchaseSuccessResult1(string RawPurchaseData, string signature)
    {
        JsonData parseData = JsonMapper.ToObject(RawPurchaseData);

        // A non-numeric purchaseState throws FormatException here, before the raw data is saved.
        int purchaseState = System.Convert.ToInt32(parseData["purchaseState"].ToString());
        PlayerPrefs.SetString("purchaseID", RawPurchaseData);
        PlayerPrefs.Save();

        string orderId = parseData["orderId"].ToString();
        string storeProductId = parseData["productId"].ToString();
        string strPurchaseData = parseData["purchaseToken"].ToString();

        int productID = 0;
        switch (storeProductId)
        {
            case "1001":
                productID = 1;
                break;
            case "1002":
                productID = 2;
                break;
            case "1003":
                productID = 3;
                break;
            case "1004":
                productID = 4;
                break;
            case "1005":
                productID = 5;
                break;
        }

        MessagePopupWindowParam param = new MessagePopupWindowParam();

        param.Text = "데이터 파싱 완료";
        param.delAction =
            () =>
            {
                purchaseSuccessResult2(productID, strPurchaseData, signature);
            };

        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
    }

    private void purchaseSuccessResult2(int id, string purchase, string signature)
    {
        // Packet layout: a 4-byte shop ID, then the purchase token string, then the signature
        // string.
        NetworkModule.OutPacket clientPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_UseShop);
        clientPacket.Encode4(id);
        clientPacket.EncodeStr(purchase);
        clientPacket.EncodeStr(signature);

        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(clientPacket);
    }

    //캐쉬물품 구매 성공
    private void CashPurchaseSuccess(BillingTransaction Result)
    {
        // Reports the purchase to the analytics controller before any receipt handling.
        MonoSingleton<IGAWorksController>.UniqueInstance.SendInAppPurchase(_inappProductID);

        LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        LimitedSingleton<UIManager>.Instance.CloseWindow();

        //구글 Json데이터 규격으로 변경 후 스트링으로 처리함.
        JSONObject jsonStr = new JSONObject(Result.RawPurchaseData, -2, false, false);
        jsonStr.AddField("signature", Result.TransactionReceipt);

        //구매 영수증 확인
        JsonData parseData = JsonMapper.ToObject(Result.RawPurchaseData);

        // A non-numeric purchaseState throws FormatException, so the receipt is then neither
        // stored nor sent.
        int purchaseState = System.Convert.ToInt32(parseData["purchaseState"].ToString());
        PlayerPrefs.SetString("purchaseID", jsonStr.ToString());
        PlayerPrefs.Save();

        #region 서버로 보냄
        // Layout: the 4-byte shop ID from the base init, a 1-byte receipt type, then the receipt
        // JSON string.
        NetworkModule.OutPacket clientPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_UseShop);
        clientPacket.Encode4(_ID); //token
        clientPacket.Encode1(1); //revcieptType google play
        clientPacket.EncodeStr(jsonStr.ToString()); //revcieptString

        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(clientPacket);
        #endregion
    }

    //캐쉬물품 구매 실패
    private void CashPurchaseFiled(BillingTransaction strError)
    {
        LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        MessagePopupWindowParam param = new MessagePopupWindowParam();

        param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.BUY_FAIL_MESSAGE) + "\n error:" + strError.Error.GetPrintableString();
        param.delAction =
            () =>
            {
                // Runs as a coroutine on this button, so it stops if the button's GameObject is
                // deactivated or destroyed.
                StartCoroutine(Singleton<OptionManager>.Instance.SendLogMessage(strError.Error.GetPrintableString(), false));
            };

        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
    }

    //캐쉬물품 구매 성공
    public void CashPurchaseSuccess(string Result)
    {
        MonoSingleton<IGAWorksController>.UniqueInstance.SendInAppPurchase(_inappProductID);

        LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        MessagePopupWindowParam param = new MessagePopupWindowParam();

        param.Text = "구매에 성공하였습니다." + Result;
        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
    }

    //캐쉬물품 구매 실패
    public void CashPurchaseFiled(string Result)
    {
        LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        MessagePopupWindowParam param = new MessagePopupWindowParam();

        param.Text = "구매에 실패하셨습니다. \n error:" + Result;
        param.delAction =
            () =>
            {

            };

        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
    }



}
