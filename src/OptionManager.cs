/*
 * Keeps player options in PlayerPrefs and applies them to sound and to the display language. It
 * also forwards Unity log errors and warnings to a remote log address and handles the Escape back
 * key. Awake must run before Init, because it hooks the log callback, keeps the object across
 * scenes and creates the back-button stack. Init writes defaults for any missing keys, then reads
 * every key back through the setters, which apply and save each value. UI code pushes back
 * handlers onto a shared stack, and Update pops the newest one on Escape. With the stack empty,
 * Update offers to quit on the territory scene.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OptionManager : Singleton<OptionManager> 
{
	/// <summary>
	/// Set by the first error, exception or assert. Once it is true, CallBackHandle ignores every
	/// later log message, warnings included.
	/// </summary>
	bool _sendMessage = false;

	#region Variables
	[HideInInspector]
	public string	_gameVersion	= "ver. 0.1.030";

	// 기본 옵션(이건 저장해야함)
	public StringTable.eLanguage _eLanguage = StringTable.eLanguage.KOR;
	private bool _BGMSound 			= true;
	private bool _effectSound 		= true;
	private bool _skillCamera		= false;  // 적용했다가 없앰
	private bool _showModel			= true;
	private bool _uiSmall 			= false;

	// 최초 게임 어플이었는지 (초기에 맴버가 비었기때문에 서비스 정보를 받아와야 함.
	public bool _isFirstActiveApplication = true;

	// 기타 공지사항
	public List<NoticeListData> _listNotice = new List<NoticeListData>();

	// 백버튼이 눌러졌을때 행동들이 들어가있는 스택
	private Stack<ProcessingBackBtnStruct> _funcProcessingBackBtnStack;

	/// <summary>
	/// True while the quit confirmation popup is open, so repeated Escape presses do not open more
	/// popups. Only the No button resets it.
	/// </summary>
	public bool _bOpenQuitGame = false;

	// 로그 서버 주소 (예: http://127.0.0.1). 환경 변수 LOG_SERVER_URL에서 읽으며, 비어 있으면 로그를 보내지 않는다.
	public static string LogServerUrl = System.Environment.GetEnvironmentVariable("LOG_SERVER_URL");

	public bool IsBGMSound
	{
		get { return _BGMSound; }
	}

	public bool IsEffectSound
	{
		get{ return _effectSound; }
	}

	public bool IsSkillCamera
	{
		get{ return _skillCamera; }
	}

	public bool IsShowModelObject
	{
		get{ return _showModel; }
	}
	
	public bool IsUISmall
	{
		get{ return _uiSmall; }
	}
	#endregion

	void Awake()
	{
		// The threaded variant delivers messages logged from any thread, not only the main thread.
		Application.logMessageReceivedThreaded += CallBackHandle;
		DontDestroyOnLoad(gameObject);

		_funcProcessingBackBtnStack = new Stack<ProcessingBackBtnStruct>();
	}

	public void Init()
	{
		// BGM 애니메이터 연결
		AudioListener audioListener = gameObject.GetComponent<AudioListener>();
		if(audioListener == null)
		{
			// Makes sure this object carries an AudioListener. OnLevelWasLoaded keeps only the
			// listeners on objects named OptionManager.
			gameObject.AddComponent<AudioListener>();
		}

		MonoSingleton<SoundManager>.UniqueInstance.Init();

		// 기본 값 설정
		if (!PlayerPrefs.HasKey("BGMSound")) 
		{
			// Defaults are written first so that the reads below always find a key.
			SetBGM(true);
		}

		if(!PlayerPrefs.HasKey("EffectSound"))
		{
			SetEffect(true);
		}

		if(!PlayerPrefs.HasKey("SkillCamera"))
		{
			SetSkillCamera(false);
		}
		
		if(!PlayerPrefs.HasKey("ShowModel"))
		{
			SetShowModelObjectFlag(true);
		}
		
		if(!PlayerPrefs.HasKey("UISmall"))
		{
			SetUISmallFlag(false);
		}


		// Stored values are 1 for on and 0 for off, and any other value reads as off.
		int result = PlayerPrefs.GetInt("BGMSound");
		SetBGM(result == 1 ? true : false );

		result = PlayerPrefs.GetInt("EffectSound");
		SetEffect(result == 1 ? true : false );

		result = PlayerPrefs.GetInt("SkillCamera");
		SetSkillCamera(result == 1 ? true : false );

		result = PlayerPrefs.GetInt("ShowModel");
		SetShowModelObjectFlag(result == 1 ? true : false );
		
		result = PlayerPrefs.GetInt("UISmall");
		SetUISmallFlag(result == 1 ? true : false );

		// 언어 설정 초기화
		if(!PlayerPrefs.HasKey("Locale"))
		{
			// On first launch the OS locale is chosen and stored, and later launches reuse the
			// stored value.
			_eLanguage = Util.GetOSLocaleNum();
			PlayerPrefs.SetInt("Locale", (int)_eLanguage);
			SetSelectedLocalize(_eLanguage);
		}
		else
		{
			int prefs = PlayerPrefs.GetInt("Locale");
			SetSelectedLocalize((StringTable.eLanguage)prefs);
		}
		
		Debug.Log("DidCrashOnLastLoad: " + Crittercism.DidCrashOnLastLoad());
		Crittercism.SetLogUnhandledExceptionAsCrash(true);
	}

	public void SetBGM(bool onOff)
	{
		_BGMSound = onOff;
		PlayerPrefs.SetInt("BGMSound", onOff ? 1 : 0);

		if(_BGMSound)
		{
			// With BGM on the volume is half, and with BGM off it is silent.
			MonoSingleton<SoundManager>.UniqueInstance.SetVolumn(0.5f);
		}
		else
		{
			MonoSingleton<SoundManager>.UniqueInstance.SetVolumn(0.0f);
		}

		PlayerPrefs.Save();
	}

	public void SetEffect(bool onOff)
	{
		_effectSound = onOff;

		PlayerPrefs.SetInt("EffectSound", onOff ? 1 : 0);
		PlayerPrefs.Save();

		if(onOff)
		{
			// Effect sounds use NGUI's global sound volume, set to full or to zero.
			NGUITools.soundVolume = 1.0f;
		}
		else
		{
			NGUITools.soundVolume = 0.0f;
		}
	}
	
	public void SetSkillCamera(bool onOff)
	{
		_skillCamera = false;

		PlayerPrefs.SetInt("SkillCamera", onOff ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public void SetShowModelObjectFlag(bool onOff)
	{
		_showModel = onOff;

		PlayerPrefs.SetInt("ShowModel", onOff ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public void SetUISmallFlag(bool onOff)
	{
		_uiSmall = onOff;

		PlayerPrefs.SetInt("UISmall", onOff ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// After each scene load, every AudioListener not on a GameObject named OptionManager is
	/// destroyed. This leaves a single active listener when this object has that name.
	/// </summary>
	private void OnLevelWasLoaded(int level) 
	{
		// 공통 업무 - 공통으로 걸려 있는 AudioListener를 모두 찾아서 현재 컴포넌트만 제외하고 삭제해 준다s.
		AudioListener[] listObj = FindObjectsOfType<AudioListener>();
		for(int i = 0; i < listObj.Length; i ++)
		{
			if(listObj[i].gameObject.name.Equals("OptionManager"))
			{
				continue;
			}

			Destroy(listObj[i]);
		}
	}

	public void CallBackHandle(string logString, string stackTrace, LogType type)
	{
		if (_sendMessage)
		{
			return;
		}

		// Errors are sent with the device model and stack trace. Warnings, handled in the else
		// branch, are sent with the game version and no stack trace.
		if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
		{
			_sendMessage = true;

			StringBuilder log = new StringBuilder();
			log.Append("2222--");

			if (GSingleton<UserManager>.UniqueInstance != null && GSingleton<UserManager>.UniqueInstance.UserInfo != null)
			{
				log.Append(GSingleton<UserManager>.UniqueInstance.UserInfo.StrGameName + "--");
			}

			log.Append(SystemInfo.deviceModel + "-");
			log.Append(type + "-");
			log.Append(logString + "--");
			log.Append(stackTrace + "--");

			// 서버 구문 오류 제외
			log.Replace('@', '-');
			// These characters are replaced because SendLogMessage adds the text to the URL query
			// without encoding it.
			log.Replace('\n', '-');
			log.Replace(' ', '_');
			log.Replace('/', '-');
			log.Replace(':', '-');
			log.Replace('.', '_');

			StartCoroutine(SendLogMessage(log.ToString()));
		}
		else
		{
			if (type == LogType.Warning)
			{
				StringBuilder log = new StringBuilder();
				log.Append(_gameVersion + "--");

				if (GSingleton<UserManager>.UniqueInstance != null && GSingleton<UserManager>.UniqueInstance.UserInfo != null)
				{
					log.Append(GSingleton<UserManager>.UniqueInstance.UserInfo.StrGameName + "--");
				}

				log.Append(type + "-");
				log.Append(logString + "-");

				// 서버 구문 오류 제외
				log.Replace('@', '-');
				log.Replace('\n', '-');
				log.Replace(' ', '_');
				log.Replace('/', '-');
				log.Replace(':', '-');
				log.Replace('.', '_');

				StartCoroutine(SendLogMessage(log.ToString()));
			}
		}
	}

	/// <summary>
	/// Waits for the request to finish before an optional quit. With no address set, it skips the
	/// request and quits at once if asked.
	/// </summary>
	public IEnumerator SendLogMessage(string log, bool quit = false)
	{
		// 로그 서버 주소가 정해지지 않았으면 보내지 않는다.
		if (!string.IsNullOrEmpty(LogServerUrl))
			yield return new WWW(LogServerUrl + "/?log=" + log);

		if (quit)
		{
			Application.Quit();
		}
	}

	void Update()
	{
		// Creates the stack here if it is null, so Escape handling never uses a null stack.
		if(_funcProcessingBackBtnStack == null)
		{
			_funcProcessingBackBtnStack = new Stack<ProcessingBackBtnStruct>();
		}
	
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(_funcProcessingBackBtnStack.Count != 0)
			{
				// The top handler is popped even when its GameObject cannot be found, and it is
				// then dropped without running. GameObject.Find returns only active objects.
				ProcessingBackBtnStruct structProcessingBackBtnStruct = _funcProcessingBackBtnStack.Pop();

				GameObject gameobject = GameObject.Find(structProcessingBackBtnStruct.GameobjectName);

				if(gameobject != null)
				{
					structProcessingBackBtnStruct.FuncProcessingBackBtn();
				}
			}
			else if(SceneLoader.Instance.TargetSceneName == "TerritoryManage01" &&
		   		    UIManager.Instance != null &&
			        _funcProcessingBackBtnStack.Count == 0 &&
			        UIManager.Instance.GetCurrentUIWindow() == null &&
			        Application.platform == RuntimePlatform.Android &&
			        _bOpenQuitGame == false)
			{
				// The quit prompt opens only on Android, in the territory scene, with no back
				// handler waiting and no UI window open.
				_bOpenQuitGame = true;

				// 게임을 끌 것인가?
				MessageYesNoPopupWindowParam param = new MessageYesNoPopupWindowParam();
				param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.ASK_QUIT_GAME);
				param.FuncClickYesBtn = () => 
				{ 
					Application.Quit(); 
				};
				param.FuncClickNoBtn = () => 
				{ 
					_bOpenQuitGame = false; 
				};
				
				UIManager.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, param);
			}
		}
	}

	public void ClearFuncProcessingBackBtn()
	{
		_funcProcessingBackBtnStack.Clear();
	}

	public void ImportFuncProcessingBackBtn(ProcessingBackBtn funcProcessingBackBtn, string gameobjectName)
	{
		_funcProcessingBackBtnStack.Push(new ProcessingBackBtnStruct(funcProcessingBackBtn, gameobjectName));
	}

	/// <summary>
	/// Removes the handler only when it is on top of the stack. A handler lower down stays, so
	/// handlers should be removed in the reverse order they were added. The match uses delegate
	/// equality.
	/// </summary>
	public void RemoveFuncProcessingBackBtn(ProcessingBackBtn funcProcessingBackBtn)
	{
		if(_funcProcessingBackBtnStack.Count != 0)
		{
			if(_funcProcessingBackBtnStack.Peek().FuncProcessingBackBtn == funcProcessingBackBtn)
			{
				_funcProcessingBackBtnStack.Pop();
			}
		}
	}

	public void SetSelectedLocalize(StringTable.eLanguage eLang)
	{
		_eLanguage = eLang;
		
		GSingleton <StringTable>.UniqueInstance.curLanguage = _eLanguage;
		GSingleton <StringTable>.UniqueInstance.InitCurLanguage();
		
		UIRoot ui = FindObjectOfType (typeof(UIRoot)) as UIRoot;
		if (ui != null)
		{
			// Every component under the UI root that defines TextLocalize refreshes its text.
			// Objects without it are skipped and log no error.
			ui.BroadcastMessage ("TextLocalize",SendMessageOptions.DontRequireReceiver);
		}	
		
		PlayerPrefs.SetInt("Locale", (int)_eLanguage);
		PlayerPrefs.Save();
	}
}
