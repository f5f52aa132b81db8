/*
 * Shows one hero soul piece and sends a combine request for it. SetData hides entries whose ID is
 * zero or below. Otherwise it fills the display from the owned MaterialItem, or, for unowned
 * pieces, from the piece and hero tables with a count of 0 out of MaxCount. It also stores an
 * error code: SUCCESS requires an owned piece at its MaxCount, and the inn-level check runs last
 * and overrides the other results. ClickHeroSoulContainer acts on that code, so SetData must run
 * first.
 */
using UnityEngine;
using NetworkModule;

public class HeroSoulData
{
	/// <summary>
	/// The default ID of -1 marks an empty slot that SetData hides, and CR_NONE is used as the rank
	/// until one is set.
	/// </summary>
	public HeroSoulData()
	{
		ID = -1;
		CompleteID = -1;
		MaxCount = 0;
		InnLevel = -1;
		Rank = Constant.COMMON_RANK.CR_NONE;
		NeedStructureLevel = 0;
		MaterialItem = null;
	}
	
	public int ID { set; get; }
	public int CompleteID { set; get; }
	public int MaxCount { set; get; }
	public int InnLevel { set; get; }
	public Constant.COMMON_RANK Rank { set; get; }
	public int NeedStructureLevel { set; get; }
	public MaterialItem MaterialItem { set; get; }
}

public class HeroSoul : MonoBehaviour
{
	[SerializeField] private GameObject _heroSoulContainer;
	[SerializeField] private UILabel _nameLabel;
	[SerializeField] private UITexture _portraitTexture;
	[SerializeField] private UILabel _countLabel;
	[SerializeField] private UISprite _rankSprite;
	[SerializeField] private GameObject _disable;
	[SerializeField] private UILabel _needStructureLevelLabel;
	
	private HeroSoulData _data;
	private Constant.ErrorCode _errorCode;

	public void SetData(HeroSoulData data)
	{
		_data = data;
		if(_data.ID <= 0)
		{
			NGUITools.SetActive(_heroSoulContainer, false);
			return;
		}
		else
		{
			NGUITools.SetActive(_heroSoulContainer, true);
		}			

		if(_data.MaterialItem != null)
		{
			_nameLabel.text = _data.MaterialItem.FixedData.Name;
			_portraitTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(_data.MaterialItem.FixedData.ItemIconAsset, _data.MaterialItem.FixedData.ItemIconName);
			_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(_data.MaterialItem.FixedData.Rank);

			if(_data.MaterialItem.FixedData.MaxCount <= _data.MaterialItem.LiquidData.Count)
			{
				// The ColorToHex prefix colours the owned count, and the NGUI [ffffff] tag turns
				// the "/max" part white. For example, 10 of 10 shows a coloured "10" followed by a
				// white "/10".
				_countLabel.text = string.Format("{0}{1}[ffffff]/{2}", Constants.ColorToHex(Constants.OVER_POSITIVE_COLOR), _data.MaterialItem.LiquidData.Count, _data.MaterialItem.FixedData.MaxCount);
				_errorCode = Constant.ErrorCode.SUCCESS;
			}
			else
			{
				_countLabel.text = string.Format("{0}{1}[ffffff]/{2}", Constants.ColorToHex(Constants.NEGATIVE_COLOR), _data.MaterialItem.LiquidData.Count, _data.MaterialItem.FixedData.MaxCount);
				_errorCode = Constant.ErrorCode.PIECE_NOT_ENOUGH_COUNT;
			}
		}
		else
		{
			CSVData pieceData = ClassSingleton<CSVDataManager>.Instance.GetData("piece");
			CSVData heroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");

			string assetUrl = heroData.GetStringValue(_data.CompleteID, "PORTRAIT");

			_nameLabel.stringId = pieceData.GetIntValue(_data.ID, "NAME_ID");
			_portraitTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", assetUrl);
			// Pieces that are not owned always show 0 in the negative colour and cannot be
			// combined.
			_countLabel.text = string.Format("{0}0[ffffff]/{1}", Constants.ColorToHex(Constants.NEGATIVE_COLOR), _data.MaxCount);
			_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(_data.Rank);

			_errorCode = Constant.ErrorCode.PIECE_NOT_ENOUGH_COUNT;
		}
		
		if(_data.NeedStructureLevel <= _data.InnLevel)
		{
			NGUITools.SetActive(_disable, false);
		}
		else
		{
			NGUITools.SetActive(_disable, true);
			
			_needStructureLevelLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_INN_LEVEL), _data.NeedStructureLevel);
			// A low inn level replaces both SUCCESS and PIECE_NOT_ENOUGH_COUNT.
			_errorCode = Constant.ErrorCode.PIECE_STRUCTURE_LEVEL_IS_LOW;
		}
	}

	public void ClickHeroSoulContainer()
	{
		if(_errorCode != Constant.ErrorCode.SUCCESS)
		{
			Constants.PopupErrorLineMSG(_errorCode);
			return;
		}
		
		// Once SetData has filled a slot, SUCCESS is set only in the owned-item branch, so
		// MaterialItem is non-null when this runs.
		OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_CombinePiece);
		
		// The piece's Srl is sent as an 8-byte value.
		packet.Encode8((long)_data.MaterialItem.FixedData.Srl);
		
		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}
}
