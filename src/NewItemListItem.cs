/*
 * Draws one reward item row: name, icon, rank sprite and up to four status lines. ImportData lets
 * the base class store the data, hides every status label, and SetStatus turns on one label per
 * nonzero stat.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewItemListItem : MelmevoListItem<Item>
{
	[SerializeField] private UILabel			_nameLabel					= null;
	[SerializeField] private UITexture			_itemiconTexture			= null;

	[SerializeField] private UISprite			_rankSprite					= null;
	[SerializeField] private List<UILabel>		_statusLabelList			= null;

	public override void ImportData (int index, Item data)
	{
		base.ImportData (index, data);

		// Null data leaves the row as it was.
		if(this._data != null)
		{
			this._nameLabel.text			= this._data.FixedData.Name;

			this._itemiconTexture.mainTexture	= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", this._data.FixedData.ItemIconName, false);
			this._rankSprite.spriteName		= Constants.EnumToString(this._data.LiquidData.Rank);

			UnitStatus itemStatus			= this._data.Status;

			// 일단 다 꺼주고
			for(int i = 0 ; i < this._statusLabelList.Count ; i++) {
				NGUITools.SetActive(this._statusLabelList[i].gameObject, false);	
			}

			this.SetStatus(itemStatus.HP, itemStatus.ATK, itemStatus.DEF, itemStatus.DEX);
			
		}
	}

	/// <summary>
	/// Labels are filled in the order HP, ATK, DEF, DEX, skipping zeros, so the list needs at least
	/// as many labels as there are nonzero stats. For example, ATK 5 and DEX -2 give label 0
	/// "ATK+5" and label 1 "DEX-2", since a negative value prints its own minus sign.
	/// </summary>
	private void SetStatus(int hp, int atk, int def, int dex)
	{
		int activeFlag = 0;
		if(hp != 0) {
			NGUITools.SetActive(this._statusLabelList[activeFlag].gameObject, true);

			if(0 < hp){
				this._statusLabelList[activeFlag].text = string.Format("HP+{0}", hp);
			}
			else{
				this._statusLabelList[activeFlag].text = string.Format("HP{0}", hp);
			}

			activeFlag += 1;
		}

		if(atk != 0) {
			NGUITools.SetActive(this._statusLabelList[activeFlag].gameObject, true);

			if(0 < atk){
				this._statusLabelList[activeFlag].text = string.Format("ATK+{0}", atk);
			}
			else{
				this._statusLabelList[activeFlag].text = string.Format("ATK{0}", atk);
			}

			activeFlag += 1;
		}

		if(def != 0) {
			NGUITools.SetActive(this._statusLabelList[activeFlag].gameObject, true);

			if(0 < def){
				this._statusLabelList[activeFlag].text = string.Format("DEF+{0}", def);
			}
			else{
				this._statusLabelList[activeFlag].text = string.Format("DEF{0}", def);
			}

			activeFlag += 1;
		}

		if(dex != 0) {
			NGUITools.SetActive(this._statusLabelList[activeFlag].gameObject, true);

			if(0 < dex){
				this._statusLabelList[activeFlag].text = string.Format("DEX+{0}", dex);
			}
			else{
				this._statusLabelList[activeFlag].text = string.Format("DEX{0}", dex);
			}

			activeFlag += 1; // 의미는 없으나 향후 추가시에 안까먹게
		}
	}
}
