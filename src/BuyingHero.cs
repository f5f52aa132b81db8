/*
 * Shows one hero that can be bought in the inn shop and sends the purchase request when it is
 * clicked. SetData hides entries whose ID is zero or below. Otherwise it fills the name, portrait
 * and rank from the "hero" table and stores an error code from two checks. Fight money is checked
 * against cost first, then inn level against the required level, and a failed level check
 * overrides the first result. ClickBuyingHeroContainer reads that stored code, so SetData must run
 * first.
 */
using UnityEngine;
using NetworkModule;

public class BuyingHeroData
{
	/// <summary>
	/// The -1 defaults mark an unfilled slot, such as the unused second half of a list row; SetData
	/// hides any entry whose ID stays at or below zero.
	/// </summary>
	public BuyingHeroData()
	{
		ID = -1;
		HeroID = -1;
		InnLevel = -1;
		Cost = -1;
		NeedStructureLevel = 0;
	}

	public int ID { set; get; }
	public int HeroID { set; get; }
	public int InnLevel { set; get; }
	public int Cost { set; get; }
	public int NeedStructureLevel { set; get; }
}

public class BuyingHero : MonoBehaviour
{
	[SerializeField] private GameObject _buyingHeroContainer;
	[SerializeField] private UILabel _nameLabel;
	[SerializeField] private UITexture _portraitTexture;
	[SerializeField] private UILabel _costLabel;
	[SerializeField] private UISprite _rankSprite;
	[SerializeField] private GameObject _disable;
	[SerializeField] private UILabel _needStructureLevelLabel;

	private BuyingHeroData _data;
	private Constant.ErrorCode _errorCode;

	public void SetData(BuyingHeroData data)
	{
		_data = data;
		if (_data.ID <= 0)
		{
			NGUITools.SetActive(_buyingHeroContainer, false);
			return;
		}
		else
		{
			NGUITools.SetActive(_buyingHeroContainer, true);
		}

		// Hero Data
		CSVData heroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");

		// Portrait
		string assetUrl = heroData.GetStringValue(_data.HeroID, "PORTRAIT");
		
		_nameLabel.stringId = heroData.GetIntValue(_data.HeroID, "NAME_ID");
		_portraitTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", assetUrl);
		_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>((Constant.COMMON_RANK)heroData.GetIntValue(_data.HeroID, "RANK"));
		
		// Cost
		if (_data.Cost <= ClassSingleton<LordManager>.Instance.FightMoney)
		{
			// Cost equal to fight money counts as affordable.
			_costLabel.color = Color.white;
			_errorCode = Constant.ErrorCode.SUCCESS;
		}
		else
		{
			_costLabel.color = Constants.NEGATIVE_COLOR;
			_errorCode = Constant.ErrorCode.NOT_ENOUGH_FIGHT_MONEY;
		}
		
		_costLabel.text = Constants.ConvertCommaNnumber((int)_data.Cost);

		// NeedStructureLevel
		if (_data.NeedStructureLevel <= _data.InnLevel)
		{
			NGUITools.SetActive(_disable, false);
		}
		else
		{
			// This runs after the cost check, so a low inn level replaces NOT_ENOUGH_FIGHT_MONEY.
			// For example, cost 500 with 300 fight money, required level 3 and inn level 2 ends
			// with HERO_INN_LEVEL_TOO_LOW_WHEN_USE_INN_SHOP.
			NGUITools.SetActive(_disable, true);

			_needStructureLevelLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_INN_LEVEL), _data.NeedStructureLevel);
			_errorCode = Constant.ErrorCode.HERO_INN_LEVEL_TOO_LOW_WHEN_USE_INN_SHOP;
		}
	}

	public void ClickBuyingHeroContainer()
	{
		if (_errorCode != Constant.ErrorCode.SUCCESS)
		{
			Constants.PopupErrorLineMSG(_errorCode);
			return;
		}

		OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_UseInnShop);

		packet.Encode4((int)_data.ID);

		// The loading popup opens only when SendPacket reports that the packet went out.
		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}
}
