/*
 * Base shop button. init fills the title, icon, price and currency from the "shop" and
 * "shop_product" tables. It marks the button unaffordable when the price exceeds the user's gems,
 * and Buy opens the payment confirmation popup. Subclasses call this init first, then overwrite
 * the cost, labels and Buy behaviour.
 */
using UnityEngine;

public class BuyShopButton : MonoBehaviour
{
    /// <summary>
    /// Shop table row of this button, set by init and sent with purchases.
    /// </summary>
    public int _ID;

    [SerializeField]
    private UILabel _productTitle;

    [SerializeField]
    protected UILabel _subTitle;

    [SerializeField]
    protected UILabel _getInfoText;

    [SerializeField]
    protected UILabel _Cost;

    [SerializeField]
    public UISprite _GemIcon;

    [SerializeField]
    public UILabel _Money;

    [SerializeField]
    private UITexture _ProductIconSprite;

    [SerializeField]
    protected GameObject _disableResources;

    [SerializeField]
    protected GameObject _TwinkleEffect;

    /// <summary>
    /// Price as read from the table; subclasses replace it with their own computed price.
    /// </summary>
    protected float _cost;

    /// <summary>
    /// Cleared by init when the price exceeds the user's gems; Buy does nothing while it is false.
    /// </summary>
    protected bool _isCanBuy = true;

    public virtual void init(int productID)
    {
        _ID = productID;

        CSVData shop = ClassSingleton<CSVDataManager>.Instance.GetData("shop");
        CSVData shopProduct = ClassSingleton<CSVDataManager>.Instance.GetData("shop_product");

        _productTitle.stringId = shop.GetIntValue(productID, "NAME_ID");
        _subTitle.text = string.Empty;
        NGUITools.SetActive(_subTitle.gameObject, false);
        NGUITools.SetActive(_GemIcon.gameObject, false);
        NGUITools.SetActive(_Money.gameObject, false);


        string iconName = shop.GetStringValue(productID, "ICON");

        // Packages with PRODUCT_TYPE 2 take their icon from the item icon folder and show the
        // conquest text; all others use resource icons.
        if (shopProduct.GetIntValue(shop.GetIntValue(_ID, "PACKAGEID"), "PRODUCT_TYPE") != 2)
        {
            _ProductIconSprite.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ResourceIcon", iconName);
        }
        else
        {
            _ProductIconSprite.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", iconName);
        }

        if (shopProduct.GetIntValue(shop.GetIntValue(_ID, "PACKAGEID"), "PRODUCT_TYPE") == 2)
        {
            _getInfoText.text = ServiceText.GetSerivceText(ServiceText.eTextID.CAN_GET_CONQUEST);
        }
        else if (_getInfoText != null)
        {
            _getInfoText.text = string.Empty;
        }
        
        // Gem-priced products show the gem icon; others show the money label with a backslash
        // character as currency.
        if (shop.GetBoolValue(productID, "PRICE_IS_GEM"))
            NGUITools.SetActive(_GemIcon.gameObject, true);
        else
        {
            NGUITools.SetActive(_Money.gameObject, true);

            _Money.text = "\\";
        }

        _TwinkleEffect.SetActive(shop.GetBoolValue(productID, "IS_SHOW_EFFECT"));
        
        _cost = shop.GetFloatValue(productID, "PRICE_AMOUNT");
        _Cost.text = _cost.ToString("N0");

        if (_cost > GSingleton<UserManager>.UniqueInstance.UserInfo.Gem && _disableResources != null)
        {
            if (_disableResources != null)
                NGUITools.SetActive(_disableResources, true);
            _isCanBuy = false;
        }
    }

    public virtual void Buy()
    {
        if (_isCanBuy == false)
            return;

        // Passes an amount of 0, since the base product carries no quantity, unlike resource
        // refills.
        PaymentVerifyPopupWindowParm tempParam = new PaymentVerifyPopupWindowParm(_ID, _cost, 0);

        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.PAYMENT_VERIFY, tempParam);
    }
}
