using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the screens of a scene: one window at a time (UIWindowBase) and a stack of popups
/// (PopupUIWindowBase) above it, plus the loading popup shown while a request is on its way.
/// It sits on an object of each scene that has windows, and the windows and popups it makes become
/// children of that object. A window or popup is made from the prefab named after its class, in
/// Constants.PREFABS_UI_PATH for windows and Constants.PREFABS_UI_POPUPUIWINDOW_PATH for popups, so
/// an open FriendWindow is the object "FriendWindow(Clone)". Closing one calls its Close and
/// destroys it; the next open makes a new one.
/// </summary>
public class UIManager : LimitedSingleton<UIManager>
{
	/// <summary>
	/// Window class of each UIWindow. A class may serve several ids; UIManager sets the window's ID.
	/// Ids that are not here open no window:
	/// - BUILDING_LIST: the building list is a state of BuildingWindow (BUILDING_CATEGORY), not a
	///   window of its own.
	/// - The battle setup windows (BATTLE_INFO_*, BATTLE_HERO_INFO_*, BATTLE_REVENGE_*,
	///   BATTLE_FRIEND_PVP_*, BATTLE_PVP_DUAL_CONTROL*, VISIT) derive from BattleInfoWindow and are
	///   opened by BattleInfoUIRoot, not here.
	/// - ITEM_MIX_SUCCESS, HERO_MIX_SUCCESS, KAKAO: no code opens them and no class exists.
	/// </summary>
	private static readonly Dictionary<UIWindow, Type> _windowClassTable = new Dictionary<UIWindow, Type>
	{
		{ UIWindow.DECK_EDIT,				typeof(DeckEditWindow) },
		{ UIWindow.SQUAD_INFO,				typeof(SquadInfoWindow) },
		{ UIWindow.BUILDING_CATEGORY,		typeof(BuildingWindow) },
		{ UIWindow.BUILDING_UI,				typeof(InstallBuildingWindow) },
		{ UIWindow.WIZARD_TOWER,			typeof(ConsumeItemProduceWindow) },
		{ UIWindow.TEMPLE,					typeof(ConsumeItemProduceWindow) },
		{ UIWindow.CARPENTER,				typeof(ConsumeItemProduceWindow) },
		{ UIWindow.BARRACK,					typeof(TrainingSoldierWindow) },
		{ UIWindow.WEAPON_FORGE,			typeof(EquipItemProduceWindow) },
		{ UIWindow.ARMOR_FORGE,				typeof(EquipItemProduceWindow) },
		{ UIWindow.GOODS_STORE,				typeof(EquipItemProduceWindow) },
		{ UIWindow.ITEM_ENCHANT,			typeof(EquipmentEnchantWindow) },
		{ UIWindow.ITEM_MIX,				typeof(EquipmentMixWindow) },
		{ UIWindow.HERO_ENCHANT,			typeof(HeroEnchantWindow) },
		{ UIWindow.HERO_TRANSCEND,			typeof(HeroTranscendWindow) },
		{ UIWindow.HERO_MIX,				typeof(HeroMixWindow) },
		{ UIWindow.PVP_BATTLE_HISTORY,		typeof(PvPBattleHistoryWindow) },
		{ UIWindow.ACADEMY,					typeof(AcademyWindow) },
		{ UIWindow.BUILDING_INFO,			typeof(BaseBuildingInfoWindow) },
		{ UIWindow.TRAINING_HERO,			typeof(TrainingHeroWindow) },
		{ UIWindow.BUILDING_UPGARDE,		typeof(BaseBuildingUpgradeWindow) },
		{ UIWindow.BATTLE_REWARD,			typeof(BattleRewardWindow) },
		{ UIWindow.COMPLETE_HERO_SOUL,		typeof(CompleteHeroSoulWindow) },
		{ UIWindow.SOLDIER_PREFERMENT,		typeof(SoldierPrefermentWindow) },
		{ UIWindow.BUYING_HERO,				typeof(BuyingHeroWindow) },
		{ UIWindow.RANKING,					typeof(RankingWindow) },
		{ UIWindow.RANKING_DUAL,			typeof(RankingDualWindow) },
		{ UIWindow.COMPLETE_ITEM_DRAWING,	typeof(CompleteItemDrawingWindow) },
		{ UIWindow.EQUIP_RUNE,				typeof(EquipRuneWindow) },
		{ UIWindow.HERO_PICTORIAL_BOOK,		typeof(HeroPictorialBookWindow) },
		{ UIWindow.ITEM_PICTORIAL_BOOK,		typeof(ItemPictorialBookWindow) },
		{ UIWindow.ACHIEVEMENT,				typeof(AchievementWindow) },
		{ UIWindow.INSTANT_SHOP,			typeof(InstantShopWindow) },
		{ UIWindow.HERO_EMPLOY,				typeof(HeroEmployWindow) },
		{ UIWindow.GET_HERO,				typeof(GetHeroWindow) },
		{ UIWindow.ITEM_TRANSCEND,			typeof(EquipmentTranscendWindow) },
		{ UIWindow.FRIEND,					typeof(FriendWindow) },
	};

	/// <summary>
	/// Popup class of each PopupUIWindow.
	/// </summary>
	private static readonly Dictionary<PopupUIWindow, Type> _popupClassTable = new Dictionary<PopupUIWindow, Type>
	{
		{ PopupUIWindow.MESSAGE,				typeof(MessagePopupWindow) },
		{ PopupUIWindow.MESSAGE_YES_NO,			typeof(MessageYesNoPopupWindow) },
		{ PopupUIWindow.OFFLINE_DEFENCE_ALARM,	typeof(OfflineDefenceAlarmPopupWindow) },
		{ PopupUIWindow.ITEM_INFO,				typeof(ItemInfoPopupWindow) },
		{ PopupUIWindow.LEVEL_UP,				typeof(LevelUpPopupWindow) },
		{ PopupUIWindow.BUILDING_INFO,			typeof(BuildingInfoPopUpWindow) },
		{ PopupUIWindow.BUILD_BOOST,			typeof(BuildBoostPopupWindow) },
		{ PopupUIWindow.FAIL_MESSAGE,			typeof(FailMessagePopupWindow) },
		{ PopupUIWindow.PAYMENT_VERIFY,			typeof(PaymentVerifyPopupWindow) },
		{ PopupUIWindow.MESSAGE_LINE,			typeof(MessageLinePopupWindow) },
		{ PopupUIWindow.OPTION,					typeof(OptionPopupWindow) },
		{ PopupUIWindow.DAILY_QUEST,			typeof(DailyQuestPopupWindow) },
		{ PopupUIWindow.SOLDIER_INFO,			typeof(SoldierInfoPopupWindow) },
		{ PopupUIWindow.FAMEGRADE_CHANGE,		typeof(FameGradePopUpWindow) },
		{ PopupUIWindow.BUY_RESOURCE,			typeof(BuyResourcePopupWindow) },
		{ PopupUIWindow.OFFICIAL_INFO,			typeof(OfficialInfoPopupWindow) },
		{ PopupUIWindow.TOS,					typeof(TOSPopupWindow) },
		{ PopupUIWindow.TREASURE_INFO,			typeof(TreasureReceivePopupWindow) },
		{ PopupUIWindow.ITEM_GET,				typeof(ItemGetPopupWindow) },
		{ PopupUIWindow.CUBICLIST,				typeof(CubicListPopupWindow) },
		{ PopupUIWindow.RESOURCE_GET,			typeof(ResourceGetPopupWindow) },
		{ PopupUIWindow.BATTLERANK_UP,			typeof(BattleRankPopUpWindow) },
		{ PopupUIWindow.DAILY_GIFT,				typeof(DailyGiftController) },
		{ PopupUIWindow.HERO_INVENTORY,			typeof(HeroInventoryWindow) },
	};

	// Prefab of the loading popup, in the popup prefab folder.
	private const string LOADING_POPUP_PREFAB_NAME = "LoadingPopup";

	// Depth range of one popup: panels inside a popup take the depths between (CubicListPopupWindow).
	private const int POPUP_WINDOW_DEPTH_STEP = 10;

	private UIWindowBase _currentWindow = null;

	// In the order opened; the last is on top.
	private List<PopupUIWindowBase> _popupWindowList = new List<PopupUIWindowBase>();

	private GameObject _loadingPopup = null;

	#region Window

	/// <summary>
	/// Closes the current window and opens the window of id, which then becomes the current one
	/// (already during its Open). An id with no window class logs an error and changes nothing.
	/// </summary>
	public void OpenWindow(UIWindow id, UIParam param = null)
	{
		Type windowClass;
		if (!_windowClassTable.TryGetValue(id, out windowClass))
		{
			Debug.LogError("UIManager.OpenWindow, no window for " + id);
			return;
		}

		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, windowClass.Name);
		if (prefab == null)
		{
			Debug.LogError("UIManager.OpenWindow, no prefab " + windowClass.Name + " for " + id);
			return;
		}

		CloseWindow();

		GameObject windowObject = AddChild(prefab);
		UIWindowBase window = windowObject.GetComponent(windowClass) as UIWindowBase;
		if (window == null)
		{
			Debug.LogError("UIManager.OpenWindow, prefab " + windowClass.Name + " has no " + windowClass.Name);
			Destroy(windowObject);
			return;
		}

		window.ID = id;
		_currentWindow = window;
		window.Open(param);
	}

	/// <summary>
	/// Closes the current window, if one is open. Popups stay.
	/// </summary>
	public void CloseWindow()
	{
		if (_currentWindow == null)
		{
			return;
		}

		UIWindowBase window = _currentWindow;
		_currentWindow = null;

		window.Close();
		Destroy(window.gameObject);
	}

	/// <summary>
	/// The open window, or null.
	/// </summary>
	public UIWindowBase GetCurrentUIWindow()
	{
		return _currentWindow;
	}

	#endregion

	#region Popup

	/// <summary>
	/// Opens the popup of id above the window and every open popup, and returns it. A MESSAGE_LINE
	/// that is still showing takes the new text as another line instead of a second popup opening.
	/// An id with no popup class logs an error and returns null.
	/// </summary>
	public PopupUIWindowBase OpenPopupWindow(PopupUIWindow id, UIParam param = null)
	{
		Type popupClass;
		if (!_popupClassTable.TryGetValue(id, out popupClass))
		{
			Debug.LogError("UIManager.OpenPopupWindow, no popup for " + id);
			return null;
		}

		if (id == PopupUIWindow.MESSAGE_LINE)
		{
			for (int i = _popupWindowList.Count - 1; i >= 0; --i)
			{
				MessageLinePopupWindow messageLine = _popupWindowList[i] as MessageLinePopupWindow;
				if (messageLine != null)
				{
					messageLine.AddLine(param);
					return messageLine;
				}
			}
		}

		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_POPUPUIWINDOW_PATH, popupClass.Name);
		if (prefab == null)
		{
			Debug.LogError("UIManager.OpenPopupWindow, no prefab " + popupClass.Name + " for " + id);
			return null;
		}

		GameObject popupObject = AddChild(prefab);
		PopupUIWindowBase popup = popupObject.GetComponent(popupClass) as PopupUIWindowBase;
		if (popup == null)
		{
			Debug.LogError("UIManager.OpenPopupWindow, prefab " + popupClass.Name + " has no " + popupClass.Name);
			Destroy(popupObject);
			return null;
		}

		// The popup's panel goes above the window and above the popups opened before it.
		UIPanel panel = popupObject.GetComponent<UIPanel>();
		if (panel == null)
		{
			panel = popupObject.AddComponent<UIPanel>();
		}
		panel.depth = Constants.POPUP_WINDOW_START_DEPTH + _popupWindowList.Count * POPUP_WINDOW_DEPTH_STEP;

		_popupWindowList.Add(popup);
		popup.Open(param);

		return popup;
	}

	/// <summary>
	/// Closes popup. A popup that is null, already closed or not opened here is left alone.
	/// </summary>
	public void ClosePopupWindow(PopupUIWindowBase popup)
	{
		if (popup == null)
		{
			return;
		}

		if (!_popupWindowList.Remove(popup))
		{
			return;
		}

		popup.Close();
		Destroy(popup.gameObject);
	}

	/// <summary>
	/// Closes every open popup, the top one first. The window and the loading popup stay.
	/// </summary>
	public void ClosePopupWindows()
	{
		while (_popupWindowList.Count > 0)
		{
			PopupUIWindowBase popup = _popupWindowList[_popupWindowList.Count - 1];
			_popupWindowList.RemoveAt(_popupWindowList.Count - 1);

			if (popup != null)
			{
				popup.Close();
				Destroy(popup.gameObject);
			}
		}
	}

	#endregion

	#region Loading Popup

	/// <summary>
	/// Shows the loading popup. It is one popup, so opening it again while it shows does nothing.
	/// </summary>
	public void OpenLoadingPopup()
	{
		if (_loadingPopup == null)
		{
			GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_POPUPUIWINDOW_PATH, LOADING_POPUP_PREFAB_NAME);
			if (prefab == null)
			{
				return;
			}
			_loadingPopup = AddChild(prefab);
		}

		if (!_loadingPopup.activeSelf)
		{
			_loadingPopup.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the loading popup; does nothing when it is not showing.
	/// </summary>
	public void CloseLoadingPopup()
	{
		if (_loadingPopup != null && _loadingPopup.activeSelf)
		{
			_loadingPopup.SetActive(false);
		}
	}

	#endregion

	/// <summary>
	/// Makes a copy of prefab as a child of this object, placed at its origin. The copy is named as
	/// Instantiate names it, "prefab name(Clone)".
	/// </summary>
	private GameObject AddChild(GameObject prefab)
	{
		GameObject go = Instantiate(prefab) as GameObject;
		Transform t = go.transform;
		t.parent = transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = gameObject.layer;
		return go;
	}
}
