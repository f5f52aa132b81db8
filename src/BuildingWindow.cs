/*
 * Drives the build and shop window. Open fills the food, gold and mana gauges from a
 * ResourcesParam, shows gems and the battle-key count, then switches to the category view.
 * ChangeWindow switches between a category panel and a list panel that share one UIGrid.
 * OpenBuildingList fills that grid with build buttons for the given IDs, while OpenVIPList builds
 * shop buttons from the "shop" and "shop_product" tables, filtered by the lord's current stock.
 * Once the tutorial grade reaches 12, the device back button goes to CloseWindow in the category
 * view and to BacktoCategory in the list view, and each handler unregisters itself when it runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingWindow : UIWindowBase
{
    /// <summary>
    /// Gauges for the three resources; Open fills each from the matching current and max pair of
    /// the ResourcesParam.
    /// </summary>
    [SerializeField]
    private GaugeBarNGUI _foodBar;

    [SerializeField]
    private GaugeBarNGUI _goldBar;

    [SerializeField]
    private GaugeBarNGUI _manaBar;

    /// <summary>
    /// Open fills this with the gem count from LordManager and a maximum of 0, not from
    /// ResourcesParam.Gem.
    /// </summary>
    [SerializeField]
    private GaugeBarNGUI _GemInfo;

    [SerializeField]
    private UILabel _battleKeyInfo;

    /// <summary>
    /// Only one of these two panels is shown at a time: ChangeWindow shows one or neither,
    /// depending on the state.
    /// </summary>
    [SerializeField]
    private UIRect _CategroyPanel;

    [SerializeField]
    private UIRect _BuildingListPanel;

    /// <summary>
    /// Holds both the build-button list and the shop list; it is emptied only when ChangeWindow
    /// switches to CATEGORY with a grid assigned.
    /// </summary>
    [SerializeField]
    private UIGrid _grid;

    /// <summary>
    /// Prefabs cloned into _grid: _BuildButton by OpenBuildingList, the shop prefabs by OpenVIPList
    /// according to product type.
    /// </summary>
    [SerializeField]
    private GameObject _BuildButton;

    [SerializeField]
    private GameObject _VipShopButton;

    [SerializeField]
    private GameObject _BuyResourceButton;

    [SerializeField]
    private GameObject _BuyCashProductButton;

    [SerializeField]
    private GameObject _RegularProductButton;

    [SerializeField]
    private GameObject _BuyKeyButton;

    [SerializeField]
    private GameObject _AdButton;

    /// <summary>
    /// Visible only in the list view; Open and the CATEGORY branch hide it, and the BUILDINGLIST
    /// branch shows it.
    /// </summary>
    [SerializeField]
    private GameObject _Backbutton;

    [SerializeField]
    private GameObject _DisableSprite;

    /// <summary>
    /// NONE hides both panels; CATEGORY and BUILDINGLIST each show one panel and also swap the
    /// back-button handler.
    /// </summary>
    public enum WindowState
    {
        NONE,
        CATEGORY,
        BUILDINGLIST,
    }

    /// <summary>
    /// Last state passed to ChangeWindow; UpdateButtons does anything only when this is
    /// BUILDINGLIST.
    /// </summary>
    public WindowState _State;

    private Camera _mainCamera;

    /// <summary>
    /// param must be a ResourcesParam, because otherwise each 'as' cast gives null and the first
    /// SetValue call throws. The battle-key label shows the user's entry-ticket count over a fixed
    /// 5; for example, 3 tickets shows "3 / 5".
    /// </summary>
    public override void Open(UIParam param)
    {
        _foodBar.SetValue((param as ResourcesParam).Food, (param as ResourcesParam).MaxFood, true);

        _goldBar.SetValue((param as ResourcesParam).Gold, (param as ResourcesParam).MaxGold, true);

        _manaBar.SetValue((param as ResourcesParam).Mana, (param as ResourcesParam).MaxMana, true);

        _GemInfo.SetValue(ClassSingleton<LordManager>.Instance.Gem, 0, false);

        _battleKeyInfo.text = string.Format("{0} / {1}", GSingleton<UserManager>.UniqueInstance.UserInfo.EntryTicketCount, 5);
        
        NGUITools.SetActive(_Backbutton, false);

        // Entering CATEGORY also clears any grid buttons left over from an earlier list view.
        ChangeWindow(WindowState.CATEGORY);
    }

    public override void Close()
    {
        // Clears the BasicUI refresh target, as CloseWindow also does.
        LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
    }

    public void ChangeWindow(WindowState state)
    {
        // _State is stored before the branches, so a CATEGORY call that returns early because the
        // grid is missing still leaves _State set.
        _State = state;

        if (state == WindowState.NONE)
        {
            NGUITools.SetActive(_CategroyPanel.gameObject, false);
            NGUITools.SetActive(_BuildingListPanel.gameObject, false);
        }
        else if (state == WindowState.CATEGORY)
        {
            // Without a grid, nothing on screen changes here, including panel visibility and the
            // back-button handler.
            if (_grid == null)
                return;
            List<Transform> childList = _grid.GetChildList();

            // Destroy takes effect only at the end of the frame, so each child is also taken out
            // of the grid at once instead of staying there until then.
            foreach (Transform child in childList)
            {
                Destroy(child.gameObject);
                _grid.RemoveChild(child);
            }

            NGUITools.SetActive(_Backbutton,false);
            NGUITools.SetActive(_BuildingListPanel.gameObject, false);
            NGUITools.SetActive(_CategroyPanel.gameObject, true);
            
            // The back button is wired only once the tutorial grade reaches 12. Below that grade,
            // this class neither registers nor removes any back-button handler.
            if(GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12)
                Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(CloseWindow, this.gameObject.name);
        }
        else if (state == WindowState.BUILDINGLIST)
        {
            NGUITools.SetActive(_Backbutton, true);
            NGUITools.SetActive(_CategroyPanel.gameObject, false);
            NGUITools.SetActive(_BuildingListPanel.gameObject, true);
            // Swaps handlers so that the back button returns to the category view instead of
            // closing the window. BacktoCategory unregisters itself, and the CATEGORY branch
            // registers CloseWindow again.
            if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12)
            {
                Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(CloseWindow);
                Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(BacktoCategory, this.gameObject.name);
            }
        }
    }
    /// <summary>
    /// Switches to the list view, then adds one build button per ID in list order and lays out the
    /// grid. The grid is cleared only by a switch to CATEGORY, so new buttons join whatever it
    /// already holds. An empty list adds nothing.
    /// </summary>
    public void OpenBuildingList(List<int> idList)
    {
        ChangeWindow(WindowState.BUILDINGLIST);

        foreach (int idx in idList)
        {
           GameObject button = NGUITools.AddChild(_grid.gameObject, _BuildButton);
           button.GetComponent<BuildButtonNGUI>().initButton((idx));
        }

        _grid.Reposition();
    }

    /// <summary>
    /// this == null uses Unity's overloaded equality, which is also true for a destroyed component,
    /// so calls that arrive after the window is gone simply return. Only the list view is
    /// refreshed: each active BuildButtonNGUI under the window runs CheckCondition again.
    /// </summary>
    public void UpdateButtons()
    {
        if (this == null)
            return;
        if (this.gameObject == null)
            return;

        if (_State == WindowState.BUILDINGLIST)
        {
            BuildButtonNGUI[] oButtons = this.GetComponentsInChildren<BuildButtonNGUI>();

            if (oButtons != null)
            {
                for (int i = 0; i < oButtons.Length; ++i)
                {
                    oButtons[i].CheckCondition();
                }
            }
        }
    }

    /// <summary>
    /// Unregisters the back-button handler before asking UIManager to close, so a later back press
    /// no longer targets this window.
    /// </summary>
    public void CloseWindow()
    {
        if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12)
            Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(CloseWindow);
        LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
        LimitedSingleton<UIManager>.Instance.CloseWindow();
    }

    /// <summary>
    /// Runs from the back button in the list view. It removes itself first, because the CATEGORY
    /// branch registers CloseWindow in its place.
    /// </summary>
    public void BacktoCategory()
    {
        if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12)
            Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(BacktoCategory);
        ChangeWindow(WindowState.CATEGORY);
    }

    /// <summary>
    /// Any error code just closes the current window.
    /// </summary>
    void CashPurchaseFiled(int errorCode)
    {
        LimitedSingleton<UIManager>.Instance.CloseWindow();
    }


	/// <summary>
	/// Maps the purchased SKU to a shop product ID and sends it to the server together with the
	/// purchase data and signature. The loading popup opens only if SendPacket returns true, but
	/// the window closes in either case.
	/// </summary>
	void CashPurchaseSuccess(string ordirId, string sku, string purchaseData, string signature)
	{
        int nProductID = 0;

		// The five known SKUs map to IDs 1 through 5 in order. Any other SKU leaves the ID at 0,
		// and that 0 is still sent.
		switch(sku)
        { 
            case "com.weldato.yakakaog.cubica":
            nProductID = 1;
                break;
            case "com.weldato.yakakaog.cubicb":
            nProductID = 2;
                break;
            case "com.weldato.yakakaog.cubicc":
            nProductID = 3;
                break;
            case "com.weldato.yakakaog.cubicd":
            nProductID = 4;
                break;
            case "com.weldato.yakakaog.cubice":
            nProductID = 5;
                break;
        }

		// Field order in the packet: a 4-byte product ID, then the purchase-data string, then the
		// signature string.
		NetworkModule.OutPacket _packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_UseShop);
        _packet.Encode4(nProductID);
        _packet.EncodeStr(purchaseData);
        _packet.EncodeStr(signature);

         if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(_packet))
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }

        LimitedSingleton<UIManager>.Instance.CloseWindow();
    }

	/// <summary>
	/// Builds the shop list. Each row of the shop table is classified by its package's PRODUCT_TYPE
	/// and either skipped, if the lord cannot use it, or turned into the matching button prefab.
	/// Buttons are collected in a SortedDictionary keyed by SORT and then parented to the grid in
	/// ascending key order. Listed rows need distinct SORT values, because SortedDictionary.Add
	/// throws on a repeated key, and ad rows are added under key 0.
	/// </summary>
	public void OpenVIPList()
	{
        ChangeWindow(WindowState.BUILDINGLIST);

        CSVData shopData = ClassSingleton<CSVDataManager>.Instance.GetData("shop");
        CSVData productData = ClassSingleton<CSVDataManager>.Instance.GetData("shop_product");

		string[] shopIDRow = shopData.GetColumnValues("ID");

        SortedDictionary<int, GameObject> tempSortList = new SortedDictionary<int, GameObject>();

		for(int i = 0; i < shopIDRow.Length; ++i)
		{
            // Shop IDs are stored as strings; Convert.ToInt32 throws on a value that is not an
            // integer.
            int intID = System.Convert.ToInt32(shopIDRow[i]);

			int sortNumber = shopData.GetIntValue(intID, "SORT");

            // Each shop row points to a product row through PACKAGEID. PRODUCT_TYPE in that row
            // picks the button kind, and PARAM1 and PARAM2 hold the item details.
            int productType = productData.GetIntValue(shopData.GetIntValue(intID,"PACKAGEID"),"PRODUCT_TYPE");

            // Item packages whose PARAM1 matches none of the four store types below produce no
            // button.
            if (productType == (int)eProductType.ITEM)
            {
                int itemType = productData.GetIntValue(shopData.GetIntValue(intID, "PACKAGEID"),"PARAM1");
                // A resource refill is hidden when the lord has no storage (max of 0 or less) or
                // too little free space. When PARAM2 is not 100, the free space must exceed PARAM2
                // percent of the max. For example, with MaxFood 1000, Food 800 and PARAM2 30, the
                // free space is 200, which is not more than 1000 × 30 × 0.01 = 300, so the row is
                // skipped; at Food 600 the free space is 400 and the button shows. When PARAM2 is
                // exactly 100, any free space is enough.
                if (itemType == (int)eStoreObjType.STORE_FOOD)
                {
                    if (ClassSingleton<LordManager>.Instance.MaxFood <= 0)
                        continue;

                    if (productData.GetIntValue(shopData.GetIntValue(intID, "PACKAGEID"), "PARAM2") != 100)
                    {
                        if (ClassSingleton<LordManager>.Instance.MaxFood - ClassSingleton<LordManager>.Instance.Food <= (ClassSingleton<LordManager>.Instance.MaxFood * productData.GetFloatValue(shopData.GetIntValue(intID, "PACKAGEID"), "PARAM2") * 0.01f))
                            continue;
                    }
                    else
                    {
                        if (ClassSingleton<LordManager>.Instance.MaxFood - ClassSingleton<LordManager>.Instance.Food <= 0)
                            continue;
                    }


                    GameObject buyresource = GameObject.Instantiate(_BuyResourceButton);
                    buyresource.GetComponent<BuyResourceButton>().init(intID);
                    tempSortList.Add(sortNumber, buyresource);

                }
                else if (itemType == (int)eStoreObjType.STORE_GOLD)
                {
                    if (ClassSingleton<LordManager>.Instance.MaxGold <= 0)
                        continue;

                    if (productData.GetIntValue(shopData.GetIntValue(intID, "PACKAGEID"), "PARAM2") != 100)
                    {
                        if (ClassSingleton<LordManager>.Instance.MaxGold - ClassSingleton<LordManager>.Instance.Gold <= (ClassSingleton<LordManager>.Instance.MaxGold * productData.GetFloatValue(shopData.GetIntValue(intID, "PACKAGEID"), "PARAM2") * 0.01f))
                            continue;
                    }
                    else
                    {
                        if (ClassSingleton<LordManager>.Instance.MaxGold - ClassSingleton<LordManager>.Instance.Gold <= 0)
                            continue;
                    }

                    GameObject buyresource = GameObject.Instantiate(_BuyResourceButton);
                    buyresource.GetComponent<BuyResourceButton>().init(intID);
                    tempSortList.Add(sortNumber, buyresource);

                }
                else if (itemType == (int)eStoreObjType.STORE_MANASTONE)
                {
                    if (ClassSingleton<LordManager>.Instance.MaxManaStone <= 0)
                        continue;

                    if (productData.GetIntValue(shopData.GetIntValue(intID, "PACKAGEID"), "PARAM2") != 100)
                    {
                        if (ClassSingleton<LordManager>.Instance.MaxManaStone - ClassSingleton<LordManager>.Instance.ManaStone <= (ClassSingleton<LordManager>.Instance.MaxManaStone * productData.GetFloatValue(shopData.GetIntValue(intID, "PACKAGEID"), "PARAM2") * 0.01f))
                            continue;
                    }
                    else
                    {
                        if (ClassSingleton<LordManager>.Instance.MaxManaStone - ClassSingleton<LordManager>.Instance.ManaStone <= 0)
                            continue;
                    }

                    GameObject buyresource = GameObject.Instantiate(_BuyResourceButton);
                    buyresource.GetComponent<BuyResourceButton>().init(intID);
                    tempSortList.Add(sortNumber, buyresource);
                }
                else if (itemType == (int)eStoreObjType.STORE_GEM)
                {
                    GameObject buycashproduct = GameObject.Instantiate(_BuyCashProductButton);
                    buycashproduct.GetComponent<BuyCashProductButton>().init(intID);
                    tempSortList.Add(sortNumber, buycashproduct);
                }

            }
            else if (productType == (int)eProductType.COUPON)
            {
                GameObject gobj_RegularProduct = GameObject.Instantiate(_RegularProductButton);
                gobj_RegularProduct.GetComponent<RegularProductButton>().init(intID);
                tempSortList.Add(sortNumber, gobj_RegularProduct);
            }
            else if (productType == (int)eProductType.SPPOT)
            {
                GameObject buykeybutton = GameObject.Instantiate(_BuyKeyButton);
                buykeybutton.GetComponent<BuyBattleKey>().init(intID);
                tempSortList.Add(sortNumber, buykeybutton);
            }
            else if (productType == (int)eProductType.RESEARCH_SPEED_SHOPCLASS)
            {
                List<Structure> structList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)StructureData.eTYPE.LAB);

                if (structList.Count == 0)
                    continue;

                GameObject buyshop = GameObject.Instantiate(_VipShopButton);
                buyshop.GetComponent<BuyShopButton>().init(intID);
                tempSortList.Add(sortNumber, buyshop);
            }
            else if (productType == (int)eProductType.SHIELD)
            {
                int durability = productData.GetIntValue(shopData.GetIntValue(intID, "PACKAGEID"), "PARAM1") * 86400;

                float maxShield = 10 * 86400;

                if ((GSingleton<UserManager>.UniqueInstance.UserInfo.dtShieldTime - System.DateTime.Now).TotalSeconds + durability >= maxShield)
                    continue;

                GameObject buyshieldproduct = GameObject.Instantiate(_VipShopButton);
                buyshieldproduct.GetComponent<BuyShopButton>().init(intID);
                tempSortList.Add(sortNumber, buyshieldproduct);
            }
            else if (productType == (int)eProductType.AD_SHOPCLASS)
            {
                GameObject adshopproduct = GameObject.Instantiate(_AdButton);
                adshopproduct.GetComponent<AdButton>().init(intID);
                tempSortList.Add(0, adshopproduct);
                adshopproduct.transform.SetSiblingIndex(0);
            }
            else
            {
                GameObject buyshop = GameObject.Instantiate(_VipShopButton);
                buyshop.GetComponent<BuyShopButton>().init(intID);
                tempSortList.Add(sortNumber, buyshop);
            }
		}

        // Assigning transform.parent keeps world scale, so localScale is reset to 1 to fit the
        // grid's local space.
        foreach (KeyValuePair<int, GameObject> key in tempSortList)
        {
            key.Value.transform.parent = _grid.transform;
            key.Value.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        _grid.Reposition();
	}

    /// <summary>
    /// Shows or hides _DisableSprite; nothing else in this class changes it.
    /// </summary>
    public void SetDisableSprite(bool active)
    {
        _DisableSprite.SetActive(active);
    }
}
