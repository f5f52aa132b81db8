using UnityEngine;

public class MailGiftAlarm : MonoBehaviour
{
    [SerializeField]
    UILabel strAboveLabel = null;

    [SerializeField]
    UILabel strBelowLabel = null;

    public TweenAlpha tweenAlpha;

    /// <summary>
    /// panel is assigned in Start, or in OpenAlarm if that runs before Start.
    /// </summary>
    private UIPanel panel;

    public void OpenAlarm(string strWhat, string strName)
    {
        strAboveLabel.text = string.Format(GSingleton<StringTable>.UniqueInstance.GetString((int)StringMaster.STRING_ID.STRING_ID_MAIL_MENU_MESSAGE_ALARM), strWhat);
        strBelowLabel.text = strName;

        NGUITools.SetActive(gameObject, true);

        // Full opacity is restored before the fade from 1 to 0 is replayed from its beginning.
        if (panel == null)
            panel = this.GetComponent<UIPanel>();
        panel.alpha = 1.0f;

        tweenAlpha.ResetToBeginning();
        tweenAlpha.from = 1;
        tweenAlpha.to = 0;
        tweenAlpha.PlayForward();
    }

    public void OnTurnOff()
    {
        NGUITools.SetActive(this.gameObject, false);
    }

    // Use this for initialization
    void Start()
    {
        panel = this.GetComponent<UIPanel>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
