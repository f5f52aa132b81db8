/*
 * Shows a successful enchant. Open finds the local Item by the server serial and writes the
 * server's stats, grade and a raised enchant count into that Item. It then fills the labels with
 * the new values and the gain for each stat.
 */
using UnityEngine;

[System.Serializable]
internal class EquipmentEnchantSuccessPanel {
	[SerializeField]
	GameObject _equipmentEnchantSuccessPanel;

	[SerializeField]
	UILabel _titleLabel;

	[SerializeField]
	UISprite _rankSprite;

	[SerializeField]
	UILabel _hpLabel;

	[SerializeField]
	UILabel _hpEnchantLabel;

	[SerializeField]
	UILabel _atkLabel;

	[SerializeField]
	UILabel _atkEnchantLabel;

	[SerializeField]
	UILabel _defLabel;

	[SerializeField]
	UILabel _defEnchantLabel;

	[SerializeField]
	UILabel _dexLabel;

	[SerializeField]
	UILabel _dexEnchantLabel;

	[SerializeField]
	UILabel _itemNameLabel;

	[SerializeField]
	UILabel _countLabel;

	[SerializeField]
	UITexture _itemIconTexture;

	public void Open(CInventoryItem itemServerData) {
		// The Item found here is the object updated in SetEquipmentInfo.
		Item item = ClassSingleton<ItemManager>.Instance.GetItem(itemServerData.Srl);
		SetEquipmentInfo(item, itemServerData);
		NGUITools.SetActive(_equipmentEnchantSuccessPanel, true);
	}

	public void Close() {
		NGUITools.SetActive(_equipmentEnchantSuccessPanel, false);
	}

	void SetEquipmentInfo(Item item, CInventoryItem itemServerData) {
		// db keeps the pre-enchant status so that the gains below can be measured against it.
		UnitStatus db = item.Status.Clone ();

		// The enchant count is raised here by one, not read from the server data.
		item.LiquidData.EnchantCount++;
		// nrgStat entries 0 to 3 hold HP, ATK, DEF and DEX, in that order.
		item.Status.HP = itemServerData.nrgStat[0];
		item.Status.ATK = itemServerData.nrgStat[1];
		item.Status.DEF = itemServerData.nrgStat[2];
		item.Status.DEX = itemServerData.nrgStat[3];
		item.LiquidData.Rank = (Constant.COMMON_RANK)itemServerData.btGrade;
		// The rank value is recomputed from the new stats plus the item's fixed speed, range and
		// resistance data.
		item.LiquidData.RankValue = ClassSingleton<RankManager>.Instance.CalculateRankValue(
			                            item.Status.HP,
			                            item.Status.ATK,
			                            item.Status.DEF,
			                            item.Status.DEX,
			                            item.FixedData.MoveSpeed,
			                            item.FixedData.AtRange,
			                            item.FixedData.ResImpact,
			                            item.FixedData.ResHoly,
			                            item.FixedData.ResFire,
			                            item.FixedData.ResIce,
			                            item.FixedData.ResLightning);

		_itemNameLabel.text = item.FixedData.Name;
		_countLabel.text = string.Format("+{0}", item.LiquidData.EnchantCount);
		_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", item.FixedData.ItemIconName, false);
		_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(item.LiquidData.Rank);
		_hpLabel.text = item.Status.HP.ToString();
		_atkLabel.text = item.Status.ATK.ToString();
		_defLabel.text = item.Status.DEF.ToString();
		_dexLabel.text = item.Status.DEX.ToString();

		// Example: HP of 120 before and 150 after gives an hpDiff of 30, shown as (+30); a stat
		// with no change hides its gain label.
		int hpDiff = item.Status.HP - db.HP;
		int atkDiff = item.Status.ATK - db.ATK;
		int defDiff = item.Status.DEF - db.DEF;
		int dexDiff = item.Status.DEX - db.DEX;

		if (hpDiff != 0) {
			NGUITools.SetActive(_hpEnchantLabel.gameObject, true);
			_hpEnchantLabel.text = string.Format("(+{0})", hpDiff);
		} else {
			NGUITools.SetActive (_hpEnchantLabel.gameObject, false);
		}
		if (atkDiff != 0) {
			NGUITools.SetActive(_atkEnchantLabel.gameObject, true);
			_atkEnchantLabel.text = string.Format("(+{0})", atkDiff);
		} else {
			NGUITools.SetActive (_atkEnchantLabel.gameObject, false);
		}
		if (defDiff != 0) {
			NGUITools.SetActive(_defEnchantLabel.gameObject, true);
			_defEnchantLabel.text = string.Format("(+{0})", defDiff);
		} else {
			NGUITools.SetActive (_defEnchantLabel.gameObject, false);
		}
		if (dexDiff != 0) {
			NGUITools.SetActive(_dexEnchantLabel.gameObject, true);
			_dexEnchantLabel.text = string.Format("(+{0})", dexDiff);
		} else {
			NGUITools.SetActive (_dexEnchantLabel.gameObject, false);
		}
	}
}
