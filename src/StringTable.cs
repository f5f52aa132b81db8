/*
 * Loads a per-language table of string ids to text, along with bitmap and dynamic fonts, and
 * serves lookups. Init picks a file for the language and reads it from Resources during login or
 * from the "stringdata" bundle otherwise. It parses the file into the login table or the regular
 * table, hooks UILabel.stringLookup to GetString and loads fonts. GetString reloads missing tables
 * through Init and falls back to Korean, then English. Init also sets curLanguage, so a lookup
 * that falls back changes the current language. The constructor runs a login Init with the
 * language from the options.
 */
using TelraTix;
using System;
using System.Collections.Generic;

using UnityEngine;

public class StringTable : GSingleton<StringTable>
{
	//---------------------------
	// Locale
	//---------------------------
	public enum eLanguage : int
	{
		DEBUG = 0,
		ENG,		// 1 : 영어
		THA,		// 2 : 태국
		KOR,		// 3 : 한국
		France,		// 4 : 프랑스
		CHINA,		// 5 : 중국(간체)
		TAIWAN,		// 6 : 대만(번체)
		JAPANESE,   // 7 : 일본어
		/// <summary>
		/// END comes after the last real language.
		/// </summary>
		END,
	}

	//---------------------------
	// 코드에서 이름으로 쓰는 문자열 ID
	//---------------------------
	public enum TEXT_STRING_INDEX : int
	{
		STRING_SHEET = 510,				// 보상 팝업 안쪽 제목 (선물을 받음)
		RESOURCE_GET = 617,				// 보상 팝업 제목
		COUPON_ACHIEVE = 77026,			// 쿠폰 보상
		RESOURCE_LABEL_RT_LV = 432,
		RESOURCE_LABEL_RT_FOOD = 606,
		RESOURCE_LABEL_RT_GOLD = 607,
		RESOURCE_LABEL_RT_MANASTONE = 608,
		RESOURCE_LABEL_RT_GEM = 425,
		RESOURCE_LABEL_RT_FIGHT_MONEY = 440,
		RESOURCE_LABEL_RT_ENTRY_TICKET = 434,
		MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_RESOURCE = 420,
		/// <summary>
		/// This shares the value 425 with RESOURCE_LABEL_RT_GEM, so both names resolve to the same
		/// string id.
		/// </summary>
		MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_GEM = 425,
		MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_HERO = 426,
		MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_EQUIPITEM = 428,
		MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_PIECE = 433,
		MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_RUNE = 431,
		MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_CONSUME = 430,
		FRIEND_MESSAGE_0 = 464,			// 친구에게 선물을 보냄
		FRIEND_MESSAGE_2 = 466,			// 친구의 선물을 받음
	}

	public eLanguage curLanguage = eLanguage.KOR;	// 언어

	/// <summary>
	/// One table per language for data from the asset bundle. The table below holds data loaded
	/// from Resources during login.
	/// </summary>
	private Dictionary<eLanguage, Dictionary<int, string>> m_mTranslationTable = new Dictionary<eLanguage, Dictionary<int, string>>() { };
	private Dictionary<eLanguage, Dictionary<int, string>> m_mTranslationTableForLogin = new Dictionary<eLanguage, Dictionary<int, string>>() { };
	private Dictionary<eLanguage, UIFont> m_FontList = new Dictionary<eLanguage, UIFont>();
	private Dictionary<eLanguage, Font> m_DynamicFontList = new Dictionary<eLanguage, Font>();

	public bool isLoaded { get; internal set; }

	public StringTable()
	{
		Init(Singleton<OptionManager>.Instance._eLanguage, true);
	}

	public void Init(eLanguage eLang, bool bIsLogin)
	{
		isLoaded = false;
		curLanguage = eLang;

		string strFileName = string.Empty;
		// THA and France have no case, so no file is named for them.
		switch (curLanguage)
		{
			case eLanguage.KOR: strFileName = "string_kor"; break;
			case eLanguage.ENG: strFileName = "string_eng"; break;
			case eLanguage.CHINA: strFileName = "string_china"; break;
			case eLanguage.TAIWAN: strFileName = "string_taiwan"; break;
			case eLanguage.JAPANESE: strFileName = "string_japanese"; break;
			case eLanguage.DEBUG: strFileName = "string_debug"; break;
		}

		TextAsset txtAsset;
		if (bIsLogin)
			txtAsset = Resources.Load("StringData/" + strFileName) as TextAsset;
		else
			txtAsset = MonoSingleton<AssetController>.UniqueInstance.GetAsset<TextAsset>("stringdata", strFileName, true);
		string strToken = txtAsset != null ? txtAsset.text : null;

		// 문서검사
		if (strToken != null)
		{
			_OnLoadString(curLanguage, strToken, bIsLogin);
		}

		// The lambda reads curLanguage and the table on every call. It therefore uses the login
		// table while the regular table has no entry for the current language.
		UILabel.stringLookup = id => GetString(id, !m_mTranslationTable.ContainsKey(curLanguage));
		LoadFont(curLanguage);
		LoadDynamicFont(curLanguage);
	}

	private void LoadFont(eLanguage eLang)
	{
		if (m_FontList.ContainsKey(eLang))
			return;		// 이미 로딩한 리스트 입니다.

		string fontPath = string.Empty;

		// The switch and the Add use curLanguage, not eLang. The two are the same because every
		// caller passes curLanguage.
		switch (curLanguage)
		{
			case eLanguage.KOR: fontPath = "FontKor"; break;
			case eLanguage.ENG: fontPath = "FontKor"; break;
			case eLanguage.CHINA: fontPath = "FontChn"; break;
			case eLanguage.TAIWAN: fontPath = "FontTw"; break;
			case eLanguage.JAPANESE: fontPath = "FontJpn"; break;
			case eLanguage.DEBUG: fontPath = "FontKor"; break;
		}

		UIFont font = Resources.Load("Font/" + fontPath, typeof(UIFont)) as UIFont;
 		if (font != null)
 		{
			m_FontList.Add(curLanguage, font);
		}
	}

	public UIFont GetFont()
	{
		UIFont font = null;

		// 지정한 언어의 폰트가 없는 경우 로드
		if (!m_FontList.ContainsKey(curLanguage))
		{
			LoadFont(curLanguage);
		}
		else
		{
			// 지정한 언어의 폰트가 있으면 무조건 리턴
			font = m_FontList[curLanguage];
		}

		// The second check yields the loaded font, or null when Resources had no font at that
		// path.
		if (!m_FontList.ContainsKey(curLanguage))
		{
			font = null;
		}
		else
		{
			font = m_FontList[curLanguage];
		}

		return font;
	}

	private void LoadDynamicFont(eLanguage eLang)
	{
		if (m_DynamicFontList.ContainsKey(eLang))
			return;

		string strFont = string.Empty;

		switch (curLanguage)
		{
			case eLanguage.KOR: strFont = "NotoSansMonoCJKkr-Bold"; break;
			case eLanguage.ENG: strFont = "NotoSansMonoCJKkr-Bold"; break;
			case eLanguage.CHINA: strFont = "NotoSansMonoCJKsc-Bold"; break;
			case eLanguage.TAIWAN: strFont = "NotoSansMonoCJKtc-Bold"; break;
			case eLanguage.JAPANESE: strFont = "NotoSansMonoCJKjp-Bold"; break;
			case eLanguage.DEBUG: strFont = "NotoSansMonoCJKkr-Bold"; break;
		}

		Font font = Resources.Load("Font/" + strFont, typeof(Font)) as Font;
		if (font != null)
		{
			m_DynamicFontList.Add(curLanguage, font);
		}
	}

	public Font GetDynamicFont()
	{
		Font font = null;

		if (!m_DynamicFontList.ContainsKey(curLanguage))
		{
			LoadDynamicFont(curLanguage);
		}
		else
		{
			font = m_DynamicFontList[curLanguage];
		}

		if (!m_DynamicFontList.ContainsKey(curLanguage))
		{
			font = null;
		}
		else
		{
			font = m_DynamicFontList[curLanguage];
		}

		return font;
	}

	private string _OnLoadString(eLanguage _language, string text, bool bIsLogin)
	{
		string strError = string.Empty;

		var trans = new Dictionary<int, string>();

		try
		{
			// Records are separated by '~' and split into id and text by '|'. The piece after the
			// last '~' is ignored. For example, "10|Hi~11|A\\nB~" gives {10:"Hi", 11:"A" + newline
			// + "B"}. A non-numeric or duplicate id throws, and then nothing is stored for that
			// language.
			var lines = text.Split('~');
			for (int i = 0; i < lines.Length - 1; i++)
			{
				var line = lines[i].Split('|');
				if (line.Length != 2 || string.IsNullOrEmpty(line[0]))
				{
					continue;
				}

				var id = Convert.ToInt32(line[0]);
				var change_string = line[1];

				//	줄바꿈 처리.
				change_string = change_string.Replace("\\n", "\n");

				trans.Add(id, change_string);
			}

			// Add throws if the language is already present. The catch below turns that into a log
			// entry.
			if (!bIsLogin)
				m_mTranslationTable.Add(_language, trans);
			else
				m_mTranslationTableForLogin.Add(_language, trans);
		}
		catch (Exception e)
		{
			string strLog = string.Format("[StringTable::_LoadString] \n [{0}] \n {1}", _language, e.Message);
			// Only a Korean failure produces a non-empty return. For other languages the log line
			// is an empty string.
			if (_language == eLanguage.KOR)
			{
				strError = strLog;
			}
			Debug.Log(strError);
		}

		return strError;
	}

	private void _OnEndLoadString(string _error)
	{
		// isLoaded becomes true only when the error text is null or empty.
		isLoaded = string.IsNullOrEmpty(_error);
	}

	public void InitCurLanguage()
	{
		curLanguage = Singleton<OptionManager>.Instance._eLanguage;
	}

	public int GetCountryId(eLanguage _eLanguage)
	{
		switch (_eLanguage)
		{
			case eLanguage.ENG: return 9999;
			case eLanguage.THA: return 188;
			case eLanguage.KOR: return 167;
			case eLanguage.France: return 18;
		}
		// Languages without a mapping get 0.
		return 0;
	}

	public string GetString(int uKey, bool bIsLogin = false)
	{
		try
		{
			if (uKey < 0)
				return "UNKNOWN";

			Dictionary<eLanguage, Dictionary<int, string>> Table;

			if (!bIsLogin)
				Table = m_mTranslationTable;
			else
				Table = m_mTranslationTableForLogin;

			bool bFindString = false;
			eLanguage offerLanguage = curLanguage;
			// If the table lacks the language, Init is asked to load it. If it is still missing,
			// Korean is tried next and loaded if needed.
			if (!Table.ContainsKey(curLanguage))
				Init(offerLanguage, bIsLogin);
			else
				bFindString = true;

			if (bFindString == false)
			{
				if (!Table.ContainsKey(offerLanguage))
					offerLanguage = eLanguage.KOR;
				else
					bFindString = true;
			}

			if (bFindString == false)
			{
				if (!Table.ContainsKey(offerLanguage))
					Init(offerLanguage, bIsLogin);
				else
					bFindString = true;
			}

			if (bFindString == false && !Table.ContainsKey(offerLanguage))
				return "UNKNOWN";

			if (Table[offerLanguage].ContainsKey(uKey))
				return Table[offerLanguage][uKey];

			// A key missing from the chosen language is looked up in English. A missing key or
			// missing English table throws, and the catch returns "UNKNOWN" after logging a
			// warning.
			return Table[eLanguage.ENG][uKey];
		}
		catch (Exception e)
		{
			LogUnknownId(uKey, e.Message);
			return "UNKNOWN";
		}
	}

	public bool TryGetString(int uKey, bool bIsLogin, out string @string)
	{
		eLanguage eOfferLanguage = eLanguage.ENG;
		Dictionary<eLanguage, Dictionary<int, string>> Table = null;
		// Loads only when neither table has the current language. It then prefers the requested
		// table and uses the other one if the requested table lacks the language.
		if (!m_mTranslationTable.ContainsKey(curLanguage) && !m_mTranslationTableForLogin.ContainsKey(curLanguage))
			Init(curLanguage, bIsLogin);
		if (bIsLogin)
		{
			Table = m_mTranslationTableForLogin;
			if (!Table.ContainsKey(curLanguage))
				Table = m_mTranslationTable;
		}
		else
		{
			Table = m_mTranslationTable;
			if (!Table.ContainsKey(curLanguage))
				Table = m_mTranslationTableForLogin;
		}

		if (!Table.ContainsKey(curLanguage))
		{
			@string = null;
			return false;
		}
		return Table[curLanguage].TryGetValue(uKey, out @string);
	}
	//-------------------------------------
	// 내부 구현
	//-------------------------------------
	private void LogUnknownId(int id, string error)
	{
		TelraTix.Logger.LogWarning(string.Format("ex[{0}] Can't find string , key[{1}]", error, id));
	}
}
