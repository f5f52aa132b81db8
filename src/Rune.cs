/*
 * RuneData describes one entry in the rune-picking list: rune ID, count limit, the required and
 * current structure level, the structure type name, and the owned RuneItem if there is one. Rune
 * draws one such entry and sets ErrorCode, which decides whether the entry can be picked.
 * ErrorCode is SUCCESS only when a RuneItem is present, its unused count (Count minus UsingCount)
 * is not 0, and the structure level meets the requirement.
 */
using UnityEngine;

public class RuneData
{
	public RuneData()
	{
		// These -1 defaults matter because Rune.SetData hides any entry whose ID is 0 or less. An
		// untouched RuneData therefore shows nothing.
		ID = -1;
		MaxCount = -1;
		NeedStructureLevel = -1;
		StructureLevel = -1;
		StructureTypeName = string.Empty;
		RuneItem = null;
	}

	public int ID
	{
		get;
		set;
	}

	public int MaxCount
	{
		get;
		set;
	}

	public int NeedStructureLevel
	{
		get;
		set;
	}

	public int StructureLevel
	{
		get;
		set;
	}

	public string StructureTypeName
	{
		get;
		set;
	}

	public RuneItem RuneItem
	{
		get;
		set;
	}
}

public class Rune : MonoBehaviour 
{
	[SerializeField]
	private UILabel _nameLabel;
	[SerializeField]
	private UITexture _itemIconTexture;
	[SerializeField]
	private UILabel _countLabel;
	[SerializeField]
	private GameObject _disable;
	[SerializeField]
	private UILabel _needStructureLevelLabel;

	private RuneData _data;
	public RuneItem Data
	{
		get
		{
			// SetData must run first, since _data stays null until then. For a rune the player
			// does not own, this returns null.
			return _data.RuneItem;
		}
	}

	private Constant.ErrorCode _errorCode;
	public Constant.ErrorCode ErrorCode
	{
		get
		{
			return _errorCode;
		}
	}
	
	public void SetData(RuneData data)
	{
		_data = data;

		// This hides unused entries, such as the second half of the last row when the rune count
		// is odd. ErrorCode keeps its previous value here.
		if(_data.ID <= 0)
		{
			NGUITools.SetActive(this.gameObject, false);
			return;
		}

		NGUITools.SetActive(this.gameObject, true);

		if(_data.RuneItem != null)
		{
			_nameLabel.text = _data.RuneItem.FixedData.Name;
			_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon",
																									_data.RuneItem.FixedData.ItemIconName);
			_errorCode = Constant.ErrorCode.SUCCESS;
			
			// The free amount is Count minus UsingCount. It is shown in the positive colour when
			// it reaches MaxCount and in the negative colour below it. Count 5, UsingCount 2,
			// MaxCount 3 gives "3/3" in the positive colour; Count 3, UsingCount 2 gives "1/3" in
			// the negative colour. "[ffffff]" turns the slash and the limit back to white.
			if(_data.RuneItem.FixedData.MaxCount <= _data.RuneItem.LiquidData.Count - _data.RuneItem.LiquidData.UsingCount)
			{
				_countLabel.text = string.Format("{0}{1}[ffffff]/{2}", Constants.ColorToHex(Constants.OVER_POSITIVE_COLOR), 
																_data.RuneItem.LiquidData.Count - _data.RuneItem.LiquidData.UsingCount,
																_data.RuneItem.FixedData.MaxCount);
			}
			else
			{
				_countLabel.text = string.Format("{0}{1}[ffffff]/{2}", Constants.ColorToHex(Constants.NEGATIVE_COLOR),
																_data.RuneItem.LiquidData.Count - _data.RuneItem.LiquidData.UsingCount,
																_data.RuneItem.FixedData.MaxCount);
			}

			// An owned rune whose copies are all in use still cannot be picked.
			if(_data.RuneItem.LiquidData.Count - _data.RuneItem.LiquidData.UsingCount == 0)
			{
				_errorCode = Constant.ErrorCode.RUNE_ITEM_NOT_EXIST;
			}
		}
		else
		{
			// For a rune the player does not own, the name and icon come from the "rune" CSV row
			// for the ID. The count shows as 0 against the MaxCount stored in RuneData.
			CSVData runeCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("rune");
			string iconName = runeCSVData.GetStringValue(_data.ID, CSVData.Key.ICON);

			_nameLabel.stringId = runeCSVData.GetIntValue(_data.ID, CSVData.Key.NAME_ID);
			_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon",
																										iconName);
			_countLabel.text = string.Format("{0}0[ffffff]/{1}", Constants.ColorToHex(Constants.NEGATIVE_COLOR),
																_data.MaxCount);
			_errorCode = Constant.ErrorCode.RUNE_ITEM_NOT_EXIST;
		}

		// This check follows both branches and can override a SUCCESS set above. For example, a
		// required level of 5 with a structure level of 3 shows the overlay and the required-level
		// text.
		if(_data.NeedStructureLevel <= _data.StructureLevel)
		{
			NGUITools.SetActive(_disable, false);
		}
		else
		{
			NGUITools.SetActive(_disable, true);
			_needStructureLevelLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_LEVLE), 
															_data.StructureTypeName, _data.NeedStructureLevel);

			_errorCode = Constant.ErrorCode.RUNE_ITEM_NOT_EXIST;
		}
	}
}
