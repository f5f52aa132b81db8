/*
 * Drives a hero detail panel: it fills labels and sprites for one hero, hangs that hero's 3D model
 * under a shared anchor that a mouse-spin component rotates, and plays the model's animations.
 * Init must run before Open, because Open and the model methods use the anchor that Init looks up.
 * Open rebuilds the model only when a different hero is passed, and Close and ReflashModel destroy
 * it and reset the anchor. Equip and soldier actions are passed on to two child sub-windows that
 * this panel opens and closes.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BasicInfoControl
{
	[SerializeField] private UILabel _nameLabel = null;
	[SerializeField] private UISprite _classSprite = null;
	[SerializeField] private UILabel _classNameLabel = null;
	[SerializeField] private UILabel _listCountLabel = null;
	[SerializeField] private UILabel _listMaxCountLabel = null;
	[SerializeField] private UISprite _rankSprite = null;
	[SerializeField] private GameObject _twinkleContainer = null;
	[SerializeField] private SpinWithMouseAndCameraMove _spinWithMouse = null;
	[SerializeField] private GameObject _includingDeckBtn = null;
	[SerializeField] private GameObject _exceptDeckBtn = null;

	[SerializeField] private EquipItemSubWindow _equipItemSubWindow = null;
	[SerializeField] private SoldierInfoSubWindow _soldierInfoSubWindow = null;
    [SerializeField] private GameObject _trainingMark = null;

	private GameObject _heroInfoPosition = null;
	private Hero _hero = null;
	private HeroModel _heroModel = null;
	public bool IsTraining { get { return _trainingMark.activeSelf; } }
    
	/// <summary>
	/// Set by PlayAnimateHeroModel; while true, Update switches to the idle clip once the body
	/// animation stops.
	/// </summary>
	private bool _isAnimate = false;

	/// <summary>
	/// Takes the main scene's anchor when that instance exists, otherwise the village controller's,
	/// and points the spin component at it.
	/// </summary>
	public void Init()
	{
		if(SceneMain.Instance != null)
		{
			_heroInfoPosition = SceneMain.Instance.HeroInfoPosition;
		}
		else
		{
			_heroInfoPosition = LimitedSingleton<VillageController>.Instance.HeroInfoPosition;
		}
		
		_spinWithMouse.target = _heroInfoPosition.transform;
	}
	
	public void HeroCameraReset()
	{
		_spinWithMouse.CameraReset();
	}

	/// <summary>
	/// Shows a one-based position, so index 0 of 5 reads "1" and "/5".
	/// </summary>
	public void SetHeroCount(int nIndex, int nMaxCount)
	{
		_listCountLabel.text = string.Format("{0}", nIndex + 1);
		_listMaxCountLabel.text = string.Format("/{0}", nMaxCount);
	}

	public void Open(Hero hero, int index, int maxCount, bool bInventory)
	{
		// A reference check keeps the current model and equip window when the same hero is opened
		// again just to refresh labels; a new hero has the old model destroyed before its own is
		// built.
		if(_hero != hero)
		{
			HeroModelClear();
		
			_hero = hero;
			HeroModelSetting();
		
			_equipItemSubWindow.Close();
        }
		
		_classSprite.spriteName = Constants.EnumToString<Constant.JOB_CLASS>(_hero.FixedData.JobClass);
		_classNameLabel.text = _hero.FixedData.ClassName;
		// The inventory view hides the list counter; other views show the hero's place among
		// maxCount.
		if(bInventory == false)
		{
			NGUITools.SetActive(_listCountLabel.gameObject, true);
			NGUITools.SetActive(_listMaxCountLabel.gameObject, true);
			SetHeroCount(index, maxCount);
		}
		else
		{
			NGUITools.SetActive(_listCountLabel.gameObject, false);
			NGUITools.SetActive(_listMaxCountLabel.gameObject, false);
		}

		// An enchant count of 3 turns the name into "Name +3"; zero shows the bare name.
		if(_hero.LiquidData.EnchantCount != 0)
			_nameLabel.text = string.Format("{0} +{1}", _hero.FixedData.Name, _hero.LiquidData.EnchantCount);
		else
			_nameLabel.text = _hero.FixedData.Name;

		_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(_hero.LiquidData.Rank);
		// Only ranks A, S and SS turn on the twinkle effect.
		switch(_hero.LiquidData.Rank)
		{
		case Constant.COMMON_RANK.CR_A:
		case Constant.COMMON_RANK.CR_S:
		case Constant.COMMON_RANK.CR_SS:
			NGUITools.SetActive(_twinkleContainer, true);
			break;
			
		default:
			NGUITools.SetActive(_twinkleContainer, false);
			break;
		}

		if(_includingDeckBtn != null && _exceptDeckBtn != null)
		{
			NGUITools.SetActive(_includingDeckBtn, false);
			NGUITools.SetActive(_exceptDeckBtn, false);
        }
        if (GSingleton<UserManager>.UniqueInstance.TrainingManager.dictTrainingByHero.ContainsKey(_hero.FixedData.Srl) == true)
        {
            NGUITools.SetActive(_trainingMark, true);
        }
        else
        {
            NGUITools.SetActive(_trainingMark, false);
        }
	}

	public void Close()
	{
		HeroModelClear();

		_equipItemSubWindow.Close();
		
		_hero = null;
	}

	/// <summary>
	/// Unity does not call this by itself because the class is not a MonoBehaviour, so the owner
	/// must call it each frame.
	/// </summary>
	public void Update()
	{
		if(_isAnimate == true)
		{
			// When a tracked one-shot clip such as Victory ends, fall back to the looping idle
			// clip, which also stops tracking.
			if(_heroModel.Model.GetComponent<Animation>().isPlaying == false)
				PlayAnimateHeroModel("Idle", false);
		}
	}
	
	public void PlayAnimateHeroModel(string animateKey, bool trackingAnimate)
	{
		// Models that have a Deck clip play Deck instead of Idle and Deck_Victory instead of
		// Victory; other keys pass through unchanged.
		if(_heroModel.Model.GetComponent<Animation>().GetClip("Deck") != null)
		{
			if(animateKey == "Idle")
				animateKey = "Deck";
			else if(animateKey == "Victory")
				animateKey = "Deck_Victory";
		}
		
		if (_heroModel.Face != null) _heroModel.Face.GetComponent<Animation>().CrossFade(animateKey);
		_heroModel.Model.GetComponent<Animation>().CrossFade(animateKey);
		if(_heroModel.Horse != null)
			_heroModel.Horse.GetComponent<Animation>().CrossFade(animateKey);
		
		_isAnimate = trackingAnimate;
	}

	private void HeroModelSetting()
	{
		// Lowers the model by half its class height so it sits centred on the anchor, then gives
		// the anchor a fixed 200-degree yaw and unit scale.
		_heroModel = _hero.ExportModel();
		_heroModel.Model.transform.parent = _heroInfoPosition.transform;
		_heroModel.Model.transform.localPosition = new Vector3(0, -Constants.GetModelHalfHeight(_hero.FixedData.JobClass), 0);
		_heroInfoPosition.transform.localRotation = Quaternion.Euler(0, 200, 0);
		_heroInfoPosition.transform.localScale = Vector3.one;
		if(_heroModel.Model.GetComponent<Animation>().GetClip("Deck") != null)
		{
			if (_heroModel.Face != null) _heroModel.Face.GetComponent<Animation>().CrossFade("Deck");
			_heroModel.Model.GetComponent<Animation>().CrossFade("Deck");
			if(_heroModel.Horse != null)
				_heroModel.Horse.GetComponent<Animation>().CrossFade("Deck");
		}
		else
		{
			if (_heroModel.Face != null) _heroModel.Face.GetComponent<Animation>().CrossFade("Idle");
			_heroModel.Model.GetComponent<Animation>().CrossFade("Idle");
			if(_heroModel.Horse != null)
				_heroModel.Horse.GetComponent<Animation>().CrossFade("Idle");
		}
		
		// Knights have the shadow hidden on the horse object; every other class has it hidden on
		// the model itself.
		if(_hero.FixedData.JobClass != Constant.JOB_CLASS.JC_KNIGHT)
			_heroModel.Model.transform.FindChild("Shadow").gameObject.SetActive(false);
		else
			_heroModel.Horse.transform.FindChild("Shadow").gameObject.SetActive(false);
	}

	/// <summary>
	/// Does nothing when no model exists; otherwise it destroys the model and returns the anchor to
	/// zero rotation, so the next model starts from a known pose.
	/// </summary>
	private void HeroModelClear()
	{
		if(_heroModel != null)
		{
			GameObject.Destroy(_heroModel.Model);
			_heroModel = null;
			_heroInfoPosition.transform.localRotation = Quaternion.Euler(0, 0, 0);
			_heroInfoPosition.transform.localScale = Vector3.one;
		}
	}
	
	public void ReflashModel()
	{
		HeroModelClear();
		HeroModelSetting();
	}

	/// <summary>
	/// Puts the chosen item on the shown hero. When it came from another hero (targetHeroSrl
	/// non-zero), that hero gets targetItemSrl back, or the base item for the slot when that Srl is
	/// 0.
	/// </summary>
	public void EquipItem(Int64 currentItemSrl, Int64 targetHeroSrl, Int64 targetItemSrl, int slot)
	{
		Item item = ClassSingleton<ItemManager>.Instance.GetItem(currentItemSrl);
		_hero.EquipItem(item);

		if(targetHeroSrl != 0)
		{
			Item targetItem = null;
			Hero targetHero = ClassSingleton<HeroManager>.Instance.GetHero(targetHeroSrl);
			if(targetItemSrl != 0)
			{
				targetItem = ClassSingleton<ItemManager>.Instance.GetItem(targetItemSrl);
			}
			else
			{
				targetItem = ClassSingleton<BaseItemManager>.Instance.ExportItem(targetHero.FixedData.JobClass, targetHero.FixedData.Gender, (Constant.EQUIP_SLOT)slot);
			}
			
			targetHero.EquipItem(targetItem);
		}
		
		_equipItemSubWindow.Close();
	}

	public void OpenEquipItemSubWindow(int slotItem)
	{
		// slotItem indexes the hero's slot list, and the sub-window opens on the item held in that
		// slot.
		_equipItemSubWindow.Open(_hero.ItemSlotList[slotItem].Item);
	}

	public void CloseEquipItemSubWindow()
	{
		_equipItemSubWindow.Close();
	}

	public void OpenSoldierInfoSubWindow()
	{
		_soldierInfoSubWindow.Open(_hero);
	}

	public void CloseSoldierInfoSubWindow()
	{
		_soldierInfoSubWindow.Close();
	}
}
