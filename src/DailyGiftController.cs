/*
 * Fills the seven-day gift popup. Open marks each day up to the user's current day index as
 * received. It animates that day's stamp only when the parameter says the gift was taken today. It
 * also registers the back button, which ClickCloseBtn removes again before closing the popup.
 */
using UnityEngine;

public class DailyGiftController : PopupUIWindowBase
{
    public DailyGiftItem[] _arrDailyGift = new DailyGiftItem[7];

	void Start ()
    {
	}
	
	void Update ()
    {
	}

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    // 상속받은 함수
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public override void Open(UIParam param)
    {
        // 선택된 요일을 표시한다
        DailyGiftPopupWindowParam popParam = (DailyGiftPopupWindowParam)param;
        // The loop fixes seven slots, so _arrDailyGift needs seven entries; with btDayIndex 2 and
        // bIsReceivedToday true, slots 0 to 2 are received and only slot 2 animates.
        for (int i = 0; i < 7; ++i)
        {
            bool isReceived = false;
            bool isAnimationClamp = false;
            // 당일 수령 처리를 함
            if (GSingleton<UserManager>.UniqueInstance.dailyGiftManager.btDayIndex >= i)
            {
                isReceived = true;
            }

            // 애니메이션 여부
            if (true == popParam.bIsReceivedToday && GSingleton<UserManager>.UniqueInstance.dailyGiftManager.btDayIndex == i)
            {
                isAnimationClamp = true;
            }
            
            _arrDailyGift[i].Init((byte)i, isReceived, isAnimationClamp);
        }

        //백버튼 처리 설정하기.
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, gameObject.name);
    }

    public override void Close()
    {

    }

	public void ClickCloseBtn()
	{
		//백버튼 처리에서 제거한다.
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);

		LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
	}
}
