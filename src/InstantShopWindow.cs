/*
 * Quick-purchase popup for one product category. Open reads an InstantShopParam to fill the food,
 * gold and mana gauges, the gem count and the battle key count. It then fills a grid with buttons
 * chosen by the param's Type: gems, shields, a builder hut or battle keys. The gem and shield
 * lists come from scanning every row of the "shop" table and following its PACKAGEID into
 * "shop_product" for the product type and PARAM1. The cash purchase callback turns the store SKU
 * into a shop ID, sends it with the receipt to the server, and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Carries the values that Open shows. Every amount starts at zero and Type starts at NONE, so a
/// caller sets only what the chosen shop needs.
/// </summary>
public class InstantShopParam : UIParam
{
    public InstantShopParam()
    {
        Type = ProductType.NONE;
        Food = 0;
        MaxFood = 0;
        Gold = 0;
        MaxGold = 0;
        Mana = 0;
        MaxMana = 0;
        Gem = 0;
    }

    public ProductType Type { get; set; }
    public long Food { get; set; }
    public long MaxFood { get; set; }
    public long Gold { get; set; }
    public long MaxGold { get; set; }
    public long Mana { get; set; }
    public long MaxMana { get; set; }
    public long Gem { get; set; }
}

public class InstantShopWindow : UIWindowBase
{
    [SerializeField]
    private GaugeBarNGUI _foodBar = default(GaugeBarNGUI);
    [SerializeField]
    private GaugeBarNGUI _goldBar = default(GaugeBarNGUI);
    [SerializeField]
    private GaugeBarNGUI _manaBar = default(GaugeBarNGUI);
    [SerializeField]
    private GaugeBarNGUI _GemInfo = default(GaugeBarNGUI);

    [SerializeField]
    private UILabel _battleKeyInfo = default(UILabel);

    [SerializeField]
    private UIGrid _grid = default(UIGrid);

    [SerializeField]
    private GameObject _BuildButton = default(GameObject);

    [SerializeField]
    private GameObject _VipShopButton = default(GameObject);
    [SerializeField]
    private GameObject _AdButton = default(GameObject);
    [SerializeField]
    private GameObject _BuyCashProductButton = default(GameObject);
    [SerializeField]
    private GameObject _BuyBattleKeyButton = default(GameObject);
    [SerializeField]
    private GameObject _RegularProductButton = default(GameObject);

    [SerializeField]
    private UILabel _shopTitleLabel = default(UILabel);

    private AndroidManager _androidManager;

    [SerializeField]
    private GameObject _DisableSprite = default(GameObject);

    private Camera _mainCamera;

    private static Dictionary<string, int> jr;

    // Use this for initialization
    public override void Open(UIParam param)
    {
        // param must be an InstantShopParam, because with any other type each cast yields null.
        // The gem gauge takes its value from LordManager, not from the param.
        _foodBar.SetValue((param as InstantShopParam).Food, (param as InstantShopParam).MaxFood, true);
        _goldBar.SetValue((param as InstantShopParam).Gold, (param as InstantShopParam).MaxGold, true);
        _manaBar.SetValue((param as InstantShopParam).Mana, (param as InstantShopParam).MaxMana, true);
        _GemInfo.SetValue(LordManager.Instance.Gem, 0, false);

        // Shown as "count / 5", with 5 written in as the cap.
        _battleKeyInfo.text = string.Format("{0} / {1}", UserManager.UniqueInstance.UserInfo.EntryTicketCount, 5 ); 

        switch ((param as InstantShopParam).Type)
        {
            case ProductType.GEM:
                _shopTitleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.BUY_GEM);
                AddGemList();
                break;
            case ProductType.SHIELD:
                _shopTitleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.BUY_SHIELD);
                AddShieldLIst();
                break;
            case ProductType.BUILDER:
                _shopTitleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.BUY_HUT);
                AddBuilder();
                break;
            case ProductType.BATTLEKEY:
                _shopTitleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.BUT_KEY);
                AddKey();
                break;
            // An unhandled Type returns at once, so the grid is not repositioned and no
            // back-button handler is registered.
            default:
                return;
        }
        _grid.Reposition();
        // The back-button handler is registered only at TutorialGrade 12 or above. CloseWindow
        // removes it under the same test, so the two thresholds must stay equal.
        if (UserManager.UniqueInstance.UserInfo.TutorialGrade >= 12 )
        {
            OptionManager.Instance.ImportFuncProcessingBackBtn(CloseWindow, gameObject.name);
        }
    }

    public override void Close()
    {

    }

    public void CloseWindow()
    {
        // 튜토리얼 백버튼 해제
        if (UserManager.UniqueInstance.UserInfo.TutorialGrade >= 12 )
        {
            OptionManager.Instance.RemoveFuncProcessingBackBtn(CloseWindow);
        }

        LimitedSingleton<UIManager>.Instance.CloseWindow();
    }

    // 캐시아이템의 경우 결제가 실패되면 창을 닫는다.
    private void CashPurchaseFiled(int errorCode )
    {
        LimitedSingleton<UIManager>.Instance.CloseWindow();
    }

    // 캐시 아이템의 경우 결제에 성공했을 경우에 서버에 패킷을 전송해준다.
    private void CashPurchaseSuccess( string ordirId, string sku, string purchaseData, string signature)
    {
        // Five known SKUs map to shop IDs 1 to 5. An unrecognized SKU leaves shopID at 0, and the
        // packet is still sent with that value.
        int shopID = 0;
        switch(sku)
        {
            case "com.weldato.yakakaog.cubica":
                shopID = 1;      
                break;
            case "com.weldato.yakakaog.cubicb":
                shopID = 2;      
                break;
            case "com.weldato.yakakaog.cubicc":
                shopID = 3;      
                break;
            case "com.weldato.yakakaog.cubicd":
                shopID = 4;      
                break;
            case "com.weldato.yakakaog.cubice":
                shopID = 5;              
                break;
        }

        // 시리얼라이즈된 결제 정보와 SHOP ID를 서버에 보낸다.
        
        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_UseShop);
        // Order on the wire: the 4-byte shop ID, then the purchase data string, then the
        // signature.
        packet.Encode4(shopID);
        packet.EncodeStr(purchaseData);
        packet.EncodeStr(signature);
        if (DRAMERIXNetworkManager.UniqueInstance.SendPacket(packet))
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();

        // The window closes whether or not the send succeeded.
        LimitedSingleton<UIManager>.Instance.CloseWindow();
    }

    private void AddGemList()
    {
        CSVData csvShop = ClassSingleton<CSVDataManager>.Instance.GetData("shop");
        CSVData csvShopProduct = ClassSingleton<CSVDataManager>.Instance.GetData("shop_product");

        string[] shopList = csvShop.GetColumnValues("ID");
        // Each shop ID is parsed from the ID column with Convert.ToInt32. The PRODUCT_TYPE of its
        // package then decides whether it belongs in the gem list.
        for ( int i = 0; i < shopList.Length; ++i)
        {
            int shopID = System.Convert.ToInt32(shopList[i]);
            int type = csvShopProduct.GetIntValue(csvShop.GetIntValue(shopID, "PACKAGEID"), "PRODUCT_TYPE");
            // Only GEM, CASH_ITEM and AD products pass; every other type skips to the next row.
            switch (type)
            {
                case (int)ProductType.GEM:
                case (int)ProductType.CASH_ITEM:
                case (int)ProductType.AD:
                    break;
                default:
                    continue;
            }
            int param = csvShopProduct.GetIntValue(csvShop.GetIntValue(shopID, "PACKAGEID"), "PARAM1");
            // A CASH_ITEM gets a cash button only when its PARAM1 equals GEM - 1, and cash items
            // with any other PARAM1 add nothing. GEM products always get a regular button.
            if ( (int)ProductType.CASH_ITEM == type && ((int) ProductType.GEM - 1) == param )
            {
                GameObject obj = NGUITools.AddChild(_grid.gameObject, _BuyCashProductButton);
                obj.GetComponent<BuyCashProductButton>().init(shopID);
            }
            else if ( (int)ProductType.GEM == type )
            {
                GameObject obj = NGUITools.AddChild(_grid.gameObject, _RegularProductButton);
                obj.GetComponent<RegularProductButton>().init(shopID);
            }

            // 무료 젬
            if ((int)ProductType.AD == type && ((int)ProductType.GEM - 1) == param)
            {
                GameObject obj = NGUITools.AddChild(_grid.gameObject, _AdButton);
                obj.GetComponent<AdButton>().init(shopID);
            }
        }
        
    }
    

    private void AddShieldLIst()
    {
        CSVData csvShop = ClassSingleton<CSVDataManager>.Instance.GetData("shop");
        CSVData csvShopProduct = ClassSingleton<CSVDataManager>.Instance.GetData("shop_product");

        string[] shopList = csvShop.GetColumnValues("ID");
        for (int i = 0; i < shopList.Length; ++i)
        {
            int shopID = System.Convert.ToInt32(shopList[i]);
            int type = csvShopProduct.GetIntValue(csvShop.GetIntValue(shopID, "PACKAGEID"), "PRODUCT_TYPE");
            if ( type != (int)ProductType.SHIELD )
            {
                continue;
            }

            // PARAM1 is multiplied by 86400, the number of seconds in a day, so it is read as a
            // count of days.
            int param = csvShopProduct.GetIntValue(csvShop.GetIntValue(shopID, "PACKAGEID"), "PARAM1") * 86400;

            float max_Shield_time = 10 * 86400;

            // A shield is left out when the time left on the current shield plus its own length
            // would reach 10 days. Example: with 8 days left, a 3-day shield gives 11 and is
            // hidden, while a 1-day shield gives 9 and is shown. An expired shield adds negative
            // time.
            if ((UserManager.UniqueInstance.UserInfo.dtShieldTime - DateTime.Now).TotalSeconds  + (double)param  >= max_Shield_time)
            {
                continue;
            }

            GameObject obj = NGUITools.AddChild(_grid.gameObject, _VipShopButton);
            obj.GetComponent<BuyShopButton>().init(shopID);
            
        }
    }

    private void AddBuilder()
    {
        GameObject obj = NGUITools.AddChild(_grid.gameObject, _BuildButton);
        // The builder and battle key shops each add exactly one button with a fixed ID.
        obj.GetComponent<BuildButtonNGUI>().initButton(901);
    }

    private void AddKey()
    {
        GameObject obj = NGUITools.AddChild(_grid.gameObject, _BuyBattleKeyButton);
        obj.GetComponent<BuyBattleKey>().init(6);
    }

    public void SetDisableSprite( bool active )
    {
        _DisableSprite.SetActive(active);
    }
}
