/*
 * Shows one day of the daily gift: Init writes the day label, reads that day's TYPE and AMOUNT
 * from the daily_gift table, and shows the received stamp.
 */
using UnityEngine;

public class DailyGiftItem : MonoBehaviour
{
    public UILabel _labelDay;
    public UITexture _textureIcon;
    public UILabel _labelAmount;
    public UISprite _spriteClamp;

	void Start ()
    {
	
	}

	void Update ()
	{
	
	}

    public void Init(byte btIndex, bool bReceived, bool bAnimationClamp)
    {
        // 요일
        _labelDay.text = string.Format(GSingleton<StringTable>.UniqueInstance.GetString(500), btIndex + 1);

        CSVData csv = ClassSingleton<CSVDataManager>.Instance.GetData("daily_gift");

        // 내용 추가
        int nType = csv.GetIntValue(btIndex + 1, "TYPE");
        int nAmount = csv.GetIntValue(btIndex + 1, "AMOUNT");
        switch (nType)
        {
            // 무기
            case 5:
                break;
            // 스킨
            case 6:
                break;
            default:
                // Types 5 and 6 leave the amount label unchanged; here thousands are grouped, so
                // 12500 shows as 12,500.
                _labelAmount.text = string.Format("{0:#,###0}", nAmount);
                break;
        }

        // 클램프
        if (bReceived == true)
        {
            NGUITools.SetActive(_spriteClamp.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(_spriteClamp.gameObject, false);
        }

        // 애니메이션
        if (bAnimationClamp == true)
        {
            // Tweens to scale 1 over one second; the other branch sets scale 1 at once, so both
            // end at full size.
            iTween.ScaleTo(_spriteClamp.gameObject, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f), "time", 1.0f, "easetype", iTween.EaseType.easeInExpo));
        }
        else
        {
            _spriteClamp.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }
}
