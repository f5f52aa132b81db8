/*
 * Shows the result of a successful transcend. It finds the local Item by the server serial and
 * keeps a clone of its old stats. It then overwrites stats, rank and enchant count from the server
 * record and recomputes the rank value. Each label gets the new value, and a "(+N)" label appears
 * only for stats that changed.
 */
using UnityEngine;

[System.Serializable]
class EquipmentTranscendSuccessPanel
{
    [SerializeField]
    GameObject      _equipmentEnchantSuccessPanel;
    [SerializeField]
    UILabel         _titleLabel;
    [SerializeField]
    UISprite        _rankSprite;
    [SerializeField]
    UILabel         _hpLabel;
    [SerializeField]
    UILabel         _hpEnchantLabel;
    [SerializeField]
    UILabel         _atkLabel;
    [SerializeField]
    UILabel         _atkEnchantLabel;
    [SerializeField]
    UILabel         _defLabel;
    [SerializeField]
    UILabel         _defEnchantLabel;
    [SerializeField]
    UILabel         _dexLabel;
    [SerializeField]
    UILabel         _dexEnchantLabel;
    [SerializeField]
    UILabel         _ItemNameLabel;
    [SerializeField]
    UILabel         _CountLabel;
    [SerializeField]
    UITexture       _itemIconTexture;

    public void Open(CInventoryItem itemServerData)
    {
        Item item = ClassSingleton<ItemManager>.Instance.GetItem(itemServerData.Srl);

        SetEquipmentInfo(item, itemServerData);

        NGUITools.SetActive(_equipmentEnchantSuccessPanel, true);
    }

    public void Close()
    {
        NGUITools.SetActive(_equipmentEnchantSuccessPanel, false);
    }

    void SetEquipmentInfo(Item item, CInventoryItem itemServerData)
    {
        // The clone keeps the pre-update stats. Without it, the differences below would all be
        // zero.
        UnitStatus origin = item.Status.Clone();

        // The enchant count is raised locally by one, and the "+N" label below shows the new
        // value.
        item.LiquidData.EnchantCount++;
        item.Status.HP = itemServerData.nrgStat[(int)STAT_ARG.SA_HP];
        item.Status.ATK = itemServerData.nrgStat[(int)STAT_ARG.SA_ATK];
        item.Status.DEF = itemServerData.nrgStat[(int)STAT_ARG.SA_DEF];
        item.Status.DEX = itemServerData.nrgStat[(int)STAT_ARG.SA_DEX];
        item.LiquidData.Rank = (Constant.COMMON_RANK)itemServerData.btGrade;
        // RankValue is recomputed only after the new stats are assigned, combining them with the
        // item's fixed movement, range and resistance values.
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

        _itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", item.FixedData.ItemIconName, false);
        _rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(item.LiquidData.Rank);
        _hpLabel.text = item.Status.HP.ToString();
        _atkLabel.text = item.Status.ATK.ToString();
        _defLabel.text = item.Status.DEF.ToString();
        _dexLabel.text = item.Status.DEX.ToString();

        // 강화 수치를 비교해 몇이 상승했는지 확인.
        int hpDif = item.Status.HP - origin.HP;
        // Each difference is the new server stat minus the cloned old one. For example, HP 120 →
        // 150 gives 30.
        int atkDif = item.Status.ATK - origin.ATK;
        int defDif = item.Status.DEF - origin.DEF;
        int dexDif = item.Status.DEX - origin.DEX;
        _ItemNameLabel.text = item.FixedData.Name;
        // For example, a base at +7 before the attempt shows "+8".
        _CountLabel.text = string.Format("+{0}", item.LiquidData.EnchantCount);

        // Difference labels are shown only when the stat changed, so unchanged stats hide theirs,
        // even if shown by an earlier result.
        if (hpDif != 0)
        {
            NGUITools.SetActive(_hpEnchantLabel.gameObject, true);
            _hpEnchantLabel.text = string.Format("(+{0})", hpDif);
        }
        else
        {
            NGUITools.SetActive(_hpEnchantLabel.gameObject, false);
        }
        if (atkDif != 0)
        {
            NGUITools.SetActive(_atkEnchantLabel.gameObject, true);
            _atkEnchantLabel.text = string.Format("(+{0})", atkDif);
        }
        else
        {
            NGUITools.SetActive(_atkEnchantLabel.gameObject, false);
        }
        if (defDif != 0)
        {
            NGUITools.SetActive(_defEnchantLabel.gameObject, true);
            _defEnchantLabel.text = string.Format("(+{0})", defDif);
        }
        else
        {
            NGUITools.SetActive(_defEnchantLabel.gameObject, false);
        }
        if (dexDif != 0)
        {
            NGUITools.SetActive(_dexEnchantLabel.gameObject, true);
            _dexEnchantLabel.text = string.Format("(+{0})", dexDif);
        }
        else
        {
            NGUITools.SetActive(_dexEnchantLabel.gameObject, false);
        }
    }
}
