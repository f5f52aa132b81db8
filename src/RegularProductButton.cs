/*
 * Cash product button that reuses the in-app purchase flow and, for shop IDs 28 and 29, fills two
 * caption labels with service texts; other IDs hide both captions.
 */
using UnityEngine;

public class RegularProductButton : BuyCashProductButton
{
    

    [SerializeField]
    private UILabel _captionString1;

    [SerializeField]
    private UILabel _captionString2;
    public override void init(int productID)
    {
        base.init(productID);

        // _ID is set by the base init, so this check must follow base.init.
        if (_ID == 28)
        {
            _captionString1.text = ServiceText.GetSerivceText(ServiceText.eTextID.REGULAR_BACKGROUND);
            _captionString2.text = ServiceText.GetSerivceText(ServiceText.eTextID.REGULAR_FILTER);
        }
        else if (_ID == 29)
        {
            _captionString1.text = ServiceText.GetSerivceText(ServiceText.eTextID.REGULAR_BACKGROUND);
            _captionString2.text = ServiceText.GetSerivceText(ServiceText.eTextID.REGULAR_PREMIUM);
        }
        else
        {
            NGUITools.SetActive(_captionString1.gameObject, false);
            NGUITools.SetActive(_captionString2.gameObject, false);
        }
    }

    public override void Buy()
    {
        base.Buy();
    }
}
