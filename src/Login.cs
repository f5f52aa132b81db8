/*
 * Runs the title screen and its login flow. Login plays a chained logo and sword animation with
 * timed sounds and particles, then starts resource loading, table loading and the notice download,
 * and finally shows the touch-to-play widget. A touch sends an ID into LoginController, which
 * records whether Facebook is used and, for Facebook, runs that login first. Once every asset
 * download reports done, it stores the ID, configures the network manager and tries to connect to
 * the auth server. Much of the state is shared through singletons, such as
 * UserManager.UseFacebook, OptionManager's notice list and saved PlayerPrefs keys.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Debug = UnityEngine.Debug;


/// <summary>
/// Scene controller for the login screen. Its public handlers each enable the next tween or step,
/// so the title sequence advances stage by stage.
/// </summary>
public class Login : MonoBehaviour
{
    #region Logo_Animation
    [SerializeField] private GameObject         _logoTex;       //로고 Texture
                    public float                _fUpdateSword1EffectAdd = 0.4f;     //칼 1 Effect 시전 시간 계산용
    [SerializeField] private TweenPosition      _twSword1;
                             /// <summary>
                             /// A value above zero is a pending Time.time deadline, set by
                             /// LogoBeginFinish and consumed in FixedUpdate; zero means nothing is
                             /// scheduled.
                             /// </summary>
                             float             _fUpdateSword1Effect;             //칼 1 Sound
                    public float                _fUpdateSword2EffectAdd = 0.2f;
    [SerializeField] private TweenPosition      _twSword2;
                             float             _fUpdateSword2Effect;             //칼 2 Sound
    [SerializeField] private AudioSource        _audioFirst;
    [SerializeField] private AudioSource        _audioSecond;
                    public float                _fUpdateLogoSoundAdd = 0.1f;     //로고 Sound 시전 시간 계산용
                    public float                _fUpdateLogoSound;              //로고 Sound
    [SerializeField] private AudioSource        _audioSword1;
    [SerializeField] private AudioSource        _audioSword2;
    [SerializeField] private GameObject         _objectParticle1;
    [SerializeField] private GameObject         _objectParticle2;
    [SerializeField] private TweenPosition      _twLogoTexPos;
    [SerializeField] private TweenAlpha         _loginWidget;   //로고 위젯
    [SerializeField] private UILabel            _idInputLabel;  //아이디 입력 인력값
    [SerializeField] private GameObject         _objectInput;  //아이디 입력인력값
    [SerializeField] private GameObject         _idInputBtn;
    [SerializeField] private GameObject         _idGuestBtn;
    [SerializeField] private GameObject         _idFacebookBtn;
    [SerializeField] private GameObject         _idTouchToPlayBtn;

    [SerializeField] private UILabel            _versionLavel;

    [SerializeField] private NoticeWindow   _noticeWindow;

    // progress
    [SerializeField] private UILabel            labelProgress;
    public ResourceLoadingController _resourceLoadingController;

    #endregion

    /// <summary>
    /// Runs before Start so that replay objects left over from a previous scene are removed and the
    /// battle flag is cleared before the title screen sets itself up.
    /// </summary>
    private void Awake()
    {
        DestroyObject();

		ClassSingleton<SceneLoader>.Instance.IsBattle = false;
    }	

    private void Start()
    {
        Time.timeScale                      = 1.0f;
        // Schedules the second logo sound 0.1 seconds from now by default. FixedUpdate plays it
        // once the deadline passes.
        _fUpdateLogoSound                   = Time.time + _fUpdateLogoSoundAdd;
        Screen.sleepTimeout                 = SleepTimeout.NeverSleep;
        MonoSingleton<SoundManager>.UniqueInstance.PlayBGM("BGM_Title", false);
        MonoSingleton<FacebookController>.UniqueInstance.Reset();

        OptionManager option = GameObject.FindObjectOfType<OptionManager> ();

        if (option != null) {
            _versionLavel.text = option._gameVersion;
        }

        if (PlayerPrefs.HasKey("LoginID"))
        {
            _idInputLabel.text      = PlayerPrefs.GetString("LoginID");     //저장된 ID 로드
        }

        MonoSingleton<FacebookController>.UniqueInstance.SetFacebookInit();
        MonoSingleton<LoginController>.UniqueInstance.Create();
        MonoSingleton<LoginController>.UniqueInstance.SetServerIP();
        MonoSingleton<LoginController>.UniqueInstance.onViewResultText = ViewResultText;

        // With this local flag false, only the touch-to-play button is shown and the ID input,
        // guest and Facebook buttons are hidden.
        bool bUseFacebookIDLogin = false;

        if (bUseFacebookIDLogin == false)
        {
            NGUITools.SetActive(_objectInput, false);
            NGUITools.SetActive(_idGuestBtn, false);
            NGUITools.SetActive(_idFacebookBtn, false);
            NGUITools.SetActive(_idTouchToPlayBtn, true);
        }
        else
        {
            NGUITools.SetActive(_objectInput, true);
            NGUITools.SetActive(_idGuestBtn, true);
            NGUITools.SetActive(_idFacebookBtn, true);
            NGUITools.SetActive(_idTouchToPlayBtn, false);
        }

        // Effect sounds follow the option setting. When it is off, all four logo and sword
        // AudioSources are disabled, so their Play calls make no sound.
        bool enabled = false;
        if(Singleton<OptionManager>.Instance.IsEffectSound == false)
        {
            enabled = false;
        }
        else
        {
            enabled = true;
        }

        _audioFirst.enabled = enabled;
        _audioSecond.enabled = enabled;
        _audioSword1.enabled = enabled;
        _audioSword2.enabled = enabled;

        // Picks the logo word texture by language: CHINA and TAIWAN each have their own texture,
        // and every other language uses the default one.
        if (Singleton<OptionManager>.Instance._eLanguage == StringTable.eLanguage.CHINA)
        {
            UITexture logoTex = _logoTex.GetComponent<UITexture>();
            logoTex.mainTexture = Resources.Load<Texture2D>("ArtAsset/UI/NUIAssets/Loaded/Texture/logo_word_CN");
        }
        else if (Singleton<OptionManager>.Instance._eLanguage == StringTable.eLanguage.TAIWAN)
        {
            UITexture logoTex = _logoTex.GetComponent<UITexture>();
            logoTex.mainTexture = Resources.Load<Texture2D>("ArtAsset/UI/NUIAssets/Loaded/Texture/logo_word_TW");
        }
        else
        {
            UITexture logoTex = _logoTex.GetComponent<UITexture>();
            logoTex.mainTexture = Resources.Load<Texture2D>("ArtAsset/UI/NUIAssets/Loaded/Texture/logo_word");
        }
    }

    /// <summary>
    /// Finds at most one ReplayUI and one ReplaySceneManager in the scene and destroys their whole
    /// GameObjects.
    /// </summary>
    public void DestroyObject()
    {
        ReplayUI replayUI = GameObject.FindObjectOfType<ReplayUI>();
        if (replayUI != null)
        {
            GameObject.Destroy(replayUI.gameObject);
        }

        ReplaySceneManager replaySceneManager = GameObject.FindObjectOfType<ReplaySceneManager>();
        if (replaySceneManager != null)
        {
            GameObject.Destroy(replaySceneManager.gameObject);
        }
    }

    private void FixedUpdate()
    {
        // Return acts like pressing the login button, even while the animation is still running.
        if(Input.GetKeyDown(KeyCode.Return))
        {
            ClickLoginBtn();            
        } 
        //Sound
        if(_fUpdateLogoSound > 0.0f &&
            _fUpdateLogoSound < Time.time)
        {
            // Resetting to zero stops the check from passing again, so the sound plays once per
            // scheduled deadline.
            _fUpdateLogoSound = 0.0f;
            _audioSecond.Play();
        }

        //Effect
        if(_fUpdateSword1Effect > 0.0f &&
          _fUpdateSword1Effect < Time.time)
        {
            // Same one-shot pattern: turns on the first sword particle and plays its sound once,
            // 0.4 seconds after LogoBeginFinish by default.
            _fUpdateSword1Effect = 0.0f;
            NGUITools.SetActive(_objectParticle1, true);
            _audioSword1.Play();
        }

        //Effect
        if (_fUpdateSword2Effect > 0.0f &&
            _fUpdateSword2Effect < Time.time)
        {
            _fUpdateSword2Effect = 0.0f;
            NGUITools.SetActive(_objectParticle2, true);
            _audioSword2.Play();
        }
    }

    public void BgTexFinish()
    {
        NGUITools.SetActive(_logoTex, true);
    }

    /// <summary>
    /// Starts the first sword tween and schedules its effect. For example, at Time.time 2.0 with
    /// the default 0.4, the effect fires on the first FixedUpdate after 2.4.
    /// </summary>
    public void LogoBeginFinish()
    {
        _twSword1.enabled = true;
        _fUpdateSword1Effect = Time.time + _fUpdateSword1EffectAdd;
    }

    /// <summary>
    /// Second stage of the sword chain: starts the second sword tween and schedules its effect 0.2
    /// seconds later by default.
    /// </summary>
    public void Sword1BeginFinish()
    {        
        _twSword2.enabled = true;
        _fUpdateSword2Effect = Time.time + _fUpdateSword2EffectAdd;
    }

    /// <summary>
    /// Last animation step: moves the logo texture. LogoMoveFinish continues the chain after it.
    /// </summary>
    public void Sword2BeginFinish()
    {
        _twLogoTexPos.enabled = true;
    }

    public void LogoMoveFinish()
    {
		// The callback must be set before loading starts so that SetWidgetOn runs when resource
		// loading completes.
		_resourceLoadingController._doActWhenComplete = SetWidgetOn;
        _resourceLoadingController.StartResourceLoad();
    }
	
	/// <summary>
	/// Registers BGM clips and loads every data table synchronously through SetTextData, then
	/// starts the notice download as a coroutine on this object.
	/// </summary>
	public void SetDataWhenAssetDownComplete()
	{
		MonoSingleton<SoundManager>.UniqueInstance.RegistBGMClip();		
		MonoSingleton<LoginController>.UniqueInstance.SetTextData();

        StartCoroutine(StartNoticeDownload());
	}

    public void OpenTouchUI()
    {
        NGUITools.SetActive(_loginWidget.gameObject, true);
        _loginWidget.PlayForward();
    }

    /// <summary>
    /// Waits for the controller's coroutine to fill the notice list, then shows the notice window
    /// with that list and hands it OpenTouchUI as its callback.
    /// </summary>
    public IEnumerator StartNoticeDownload()
    {
        yield return StartCoroutine(MonoSingleton<LoginController>.UniqueInstance.StartNoticeDownload());

        NGUITools.SetActive(_noticeWindow.gameObject, true);
        _noticeWindow.SetNoticeList(Singleton<OptionManager>.Instance._listNotice, OpenTouchUI);
    }

    public void SetWidgetOn()
    {
        SetDataWhenAssetDownComplete();

      
    }

    /// <summary>
    /// Assigned to LoginController.onViewResultText in Start; Facebook login progress text reaches
    /// the progress label through it.
    /// </summary>
    void ViewResultText(string szMessage)
    {
        labelProgress.text = szMessage;
    }

    /// <summary>
    /// On first use it stores "default" and logs in normally. Afterwards the stored value picks the
    /// path: only "facebook" leads to the Facebook login, and any other value uses the normal
    /// login.
    /// </summary>
    public void ClickPressTouch()
    {
        if (PlayerPrefs.HasKey("logintype") == false)
        {
            PlayerPrefs.SetString("logintype", "default");
            PlayerPrefs.Save();
            ClickLoginBtn();
        }
        else
        {
            string logintype = PlayerPrefs.GetString("logintype");

            if (logintype == "facebook")
            {
                ClickFacebookLoginBtn();
            }
            else
            {
                ClickLoginBtn();
            }
        }
    }

    /// <summary>
    /// Because the local flag is false, the typed label text is replaced by Util.GetUniqueID(), so
    /// the device's unique ID becomes the login ID.
    /// </summary>
    public void ClickLoginBtn()
    {
        string id = _idInputLabel.text;

        bool bUseFacebookIDLogin = false;

        if (bUseFacebookIDLogin == false)
        {
            id = Util.GetUniqueID();
        }

        // The fixed password text is passed through. The false argument selects the non-Facebook
        // path in LoginController.
        MonoSingleton<LoginController>.UniqueInstance.DoLoginProcess(id, "input your pw", false);
    }

    /// <summary>
    /// Same as ClickLoginBtn, but it passes true, which makes LoginController run the Facebook
    /// login before authentication.
    /// </summary>
    public void ClickFacebookLoginBtn()
    {
        string id = _idInputLabel.text;

        
        bool bUseFacebookIDLogin = false;

        if (bUseFacebookIDLogin == false)
        {
            id = Util.GetUniqueID();
        }

        MonoSingleton<LoginController>.UniqueInstance.DoLoginProcess(id, "input your pw", true);
    }
}

/// <summary>
/// Singleton that holds the login credentials and the auth server endpoint, and runs the connect,
/// notice and table-loading steps for the login scene.
/// </summary>
public class LoginController : MonoSingleton<LoginController>
{    
	string _id;
    string _pw;

    /// <summary>
    /// Set by Login to its progress-label writer, and forwarded to FacebookController as its
    /// progress callback.
    /// </summary>
    public FacebookController.PrintProcess onViewResultText;

    public LoginController.DelDoingProcessOnCloseWebview _delDoingProcessOnCloseWebview = null;


    private string _szServerIP = "auth.playhub.example";
    private int nServerPort         = 6251;

    public string _strNotice = string.Empty;
    public string _strNoticeVersion = string.Empty;

    public void SetServerIP()
    {
        _szServerIP = "auth.playhub.example";
    }

    public string GetServerIP()
    {
        return _szServerIP;
    }

    public void SetIdPassword(string id, string pw)
    {
        _id = id;
        _pw = pw;
    }

    /// <summary>
    /// Makes at most three Connect calls, each failure using one of the tries. After a failed call
    /// it waits frame by frame until the network manager reports it can reconnect, and counts an
    /// established connection as success.
    /// </summary>
    IEnumerator ConnectCoroutine()
    {
        byte btReconnect = 3;
        bool bRet = false;

        //ReconnectProtocol, 범위
        while (btReconnect > 0)
        {
            bRet = MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.Connect(_szServerIP, nServerPort);
            if (!bRet)
            {
                btReconnect--;
            }
            else
            {
                break;            
            }
            // Yields one frame per check, so this wait never blocks the main thread.
            while(true)
            {
                if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.IsReConnectable() == false)
                {
                    yield return null;
                }
                else
                {
                    break;
                }
            }
            // A connection that came up during the wait counts as success, even though Connect
            // itself returned false.
            if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.IsConnected())
            {
                bRet = true;
                break;
            }
        }

        // bRet is false only if no try connected. The loading popup opened in SetAuthen is
        // closed on this path, and the maintenance message is shown.
        if (!bRet)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = "서버가 점검중입니다.";
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
        }      
    }

    /// <summary>
    /// Opens the loading popup, saves the ID under "LoginID" so Start can prefill it next time,
    /// passes address and auth data (including the game version) to the network manager, and then
    /// starts connecting.
    /// </summary>
    public void SetAuthen(string id, string pw, int accountType, string accessToken, string hashedTalkUserId)
    {
        LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();

        PlayerPrefs.SetString("LoginID", id); //ID저장
        PlayerPrefs.Save();

        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SetAddressInfo(_szServerIP, nServerPort);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SetAuthenInfo(id, pw, accountType, accessToken, hashedTalkUserId, Singleton<OptionManager>.Instance._gameVersion);

        StartCoroutine(ConnectCoroutine());
    }

    /// <summary>
    /// Reads UseFacebook, so DoLoginProcess must set it first. The non-Facebook path goes straight
    /// to waiting for assets. The Facebook path wires the callbacks before starting the login, and
    /// OnMembershipLogin continues from there.
    /// </summary>
    public void ConnectLogin()
    {
        if(GSingleton<UserManager>.UniqueInstance.UseFacebook == false)
        {
            StartCoroutine(StartPrerequisition());
        }
        else
        {
            MonoSingleton<FacebookController>.UniqueInstance.OnCompleteCallback = this.OnMembershipLogin;
            MonoSingleton<FacebookController>.UniqueInstance.OnProcessCallback = onViewResultText;
            MonoSingleton<FacebookController>.UniqueInstance.StartFacebookLogin();
        }
    }

    /// <summary>
    /// Order matters: the Facebook flag and credentials must be stored before ConnectLogin reads
    /// them, and the string table is initialised for the current locale first.
    /// </summary>
    public void DoLoginProcess(string id, string pw, bool bUseFacebook)
    {
        GSingleton<UserManager>.UniqueInstance.UseFacebook = bUseFacebook;
        SetIdPassword(id, pw);
        GSingleton<StringTable>.UniqueInstance.Init(Util.GetCurrentLocale(), false);
        ConnectLogin();
    }

    /// <summary>
    /// Runs AssetController's Init to completion before starting the asset load.
    /// </summary>
    public IEnumerator StartResourceLoad()
    {
        yield return StartCoroutine(MonoSingleton<AssetController>.UniqueInstance.Init());
        yield return StartCoroutine(MonoSingleton<AssetController>.UniqueInstance.StartAssetLoad());
    }

    /// <summary>
    /// Clears the shared notice list first, so a failed download leaves it empty and the failure
    /// only appears in the log.
    /// </summary>
    public IEnumerator StartNoticeDownload()
    {
        Singleton<OptionManager>.Instance._listNotice.Clear();

        string strUrl = string.Empty;
        string strDevice = Util.GetDevice();
        string strNation = Util.GetNation();

        // One Store builds replace the device segment of the notice path with "OneStore";
        // otherwise the path uses the nation and the device name.
        if(Util.IsOneStore() == true)
        {
            strDevice = "OneStore";
        }
      
        strUrl = "http://cdn.playhub.example/Notice/" + strNation + "/" + strDevice + "/notice.txt";

        WWW www = new WWW(strUrl);
        yield return www;

        if (string.IsNullOrEmpty(www.error) == false)
        {
            Debug.Log("공지를 받지 못했습니다.");
        }
        else
        {          
            string strText = System.Text.Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);

            // The file is split on '~'. The first piece is the notice version and each later piece
            // is one notice, so "3~A~B" gives version "3" and two notices, A and B.
            string[] arrNotice = strText.Split('~');

            for (int i = 0; i < arrNotice.Length; ++i)
            {
                if (i == 0)
                {
                    _strNoticeVersion = arrNotice[i];
                }
                else
                {
                    NoticeListData pData = new NoticeListData();
                    pData.strNotice = arrNotice[i];

                    Singleton<OptionManager>.Instance._listNotice.Add(pData);
                }
            }


        }
    }

    /// <summary>
    /// Queues each table name as a DlcManager task, then processes them all before returning, so
    /// the caller's frame blocks until every table is loaded.
    /// </summary>
    public void SetTextData()
    {        
		DlcManager dlc = MonoSingleton<DlcManager>.UniqueInstance;

        if(dlc == null)
        {
            Debug.Log("DlcManager Create fail");
            return;
        }

		if( dlc != null )
		{
			dlc.AddTask("class");
			dlc.AddTask("hero");
			dlc.AddTask("soldier");
			dlc.AddTask("item");
			dlc.AddTask("item_type");
			dlc.AddTask("consume_item");
			dlc.AddTask("monster_hero");
			dlc.AddTask("monster_soldier");
			dlc.AddTask("structure");
			dlc.AddTask("structure_type");
			dlc.AddTask("level");
			dlc.AddTask("skill");
            dlc.AddTask("skill_client");
			dlc.AddTask("DATA_battle_title");
			dlc.AddTask("DATA_battle_dialogue");
			dlc.AddTask("DATA_battle_formation");
			dlc.AddTask("DATA_battle_MapName");
			dlc.AddTask("DATA_battle_MapType");
			dlc.AddTask("DATA_battle_NPCName");
			dlc.AddTask("DATA_battle_NPCRank");
			dlc.AddTask("DATA_battle_reward");
			dlc.AddTask("item_reinforce_price_percent");
			dlc.AddTask("item_reinforce_success_percent");
			dlc.AddTask("hero_reinforce_price_percent");
			dlc.AddTask("hero_reinforce_success_percent");
            dlc.AddTask("soldier_increaseMax_price_percent");
			dlc.AddTask("research_amount_percent");
			dlc.AddTask("DATA_battle_map");
			dlc.AddTask("attackType");
			dlc.AddTask("pvp_siege_stealbonus");
			dlc.AddTask("pvp_dual_stealbonus");
			dlc.AddTask("pvp_control_stealbonus");
			dlc.AddTask("castle_level");
			dlc.AddTask("research");
			dlc.AddTask("inn");
			dlc.AddTask("AI_siege");
			dlc.AddTask("AI_field");
			dlc.AddTask("herostage");
			dlc.AddTask("NPCstructure");
			dlc.AddTask("piece");
			dlc.AddTask("shop");
			dlc.AddTask("shop_product");	
			dlc.AddTask("rune");
			dlc.AddTask("commander");
			dlc.AddTask("inn_shop");
			dlc.AddTask("key");
			dlc.AddTask("pvp_siege_compensate");
			dlc.AddTask("pvp_dual_compensate");
			dlc.AddTask("pvp_control_compensate");
			dlc.AddTask("tutorial_dialogue");
			dlc.AddTask("daily_quest");
			dlc.AddTask("achievement");
			dlc.AddTask("errorcode");
			dlc.AddTask("tip");
			dlc.AddTask("prohibited_words");
			dlc.AddTask("herostage_talk");
			dlc.AddTask("DATA_battle_position");
			dlc.AddTask("DATA_siege_formation");
			dlc.AddTask("starting_structure_battleTest_Lv1");
			dlc.AddTask("cubic_item");
			dlc.AddTask("cubic_reinforcement");
			dlc.AddTask("trap");
			dlc.AddTask("timer_event");
			dlc.AddTask("daily_gift");
			dlc.AddTask("contents_controll");
			// The flag has to be set before the processing loop, which calls UpdateProcess until
			// bAllCompleted becomes true.
			dlc.bUpdateStart = true;
			while( true )
			{
				dlc.UpdateProcess();
				
				if( dlc.bAllCompleted )
				{
                    // Contents data is set only after every table has completed.
                    GSingleton<ContentsController>.UniqueInstance.SetData();

					break;
				}
				
			}
		}		
    }

    /// <summary>
    /// Polls once per frame until AssetController reports all downloads done, then authenticates
    /// exactly once.
    /// </summary>
    IEnumerator StartPrerequisition()
    {
        while (true)
        {
            //AssetDown완료 체크
            if (MonoSingleton<AssetController>.UniqueInstance.IsAllAssetDownOK() == false)
            {
                yield return null;
                continue;
            }

            // The account type is 0 for a normal login and 1 for Facebook. In both cases the
            // password is the fixed text, not _pw.
            if(GSingleton<UserManager>.UniqueInstance.UseFacebook == false)
            {
                SetAuthen(_id, "input your pw", 0, null, null);
            }
            else
            {
                SetAuthen(_id, "input your pw", 1, null, null);
            }

            break;
        }
    }

    /// <summary>
    /// Any non-empty error ends the flow silently. Only success continues to the asset wait and
    /// authentication.
    /// </summary>
    void OnMembershipLogin(string error)
    {
        if(string.IsNullOrEmpty(error) == false)
        {
            return;
        }

        StartCoroutine(StartPrerequisition());
    }

    void Start () 
    {
	}
	
	void Update () 
    {
	
	}

    public delegate void DelDoingProcessOnCloseWebview();
}
