/*
 * Options popup: sound and display toggles, language selection, links to community, terms and
 * privacy pages, coupon and user-code entry, account deletion and Facebook login or logout. Open
 * copies the stored settings from OptionManager into the widgets and registers the close callback
 * with the back button, and each toggle callback writes its widget value back to OptionManager.
 * Coupon, user-code, deletion and Facebook actions send packets through the network manager,
 * showing the loading popup when a send succeeds. Facebook login is split in two: ClickLoginoutBtn
 * installs callbacks on FacebookController and starts the login, and onCompleFacebookLogin clears
 * those callbacks and acts on the result.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using NetworkModule;

public class OptionPopupWindow : PopupUIWindowBase
{

    #region MonoBehaviour

    [SerializeField]
    private UIToggle _bgmToggleBtn;
    [SerializeField]
    private UIToggle _effectSoundToggleBtn;
    [SerializeField]
    private UIToggle _skillEffectToggleBtn;
    [SerializeField]
    private UIToggle _showModelToggleBtn;
    [SerializeField]
    private UIToggle _uiSmallToggleBtn;
    [SerializeField]
    private StaffrollPanel _staffrollPanel;
	[SerializeField]
	private StaffrollPanel _serviceTermsPanel;
	[SerializeField]
	private StaffrollPanel _personalPolicyPanel;

    [SerializeField]
    private GameObject _couponPanel;   //쿠폰입력UI
    [SerializeField]
    private UILabel _couponLabel;      //쿠폰입력
	[SerializeField]
	private UIPopupList _popupLocale;
    [SerializeField]
    private UIButton _couponBtn;
    [SerializeField]
    private UIButton _facebookBtn;
    [SerializeField]
    private UILabel _facebookLabel;
    [SerializeField]
    private UILabel _userCodeLabel;
    [SerializeField]
    private GameObject _userCodeInputPanel;
    [SerializeField]
    private UIInput _userCodeInput;
    [SerializeField]
    private NoticeWindow _noticeWindow;
    [SerializeField]
	private UIButton _cafeBtn;



	#endregion
    
    #region PopupUIWindowBase

    /// <summary>
    /// Popup window가 생성되는 경우 호출
    /// </summary>
    public override void Open(UIParam param)
    {
		// Sets the language list's shown value from the stored language before the Simplified
		// Chinese entry is removed from the list's items below.
		SetLocaleUI();

		_bgmToggleBtn.value = Singleton<OptionManager>.Instance.IsBGMSound;
        _effectSoundToggleBtn.value = Singleton<OptionManager>.Instance.IsEffectSound;
        // This toggle is the inverse of the stored flag: when models are shown the toggle is off.
        // ClickShowModelBtn inverts it back when saving.
        _showModelToggleBtn.value = !Singleton<OptionManager>.Instance.IsShowModelObject;
        _uiSmallToggleBtn.value = Singleton<OptionManager>.Instance.IsUISmall;
        // The skill effect toggle always opens unchecked, whatever OptionManager has stored.
        _skillEffectToggleBtn.value = false;
		// The community button is shown only when the language is Korean; the coupon button is
		// always shown.
		NGUITools.SetActive(_cafeBtn.gameObject, Singleton<OptionManager>.Instance._eLanguage == StringTable.eLanguage.KOR);
        NGUITools.SetActive(_couponBtn.gameObject, true);
		_popupLocale.items.Remove("简体中文");

		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, gameObject.name);

        // Shows the user code held by UserManager, which a player can enter on another device
        // through ConnectUserCode.
        _userCodeLabel.text = GSingleton<UserManager>.UniqueInstance.UserInfo.strUserCode;

        SetFacebookButtonData();
    }

    /// <summary>
    /// Popup window가 사라진 경우 호출
    /// </summary>
    public override void Close()
    {

    }
    #endregion


    #region Inspector Callback

    /// <summary>
    /// Used both by the close button and, through the registration in Open, by the back button; it
    /// unregisters itself first so the handler does not outlive the popup.
    /// </summary>
    public void ClickCloseBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);

        LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
    }

    /// <summary>
    /// Activates the notice window and fills it with OptionManager's notice list.
    /// </summary>
    public void ClickShowNotice()
    {
        NGUITools.SetActive(_noticeWindow.gameObject, true);
        _noticeWindow.SetNoticeList(Singleton<OptionManager>.Instance._listNotice);
    }

	public void OpenPublicCaffe()
	{
		Application.OpenURL("http://community.example/kingdomslayer");
	}

    public void ClickBGMBtn()
    {
        Singleton<OptionManager>.Instance.SetBGM(_bgmToggleBtn.value);
    }

    public void ClickEffectSoundBtn()
    {
        Singleton<OptionManager>.Instance.SetEffect(_effectSoundToggleBtn.value);
    }

    /// <summary>
    /// Passes the toggle value to OptionManager unchanged.
    /// </summary>
    public void ClickSkillEffectBtn()
    {
        Singleton<OptionManager>.Instance.SetSkillCamera(_skillEffectToggleBtn.value);

    }

    /// <summary>
    /// Saves the inverted toggle value as the show-model flag and applies the same value to
    /// ReviewingStandManager right away. Example: checking the toggle saves false and hides the
    /// models.
    /// </summary>
    public void ClickShowModelBtn()
    {
        Singleton<OptionManager>.Instance.SetShowModelObjectFlag(!_showModelToggleBtn.value);
		ClassSingleton<ReviewingStandManager>.Instance.SetModelVisible(!_showModelToggleBtn.value);

    }

    public void ClickUISmallBtn()
    {
        Singleton<OptionManager>.Instance.SetUISmallFlag(_uiSmallToggleBtn.value);
    }

    public void ClickStaffroll()
    {
        _staffrollPanel.Open();
    }

    /// <summary>
    /// Opens the terms page for the stored language. Taiwan and China share one page, and any other
    /// language gets the English page.
    /// </summary>
    public void ClickServiceTerms()
	{
		switch ( Singleton<OptionManager>.Instance._eLanguage )
		{
			case StringTable.eLanguage.KOR:
				Application.OpenURL("http://www.gamestudio.example/#!blank-2/ycswv");
				break;
			case StringTable.eLanguage.ENG:
				Application.OpenURL("http://www.gamestudio.example/#!blank-4/i5odg");
				break;
			case StringTable.eLanguage.JAPANESE:
				Application.OpenURL("http://www.gamestudio.example/#!blank-5/s9aig");
				break;
			case StringTable.eLanguage.TAIWAN:
				Application.OpenURL("http://www.gamestudio.example/#!blank-6/w98rl");
				break;
			case StringTable.eLanguage.CHINA:
				Application.OpenURL("http://www.gamestudio.example/#!blank-6/w98rl");
				break;
			default:			//ENG
				Application.OpenURL("http://www.gamestudio.example/#!blank-4/i5odg");
				break;
		}
	}

	/// <summary>
	/// Same language switch as ClickServiceTerms, opening the privacy page; Taiwan and China share
	/// a page and other languages fall back to English.
	/// </summary>
	public void ClickPersonalPolicy()
	{
		switch ( Singleton<OptionManager>.Instance._eLanguage )
		{
			case StringTable.eLanguage.KOR:
				Application.OpenURL("http://www.gamestudio.example/#!blank-3/htg3h");
				break;
			case StringTable.eLanguage.ENG:
				Application.OpenURL("http://www.gamestudio.example/#!blank-7/qx9p9");
				break;
			case StringTable.eLanguage.JAPANESE:
				Application.OpenURL("http://www.gamestudio.example/#!blank-8/jpkrl");
				break;
			case StringTable.eLanguage.TAIWAN:
				Application.OpenURL("http://www.gamestudio.example/#!blank-9/dkqgu");
				break;
			case StringTable.eLanguage.CHINA:
				Application.OpenURL("http://www.gamestudio.example/#!blank-9/dkqgu");
				break;
			default:			//ENG
				Application.OpenURL("http://www.gamestudio.example/#!blank-7/qx9p9");
				break;
		}
	}

    /// <summary>
    /// Asks for confirmation with a yes/no popup; only the yes button reaches SecedeYes, which
    /// sends the leave request.
    /// </summary>
    public void ClickSecede()
    {
        MessageYesNoPopupWindowParam param = new MessageYesNoPopupWindowParam();

        param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.CONFIRM_LEAVE_MESSAGE);
        param.FuncClickYesBtn = SecedeYes;

        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, param);
    }

    /// <summary>
    /// Opens the official info popup without a param.
    /// </summary>
    public void ClickOfficialInfoBtn()
    {
        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.OFFICIAL_INFO, null);
    }

    public void ClickCouponBtn()     //우측 하단의 쿠폰입력 버튼 클릭 이벤트
    {
        NGUITools.SetActive(_couponPanel, true);
    }

    public void ClickCouponCloseBtn()     //쿠폰입력창의 x버튼
    {
        NGUITools.SetActive(_couponPanel, false);
    }
    /// <summary>
    /// Sends the coupon label's text as a string in a use-coupon request; the loading popup opens
    /// only if SendPacket reports success.
    /// </summary>
    public void ClickCouponConfirmBtn()   //쿠폰입력창의 confirm버튼 클릭 이벤트
    {

        OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_UseCouponRequest);
        packet.EncodeStr(_couponLabel.text);

        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }


        //입력창 닫기
        ClickCloseBtn();
    }

    /// <summary>
    /// Chooses the button sprite and label string id from FB.IsLoggedIn; it runs on Open and again
    /// after every login result.
    /// </summary>
    public void SetFacebookButtonData()
    {
        if(FB.IsLoggedIn == false)
        {
            _facebookBtn.normalSprite = "btn_facebook";
            _facebookLabel.stringId = 709;
        }
        else 
        {
            _facebookBtn.normalSprite = "btn_facebook_red";
            _facebookLabel.stringId = 710;
        }
    }
    
    public void ClickUserCodeOpenBtn()
    {
        NGUITools.SetActive(_userCodeInputPanel, true);
    }

    public void ClickUserCodeCloseBtn()
    {
        NGUITools.SetActive(_userCodeInputPanel, false);
    }



    
    /// <summary>
    /// Sends the typed user code in a connect-device request and shows the loading popup only if
    /// the send succeeds.
    /// </summary>
    public void ConnectUserCode()
    {
        OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ConnectDeviceRequest);
        packet.EncodeStr(_userCodeInput.value);

        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }
    }

    /// <summary>
    /// Runs when the Facebook login started in ClickLoginoutBtn finishes; an empty or null error
    /// means success. On success it compares the stored Facebook id with the logged-in one: none
    /// stored sends a connect request with the user id and token, a different id asks to switch
    /// accounts and restart from the start scene, and the same id refreshes the photo and saves the
    /// login type. A failure closes the loading popup and shows the error text.
    /// </summary>
    public void onCompleFacebookLogin(string error)
    {
        //한번만 처리한다.
        MonoSingleton<FacebookController>.UniqueInstance.OnCompleteCallback = null;
        // Clearing both callbacks keeps a later login result from reaching this popup again.
        MonoSingleton<FacebookController>.UniqueInstance.OnProcessCallback = null;
        
        SetFacebookButtonData();
        // Ends the in-app state that ClickLoginoutBtn started with SetStartUseInApp before the
        // login began.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SetStopUseInApp();

        if (string.IsNullOrEmpty(error))
        {
            if (string.IsNullOrEmpty(GSingleton<UserManager>.UniqueInstance.UserInfo.strFacebookID))
            {
                // The user photo is refreshed only if a BasicUI exists in the scene.
                BasicUI userPhoto = MonoBehaviour.FindObjectOfType<BasicUI>();
                if(userPhoto != null)
                {
                    userPhoto.SetUserPhoto();
                }

                //장치 연결요청을 보내고.
                OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ConnectFacebookRequest);
                // The current access token must be set here; its user id and token string are sent
                // in that order. This branch leaves the loading popup open.
                packet.EncodeStr(AccessToken.CurrentAccessToken.UserId);
                packet.EncodeStr(AccessToken.CurrentAccessToken.TokenString);
                MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
            }
            else if (GSingleton<UserManager>.UniqueInstance.UserInfo.strFacebookID != AccessToken.CurrentAccessToken.UserId)
            {
                LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

                MessageYesNoPopupWindowParam param = new MessageYesNoPopupWindowParam();
                param.Text = GSingleton<StringTable>.UniqueInstance.GetString(705);
                // Only on yes is the login type saved as facebook before switching to the start
                // scene; no leaves the current account in use.
                param.FuncClickYesBtn += () =>
                {
                    PlayerPrefs.SetString("logintype", "facebook");
                    PlayerPrefs.Save();
                    MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.ChangeStartScene();
                };

                LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, param);
            }
            else
            {
                //이미 같은 계정으로 연결상태가 된것이므로 창을 닫는다.
                LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
                BasicUI userPhoto = MonoBehaviour.FindObjectOfType<BasicUI>();
                if (userPhoto != null)
                {
                    userPhoto.SetUserPhoto();
                }

                PlayerPrefs.SetString("logintype", "facebook");
                PlayerPrefs.Save();
            }
        }
        else
        {
            //실패했다. 페이스북 인증이 중간에 실패했다.

            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = "Facebook Error! : " + error;
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
        }   
    }

    /// <summary>
    /// Installed as FacebookController's progress callback in ClickLoginoutBtn; its body ignores
    /// the value.
    /// </summary>
    public void OnProcessCallback(string value)
    {

    }

    /// <summary>
    /// Toggles the Facebook link. When logged out it marks UserManager to use Facebook, installs
    /// both callbacks before starting the login, enters the in-app state and sends a start request,
    /// with the loading popup only if the send succeeds. When logged in it asks first and only on
    /// yes saves the default login type, switches to the start scene and logs out.
    /// </summary>
    public void ClickLoginoutBtn()
    {
        if (FB.IsLoggedIn == false)
        {
            GSingleton<UserManager>.UniqueInstance.UseFacebook = true;

            MonoSingleton<FacebookController>.UniqueInstance.OnCompleteCallback = new FacebookController.CompleteProcess(onCompleFacebookLogin);
            MonoSingleton<FacebookController>.UniqueInstance.OnProcessCallback = new FacebookController.PrintProcess(OnProcessCallback);
            MonoSingleton<FacebookController>.UniqueInstance.StartFacebookLogin();

            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SetStartUseInApp();

            OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_StartUseInAppRequest);
            if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
            {
                LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
            }
        }
        else
        {
            MessageYesNoPopupWindowParam param = new MessageYesNoPopupWindowParam();
            param.Text = GSingleton<StringTable>.UniqueInstance.GetString(714);
            param.FuncClickYesBtn += () =>
            {
                PlayerPrefs.SetString("logintype", "default");
                PlayerPrefs.Save();
                MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.ChangeStartScene();
                MonoSingleton<FacebookController>.UniqueInstance.Logout();
            };

            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, param);
        }
    }

    #endregion

    #region PopupUIWindowBase private method

    /// <summary>
    /// Yes-button handler for ClickSecede; it sends the drop-out request with no payload and opens
    /// no loading popup.
    /// </summary>
    private void SecedeYes()
    {

        OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_DropOutRequest);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
    }

	/// <summary>
	/// Maps the stored language to the display name used in the language list; any language without
	/// its own case shows Korean.
	/// </summary>
	public void SetLocaleUI()
	{
		if ( Singleton<OptionManager>.Instance._eLanguage == StringTable.eLanguage.KOR )
		{
			_popupLocale.value = "한국어";
		}
		else if ( Singleton<OptionManager>.Instance._eLanguage == StringTable.eLanguage.ENG )
		{
			_popupLocale.value = "English";
		}
		else if ( Singleton<OptionManager>.Instance._eLanguage == StringTable.eLanguage.CHINA )
		{
			_popupLocale.value = "简体中文";
		}
		else if ( Singleton<OptionManager>.Instance._eLanguage == StringTable.eLanguage.TAIWAN )
		{
			_popupLocale.value = "繁體中文";
		}
		else if ( Singleton<OptionManager>.Instance._eLanguage == StringTable.eLanguage.JAPANESE )
		{
			_popupLocale.value = "日本語";
		}
		else
		{
			_popupLocale.value = "한국어";
		}
	}

	/// <summary>
	/// Reverse of SetLocaleUI: turns the selected display name back into a language and stores it.
	/// A name with no match changes nothing.
	/// </summary>
	public void ChangeLocale()
	{
		string selectedText = _popupLocale.value;

		if ( selectedText == "한국어" )
		{
			Singleton<OptionManager>.Instance.SetSelectedLocalize(StringTable.eLanguage.KOR);
		}
		else if ( selectedText == "English" )
		{
			Singleton<OptionManager>.Instance.SetSelectedLocalize(StringTable.eLanguage.ENG);
		}
		else if ( selectedText == "简体中文" )
		{
			Singleton<OptionManager>.Instance.SetSelectedLocalize(StringTable.eLanguage.CHINA);
		}
		else if ( selectedText == "繁體中文" )
		{
			Singleton<OptionManager>.Instance.SetSelectedLocalize(StringTable.eLanguage.TAIWAN);
		}
		else if ( selectedText == "日本語" )
		{
			Singleton<OptionManager>.Instance.SetSelectedLocalize(StringTable.eLanguage.JAPANESE);
		}

	}

	/// <summary>
	/// Opens the TOS popup without a param.
	/// </summary>
	public void TOSBtnClick()
	{
		LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.TOS, null);
	}
    #endregion
}
