/*
 * Fills an item detail panel from a PictorialBookItemData and ties its closing to the shared
 * back-button handler. Open shows the panel and sets, in order, the rank sprite, icon texture,
 * attack elemental, defence elemental rows, stat rows, acquisition text from the "item" CSV table
 * and profile text. It registers Close with OptionManager only at the very end. Close removes that
 * registration and hides the panel, so each Open that reaches the end should be matched by a
 * Close.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
class ItemInfoPanel
{
	[SerializeField]
	private GameObject _itemInfoPanel;
	[SerializeField]
	private UISprite _rankSprite;
	[SerializeField]
	private UITexture _itemIconTexture;
	[SerializeField]
	private GameObject _attackElemental;
	[SerializeField]
	private UISprite _attackElementalSprite;
	[SerializeField]
	private UILabel _attackElementalLabel;
	[SerializeField]
	private GameObject _defenceElemental;
	[SerializeField]
	private UILabel[] _defenceElementalLabel;
	[SerializeField]
	private UILabel[] _defenceElementalValueLabel;
	[SerializeField]
	private UILabel _nameLabel;
	[SerializeField]
	private List<UISprite> _statusSpriteList;
	[SerializeField]
	private List<UILabel> _statusLabelList;
	[SerializeField]
	private List<UILabel> _statusValueLabelList;
	[SerializeField]
	private UILabel _takeWaysLabel;
	[SerializeField]
	private UILabel _profileLabel;

	/// <summary>
	/// gameobjectName is handed to OptionManager together with Close when the back-button callback
	/// is registered at the end of this method.
	/// </summary>
	public void Open(PictorialBookItemData data ,string gameobjectName)
	{
		NGUITools.SetActive(_itemInfoPanel, true);
		_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(data.Rank);

		_itemIconTexture.mainTexture 
			= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(
			"ArtAsset/UI/ItemIcon", data.ItemIconName);

		// The elemental enum value is used directly as an index into ELEMENTAL_COLOR_LIST and
		// ELEMENTAL_TYPE_NAME_ID_LIST, so those lists need an entry at every enum value that can
		// reach this line.
		if(data.AttackElementalType != Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_NONE)
		{
			NGUITools.SetActive(_attackElemental, true);

			_attackElementalSprite.spriteName
				= Constants.EnumToString<Constant.ELEMENTAL_TYPE>(data.AttackElementalType);
			_attackElementalLabel.color = Constants.ELEMENTAL_COLOR_LIST[(int)data.AttackElementalType];
			_attackElementalLabel.stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[(int)data.AttackElementalType];
		}
		else
		{
			NGUITools.SetActive(_attackElemental, false);
		}

		UnitDefenceElemental defenceElemental = data.ItemDefenceElemental;
		bool bDefenceElementalCheck = false;
		// Only armor item types show the defence block; for any other type it is hidden and its
		// labels keep whatever they held before.
		bDefenceElementalCheck = Util.IsArmorItem(data.ItemType);
		if (bDefenceElementalCheck)
		{
			NGUITools.SetActive(_defenceElemental, true);

			// Row i shows elemental type i + 1, so entry 0 of the name and color lists is never
			// used here, and both label arrays need at least DefenceElementalList.Count entries.
			// For example, -10 shows "-10%" in the negative color, 15 shows "+15%" in the positive
			// color, and 0 shows "0%" in the default color.
			for (int i = 0; i < defenceElemental.DefenceElementalList.Count; ++i)
			{
				_defenceElementalLabel[i].stringId
					= Constants.ELEMENTAL_TYPE_NAME_ID_LIST[i + 1];
				_defenceElementalLabel[i].color
					= Constants.ELEMENTAL_COLOR_LIST[i + 1];
				if (defenceElemental.DefenceElementalList[i] != 0)
				{
					if (defenceElemental.DefenceElementalList[i] < 0)
					{
						_defenceElementalValueLabel[i].color = Constants.NEGATIVE_COLOR;
						_defenceElementalValueLabel[i].text
							= String.Format("{0}%", defenceElemental.DefenceElementalList[i]);
					}
					else
					{
						_defenceElementalValueLabel[i].color = Constants.POSITIVE_COLOR;
						_defenceElementalValueLabel[i].text
							= String.Format("+{0}%", defenceElemental.DefenceElementalList[i]);
					}
				}
				else
				{
					_defenceElementalValueLabel[i].color = Constants.DEFAULT_COLOR;
					_defenceElementalValueLabel[i].text
						= String.Format("{0}%", defenceElemental.DefenceElementalList[i]);
				}
			}
		}
		else
		{
			NGUITools.SetActive(_defenceElemental, false);
		}
		_nameLabel.text = data.Name;


		UnitStatus unitStatus = data.Status;

		int index = 0;
		// Every stat slot is hidden first so that unused slots stay hidden. index then counts the
		// filled slots: with HP 0 and ATK 5, ATK goes into slot 0.
		for(int i = 0; i < _statusSpriteList.Count; ++i)
		{
			NGUITools.SetActive(_statusSpriteList[i].gameObject, false);
		}

		// Each stat fills slot index only when its value is nonzero. The three slot lists
		// therefore need as many entries as there are nonzero stats, up to four. Negative values
		// print as they are, and zero or positive values get a leading plus.
		if (unitStatus.HP != 0)
		{
			NGUITools.SetActive(_statusSpriteList[index].gameObject, true);

			_statusSpriteList[index].spriteName
				= Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_HP);

			_statusLabelList[index].text = "HP";

			if (unitStatus.HP < 0)
			{
				_statusValueLabelList[index].color 
					= Constants.NEGATIVE_COLOR;
				_statusValueLabelList[index].text 
					= String.Format("{0}", unitStatus.HP);
			}
			else
			{
				_statusValueLabelList[index].color
					= Constants.POSITIVE_COLOR;
				_statusValueLabelList[index].text
					= String.Format("+{0}", unitStatus.HP);
			}

			++index;
		}

		if(unitStatus.ATK != 0)
		{
			NGUITools.SetActive(_statusSpriteList[index].gameObject, true);

			_statusSpriteList[index].spriteName 
				= Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_ATK);

			_statusLabelList[index].text = "ATK";

			if(unitStatus.ATK < 0)
			{
				_statusValueLabelList[index].color 
					= Constants.NEGATIVE_COLOR;
				_statusValueLabelList[index].text 
					= String.Format("{0}", unitStatus.ATK);
			}
			else
			{
				_statusValueLabelList[index].color
					= Constants.POSITIVE_COLOR;
				_statusValueLabelList[index].text
					= String.Format("+{0}", unitStatus.ATK);
			}

			++index;
		}



		if (unitStatus.DEF != 0)
		{
			NGUITools.SetActive(_statusSpriteList[index].gameObject, true);

			_statusSpriteList[index].spriteName
				= Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_DEF);

			_statusLabelList[index].text = "DEF";

			if(unitStatus.DEF < 0)
			{
				_statusValueLabelList[index].color 
					= Constants.NEGATIVE_COLOR;
				_statusValueLabelList[index].text 
					= String.Format("{0}", unitStatus.DEF);
			}
			else
			{
				_statusValueLabelList[index].color
					= Constants.POSITIVE_COLOR;
				_statusValueLabelList[index].text
					= String.Format("+{0}", unitStatus.DEF);
			}

			++index;
		}

		if (unitStatus.DEX != 0)
		{
			NGUITools.SetActive(_statusSpriteList[index].gameObject, true);

			_statusSpriteList[index].spriteName
				= Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_DEX);

			_statusLabelList[index].text = "DEX";



			if (unitStatus.DEX < 0)
			{
				_statusValueLabelList[index].color
					= Constants.NEGATIVE_COLOR;
				_statusValueLabelList[index].text
					= String.Format("{0}", unitStatus.DEX);
			}
			else
			{
				_statusValueLabelList[index].color
					= Constants.POSITIVE_COLOR;
				_statusValueLabelList[index].text
					= String.Format("+{0}", unitStatus.DEX);
			}

			++index;
		}



		CSVData itemCSVData 
			= ClassSingleton<CSVDataManager>.Instance.GetData("item");
		string gainInfoID = Util.GetTextFromCSV(itemCSVData, data.ID, "GAIN_INFO_ID");
		// When the item has no GAIN_INFO_ID, the error is logged and Open returns here, so the
		// profile text is not set and the back-button callback is not registered.
		if (string.IsNullOrEmpty(gainInfoID))
		{
			Debug.LogError(
				"ItemInfoPanel.Open , dataid:"
				+ data.ID + ", key column:GAIN_INFO_ID");
			return;
		}
		else
		{
			// Entries separated by '/' become numbered lines, and each number is wrapped in NGUI
			// color tags. For example, "A/B" becomes "1.A", a newline, then "2.B". A newline is
			// added after every entry except the last.
			string[] takeWayCountArray = gainInfoID.Split('/');
			gainInfoID = string.Empty;

			for (int i = 0; i < takeWayCountArray.Length; ++i)
			{
				if (i != 0)
				{
					gainInfoID
						= String.Format("{0}[ff5050]{1}.[ffffff]{2}", gainInfoID, i + 1, takeWayCountArray[i]);
				}
				else
				{
					gainInfoID
						= String.Format("[ff5050]{0}.[ffffff]{1}", i + 1, takeWayCountArray[i]);
				}

				if (i != takeWayCountArray.Length - 1)
				{
					gainInfoID
						= String.Format("{0}\n", gainInfoID);
				}
			}

			_takeWaysLabel.text = gainInfoID;
		}

		_profileLabel.text = data.Profile;


		Singleton<OptionManager>
			.Instance.ImportFuncProcessingBackBtn(Close, gameobjectName);
	}

	/// <summary>
	/// Removes the callback added by Open, then hides the panel. The window also calls this during
	/// its own Open so that it starts with the panel hidden.
	/// </summary>
	public void Close()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(Close);
		NGUITools.SetActive(_itemInfoPanel, false);
	}
}
