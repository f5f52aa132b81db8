/*
 * Sets up one research tile. SetData stores the type and id, reads the soldier or consume_item
 * row, and compares the current develop and academy levels with the research row's requirements.
 * From that it picks one of three looks: available, locked, or at the develop limit. The available
 * look has a full icon and either a "+N" name suffix with the upgrade mark or the new mark when N
 * is 0. The locked look hides the background, shows a half-transparent icon and gives the reason
 * text, and the limit look shows the reached "+N". If a name is missing, SetData logs an error and
 * returns before any widget changes; ID stays -1 until SetData runs.
 */
using UnityEngine;

public class Development : MonoBehaviour
{
	[SerializeField] GameObject	_bg;
	[SerializeField] UILabel	_nameLabel;
	[SerializeField] UITexture 	_iconTexture;
	
	[SerializeField] UILabel 	_disableLabel;
	[SerializeField] GameObject	_newMark;
	[SerializeField] GameObject	_upgradeMark;
	
	DevelopType	_developType = DevelopType.CONSUME_ITEM;
	int	_id = -1;

	public int ID
	{
		get
		{
			return _id;
		}
	}
	
	public void SetData(DevelopType developType, int id)
	{
		_developType = developType;
		_id = id;
		
		CSVData researchCSV = ClassSingleton<CSVDataManager>.Instance.GetData("research");
		// Any type other than SOLDIER takes the consume-item branch below.
		if (_developType == DevelopType.SOLDIER)
		{
			// Set info
			CSVData soldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
			
			int soldierType = soldierCSV.GetIntValue(_id, "TYPE");
			
			int requireId = soldierCSV.GetIntValue(_id, "RESEARCH_REQUIRED_ID");
			
			string soldierName = Util.GetTextFromCSV(soldierCSV, _id, "NAME_ID");
			if ( string.IsNullOrEmpty(soldierName) )
			{
				Debug.LogError("Development.SetData 1, dataid:" + _id + ", key column:NAME_ID");
				return;
			}
			
			string soldierIconName = soldierCSV.GetStringValue(_id, "ICON");

			// Soldier develop state is indexed by the row's TYPE column, while consume items are
			// indexed by their own id further down.
			int developLevel = ClassSingleton<DevelopManager>.Instance.SoldierDevelopLevelTable[soldierType];
			int academyLevel = ClassSingleton<DevelopManager>.Instance.AcademyLevel;
			
			int require_academyLevel = 0;
			int require_developLevel = 0;
			// A requireId of 0 means no requirement, so both required levels stay 0.
			if (requireId != 0)
			{
				require_academyLevel = researchCSV.GetIntValue(requireId, "LAB_LEVEL_REQUIRED");
				require_developLevel = researchCSV.GetIntValue(requireId, "LEVEL");
			}
			
			_iconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/SoldierIcon", soldierIconName);
			
			// Both marks are cleared first because each branch turns on at most one of them.
			NGUITools.SetActive (_newMark, false);
			NGUITools.SetActive(_upgradeMark, false);
			if (developLevel + 1 < ClassSingleton<DevelopManager>.Instance.SoldierDevelopTable[soldierType].Count)
			{
				// Unlocking a soldier needs the academy level and the next step to both reach
				// their required levels.
				if (require_academyLevel <= academyLevel && require_developLevel <= developLevel + 1)
				{
					NGUITools.SetActive (_bg, true);
					
					NGUITools.SetActive(_disableLabel.gameObject, false);
					_iconTexture.color = new Color(1, 1, 1, 1);
					
					_nameLabel.color = Color.white;
					
					// Example: current level 3 and required level 2 give "+2" with the upgrade
					// mark; current level 1 and required level 2 give 0, which shows the plain
					// name and the new mark.
					if (developLevel + 1 - require_developLevel != 0)
					{
						_nameLabel.text = soldierName + " " + Constants.ColorToHex(Constants.POSITIVE_COLOR) + "+" + ((developLevel + 1) - require_developLevel);
						NGUITools.SetActive(_upgradeMark, true);
					}
					else
					{
						_nameLabel.text = soldierName;						
						NGUITools.SetActive(_newMark, true);
					}
				}
				else // The level of structure is too low
				{
					NGUITools.SetActive (_bg, false);
					NGUITools.SetActive(_disableLabel.gameObject, true);
					// The text is reset so that the research reason below does not pick up an old
					// message when the academy check passes.
					_disableLabel.text = "";
					_iconTexture.color = new Color(1, 1, 1, 0.5f);
					
					// 요구레벨
					if (academyLevel < require_academyLevel)
					{
						_disableLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_ACADEMY_LEVEL), require_academyLevel);
					}
					
					// 요구 기술
					if (developLevel + 1 < require_developLevel)
					{					
						// The required research name comes from this soldier type's develop table
						// at index require_developLevel - 1.
						string requireName = Util.GetTextFromCSV(researchCSV, ClassSingleton<DevelopManager>.Instance.SoldierDevelopTable[soldierType][require_developLevel - 1], "NAME_ID");
						if ( string.IsNullOrEmpty(requireName) )
						{
							Debug.LogError("Development.SetData, dataid:" + ClassSingleton<DevelopManager>.Instance.SoldierDevelopTable[soldierType][require_developLevel - 1] + ", key column:NAME_ID");
							return;
						}
						// The current label text, which may already hold the academy message, is
						// passed in as an argument so both reasons can appear together.
						_disableLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_RESEARCH_TARGET), _disableLabel.text, requireName);
					}
				}
			}
			else // The soldier develop limit has reached
			{
				NGUITools.SetActive (_bg, true);
				
				NGUITools.SetActive(_disableLabel.gameObject, false);
				_iconTexture.color = new Color(1, 1, 1, 1);
				
				_nameLabel.color = Color.white;
				// At the limit there is no next step, so the suffix uses the current level rather
				// than level + 1. Example: level 5 and required level 2 show "+3".
				_nameLabel.text = soldierName + " " + Constants.ColorToHex(Constants.POSITIVE_COLOR) + "+" + (developLevel - require_developLevel);
		}
		}
		else
		{
			// Set info
			CSVData itemCSV = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
			
			// This item column is used as a research row id, the same way the soldier branch uses
			// RESEARCH_REQUIRED_ID.
			int requireId = itemCSV.GetIntValue(_id, "RESEARCH_LEVEL_REQUIRED");
			
			string itemName = Util.GetTextFromCSV(itemCSV, _id, "NAME_ID");
			if ( string.IsNullOrEmpty(itemName) )
			{
				Debug.LogError("Development.SetData , dataid:" + _id + ", key column:NAME_ID");
				return;
			}
			
			string itemIconName = itemCSV.GetStringValue(_id, "ICON");

			
			int developLevel = ClassSingleton<DevelopManager>.Instance.ConsumeItemDevelopLevelTable[_id];
			int academyLevel = ClassSingleton<DevelopManager>.Instance.AcademyLevel;
			
			int require_academyLevel = 0;
			int require_developLevel = 0;
			if (requireId != 0)
			{
				require_academyLevel = researchCSV.GetIntValue(requireId, "LAB_LEVEL_REQUIRED");
				require_developLevel = researchCSV.GetIntValue(requireId, "LEVEL");
			}
			
			_iconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", itemIconName);
			
			NGUITools.SetActive (_newMark, false);
			NGUITools.SetActive(_upgradeMark, false);			
			if (developLevel + 1 < ClassSingleton<DevelopManager>.Instance.ConsumeItemDevelopTable[_id].Count)
			{
				// Items are gated only by academy level; the required research level affects just
				// the "+N" suffix.
				if (require_academyLevel <= academyLevel)
				{
					NGUITools.SetActive (_bg, true);
					
					NGUITools.SetActive(_disableLabel.gameObject, false);
					_iconTexture.color = new Color(1, 1, 1, 1);
					
					_nameLabel.color = Color.white;
					
					if (developLevel + 1 - require_developLevel != 0)
					{
						_nameLabel.text = itemName + " " + Constants.ColorToHex(Constants.POSITIVE_COLOR) + "+" + ((developLevel + 1) - require_developLevel);
						NGUITools.SetActive(_upgradeMark, true);
					}
					else
					{
						_nameLabel.text = itemName;						
						NGUITools.SetActive(_newMark, true);
					}
				}
				else // The level of structure is too low
				{
					NGUITools.SetActive (_bg, false);
					NGUITools.SetActive(_disableLabel.gameObject, true);
					_iconTexture.color = new Color(1, 1, 1, 0.5f);
					
					// 요구레벨
					_disableLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_ACADEMY_LEVEL), require_academyLevel);
				}
			}
			else // The item develop limit has reached
			{
				NGUITools.SetActive (_bg, true);
				
				NGUITools.SetActive(_disableLabel.gameObject, false);
				_iconTexture.color = new Color(1, 1, 1, 1);
				
				_nameLabel.color = Color.white;
				
				_nameLabel.text = itemName + " " + Constants.ColorToHex(Constants.POSITIVE_COLOR) + "+" + (developLevel - require_developLevel);
			}
		}
	}
}
