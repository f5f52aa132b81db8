/*
 * Shows the price of the next battle key purchase from the "key" table and a bought-today count
 * against a daily limit of five. It then guards Buy so that the shared purchase confirmation opens
 * only while both the daily count and the number of keys held are below that limit.
 */
using UnityEngine;

public class BuyBattleKey : BuyShopButton
{
    /// <summary>
    /// Caps both the purchases per day and the keys held; the subtitle shows it as the daily
    /// maximum.
    /// </summary>
    private const int maxBuy = 5;

    public override void init(int productID)
    {
        base.init(productID);
        CSVData keyData = ClassSingleton<CSVDataManager>.Instance.GetData("key");

        int ticketCount = GSingleton<UserManager>.UniqueInstance.UserInfo.TicketBuyingCount;

        // Rows of the "key" table are indexed by purchase number, so with 2 bought today the next
        // price comes from row 3. From five on, the label stays at row 5.
        if (ticketCount >= 5)
        {
            _Cost.text = keyData.GetIntValue(5, "PRICE").ToString("N0");
            _cost = keyData.GetIntValue(ticketCount, "PRICE");
        }
        else
        {
            _Cost.text = keyData.GetIntValue(ticketCount + 1, "PRICE").ToString("N0");
            _cost = keyData.GetIntValue(ticketCount + 1, "PRICE");
        }

        _subTitle.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.BUYCOUNT_IN_ADAY), ticketCount, maxBuy);

        NGUITools.SetActive(_subTitle.gameObject, true);
    }

    public override void Buy()
    {
        // The daily count is checked first, so a user over both limits sees the "today" message.
        if(GSingleton<UserManager>.UniqueInstance.UserInfo.TicketBuyingCount >= maxBuy)
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();

            param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.CANNOT_BUY_MORE_TODAY);

            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
            return;
        }
        if (GSingleton<UserManager>.UniqueInstance.UserInfo.EntryTicketCount >= maxBuy)
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();

            param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.CANNOT_BUY_MORE);

            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
            return;
        }
        base.Buy();
    }
}
