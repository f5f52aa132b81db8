/*
 * Shows the reward screen after a battle. BattleRewardWindow switches between a level-up panel and
 * an item reward panel through tab buttons. ItemRewardPanel reads new heroes, items, materials,
 * runes, cubics, consumables and lord experience from the shared BattleResultReceiver singleton.
 * Open only counts the pending rewards for a badge; the reward lists are built the first time the
 * item tab is shown. The close button unregisters the back-button action, closes the window, may
 * start the territory tutorial, and opens grade or rank popups when fame or rank changed; Close
 * clears the receiver.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serialized inside BattleRewardWindow, so its fields are wired in the inspector, and its lists
/// are filled from the battle result on the first Open.
/// </summary>
[System.Serializable]
class ItemRewardPanel
{
	[SerializeField] private UILabel			_titleLabel			= null;
	[SerializeField] private GameObject			_itemRewardPanel	= null;

	[SerializeField] private GameObject			_disableTextNewHero = null;
	[SerializeField] private GameObject			_newHeroPanel		= null;
	[SerializeField] private List<NewHeroContainer>	_newHeroContainerList = null;

	[SerializeField] private GameObject			_disableTextNewItem = null;
	[SerializeField] private GameObject			_newItemPanel		= null;
	[SerializeField] private NewItemList		_newItemList		= null;

	[SerializeField] private GameObject			_disableTextNewMaterialItem = null;
	[SerializeField] private GameObject			_newMaterialItemPanel		= null;
	[SerializeField] private NewMaterialList	_newMaterialItemList		= null;

	/// <summary>
	/// Set on the first Open so the lists are built only once; later Opens just show the panel
	/// again, so later changes to the receiver are not reflected.
	/// </summary>
	private bool _isSetData = false;

	public void Open()
	{
		if(!this._isSetData)
			this.SetData();

		this._titleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.GET_REWARD);
		NGUITools.SetActive(this._itemRewardPanel, true);
	}

	public void Close()
	{
		NGUITools.SetActive(this._itemRewardPanel, false);
	}

	private void SetData()
	{
		this._isSetData = true;

		this.SetNewHeroData();
		this.SetNewItemData();
		this.SetNewMaterialItemData();
	}

	/// <summary>
	/// Hero i of the result is looked up by its Srl in HeroManager and shown in container i, so
	/// there must be at least as many containers as new heroes; with no new heroes the placeholder
	/// text replaces the panel.
	/// </summary>
	private void SetNewHeroData()
	{
		List<CHero> heroList = ClassSingleton<BattleResultReceiver>.Instance.NewHeroList;

		if(heroList.Count != 0)
		{
			NGUITools.SetActive(this._disableTextNewHero, false);
			NGUITools.SetActive(this._newHeroPanel, true);

			// 모두다 꺼준뒤에
			for(int i = 0 ; i < this._newHeroContainerList.Count ; i++)
				NGUITools.SetActive(this._newHeroContainerList[i].gameObject, false);

			// 필요만큼만 켜줍니다.
			for(int i = 0 ; i < heroList.Count ; i++) {
				NGUITools.SetActive(this._newHeroContainerList[i].gameObject, true);
				this._newHeroContainerList[i].SetData(ClassSingleton<HeroManager>.Instance.GetHero(heroList[i].Srl));
			}
		}
		else
		{
			NGUITools.SetActive(this._disableTextNewHero, true);
			NGUITools.SetActive(this._newHeroPanel, false);
		}
	}

	/// <summary>
	/// Resolves each new inventory entry by Srl through ItemManager and hands the whole list to
	/// NewItemList in one SetData call; an empty result shows the placeholder text instead.
	/// </summary>
	private void SetNewItemData()
	{
		List<CInventoryItem> itemList = ClassSingleton<BattleResultReceiver>.Instance.NewItemList;
		if(itemList.Count != 0)
		{
			NGUITools.SetActive(this._disableTextNewItem, false);
			NGUITools.SetActive(this._newItemPanel, true);

			List<Item> itemDataList = new List<Item>();

			for(int i = 0 ; i < itemList.Count ; i++)
				itemDataList.Add(ClassSingleton<ItemManager>.Instance.GetItem(itemList[i].Srl));

			this._newItemList.SetData(itemDataList);
		}
		else
		{
			NGUITools.SetActive(this._disableTextNewItem, true);
			NGUITools.SetActive(this._newItemPanel, false);
		}
	}

	/// <summary>
	/// Merges reward kinds into one list in a fixed order: materials, runes, cubics, consumables,
	/// then lord experience. Each entry carries one of them, so NewMaterialListItem can choose its
	/// layout from whichever field is set.
	/// </summary>
	private void SetNewMaterialItemData()
	{
		List<CInventoryItem> materialItemList		= ClassSingleton<BattleResultReceiver>.Instance.NewMaterialItemList;
		List<CInventoryItem> runeItemList			= ClassSingleton<BattleResultReceiver>.Instance.NewRuneItemList;
		List<CInventoryItem> cubicItemList			= ClassSingleton<BattleResultReceiver>.Instance.NewCubicItemList;
		List<CInventoryItem> consumeItemList		= ClassSingleton<BattleResultReceiver>.Instance.NewConsumeItemList;

		List<NewMaterialListData>	materialItemDataList = new List<NewMaterialListData>();

		NewMaterialListData newMaterialListData = null;

		// 재료아이템
		if(materialItemList.Count != 0)
		{
			for( int i = 0 ; i < materialItemList.Count ; i++ )
			{
				newMaterialListData = new NewMaterialListData();
				newMaterialListData.MaterialItem = ClassSingleton<MaterialItemManager>.Instance.GetItem( materialItemList[i].Srl );

				materialItemDataList.Add(newMaterialListData);
			}
		}

		// 하일데니아 룬
		if( 0 < runeItemList.Count )
		{
			for( int i = 0 ; i < runeItemList.Count ; i++ )
			{
				newMaterialListData = new NewMaterialListData();
				newMaterialListData.RuneItem = ClassSingleton<RuneItemManager>.Instance.GetItem( runeItemList[i].Srl );

				materialItemDataList.Add(newMaterialListData);
			}
		}

		// 큐빅
		if( 0 < cubicItemList.Count )
		{
			for( int i = 0 ; i < cubicItemList.Count ; i++ )
			{
				newMaterialListData = new NewMaterialListData();
				newMaterialListData.CubicItem = ClassSingleton<CubicItemManager>.Instance.GetItem( cubicItemList[i].Srl );

				materialItemDataList.Add(newMaterialListData);
			}
		}

		// 소비템
		if( 0 < consumeItemList.Count )
		{
			for( int i = 0 ; i < consumeItemList.Count ; i++ )
			{
				newMaterialListData = new NewMaterialListData();
				ConsumeItem consumeItem = ClassSingleton<ConsumeItemManager>.Instance.GetItem( consumeItemList[i].Srl );

				if(consumeItem.FixedData.ItemType == Constant.ITEM_TYPE.IT_CUBIC_REMOVER)
				{
					newMaterialListData.ConsumeItem = ClassSingleton<ConsumeItemManager>.Instance.GetItem( consumeItemList[i].Srl );
				}

				materialItemDataList.Add(newMaterialListData);
			}
		}

		// 경험치
		if( 0 < ClassSingleton<BattleResultReceiver>.Instance.NewLordExp )
		{
			// Lord experience is not an inventory item, so it becomes a single entry holding only
			// the amount, and only when it is positive.
			newMaterialListData = new NewMaterialListData();
			newMaterialListData.LordExp = ClassSingleton<BattleResultReceiver>.Instance.NewLordExp;

			materialItemDataList.Add(newMaterialListData);
		}

		// The panel appears if any kind produced an entry, so lord experience alone is enough to
		// show it.
		if(materialItemDataList.Count != 0)
		{
			NGUITools.SetActive(this._disableTextNewMaterialItem, false);
			NGUITools.SetActive(this._newMaterialItemPanel, true);

			this._newMaterialItemList.SetData(materialItemDataList);
		}
		else
		{
			NGUITools.SetActive(this._disableTextNewMaterialItem, true);
			NGUITools.SetActive(this._newMaterialItemPanel, false);
		}
	}
}

/// <summary>
/// Pairs a time value with a fame count through public properties.
/// </summary>
public class CBattleLog
{
	public CBattleLog(long ntime, int fame)
	{
		this.Time		= ntime;
		this.FameCount	= fame;
	}

	public long 	Time		{ get; set;}
	public int 		FameCount	{ get; set;}
}

public class BattleRewardWindow : UIWindowBase {
	[SerializeField] private LevelUpPanel		_levelUpPanel		= null;
	[SerializeField] private ItemRewardPanel	_itemRewardPanel	= null;
	[SerializeField] private UILabel			_newItemCountLabel	= null;
	
	/// <summary>
	/// Starts as NONE, so the first tab click always differs from it and opens that tab's panel.
	/// </summary>
	private RewardTabBtnState _rewardTabBtnState = RewardTabBtnState.NONE;

	/// <summary>
	/// Registers ClickCloseBtn as the back-button action under this window's object name, then sums
	/// the six reward lists for the badge. Lord experience is not counted, so a battle that gives
	/// only experience hides the badge.
	/// </summary>
	public override void Open(UIParam param) {
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, this.gameObject.name);

		int newItemCount = 0;
		newItemCount += ClassSingleton<BattleResultReceiver>.Instance.NewHeroList.Count;
		newItemCount += ClassSingleton<BattleResultReceiver>.Instance.NewItemList.Count;
		newItemCount += ClassSingleton<BattleResultReceiver>.Instance.NewMaterialItemList.Count;
		newItemCount += ClassSingleton<BattleResultReceiver>.Instance.NewRuneItemList.Count;
		newItemCount += ClassSingleton<BattleResultReceiver>.Instance.NewCubicItemList.Count;
		newItemCount += ClassSingleton<BattleResultReceiver>.Instance.NewConsumeItemList.Count;

		NGUITools.SetActive(this._newItemCountLabel.gameObject, !(newItemCount == 0));
		this._newItemCountLabel.text = newItemCount.ToString();
	}

	/// <summary>
	/// Calls Destroy on the BattleResultReceiver singleton that Open and ItemRewardPanel read their
	/// reward lists from.
	/// </summary>
	public override void Close() {
		ClassSingleton<BattleResultReceiver>.Instance.Destroy();
	}

	public void ClickCloseBtn() {
		// Removes the same handler Open registered, then closes the window before any of the
		// popups below are opened.
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);

		LimitedSingleton<UIManager>.Instance.CloseWindow();

		// 전투 튜토리얼 실행
		if(GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade == 9)
		{
			TerritoryTutorial tutorial = GameObject.FindObjectOfType(typeof(TerritoryTutorial)) as TerritoryTutorial;
			if(tutorial != null) {
				tutorial._ActiveTutorial = true;
			}
		}

		// Each check compares the value saved before battle with the current one. The called
		// method opens a popup only for a higher grade, then saves the current value as the new
		// baseline.
		if(ClassSingleton<LordManager>.Instance.BeforeBattleFame != ClassSingleton<LordManager>.Instance.Fame)
			ChangeFameGrade();

		if(ClassSingleton<LordManager>.Instance.BeforeBattleRank != ClassSingleton<LordManager>.Instance.Rank)
			ChangeBattleRank();
	}

	/// <summary>
	/// Called with a tab's new toggle state. An enabled tab turns white and becomes the shown
	/// panel, while a disabled one is only greyed, so switching panels depends on the newly enabled
	/// tab's call.
	/// </summary>
	public void ClickTabBtn(bool enable, RewardTabBtn rewardTabBtn) {
		if(enable)
		{
			rewardTabBtn.Mark.color					= Color.white;
			rewardTabBtn.Title.color				= Color.white;
			this.SetRewardTabBtnState(rewardTabBtn.State);
		}
		else
		{
			rewardTabBtn.Mark.color					= Constants.DISABLE_COLOR;
			rewardTabBtn.Title.color				= Constants.DISABLE_COLOR;
		}
	}

	/// <summary>
	/// Calls with the current state are ignored, so re-clicking the open tab does not reopen its
	/// panel. Opening the item tab also hides the new-reward badge, and nothing in this class shows
	/// it again until Open.
	/// </summary>
	private void SetRewardTabBtnState(RewardTabBtnState state)
	{
		if(this._rewardTabBtnState != state)
		{
			this._rewardTabBtnState = state;

			switch(this._rewardTabBtnState)
			{
			case RewardTabBtnState.LEVEL_UP:
				this._itemRewardPanel.Close();
				this._levelUpPanel.Open();
				break;
			case RewardTabBtnState.ITEM_REWARD:
				NGUITools.SetActive(this._newItemCountLabel.gameObject, false);
				this._levelUpPanel.Close();
				this._itemRewardPanel.Open();
				break;
			}
		}
	}

	// 칭호 등급 변화 연출
	private void ChangeFameGrade()
	{
		// Fame is mapped to grades before comparing, so a change within one grade, or a drop,
		// opens no popup. For example, grade 2 before and 3 after opens FAMEGRADE_CHANGE with 2
		// and 3.
		int beforeFameGrade		= Constants.GetFameGrade(ClassSingleton<LordManager>.Instance.BeforeBattleFame);
		int afterFameGrade		= Constants.GetFameGrade(ClassSingleton<LordManager>.Instance.Fame);

		if(beforeFameGrade < afterFameGrade)
		{
			FameGradePopUpWindowParam param = new FameGradePopUpWindowParam();

			param.BeforeGrade		= beforeFameGrade;
			param.AfterGrade		= afterFameGrade;

			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.FAMEGRADE_CHANGE, param);
		}

		// Saved even when no popup opens, so the next comparison starts from this fame.
		ClassSingleton<LordManager>.Instance.BeforeBattleFame = ClassSingleton<LordManager>.Instance.Fame;
	}

	// 전투 계급 변화 연출
	private void ChangeBattleRank()
	{
		// Same flow as ChangeFameGrade but with rank grades and the BATTLERANK_UP popup, reusing
		// FameGradePopUpWindowParam to carry the before and after grades.
		int beforeRankGrade	= Constants.GetRankGrade(ClassSingleton<LordManager>.Instance.BeforeBattleRank);
		int afterRankGrade	= Constants.GetRankGrade(ClassSingleton<LordManager>.Instance.Rank);

		if(beforeRankGrade < afterRankGrade)
		{
			FameGradePopUpWindowParam param = new FameGradePopUpWindowParam();

			param.BeforeGrade		= beforeRankGrade;
			param.AfterGrade		= afterRankGrade;

			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BATTLERANK_UP, param);
		}

		ClassSingleton<LordManager>.Instance.BeforeBattleRank = ClassSingleton<LordManager>.Instance.Rank;
	}
}
