/*
 * Purchase confirmation popup for a shop product, opened with a PaymentVerifyPopupWindowParm. Open
 * builds the question text from the shop and shop_product CSV tables, shows the price, turns on
 * the BasicUI disable panel, greys out an open building window and registers the no button with
 * the back button. Yes and no both unregister that handler, restore the building window and close
 * the popup; yes then sends the purchase packet and closes the current main window. Close turns
 * the disable panel off again.
 */
using UnityEngine;

public class PaymentVerifyPopupWindow : PopupUIWindowBase
{
    #region MonoBehaviour

    [SerializeField]
    private UILabel _textLabel;

    [SerializeField]
    private UILabel _GetCost;

    /// <summary>
    /// Stored by Open so ClickYesBtn can send it in the purchase packet.
    /// </summary>
    private int _productID;

    #endregion
    
    #region PopupUIWindowBase
    public override void Open(UIParam param)
    {
        _productID = (param as PaymentVerifyPopupWindowParm).ProductID;
        long amount = (param as PaymentVerifyPopupWindowParm).Amount;
        CSVData shopData = ClassSingleton<CSVDataManager>.Instance.GetData("shop");
        CSVData shopProductData = ClassSingleton<CSVDataManager>.Instance.GetData("shop_product");

        // The shop row's PACKAGEID selects the shop_product row whose PRODUCT_TYPE and PARAM1 are
        // read below.
        int packageProductID = shopData.GetIntValue(_productID, "PACKAGEID");
        int type = shopProductData.GetIntValue(packageProductID, "PRODUCT_TYPE");
        // Type 3 with a non-zero Amount uses the resource message; every other case uses the
        // product's own name and subtext.
        if (type == 3 && amount != 0)
        {
            int itemType = shopProductData.GetIntValue(packageProductID, "PARAM1");
			string resource = string.Empty;
			// PARAM1 values 1, 2 and 3 pick the food, gold and mana text; any other value leaves
			// the resource text empty.
			switch ( itemType )
			{
				case 1:
					resource = ServiceText.GetSerivceText(ServiceText.eTextID.FOOD_STRING);
					break;
				case 2:
					resource = ServiceText.GetSerivceText(ServiceText.eTextID.GOLD_STRING);
					break;
				case 3:
					resource = ServiceText.GetSerivceText(ServiceText.eTextID.MANA_STRING);
					break;
			}
            // The resource text and the amount fill the confirm-buy format, for example gold and
            // 5000.
            _textLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.CONFIRM_BUY_MESSAGE),resource,amount);
        }
        else
        {
            string name = Util.GetTextFromCSV(shopData, _productID, "NAME_ID");
            // A missing name or subtext logs the product id and returns at once, so the cost
            // label, the disable panel and the back-button registration below are not set.
            if (string.IsNullOrEmpty(name))
            {
                Debug.LogError("PaymentVerifyPopupWindow.Open, dataid:" + _productID + ", key column:NAME_ID");
                return;
            }

            string subText = Util.GetTextFromCSV(shopData, _productID, "SUBTEXT_ID");
            if (string.IsNullOrEmpty(subText))
            {
                Debug.LogError("PaymentVerifyPopupWindow.Open 2, dataid:" + _productID + ", key column:SUBTEXT_ID");
                return;
            }

            _textLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.ASK_BUY_MESSAGE), name, subText);
        }

        // Formats the price with group separators and no decimals, for example 12000 shows as
        // 12,000 in a comma-grouping culture.
        _GetCost.text = (param as PaymentVerifyPopupWindowParm).Price.ToString("N0");

        // Turns on BasicUI's disable panel; Close turns it off again, and both skip it when no
        // BasicUI instance exists.
        if (LimitedSingleton<BasicUI>.Instance != null)
        {
            LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(true);
        }

        // Only when the current window is a building category window is it greyed out; ClickYesBtn
        // and ClickNoBtn undo this with the same check.
        if (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null && LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.BUILDING_CATEGORY)
        {
            BuildingWindow buildingWindometa = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as BuildingWindow;
            buildingWindometa.SetDisableSprite(true);
        }
        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickNoBtn, gameObject.name);
    }

    /// <summary>
    /// Popup window가 사라진 경우 호출
    /// </summary>
    public override void Close()
    {
        if (LimitedSingleton<BasicUI>.Instance != null)
        {
            LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(false);
        }
    }
    #endregion

    #region Inspector Callback
    /// <summary>
    /// Unregisters the back handler and restores the building window before closing, then sends the
    /// purchase packet with the product id as a 4-byte value followed by two string fields, and
    /// finally closes the current main window.
    /// </summary>
    public void ClickYesBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickNoBtn);

        if (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null && LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.BUILDING_CATEGORY)
        {
            BuildingWindow buildingWindometa = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as BuildingWindow;
            buildingWindometa.SetDisableSprite(false);
        }
        LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);

        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_UseShop);
        packet.Encode4(_productID);
        packet.EncodeStr("");
		packet.EncodeStr("");
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);

        LimitedSingleton<UIManager>.Instance.CloseWindow();

    }
    /// <summary>
    /// Also the back-button handler registered in Open; it closes without sending anything.
    /// </summary>
    public void ClickNoBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickNoBtn);

        if (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null && LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.BUILDING_CATEGORY)
        {
            BuildingWindow buildingWindometa = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as BuildingWindow;
            buildingWindometa.SetDisableSprite(false);
        }
        LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
    }
    
    #endregion
}

    /// <summary>
    /// Carries the shop product id, the displayed price and an optional amount. Amount defaults to
    /// 0, which makes Open use the name and subtext message even for type 3 products.
    /// </summary>
    public class PaymentVerifyPopupWindowParm : UIParam
    {
        public PaymentVerifyPopupWindowParm(int id, float price, long amount = 0)
        {
            ProductID = id;
            Amount = amount;
            Price = price;
        }

        public int ProductID { get; private set; }
        public long Amount{ get; private set; }

        public float Price { get; private set; }

    }
