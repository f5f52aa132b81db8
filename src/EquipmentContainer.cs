/*
 * Shows the details of one item, or a placeholder text when the item is null. For an item it fills
 * the name, icon, rank sprite and enchant level. It then writes each nonzero stat, in the order
 * HP, ATK, DEF, DEX, into consecutive labels and hides the labels that are not used.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentContainer : MonoBehaviour 
{
	[SerializeField]
	private GameObject _equipmentInfoText;
	[SerializeField]
	private GameObject _equipmentInfo;
	[SerializeField]
	private UILabel _nameLabel;
	[SerializeField]
	private UITexture _itemIconTexture;
	[SerializeField]
	private UISprite _rankSprite;
	[SerializeField]
	private UILabel _enchantCountLabel;
	[SerializeField]
	private List<UILabel> _statusLabelList;

	public void SetData(Item item)
	{
		if(item != null)
		{
			NGUITools.SetActive(_equipmentInfoText, false);
			NGUITools.SetActive(_equipmentInfo, true);
			
			_nameLabel.text = item.FixedData.Name;
			
			_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon",
																											 item.FixedData.ItemIconName);	
			// The rank enum's name is used as the sprite name, so the atlas needs one sprite named
			// after each COMMON_RANK value.
			_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(item.LiquidData.Rank);
			
			// EnchantCount 3 shows "(+3)"; at 0 the label is hidden.
			if(item.LiquidData.EnchantCount != 0)
			{
				NGUITools.SetActive(_enchantCountLabel.gameObject, true);
				_enchantCountLabel.text = string.Format("(+{0})", item.LiquidData.EnchantCount);
			}
			else
			{
				NGUITools.SetActive(_enchantCountLabel.gameObject, false);
			}
			
			UnitStatus status = item.Status;
			// Every label is hidden first, so no text is left over from an item shown earlier.
			for(int i = 0; i < _statusLabelList.Count; i++)
			{
				NGUITools.SetActive(_statusLabelList[i].gameObject, false);
			}
			
			// count is the next free label, and zero stats are skipped so the used labels stay
			// packed. HP 0, ATK 10, DEF -2 gives label 0 "ATK+10" and label 1 "DEF-2". The list
			// needs as many labels as there are nonzero stats, at most four.
			int count = 0;
			
			if(status.HP != 0)
			{
				NGUITools.SetActive(_statusLabelList[count].gameObject, true);
				// Negative values carry their own minus sign, so only positive values get the "+"
				// added.
				if(status.HP > 0)
				{
					_statusLabelList[count].text = string.Format("HP+{0}", status.HP);
				}
				else
				{
					_statusLabelList[count].text = string.Format("HP{0}", status.HP);
				}
				count++;
			}
			
			if(status.ATK != 0)
			{
				NGUITools.SetActive(_statusLabelList[count].gameObject, true);
				if(status.ATK > 0)
				{
					_statusLabelList[count].text = string.Format("ATK+{0}", status.ATK);
				}
				else
				{
					_statusLabelList[count].text = string.Format("ATK{0}", status.ATK);
				}
				count++;
			}
			
			if(status.DEF != 0)
			{
				NGUITools.SetActive(_statusLabelList[count].gameObject, true);
				if(status.DEF > 0)
				{
					_statusLabelList[count].text = string.Format("DEF+{0}", status.DEF);
				}
				else
				{
					_statusLabelList[count].text = string.Format("DEF{0}", status.DEF);
				}
				count++;
			}
			
			if(status.DEX != 0)
			{
				NGUITools.SetActive(_statusLabelList[count].gameObject, true);
				if(status.DEX > 0)
				{
					_statusLabelList[count].text = string.Format("DEX+{0}", status.DEX);
				}
				else
				{
					_statusLabelList[count].text = string.Format("DEX{0}", status.DEX);
				}
				count++;
			}
		}
		else
		{
			NGUITools.SetActive(_equipmentInfoText, true);
			NGUITools.SetActive(_equipmentInfo, false);
		}
	}
}
