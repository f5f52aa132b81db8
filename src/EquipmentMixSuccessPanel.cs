/*
 * Shows the result of a successful combine. It finds the local Item by the server serial,
 * overwrites its stats, rank and enchant count from the server record, recomputes its rank value,
 * and then fills the result labels and icon before making the panel visible.
 */
using UnityEngine;

[System.Serializable]
class EquipmentMixSuccessPanel
{
    [SerializeField]
    GameObject      _equipmentMixSuccessPanel;
    [SerializeField]
    UILabel         _titleLabel;
    [SerializeField]
    UISprite        _rankSprite;
    [SerializeField]
    UILabel         _hpLabel;
    [SerializeField]
    UILabel         _atkLabel;
    [SerializeField]
    UILabel         _defLabel;
    [SerializeField]
    UILabel         _dexLabel;
    [SerializeField]
    UILabel         _ItemNameLabel;
    [SerializeField]
    UITexture       _itemIconTexture;

    public void Open(CInventoryItem itemServerData)
    {
        // SetEquipmentInfo changes the Item returned here in place, so the new stats apply to that
        // object, not to a copy made in this class.
        Item item = ClassSingleton<ItemManager>.Instance.GetItem(itemServerData.Srl);

        SetEquipmentInfo(item, itemServerData);

        NGUITools.SetActive(_equipmentMixSuccessPanel, true);
    }

    public void Close()
    {
        NGUITools.SetActive(_equipmentMixSuccessPanel, false);
    }

    void SetEquipmentInfo(Item item, CInventoryItem itemServerData)
    {
        // The enchant count is increased locally by one and is not read from the server record.
        item.LiquidData.EnchantCount++;
        // Stats are replaced with the server array, indexed by STAT_ARG.
        item.Status.HP = itemServerData.nrgStat[(int)STAT_ARG.SA_HP];
        item.Status.ATK = itemServerData.nrgStat[(int)STAT_ARG.SA_ATK];
        item.Status.DEF = itemServerData.nrgStat[(int)STAT_ARG.SA_DEF];
        item.Status.DEX = itemServerData.nrgStat[(int)STAT_ARG.SA_DEX];
        // The rank comes from the server's btGrade byte, cast to COMMON_RANK.
        item.LiquidData.Rank = (Constant.COMMON_RANK)itemServerData.btGrade;
        // RankValue is recomputed from the four new stats plus the item's fixed movement, range
        // and resistance values. This is why the stat assignments must run first.
        item.LiquidData.RankValue = ClassSingleton<RankManager>.Instance.CalculateRankValue(item.Status.HP,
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

        _ItemNameLabel.text = item.FixedData.Name;
        // The icon is loaded by the item's icon name from the ArtAsset/UI/ItemIcon path.
        _itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", item.FixedData.ItemIconName, false);
        _rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(item.LiquidData.Rank);
        _hpLabel.text = item.Status.HP.ToString();
        _atkLabel.text = item.Status.ATK.ToString();
        _defLabel.text = item.Status.DEF.ToString();
        _dexLabel.text = item.Status.DEX.ToString();
    }
}
