/*
 * Runs the hero combining screen. HeroMixPanel fills two slots, base and material, with list data,
 * info widgets and a 3D model placed on a village hero position, then sends both heroes to the
 * server. HeroMixWindow routes clicks to the panels. SetMixResult starts a white fade in; when it
 * ends, the mix panel closes, HeroMixSuccessPanel shows the returned hero and a fade out plays.
 * The confirm button reopens the mix panel from scratch.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the two slots in parallel lists indexed by the cast MixEnchantPositionType, along with the
/// cost state the mix button reads. SetHero and ExceptHero need Open to have run first, because
/// Close sets both lists to null.
/// </summary>
[System.Serializable]
class HeroMixPanel
{
	[SerializeField]
	private GameObject _heroMixPanel =null;

	[SerializeField]
	private UILabel _manaStoneLabel =null;

	[SerializeField]
	private UIButton _mixBtn =null;

	[SerializeField]
	private UILabel _costManaStoneLabel =null;

	[SerializeField]
	private List<HeroMixEnchantHeroInfo> _heroMixHeroInfoList =new List<HeroMixEnchantHeroInfo>();

	[SerializeField]
	private List<HeroMixEnchantHeroNameTagContainer> _heroMixHeroNameTagContainerList =new List<HeroMixEnchantHeroNameTagContainer>();

	[SerializeField]
	private HeroMixEnchantHeroList _heroMixHeroList =null;

	[SerializeField]
	private GameObject _mixExpect =null;

	[SerializeField]
	private UISprite _expectRankSprite =null;

	[SerializeField]
	private UILabel _classLabel =null;

	[SerializeField]
	private GameObject _questionMark =null;

	[SerializeField]
	private GameObject _enchantStartInfo =null;

	[SerializeField]
	private GameObject _emptyText =null;

	[SerializeField]
	private GameObject _sameInfo =null;

	private List<HeroMixEnchantHeroListData> _heroDataList =null;

	private List<HeroModel> _heroModelList =null;

	/// <summary>
	/// Set when both slots are filled or by RefreshButton. ClickMixBtn sends the packet only when
	/// it is SUCCESS.
	/// </summary>
	private Constant.ErrorCode _errorCode;

	/// <summary>
	/// The missing mana stones. For example, a cost of 1000 with 600 owned gives 400, which becomes
	/// the buy amount.
	/// </summary>
	private int _requireCost =0;

	public void Open()
	{
		NGUITools.SetActive(_heroMixPanel, true);

		// 받침대 활성화.
		for (int i = 0; i < LimitedSingleton<VillageController>.Instance.HeroPositionList.Count; i++)
			LimitedSingleton<VillageController>.Instance.HeroPositionList[i].SetActive(true);

		_heroDataList = new List<HeroMixEnchantHeroListData>();
		_heroModelList = new List<HeroModel>();

		_manaStoneLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.ManaStone);

		// Adds one null per slot so indexing by position works. The two ExceptHero calls then hide
		// both slots' widgets and show the start hint.
		_heroDataList.Add(null);
		_heroDataList.Add(null);
		_heroModelList.Add(null);
		_heroModelList.Add(null);
		
		ExceptHero(MixEnchantPositionType.BASE);
		ExceptHero(MixEnchantPositionType.MATERIAL);
		SetHeroList();
	}

	public void Close()
	{
		// 받침대 비활성화.
		for (int i = 0; i < LimitedSingleton<VillageController>.Instance.HeroPositionList.Count; i++)
			LimitedSingleton<VillageController>.Instance.HeroPositionList[i].SetActive(false);

		// 데이터 초기화.
		_heroDataList = null;

		// 영웅 모델 제거.
		if (_heroModelList != null)
		{
			for (int i = 0 ; i < _heroModelList.Count ; i++)
			{
				if (_heroModelList [i] != null)
				{
					GameObject.Destroy (_heroModelList [i].Model);
					_heroModelList [i] = null;
				}
			}
		}

		_heroModelList = null;

		NGUITools.SetActive(_heroMixPanel, false);
	}

	/// <summary>
	/// Returns true when the hero is placed or was already placed, and false when it is refused;
	/// ClickHeroMixListItem uses this result as the check state. The base slot fills first, then
	/// the material slot. When both are full, it returns false without a message. Heroes are
	/// removed only through the name tags.
	/// </summary>
	public bool SetHero(HeroMixEnchantHeroListData hero)
	{
		if (_heroDataList.Contains(hero) == true)
			return true;

		// 베이스UI가 비었다면.
		if (_heroDataList[(int)MixEnchantPositionType.BASE] == null)
		{ 
			// With a material already placed, the base must have the material's rank.
			if (_heroDataList[(int)MixEnchantPositionType.MATERIAL] != null && _heroDataList[(int)MixEnchantPositionType.MATERIAL].Hero.LiquidData.Rank != hero.Hero.LiquidData.Rank)
			{
				var param = new MessagePopupWindowParam();
				param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.CAN_SAME_RATE_ITEM_COMBINE, null);
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
				return false;
			}

			SetHero(MixEnchantPositionType.BASE, hero);
			return true;
		}
		// 재료UI가 비었다면.
		else if (_heroDataList[(int)MixEnchantPositionType.MATERIAL] == null)
		{
			// For example, with a rank 4 base, clicking a rank 5 hero opens the same-rank popup
			// and leaves the material slot empty.
			if (_heroDataList[(int)MixEnchantPositionType.BASE].Hero.LiquidData.Rank != hero.Hero.LiquidData.Rank)
			{
				var param = new MessagePopupWindowParam();
				param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.CAN_SAME_RATE_ITEM_COMBINE, null);
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
				return false;
			}

			SetHero(MixEnchantPositionType.MATERIAL, hero);
			return true;
		}
		else
			return false;
	}

	/// <summary>
	/// Passing null destroys the slot's model, unchecks its list row and hides its widgets.
	/// </summary>
	public void ExceptHero(MixEnchantPositionType type)
	{
		SetHero(type, null);
	}

	/// <summary>
	/// With enough mana, sends CI_HeroCombine with the base Srl and then the material Srl, each as
	/// an 8-byte value. The loading popup opens only if SendPacket returns true.
	/// </summary>
	public void ClickMixBtn()
	{
		if(_errorCode != Constant.ErrorCode.SUCCESS)
		{
			if(_errorCode == Constant.ErrorCode.NOT_ENOUGH_MANA)
			{
				// The buy popup asks for exactly the shortfall in mana stones, with ClickMixBtn as
				// its _delOK callback. RefreshButton becomes BasicUI's refresh target so that the
				// cost color and _errorCode can be recomputed.
				var param = new BuyResourceRaram();
				param.Amount = _requireCost;
				switch (_errorCode)
				{
					case Constant.ErrorCode.NOT_ENOUGH_FOOD  : 		param.ResourceType= (int)Constant.RESOURCE_TYPE.RT_FOOD; 		break;
					case Constant.ErrorCode.NOT_ENOUGH_GOLD  : 		param.ResourceType= (int)Constant.RESOURCE_TYPE.RT_GOLD; 		break;
					case Constant.ErrorCode.NOT_ENOUGH_MANA  : 		param.ResourceType= (int)Constant.RESOURCE_TYPE.RT_MANASTONE; 		break;
				}
				param._delOK = ClickMixBtn;

				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);
				LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
				LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = RefreshButton;
			}
		}
		else
		{
			NetworkModule.OutPacket oPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_HeroCombine);
			oPacket.Encode8(_heroDataList[(int)MixEnchantPositionType.BASE].Hero.FixedData.Srl);		//target
			oPacket.Encode8(_heroDataList[(int)MixEnchantPositionType.MATERIAL].Hero.FixedData.Srl);	//용도
			if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(oPacket))
				LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
		
	}

	/// <summary>
	/// Lists only heroes with an enchant count of exactly 5, a rank value above 3 and a rank other
	/// than CR_SS. They are sorted by level descending, then by rank descending, so levels 30 and
	/// 25 put 30 first, and at equal level rank 5 comes before rank 4.
	/// </summary>
	public void SetHeroList()
	{
		List<Hero> tempHeroList = ClassSingleton<HeroManager>.Instance.HeroList;
		List<HeroMixEnchantHeroListData> listData = new List<HeroMixEnchantHeroListData>();
		HeroMixEnchantHeroListData heroListData = null;


		for(int i =0; i < tempHeroList.Count; ++i)
		{
			if(tempHeroList[i].LiquidData.EnchantCount == 5 && (int)tempHeroList[i].LiquidData.Rank > 3 && tempHeroList[i].LiquidData.Rank != Constant.COMMON_RANK.CR_SS)
			{
				heroListData = new HeroMixEnchantHeroListData();
				heroListData.Hero = tempHeroList[i];
				listData.Add(heroListData);
			}
		}
		
		listData.Sort((a , b) =>{
			
			if(a.Hero.LiquidData.Level < b.Hero.LiquidData.Level) return 1;
			
			if(a.Hero.LiquidData.Level > b.Hero.LiquidData.Level) return -1;
			
			if(a.Hero.LiquidData.Level == b.Hero.LiquidData.Level)
			{
				if(a.Hero.LiquidData.Rank < b.Hero.LiquidData.Rank) return 1;
				
				if(a.Hero.LiquidData.Rank > b.Hero.LiquidData.Rank) return -1;
			}
			return 0;
		});
		
		_heroMixHeroList.SetData(listData, -1);

		if (listData.Count == 0)
			NGUITools.SetActive(_emptyText, true);
		else
			NGUITools.SetActive(_emptyText, false);
	}

	/// <summary>
	/// With a hero, stores it, shows its widgets and spawns its model; with null, releases the
	/// slot. Both paths end by showing the start hint only while both slots are empty.
	/// </summary>
	private void SetHero(MixEnchantPositionType type, HeroMixEnchantHeroListData hero)
	{
		// 세팅.
		if (hero != null)
		{
			_heroDataList [(int)type] = hero;

			NGUITools.SetActive(_heroMixHeroInfoList[(int)type].gameObject, true);
			NGUITools.SetActive(_heroMixHeroNameTagContainerList[(int)type].gameObject, true);

			_heroMixHeroInfoList[(int)type].SetData(hero.Hero);
			_heroMixHeroNameTagContainerList[(int)type].SetData(hero.Hero);

			// The model sits at the position's origin, turned 180 degrees about Y. Body, face and
			// horse play "Deck" if the body has that clip, and "Idle" otherwise.
			_heroModelList [(int)type] = _heroDataList [(int)type].Hero.ExportModel ();

			_heroModelList [(int)type].Model.transform.parent = LimitedSingleton<VillageController>.Instance.HeroPositionList [(int)type].transform;
			_heroModelList [(int)type].Model.transform.localPosition = Vector3.zero;
			_heroModelList [(int)type].Model.transform.localRotation = Quaternion.Euler (0f, 180f, 0f);

			if (_heroModelList [(int)type].Model.GetComponent<Animation> ().GetClip ("Deck") != null) 
			{
				if (_heroModelList [(int)type].Face != null) _heroModelList [(int)type].Face.GetComponent<Animation> ().CrossFade ("Deck");
				_heroModelList [(int)type].Model.GetComponent<Animation> ().CrossFade ("Deck");
				if (_heroModelList [(int)type].Horse != null)
				{
					_heroModelList [(int)type].Horse.GetComponent<Animation> ().CrossFade ("Deck");
				}
			} 
			else 
			{
				if (_heroModelList [(int)type].Face != null) _heroModelList [(int)type].Face.GetComponent<Animation> ().CrossFade ("Idle");
				_heroModelList [(int)type].Model.GetComponent<Animation> ().CrossFade ("Idle");
				if (_heroModelList [(int)type].Horse != null)
				{
					_heroModelList [(int)type].Horse.GetComponent<Animation> ().CrossFade ("Idle");
				}
			}

			if (_heroDataList[(int)MixEnchantPositionType.BASE] != null && _heroDataList[(int)MixEnchantPositionType.MATERIAL] != null)
			{
				// 합성하기 활성화.
				NGUITools.SetActive(_mixBtn.gameObject, true);
				
				// 합성 정보 활성화.
				NGUITools.SetActive(_mixExpect, true);

				// 드는 비용
				int cost = 1000;
				// The cost is a fixed 1000, the same as in RefreshButton. With 1500 owned the
				// label turns white and the state is SUCCESS; with 600 owned the shortfall is 400.
				if (cost <= ClassSingleton<LordManager>.Instance.ManaStone)
				{
					_costManaStoneLabel.color = Color.white;
					_errorCode = Constant.ErrorCode.SUCCESS;
				}
				else
				{
					_requireCost = cost - (int)ClassSingleton<LordManager>.Instance.ManaStone;
					_costManaStoneLabel.color = Constants.NEGATIVE_COLOR;
					_errorCode = Constant.ErrorCode.NOT_ENOUGH_MANA;
				}
				_costManaStoneLabel.text = Constants.ConvertCommaNnumber(cost);

				// Previews the next rank value after the base's rank, so a rank 4 base previews
				// rank 5.
				_expectRankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>((Constant.COMMON_RANK)(_heroDataList[(int)MixEnchantPositionType.BASE].Hero.LiquidData.Rank + 1));

				// Different classes show a question mark. The same class shows the base's class
				// name, and _sameInfo appears only when the two heroes' IDs differ.
				if (_heroDataList[(int)MixEnchantPositionType.BASE].Hero.FixedData.JobClass != _heroDataList[(int)MixEnchantPositionType.MATERIAL].Hero.FixedData.JobClass)
				{
					NGUITools.SetActive(_questionMark, true);
					NGUITools.SetActive(_classLabel.gameObject, false);
				}
				else
				{
					NGUITools.SetActive(_questionMark, false);
					NGUITools.SetActive(_classLabel.gameObject, true);
					_classLabel.text = _heroDataList[(int)MixEnchantPositionType.BASE].Hero.FixedData.ClassName;

					if (_heroDataList[(int)MixEnchantPositionType.BASE].Hero.FixedData.ID != _heroDataList[(int)MixEnchantPositionType.MATERIAL].Hero.FixedData.ID)
					{
						NGUITools.SetActive(_sameInfo, true);
					}
				}
			}
		}
		// 해제.
		else
		{ 
			if (_heroDataList[(int)type] != null)
			{
				// 영웅 모델 제거.
				if (_heroModelList [(int)type] != null)
				{
					GameObject.Destroy (_heroModelList [(int)type].Model);
					_heroModelList [(int)type] = null;
				}

				// 체크.
				var item = _heroMixHeroList.FindItem(_heroDataList[((int)type)]);
				
				if (item != null)
					item.SetCheckMark(false);
				else
					_heroDataList[((int)type)].IsCheck = false;
				
				_heroDataList[((int)type)] = null;
			}

			// Removing either hero hides the mix button and the preview, since a mix needs both.
			NGUITools.SetActive(_mixBtn.gameObject, false);
			NGUITools.SetActive(_mixExpect, false);
			NGUITools.SetActive(_heroMixHeroInfoList[(int)type].gameObject, false);
			NGUITools.SetActive(_heroMixHeroNameTagContainerList[(int)type].gameObject, false);
			NGUITools.SetActive(_sameInfo, false);
		}

		if (_heroDataList[(int)MixEnchantPositionType.BASE] == null && _heroDataList[(int)MixEnchantPositionType.MATERIAL] == null)
		{
			NGUITools.SetActive(_enchantStartInfo, true);
		}
		else
		{
			NGUITools.SetActive(_enchantStartInfo, false);
		}
	}

	/// <summary>
	/// Recomputes affordability against the same fixed 1000 cost and updates the owned mana label.
	/// </summary>
	public void RefreshButton()
	{
		int cost = 1000;
		
		if (cost <= ClassSingleton<LordManager>.Instance.ManaStone)
		{
			_costManaStoneLabel.color = Color.white;
			_errorCode = Constant.ErrorCode.SUCCESS;
		}
		else
		{
			_requireCost = cost - (int)ClassSingleton<LordManager>.Instance.ManaStone;
			_costManaStoneLabel.color = Constants.NEGATIVE_COLOR;
			_errorCode = Constant.ErrorCode.NOT_ENOUGH_MANA;
		}
		_costManaStoneLabel.text = Constants.ConvertCommaNnumber(cost);

		_manaStoneLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.ManaStone);


	}
}

/// <summary>
/// Shows the combined hero the server returned, with its model on the village's success position.
/// </summary>
[System.Serializable]
class HeroMixSuccessPanel
{
	[SerializeField]
	private GameObject _heroMixSuccessPanel =null;

	[SerializeField]
	private UILabel _titleLabel =null;

	[SerializeField]
	private UILabel _heroNameLabel =null;

	[SerializeField]
	private HeroMixEnchantHeroInfo _heroInfo =null;

	private Hero _hero =null;

	private HeroModel _heroModel =null;

	/// <summary>
	/// SetHeroInfo must run first. It builds _hero, which the model export uses, and registers it
	/// so that GetHero can find it by Srl. Afterwards _hero is cleared while _heroModel is kept for
	/// Close.
	/// </summary>
	public void Open(CHero heroServerData)
	{
		LimitedSingleton<VillageController>.Instance.SuccHeroPosition.SetActive (true);

		SetHeroInfo(heroServerData);

		_heroModel = _hero.ExportModel ();
		_heroModel.Model.transform.parent = LimitedSingleton<VillageController>.Instance.SuccHeroPosition.transform;
		_heroModel.Model.transform.localPosition = Vector3.zero;
		_heroModel.Model.transform.localRotation = Quaternion.Euler (0f, 180f, 0f);

		if (_heroModel.Model.GetComponent<Animation> ().GetClip ("Deck") != null) 
		{
			if (_heroModel.Face != null) _heroModel.Face.GetComponent<Animation> ().CrossFade ("Deck");
			_heroModel.Model.GetComponent<Animation> ().CrossFade ("Deck");
			if (_heroModel.Horse != null)
			{
				_heroModel.Horse.GetComponent<Animation> ().CrossFade ("Deck");
			}
		} 
		else 
		{
			if (_heroModel.Face != null) _heroModel.Face.GetComponent<Animation> ().CrossFade ("Idle");
			_heroModel.Model.GetComponent<Animation> ().CrossFade ("Idle");
			if (_heroModel.Horse != null)
			{
				_heroModel.Horse.GetComponent<Animation> ().CrossFade ("Idle");
			}
		}

		Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(heroServerData.Srl);

		_heroNameLabel.text = string.Format("{0}", hero.FixedData.Name);
		_hero = null;

		NGUITools.SetActive(_heroMixSuccessPanel, true);
	}

	/// <summary>
	/// Touches no model when none was spawned, which lets HeroMixWindow.Open call it to reset the
	/// screen.
	/// </summary>
	public void Close()
	{
		if (_heroModel != null)
		{
			GameObject.Destroy (_heroModel.Model);
			_heroModel = null;
		}

		LimitedSingleton<VillageController>.Instance.SuccHeroPosition.SetActive (false	);

		NGUITools.SetActive(_heroMixSuccessPanel, false);
	}

	/// <summary>
	/// Builds a new Hero from the server data, shows it in the info widget and adds it to
	/// HeroManager.
	/// </summary>
	private void SetHeroInfo(CHero heroServerData)
	{
		_hero = new Hero();
		_hero.ImportServerData(heroServerData);
		_heroInfo.SetData(_hero);

		ClassSingleton<HeroManager>.Instance.AddHero(_hero);
	}
}

public class HeroMixWindow : UIWindowBase 
{
	[SerializeField]
	private HeroMixPanel _heroMixPanel =null;

	[SerializeField]
	private HeroMixSuccessPanel _heroMixSuccessPanel =null;

	[SerializeField]
	private GameObject _whiteOutFadeIn =null;

	[SerializeField]
	private GameObject _whiteOutFadeOut =null;

	[SerializeField]
	private TweenAlpha _whiteOutFadeInEffect =null;

	[SerializeField]
	private TweenAlpha _whiteOutFadeOutEffect =null;

	[SerializeField]
	private AudioSource _bgm =null;

	// 임시 저장용.
	private CHero _heroServerData;

	/// <summary>
	/// Enters the elf village, hides the base UI and resets to the mix panel. Music plays at half
	/// volume or is muted, depending on the BGM option. ClickBackBtn is registered as the back
	/// handler under this object's name.
	/// </summary>
	public override void Open(UIParam param)
	{
		LimitedSingleton<VillageController>.Instance.OpenElfVillage();
		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(false);
		_heroMixPanel.Open();
		_heroMixSuccessPanel.Close();

		if (Singleton<OptionManager>.Instance.IsBGMSound == true)
			_bgm.volume = 0.5f;
		else
			_bgm.volume = 0f;
		
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, gameObject.name);
	}

	public override void Close()
	{
		_heroMixPanel.Close();
		_heroMixSuccessPanel.Close();

		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(true);
		LimitedSingleton<VillageController>.Instance.CloseElfVillage();
	}

	/// <summary>
	/// Removes the back handler before closing the window.
	/// </summary>
	public void ClickBackBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);
		LimitedSingleton<UIManager>.Instance.CloseWindow();
	}

	public void ClickMixBtn()
	{
		_heroMixPanel.ClickMixBtn();
	}

	/// <summary>
	/// The row shows a check only when SetHero accepted the hero.
	/// </summary>
	public void ClickHeroMixListItem(HeroMixEnchantHeroListItem item)
	{
		item.SetCheckMark(_heroMixPanel.SetHero(item.Data));
	}

	public void ClickBaseHeroNameTag()
	{
		_heroMixPanel.ExceptHero(MixEnchantPositionType.BASE);
	}

	public void ClickMaterialHeroNameTag()
	{
		_heroMixPanel.ExceptHero(MixEnchantPositionType.MATERIAL);
	}

	/// <summary>
	/// Reopening rebuilds both slots and the hero list from HeroManager, which now holds the new
	/// hero.
	/// </summary>
	public void ClickConfirmBtn()
	{
		_heroMixSuccessPanel.Close();
		_heroMixPanel.Open();
		_heroServerData = null;
	}

	/// <summary>
	/// Stores the server's hero for use once the fade in ends, then shows the combine effect and
	/// starts the fade in.
	/// </summary>
	public void SetMixResult(CHero heroServerData)
	{
		_heroServerData = heroServerData;

		LimitedSingleton<VillageController>.Instance.HeroMixEnchantEffect.SetActive(true);
		NGUITools.SetActive(_whiteOutFadeIn, true);
		_whiteOutFadeInEffect.PlayForward();
	}

	/// <summary>
	/// Needs _heroServerData from SetMixResult. It swaps the panels, then rewinds the fade in for
	/// the next mix before playing the fade out.
	/// </summary>
	public void OnFinishWhiteOutFadeInEffect()
	{
		_heroMixPanel.Close();
		_heroMixSuccessPanel.Open(_heroServerData);

		LimitedSingleton<VillageController>.Instance.HeroMixEnchantEffect.SetActive(false);
		NGUITools.SetActive(_whiteOutFadeOut, true);
		NGUITools.SetActive(_whiteOutFadeIn, false);
		_whiteOutFadeInEffect.ResetToBeginning();
		_whiteOutFadeOutEffect.PlayForward();
	}

	/// <summary>
	/// Rewinds the fade-out tween so the next mix can play it from the start.
	/// </summary>
	public void OnFinishWhiteOutFadeOutEffect()
	{
		NGUITools.SetActive(_whiteOutFadeOut, false);
		_whiteOutFadeOutEffect.ResetToBeginning();
	}
}
