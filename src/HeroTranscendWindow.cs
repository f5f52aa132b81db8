/*
 * Implements hero transcendence. The player picks a base hero and a material hero, both of SS rank
 * or higher, sees the cost and success chance, sends a reinforce packet, and then watches the
 * result. HeroTranscendPanel keeps two parallel two-slot lists, slot 0 for the base and slot 1 for
 * the material, holding the chosen list entries and their spawned 3D models. It recomputes cost
 * and chance whenever both slots are full. HeroTranscendWindow routes clicks to the panel.
 * SetEnchantResult starts a white-out fade; when it ends, success shows the new stats, while
 * failure adds a bonus and clears the material.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetworkModule;
using static PacketProtocol;

[System.Serializable]
class HeroTranscendPanel
{
	[SerializeField] GameObject _heroEnchantPanel;
	
	[SerializeField] UILabel _goldLabel;
	
	[SerializeField] UIButton _enchantBtn;
	[SerializeField] UILabel _costGoldLabel;
	
	[SerializeField] GameObject _enchantChance;
	[SerializeField] UILabel _enchantChanceLabel;
	[SerializeField] UILabel _failBonusChance;
	[SerializeField] GameObject _sameMaterialBonusChance;

	[SerializeField] List<HeroMixEnchantHeroInfo> _heroEnchantHeroInfoList;
	[SerializeField] List<HeroMixEnchantHeroNameTagContainer> _heroEnchantHeroNameTagContainerList;

	[SerializeField] HeroMixEnchantHeroList _heroEnchantHeroList;
	
	[SerializeField] UILabel _enchantCountLabel;
	
	[SerializeField] GameObject _enchantStartInfo;

	[SerializeField] GameObject _emptyText;

	/// <summary>
	/// Open creates both lists with two null entries each, and null means the slot is empty. Close
	/// sets them to null, so the panel must be reopened before other methods use them.
	/// </summary>
	List<HeroMixEnchantHeroListData> _heroDataList;
	List<HeroModel> _heroModelList;

	/// <summary>
	/// _failBaseSrl is the serial of the base hero that last failed, and _failCount counts failures
	/// since Open or ExceptBase reset them. Each failure adds 5 points to the shown chance.
	/// </summary>
	long _failBaseSrl = -1;
	int  _failCount = 0;

	/// <summary>
	/// Set by SetHero and RefreshButton once both slots are full. ClickEnchantBtn reads it to
	/// choose between sending the request and offering gold. _requireCost holds the shortfall,
	/// which is cost minus current gold.
	/// </summary>
	Constant.ErrorCode _errorCode;
	int _requireCost;

	public void Open()
	{
		_failBaseSrl = -1;
		_failCount = 0;
		NGUITools.SetActive(_heroEnchantPanel, true);
		NGUITools.SetActive(_failBonusChance.gameObject, false);

		foreach(var pos in LimitedSingleton<VillageController>.Instance.HeroPositionList)
			pos.SetActive(true);

		_heroDataList = new List<HeroMixEnchantHeroListData>();
		_heroModelList = new List<HeroModel>();

		_goldLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gold);
		
		_heroDataList.Add(null);
		_heroDataList.Add(null);
		
		_heroModelList.Add(null);
		_heroModelList.Add(null);

		// _failBaseSrl was just reset, so clearing both slots never asks for confirmation. It only
		// resets the widgets and shows the start hint.
		ExceptHero(MixEnchantPositionType.BASE);
		ExceptHero(MixEnchantPositionType.MATERIAL);
		
		SetHeroList();
	}

	public void Close()
	{
		foreach(var pos in LimitedSingleton<VillageController>.Instance.HeroPositionList)
			pos.SetActive(false);

		_heroDataList = null;
		
		if(_heroModelList != null)
		{
			for(int i = 0; i < _heroModelList.Count; ++i)
			{
				if(_heroModelList[i] != null)
				{
					GameObject.Destroy(_heroModelList[i].Model);
					_heroModelList[i] = null;
				}
			}
		}

		_heroModelList = null;

		NGUITools.SetActive(_heroEnchantPanel, false);
	}

	/// <summary>
	/// Returns whether the list item should show as checked. A hero already in a slot returns true
	/// and changes nothing. Otherwise it fills the first empty slot: the base needs SS rank or
	/// higher and an EnchantCount from 5 to 9, and the material needs SS rank or higher. A rejected
	/// hero gets a popup and false, and with both slots full the result is false.
	/// </summary>
	public bool SetHero(HeroMixEnchantHeroListData hero)
	{
		if(_heroDataList.Contains(hero))
		{
			return true;
		}

		if(_heroDataList[0] == null)
		{
			if(hero.Hero.LiquidData.Rank < Constant.COMMON_RANK.CR_SS){
				MessagePopupWindowParam param = new MessagePopupWindowParam();
				param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.UNDER_SS_RATE_CAN_NOT_RISE_ABOVE); 
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
				
				return false;
			}
			else if (5 <= hero.Hero.LiquidData.EnchantCount && hero.Hero.LiquidData.EnchantCount < 10)
			{
				SetHero(MixEnchantPositionType.BASE, hero);
				
				return true;
			}
			else
			{
				// 더이상 연마 할 수 없다는 것을 유저에게 알려준다.
				MessagePopupWindowParam param = new MessagePopupWindowParam();
				// Reached for a base with an EnchantCount below 5 or of 10 and above, for example
				// 4 or 10.
				param.Text= ServiceText.GetSerivceText(ServiceText.eTextID.CAN_NOT_RISE_ABOVE); 
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);

				return false;
			}
		}
		else if(_heroDataList[1] == null)
		{
			if(hero.Hero.LiquidData.Rank < Constant.COMMON_RANK.CR_SS){
				MessagePopupWindowParam param = new MessagePopupWindowParam();
				param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.ONLY_SS_RATE_ITEM_RISE_ABOVE); 
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
				
				return false;
			}
			else
			{
				SetHero(MixEnchantPositionType.MATERIAL, hero);

				return true;
			}
		}

		return false;
	}

	public void ExceptHero(MixEnchantPositionType type)
	{
		// A base that has already failed carries a bonus chance, so removing it first asks for
		// confirmation. ExceptBase then runs on Yes and clears the bonus together with the slot.
		// Any other removal clears the slot directly.
		if(type == MixEnchantPositionType.BASE && _heroDataList[0] != null && _failBaseSrl == _heroDataList[0].Hero.FixedData.Srl)
		{
			MessageYesNoPopupWindowParam param = new MessageYesNoPopupWindowParam();
			param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.WARRING_CHANGE_RISE_ABOVE_MESSAGE); 
			param.FuncClickYesBtn = ExceptBase;
			
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, param);
		}
		else
		{
			SetHero(type, null);
		}
	}

	public void ClickEnchantBtn()
	{
		if(_errorCode == Constant.ErrorCode.SUCCESS)
		{
			var packet = new OutPacket(ECLIENTINTER.CI_HeroReinforce);

			// The base serial is encoded before the material serial. The loading popup opens only
			// when SendPacket returns true.
			packet.Encode8(_heroDataList[0].Hero.FixedData.Srl);
			packet.Encode8(_heroDataList[1].Hero.FixedData.Srl);

			if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
			{
				LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
			}
		}
		else if(_errorCode == Constant.ErrorCode.NOT_ENOUGH_GOLD)
		{
			BuyResourceRaram param = new BuyResourceRaram();

			// Asks to buy only the shortfall: a cost of 1,200 with 1,000 gold gives an Amount of
			// 200. Inside this branch _errorCode is NOT_ENOUGH_GOLD, so ResourceType becomes 2.
			param.Amount = _requireCost;

			switch(_errorCode)
			{
			case Constant.ErrorCode.NOT_ENOUGH_FOOD :
				param.ResourceType = 1;
				break;
			case Constant.ErrorCode.NOT_ENOUGH_GOLD :
				param.ResourceType = 2;
				break;
			case Constant.ErrorCode.NOT_ENOUGH_MANA :
				param.ResourceType = 3;
				break;
			}

			// OK re-enters ClickEnchantBtn. RefreshButton becomes the base UI's refresh target, so
			// a refresh recomputes the cost colour and _errorCode from current gold.
			param._delOK = ClickEnchantBtn;
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);

			LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
			LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = RefreshButton;
		}
	}

	/// <summary>
	/// Builds a new entry for each owned hero, so check marks start cleared. Only the current base
	/// entry, matched by serial, is checked again, and the material is not. The empty text shows
	/// when no hero is owned.
	/// </summary>
	public void SetHeroList()
	{
		List<Hero> herolist = ClassSingleton<HeroManager>.Instance.HeroList;

		List<HeroMixEnchantHeroListData> dataList = new List<HeroMixEnchantHeroListData>();

		HeroMixEnchantHeroListData item = null;

		for(int i = 0; i < herolist.Count; ++i)
		{
			item = new HeroMixEnchantHeroListData();
			item.Hero = herolist[i];

			dataList.Add(item);
		}

		// Sorts by Level descending, then by Rank descending. For example, with levels 35, 35 and
		// 20, both level-35 heroes come first, the one with the higher Rank ahead, and equal level
		// and rank compare as 0.
		dataList.Sort((a, b) => {

			if(a.Hero.LiquidData.Level < b.Hero.LiquidData.Level)
			{
				return 1;
			}
			else if(a.Hero.LiquidData.Level > b.Hero.LiquidData.Level)
			{
				return -1;
			}
			else
			{
				if(a.Hero.LiquidData.Level == b.Hero.LiquidData.Level)
				{
					if(a.Hero.LiquidData.Rank < b.Hero.LiquidData.Rank)
					{
						return 1;
					}
					else if (a.Hero.LiquidData.Rank > b.Hero.LiquidData.Rank)
					{
						return -1;
					}
				}
			}
			
			return 0;
		});

		if(_heroDataList[0] != null)
		{
			item = dataList.Find(obj => obj.Hero.FixedData.Srl == _heroDataList[0].Hero.FixedData.Srl);
			item.IsCheck = true;
		}

		_heroEnchantHeroList.SetData(dataList, -1);

		NGUITools.SetActive(_emptyText, dataList.Count == 0);
	}

	/// <summary>
	/// Runs after a failed attempt. It raises the counter and shows _failCount × 5 as the bonus, so
	/// a third failure shows 15. It also records the base's serial so that ExceptHero warns before
	/// that base is removed.
	/// </summary>
	public void EnchantFail()
	{
		NGUITools.SetActive(_failBonusChance.gameObject, true);
		
		++_failCount;
		
		_failBonusChance.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SHOW_FAIL_BONUS_CHANCE), _failCount * 5);
		
		_failBaseSrl = _heroDataList[0].Hero.FixedData.Srl;
		_goldLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gold);
	}

	/// <summary>
	/// Fills or clears one slot. Filling spawns the hero's model under the matching village
	/// position, turned 180° about Y. It plays "Deck" if the model has that clip and "Idle"
	/// otherwise, on the body, face and horse alike. Once both slots are full it recomputes step,
	/// cost, colour, _errorCode and chance. Clearing destroys the model and unchecks the entry. The
	/// start hint shows only while both slots are empty.
	/// </summary>
	void SetHero(MixEnchantPositionType type, HeroMixEnchantHeroListData hero)
	{
		if(hero != null)
		{
			_heroDataList[(int)type] = hero;

			NGUITools.SetActive(_heroEnchantHeroInfoList[(int)type].gameObject, true);
			NGUITools.SetActive(_heroEnchantHeroNameTagContainerList[(int)type].gameObject, true);

			_heroEnchantHeroInfoList[(int)type].SetData(hero.Hero);
			_heroEnchantHeroNameTagContainerList[(int)type].SetData(hero.Hero);

			_heroModelList[(int)type] = _heroDataList[(int)type].Hero.ExportModel();
			_heroModelList[(int)type].Model.transform.parent = LimitedSingleton<VillageController>.Instance.HeroPositionList[(int)type].transform;
			_heroModelList[(int)type].Model.transform.localPosition = Vector3.zero;
			_heroModelList[(int)type].Model.transform.localRotation = Quaternion.Euler(0, 180f, 0);
			
			if(_heroModelList[(int)type].Model.GetComponent<Animation>().GetClip("Deck") != null)
			{
				if (_heroModelList[(int)type].Face != null) _heroModelList[(int)type].Face.GetComponent<Animation>().CrossFade("Deck");
				_heroModelList[(int)type].Model.GetComponent<Animation>().CrossFade("Deck");
				
				if(_heroModelList[(int)type].Horse != null)
				{
					_heroModelList[(int)type].Horse.GetComponent<Animation>().CrossFade("Deck");
				}
			}
			else
			{
				if (_heroModelList[(int)type].Face != null) _heroModelList[(int)type].Face.GetComponent<Animation>().CrossFade("Idle");
				_heroModelList[(int)type].Model.GetComponent<Animation>().CrossFade("Idle");
				
				if(_heroModelList[(int)type].Horse != null)
				{
					_heroModelList[(int)type].Horse.GetComponent<Animation>().CrossFade("Idle");
				}
			}
			
			if(_heroDataList[0] != null && _heroDataList[1] != null)
			{
				NGUITools.SetActive(_enchantBtn.gameObject, true);

				NGUITools.SetActive(_enchantChance, true);
				NGUITools.SetActive(_enchantCountLabel.gameObject, true);

				// Shows the next step, EnchantCount + 1, so a +7 base reads 8. The same value keys
				// both the price table and the chance table.
				_enchantCountLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.ABOVE_LECTURE_STEP), _heroDataList[0].Hero.LiquidData.EnchantCount + 1);

				CSVData costCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("hero_reinforce_price_percent");
				float costPercent = costCSVData.GetFloatValue(_heroDataList[0].Hero.LiquidData.EnchantCount + 1, "PRICE_PERCENT");
				// Cost is RankValue × PRICE_PERCENT / 100, floored. For example, RankValue 20,000
				// at 35.5 gives 7,100.
				int cost = (int)Mathf.Floor(_heroDataList[0].Hero.LiquidData.RankValue * (costPercent * 0.01f));

				if(cost <= ClassSingleton<LordManager>.Instance.Gold)
				{
					_costGoldLabel.color = Color.white;
					_errorCode = Constant.ErrorCode.SUCCESS;
				}
				else
				{
					_requireCost = cost - (int)ClassSingleton<LordManager>.Instance.Gold;
					_costGoldLabel.color = Constants.NEGATIVE_COLOR;
					_errorCode = Constant.ErrorCode.NOT_ENOUGH_GOLD;
				}

				_costGoldLabel.text = Constants.ConvertCommaNnumber(cost);

				// A material with the same hero ID as the base shows the same-material marker,
				// which also adds 10 to the chance below.
				if(_heroDataList[0].Hero.FixedData.ID != _heroDataList[1].Hero.FixedData.ID)
				{
					NGUITools.SetActive(_sameMaterialBonusChance, false);
				}
				else
				{
					NGUITools.SetActive(_sameMaterialBonusChance, true);
				}

				CSVData chanceCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("hero_reinforce_success_percent");
				
				// Scans the rows whose TRY_TIMES equals the next step for the one whose BASE_RANK
				// matches the base's rank. The value comes from the column named by the material
				// rank's integer. For example, a table value of 40 with the same ID and two
				// failures gives 40 + 10 + 10 = 60%. If no row matches, the label keeps its old
				// text.
				int[] rows = chanceCSVData.GetColumnInSameValueID("TRY_TIMES", (_heroDataList[0].Hero.LiquidData.EnchantCount + 1).ToString());

				for(int i = 0; i < rows.Length; ++i)
				{
					Constant.COMMON_RANK baseRank = (Constant.COMMON_RANK)chanceCSVData.GetIntValue(rows[i], "BASE_RANK");

					if(baseRank == _heroDataList[0].Hero.LiquidData.Rank)
					{
						int chance = chanceCSVData.GetIntValue(rows[i], ((int)_heroDataList[1].Hero.LiquidData.Rank).ToString());

						if(_sameMaterialBonusChance.activeSelf)
						{
							chance += 10;
						}

						if(_failCount != 0)
						{
							chance += _failCount * 5;
						}

						_enchantChanceLabel.text = string.Format("{0}%", chance);
					}
				}
			}
		}
		else
		{
			if(_heroDataList[(int)type] != null)
			{
				if(_heroModelList[(int)type] != null)
				{
					GameObject.Destroy(_heroModelList[(int)type].Model);
					_heroModelList[(int)type] = null;
				}

				// If FindItem returns an item, its check mark is cleared. Otherwise only the data
				// flag is reset.
				HeroMixEnchantHeroListItem item = _heroEnchantHeroList.FindItem(_heroDataList[(int)type]);

				if(item != null)
				{
					item.SetCheckMark(false);
				}
				else
				{
					_heroDataList[(int)type].IsCheck = false;
				}

				_heroDataList[(int)type] = null;
			}

			// Any empty slot makes an attempt impossible, so the button, chance, step and
			// same-material marker are hidden.
			NGUITools.SetActive(_enchantBtn.gameObject, false);

			NGUITools.SetActive(_enchantChance, false);
			NGUITools.SetActive(_enchantCountLabel.gameObject, false);
			NGUITools.SetActive(_sameMaterialBonusChance, false);
			
			NGUITools.SetActive(_heroEnchantHeroInfoList[(int)type].gameObject, false);
			NGUITools.SetActive(_heroEnchantHeroNameTagContainerList[(int)type].gameObject, false);
		}

		if(_heroDataList[0] == null && _heroDataList[1] == null)
		{
			NGUITools.SetActive(_enchantStartInfo, true);
		}
		else
		{
			NGUITools.SetActive(_enchantStartInfo, false);
		}
	}

	/// <summary>
	/// Repeats SetHero's cost check against current gold and refreshes the gold total. It reads
	/// slot 0, so the base slot must be filled.
	/// </summary>
	public void RefreshButton()
	{
		CSVData costCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("hero_reinforce_price_percent");
		float costPercent = costCSVData.GetFloatValue(_heroDataList[0].Hero.LiquidData.EnchantCount + 1, "PRICE_PERCENT");
		int cost = (int)Mathf.Floor(_heroDataList[0].Hero.LiquidData.RankValue * (costPercent * 0.01f));
		
		if(cost <= ClassSingleton<LordManager>.Instance.Gold)
		{
			_costGoldLabel.color = Color.white;
			_errorCode = Constant.ErrorCode.SUCCESS;
		}
		else
		{
			_requireCost = cost - (int)ClassSingleton<LordManager>.Instance.Gold;
			_costGoldLabel.color = Constants.NEGATIVE_COLOR;
			_errorCode = Constant.ErrorCode.NOT_ENOUGH_GOLD;
		}
		
		_costGoldLabel.text = Constants.ConvertCommaNnumber(cost);

		_goldLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gold);
	}

	/// <summary>
	/// Yes handler for the ExceptHero confirmation. It resets _failBaseSrl before clearing the
	/// slot, so later removals no longer ask.
	/// </summary>
	void ExceptBase()
	{
		NGUITools.SetActive(_failBonusChance.gameObject, false);

		_failBaseSrl = -1;
		_failCount = 0;

		SetHero(MixEnchantPositionType.BASE, null);
	}
}

[System.Serializable]
class HeroTranscendSuccessPanel
{
	[SerializeField] GameObject _heroEnchantSuccessPanel;

	[SerializeField] UILabel  _titleLabel;
	
	[SerializeField] UISprite _rankSprite;

	[SerializeField] UILabel _hpLabel;
	[SerializeField] UILabel _hpEnchantLabel;

	[SerializeField] UILabel _atkLabel;
	[SerializeField] UILabel _atkEnchantLabel;

	[SerializeField] UILabel _defLabel;
	[SerializeField] UILabel _defEnchantLabel;

	[SerializeField] UILabel _dexLabel;
	[SerializeField] UILabel _heroNameLabel;

	[SerializeField] UILabel _countLabel;
	[SerializeField] UILabel _dexEnchantLabel;

	HeroModel _heroModel;
	
	/// <summary>
	/// Finds the local Hero by the server serial, writes the result into it, then spawns its model
	/// at the success position with the same Deck-or-Idle choice as the slots.
	/// </summary>
	public void Open(CHero heroServerData)
	{
		LimitedSingleton<VillageController>.Instance.SuccHeroPosition.SetActive(true);

		Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(heroServerData.Srl);

		SetHeroInfo(hero, heroServerData);

		_heroModel = hero.ExportModel();
		_heroModel.Model.transform.parent = LimitedSingleton<VillageController>.Instance.SuccHeroPosition.transform;
		_heroModel.Model.transform.localPosition = Vector3.zero;
		_heroModel.Model.transform.localRotation = Quaternion.Euler(0, 180f, 0);

		if(_heroModel.Model.GetComponent<Animation>().GetClip("Deck") != null)
		{
			if (_heroModel.Face != null) _heroModel.Face.GetComponent<Animation>().CrossFade("Deck");
			_heroModel.Model.GetComponent<Animation>().CrossFade("Deck");
			
			if(_heroModel.Horse != null)
			{
				_heroModel.Horse.GetComponent<Animation>().CrossFade("Deck");
			}
		}
		else
		{
			if (_heroModel.Face != null) _heroModel.Face.GetComponent<Animation>().CrossFade("Idle");
			_heroModel.Model.GetComponent<Animation>().CrossFade("Idle");
			
			if(_heroModel.Horse != null)
			{
				_heroModel.Horse.GetComponent<Animation>().CrossFade("Idle");
			}
		}
		
		NGUITools.SetActive(_heroEnchantSuccessPanel, true);
	}

	public void Close()
	{
		if(_heroModel != null)
		{
			GameObject.Destroy(_heroModel.Model);
			_heroModel = null;
		}

		LimitedSingleton<VillageController>.Instance.SuccHeroPosition.SetActive(false);
		NGUITools.SetActive(_heroEnchantSuccessPanel, false);
	}

	/// <summary>
	/// EnchantCount rises by one, HP, ATK, DEF and DEX come from nrgStat[0] to nrgStat[3], Rank
	/// comes from btGrade, and RankValue is recalculated. The status clone is taken before these
	/// writes so each gain can be shown. For example, ATK going from 500 to 540 shows "(+40)", and
	/// a zero change hides its label.
	/// </summary>
	void SetHeroInfo(Hero hero, CHero heroServerData)
	{
		UnitStatus status = hero.Status.Clone();

		hero.LiquidData.EnchantCount += 1;

		hero.Status.HP = heroServerData.nrgStat[0];
		hero.Status.ATK = heroServerData.nrgStat[1];
		hero.Status.DEF = heroServerData.nrgStat[2];
		hero.Status.DEX = heroServerData.nrgStat[3];
		
		hero.LiquidData.Rank = (Constant.COMMON_RANK)heroServerData.btGrade;
		
		hero.LiquidData.RankValue = ClassSingleton<RankManager>.Instance.CalculateRankValue
			(hero.Status.HP, hero.Status.ATK, hero.Status.DEF, hero.Status.DEX, hero.FixedData.MoveSpeed, hero.FixedData.AtRange, 
			 hero.FixedData.ResImpact, hero.FixedData.ResHoly, hero.FixedData.ResFire, hero.FixedData.ResIce, hero.FixedData.ResLightning);
		
		_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(hero.LiquidData.Rank);
		
		_hpLabel.text = hero.Status.HP.ToString();
		_atkLabel.text = hero.Status.ATK.ToString();
		_defLabel.text = hero.Status.DEF.ToString();
		_dexLabel.text = hero.Status.DEX.ToString();
		
		_heroNameLabel.text = string.Format("{0}", hero.FixedData.Name);
		_countLabel.text = string.Format("+{0}", hero.LiquidData.EnchantCount);

		int hp  = hero.Status.HP  - status.HP;
		int atk = hero.Status.ATK - status.ATK;
		int def = hero.Status.DEF - status.DEF;
		int dex = hero.Status.DEX - status.DEX;

		if(hp != 0)
		{
			NGUITools.SetActive(_hpEnchantLabel.gameObject, true);
			_hpEnchantLabel.text = string.Format("(+{0})", hp);
		}
		else
		{
			NGUITools.SetActive(_hpEnchantLabel.gameObject, false);
		}
		
		if(atk != 0)
		{
			NGUITools.SetActive(_atkEnchantLabel.gameObject, true);
			_atkEnchantLabel.text = string.Format("(+{0})", atk);
		}
		else
		{
			NGUITools.SetActive(_atkEnchantLabel.gameObject, false);
		}
		
		if(def != 0)
		{
			NGUITools.SetActive(_defEnchantLabel.gameObject, true);
			_defEnchantLabel.text = string.Format("(+{0})", def);
		}
		else
		{
			NGUITools.SetActive(_defEnchantLabel.gameObject, false);
		}
		
		if(dex != 0)
		{
			NGUITools.SetActive(_dexEnchantLabel.gameObject, true);
			_dexEnchantLabel.text = string.Format("(+{0})", dex);
		}
		else
		{
			NGUITools.SetActive(_dexEnchantLabel.gameObject, false);
		}
	}
}

/// <summary>
/// Hero transcend window.
/// </summary>
public class HeroTranscendWindow : UIWindowBase
{
	[SerializeField] HeroTranscendPanel _heroEnchantPanel;
	[SerializeField] HeroTranscendSuccessPanel _heroEnchantSuccessPanel;
	
	[SerializeField] GameObject    _whiteOutFadeIn;
	[SerializeField] GameObject    _whiteOutFadeOut;
	
	[SerializeField] TweenAlpha    _whiteOutFadeInEffect;
	[SerializeField] TweenAlpha    _whiteOutFadeOutEffect;

	[SerializeField] AudioSource _bgm;

	CHero _heroServerData;

	public override void Open(UIParam param)
	{
		LimitedSingleton<VillageController>.Instance.OpenElfVillage();
		
		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(false);
		
		_heroEnchantPanel.Open();
		_heroEnchantSuccessPanel.Close();

		if(Singleton<OptionManager>.Instance.IsBGMSound)
		{
			// BGM plays at half volume when the BGM option is on and is muted otherwise.
			_bgm.volume = 0.5f;
		}
		else
		{
			_bgm.volume = 0;
		}

		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, this.gameObject.name);
	}
	
	public override void Close()
	{
		_heroEnchantPanel.Close();
		_heroEnchantSuccessPanel.Close();
		
		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(true);
		
		LimitedSingleton<VillageController>.Instance.CloseElfVillage();
	}

	public void ClickBackBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);

		LimitedSingleton<UIManager>.Instance.CloseWindow();
	}
	
	public void ClickEnchantBtn()
	{
		_heroEnchantPanel.ClickEnchantBtn();
	}
	
	public void ClickHeroEnchantHeroListItem(HeroMixEnchantHeroListItem item)
	{
		// The check mark follows SetHero's result, so a rejected pick stays unchecked and a hero
		// already in a slot stays checked.
		item.SetCheckMark(_heroEnchantPanel.SetHero(item.Data));
	}
	
	public void ClickBaseHeroNameTag()
	{
		_heroEnchantPanel.ExceptHero(MixEnchantPositionType.BASE);
	}
	
	public void ClickMaterialHeroNameTag()
	{
		_heroEnchantPanel.ExceptHero(MixEnchantPositionType.MATERIAL);
	}

	/// <summary>
	/// Reopening the panel clears both slots and the failure bonus, ready for a new attempt.
	/// </summary>
	public void ClickConfirmBtn()
	{
		_heroEnchantSuccessPanel.Close();
		_heroEnchantPanel.Open();

		_heroServerData = null;
	}

	public void SetEnchantResult(CHero heroServerData)
	{
		// A null heroServerData is treated as a failure when the fade-in ends. The effect and the
		// white-out stay active until OnFinishWhiteOutFadeInEffect runs.
		_heroServerData = heroServerData;

		LimitedSingleton<VillageController>.Instance.HeroMixEnchantEffect.SetActive(true);

		NGUITools.SetActive(_whiteOutFadeIn, true);

		_whiteOutFadeInEffect.PlayForward();
	}
	
	public void OnFinishWhiteOutFadeInEffect()
	{
		// On failure the base and its bonus stay, the material is cleared, and the list is rebuilt
		// so only the base is re-checked.
		if(_heroServerData != null)
		{
			_heroEnchantPanel.Close();
			_heroEnchantSuccessPanel.Open(_heroServerData);
		}
		else
		{
			_heroEnchantPanel.EnchantFail();
			
			_heroEnchantPanel.ExceptHero(MixEnchantPositionType.MATERIAL);
			_heroEnchantPanel.SetHeroList();
		}

		LimitedSingleton<VillageController>.Instance.HeroMixEnchantEffect.SetActive(false);
		NGUITools.SetActive(_whiteOutFadeOut, true);
		NGUITools.SetActive(_whiteOutFadeIn, false);

		_whiteOutFadeInEffect.ResetToBeginning();
		_whiteOutFadeOutEffect.PlayForward();
	}
	
	public void OnFinishWhiteOutFadeOutEffect()
	{
		NGUITools.SetActive(_whiteOutFadeOut, false);
		_whiteOutFadeOutEffect.ResetToBeginning();
		
		
		// Null here means the attempt failed, so the failure popup appears only after the screen
		// has faded back.
		if(_heroServerData == null)
		{
			FailMessagePopupWindowParam param = new FailMessagePopupWindowParam();
			param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.HEROENCHANT_FAIL_MESSAGE);
			param.WindowType = UIWindow.HERO_ENCHANT;
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.FAIL_MESSAGE, param);
		}

		_heroServerData = null;
	}
}
