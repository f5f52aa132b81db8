/*
 * Sells a refill of food, gold or mana stone for gems. init reads the product's package row and
 * computes how much can be added without passing the lord's cap. It prices that amount from
 * AMOUNT_PER_ONE_GEM and shows a discount against a fixed base rate. Buy passes the shop ID, gem
 * cost and amount to the payment confirmation popup.
 */
using UnityEngine;

public class BuyResourceButton : BuyShopButton
{
    private long _Amount;

    [SerializeField]
    private UILabel _discountLebel;

    public override void init(int productID)
    {
        base.init(productID);
        CSVData shop = ClassSingleton<CSVDataManager>.Instance.GetData("shop");
        CSVData shopProduct = ClassSingleton<CSVDataManager>.Instance.GetData("shop_product");
        int packageID = shop.GetIntValue(productID, "PACKAGEID");
        int type = shopProduct.GetIntValue(packageID, "PARAM1");
        long max = 0;
        long current = 0;
        string resourceName = string.Empty;

        // Type 4 keeps only what the base init set: no subtitle, no amount and no
        // resource-specific price.
        if (type == 4)
            return;

        switch (type)
        {
            case 1:
                max = ClassSingleton<LordManager>.Instance.MaxFood;
                current = ClassSingleton<LordManager>.Instance.Food;
                resourceName = ServiceText.GetSerivceText(ServiceText.eTextID.FOOD_STRING);
                break;
            case 2:
                max = ClassSingleton<LordManager>.Instance.MaxGold;
                current = ClassSingleton<LordManager>.Instance.Gold;
                resourceName = ServiceText.GetSerivceText(ServiceText.eTextID.GOLD_STRING);
                break;
            case 3:
                max = ClassSingleton<LordManager>.Instance.MaxManaStone;
                current = ClassSingleton<LordManager>.Instance.ManaStone;
                resourceName = ServiceText.GetSerivceText(ServiceText.eTextID.MANA_STRING);
                break;
        }

        long difference = max - current;    //max와 현재 보유량 차이.
        // PARAM2 is a percentage of the cap, and the amount is the smaller of that and the free
        // space. Example: cap 10000, held 7000 and PARAM2 50 give 5000 against 3000 free, so the
        // amount is 3000.
        long refillPertated = (long)(max * (shopProduct.GetFloatValue(packageID, "PARAM2") / 100));

        _Amount = (refillPertated < (max - current)) ? refillPertated : (max - current);

        _subTitle.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.COUNT_CHAR), resourceName, _Amount);

        NGUITools.SetActive(_subTitle.gameObject, (type == 4) ? false : true);

        float cost = 0;
        float rawCost = 0;

        // A 100 percent refill is priced from the whole free space; other refills are priced from
        // the computed amount.
        if (shopProduct.GetFloatValue(packageID, "PARAM2") == 100)
        {
            cost = (float)difference / (float)shopProduct.GetLongValue(packageID, "AMOUNT_PER_ONE_GEM");
            // Base rate used only for the discount: 100 mana stone or 1000 of any other resource
            // per gem.
            if (type == 3)
                rawCost = (float)_Amount / 100;
            else
                rawCost = (float)_Amount / 1000;
        }
        else
        {
            cost = (float)_Amount / (float)shopProduct.GetLongValue(packageID, "AMOUNT_PER_ONE_GEM");
            if (type == 3)
                rawCost = (float)_Amount / 100;
            else
                rawCost = (float)_Amount / 1000;
        }

        // Rounded up, so a partial gem costs a whole one.
        _cost = Mathf.CeilToInt(cost);

        _Cost.text = _cost.ToString("N0");

        // A PARAM2 of 10 never shows a discount; for other values the label clears when the price
        // equals the base rate.
        if (shopProduct.GetFloatValue(packageID, "PARAM2") != 10)
        {
            // Example: 3000 gold at 1500 per gem costs 2 gems, while the base rate gives 3, so (3
            // − 2) / 3 × 100 = 33.3, shown as 33.
            float discount = ((Mathf.CeilToInt(rawCost) - _cost) / Mathf.CeilToInt(rawCost) * 100);

            _discountLebel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.DISCOUNT_STRING), (int)discount);

            if (Mathf.CeilToInt(rawCost) - _cost == 0)
            {
                _discountLebel.text = string.Empty;
            }
        }
        else
        {
            _discountLebel.text = string.Empty;
        }





        // Repeats the base affordability check with the recomputed gem cost.
        if (_cost > GSingleton<UserManager>.UniqueInstance.UserInfo.Gem && _disableResources != null)
        {
            if (_disableResources != null)
                NGUITools.SetActive(_disableResources, true);
            _isCanBuy = false;
        }
    }

    public override void Buy()
    {


        if (_isCanBuy == false)
            return;

        // Unlike the base Buy, passes the refill amount to the confirmation popup.
        PaymentVerifyPopupWindowParm tempParam = new PaymentVerifyPopupWindowParm(_ID, _cost, _Amount);

        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.PAYMENT_VERIFY, tempParam);
    }
}
