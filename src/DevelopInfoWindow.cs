/*
 * Builds the details shown for a consumable item under development and fills the panels that
 * display them. DevelopItemInfoData reads the item's consume_item row, turns elemental resistances
 * into signed percentages and scales base stats by an enchant level taken from DevelopManager.
 * DevelopItemMainInfo draws the icon and elemental blocks. The siege weapon, scroll and potion
 * panels each show a name with a +N suffix, stats, make time, profile and a price scaled by that
 * level. DevelopItemInfoData.SetData must run before any panel's SetData; each panel's Close hides
 * its root object.
 */
using System.Collections.Generic;
using UnityEngine;

#region Info Data

/// <summary>
/// Plain holder of one consumable item's display values, filled by SetData and read by the panels
/// below.
/// </summary>
class DevelopItemInfoData
{
    /// <summary>
    /// Status is created here so SetData can assign its fields directly.
    /// </summary>
    public DevelopItemInfoData()
    {
        Status = new UnitStatus();
    }

    public int ID { get; set; }
    public string Name { get; set; }
    public Constant.ITEM_TYPE ItemType { get; set; }
    public Constant.ELEMENTAL_TYPE AttackElementalType { get; set; }
    public string ItemIconName { get; set; }
    public string Profile { get; set; }

    public int MoveSpeed { get; set; }
    public int AtRange { get; set; }

    public int ResImpact { get; set; }
    public int ResHoly { get; set; }
    public int ResFire { get; set; }
    public int ResIce { get; set; }
    public int ResLightning { get; set; }

    public int EnchantCount { get; set; }

    /// <summary>
    /// Base stats after enchant scaling; the panels read HP, ATK, DEF and DEX from it.
    /// </summary>
    public UnitStatus Status { get; set; }

    /// <summary>
    /// Fills the properties from the consume_item row for itemID. A missing name or profile logs an
    /// error and returns early, leaving every later property unset, including the enchant count and
    /// stat scaling.
    /// </summary>
    public void SetData(int itemID)
    {
        CSVData availabelitem_per_research = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");

        ID = itemID;
        Name = Util.GetTextFromCSV(availabelitem_per_research, itemID, "NAME_ID");
        if (string.IsNullOrEmpty(Name))
        {
            Debug.LogError("DevelopItemInfoPanel.SetData , dataid:" + itemID + ", key column:NAME_ID");
            return;
        }

        ItemType = (Constant.ITEM_TYPE)availabelitem_per_research.GetIntValue(itemID, "ITEM_TYPE");

        ItemIconName = availabelitem_per_research.GetStringValue(itemID, "ICON");

        Profile = Util.GetTextFromCSV(availabelitem_per_research, itemID, "PROFILE_ID");
        if (string.IsNullOrEmpty(Profile))
        {
            Debug.LogError("DevelopItemInfoPanel.SetData , dataid:" + itemID + ", key column:PROFILE_ID");
            return;
        }

        MoveSpeed = availabelitem_per_research.GetIntValue(itemID, "MOVE_SPEED");
        AtRange = availabelitem_per_research.GetIntValue(itemID, "AT_RANGE");

        AttackElementalType = (Constant.ELEMENTAL_TYPE)availabelitem_per_research.GetIntValue(itemID, "ATTACK_ELEMENTAL_TYPE");
        // Resistances are stored as 100-based values; subtracting 100 gives a signed bonus, so 120
        // becomes +20 and 70 becomes -30.
        ResImpact = availabelitem_per_research.GetIntValue(itemID, "RES_IMPACT") - 100;
        ResHoly = availabelitem_per_research.GetIntValue(itemID, "RES_HOLY") - 100;
        ResFire = availabelitem_per_research.GetIntValue(itemID, "RES_FIRE") - 100;
        ResIce = availabelitem_per_research.GetIntValue(itemID, "RES_ICE") - 100;
        ResLightning = availabelitem_per_research.GetIntValue(itemID, "RES_LIGHTNING") - 100;        

        // Base stats from the row; they are scaled below only when EnchantCount ends up positive.
        Status.HP = availabelitem_per_research.GetIntValue(ID, "HP");
        Status.ATK = availabelitem_per_research.GetIntValue(ID, "ATK");
        Status.DEF = availabelitem_per_research.GetIntValue(ID, "DEF");
        Status.DEX = availabelitem_per_research.GetIntValue(ID, "DEX");

        int developLevel = DevelopManager.Instance.ConsumeItemDevelopLevelTable[ID];

        // 각인 배율은... 강화 단계보다 한단계 높게 적용.
        if (developLevel + 1 < DevelopManager.Instance.ConsumeItemDevelopTable[ID].Count)
        {
            EnchantCount = developLevel + 1;
        }
        else
        {
            EnchantCount = developLevel;
        }

        // Clamps to 0, so a negative level gives no stat scaling and no +N suffix.
        if (EnchantCount < 0)
        {
            EnchantCount = 0;
        }

        if (0 < EnchantCount)
        {
            CSVData conuseItemEnchant = ClassSingleton<CSVDataManager>.Instance.GetData("research_amount_percent");

            // The table holds a percentage per enchant count. With 10, the factor is 1.1, so ATK
            // 45 becomes 49 because 49.5 is truncated by the int cast.
            float enchant_percent = (conuseItemEnchant.GetFloatValue(EnchantCount, "SOLDIER_AMOUNT_PERCENT") * 0.01f);

            Status.HP = (int)(Status.HP * (1f + enchant_percent));
            Status.ATK = (int)(Status.ATK * (1f + enchant_percent));
            Status.DEF = (int)(Status.DEF * (1f + enchant_percent));
            Status.DEX = (int)(Status.DEX * (1f + enchant_percent));
        }
    }

    /// <summary>
    /// Builds a new resistance set in the order impact, holy, fire, ice, lightning, each clamped to
    /// -100..100; a ResImpact of 150 shows as 100.
    /// </summary>
    public UnitDefenceElemental ItemDefenceElemental
    {
        get 
        {
            UnitDefenceElemental item_defence_elemental = new UnitDefenceElemental();
            
            item_defence_elemental.DefenceElementalList[0] = ResImpact;
            item_defence_elemental.DefenceElementalList[1] = ResHoly;
            item_defence_elemental.DefenceElementalList[2] = ResFire;
            item_defence_elemental.DefenceElementalList[3] = ResIce;
            item_defence_elemental.DefenceElementalList[4] = ResLightning;

            // The loop counts 1..5 but indexes i - 1, so it covers entries 0..4.
            for (int i = 1; i <= 5; i++)
            {
                if(100 <= item_defence_elemental.DefenceElementalList[i - 1])
                {
                    item_defence_elemental.DefenceElementalList[i - 1] = 100;
                }
                else if (item_defence_elemental.DefenceElementalList[i - 1] <= -100)
                {
                    item_defence_elemental.DefenceElementalList[i - 1] = -100;
                }
            }

            return item_defence_elemental;
        }
    }
};
#endregion


#region Main Info
/// <summary>
/// Draws the title, item icon, attack element and defence resistances of the info view.
/// </summary>
[System.Serializable]
class DevelopItemMainInfo
{
    [SerializeField]
    private UILabel _titleLabel;

    [SerializeField]
    private UITexture _itemIconTexture;

    // [멤버 엘레멘탈 속성]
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

    /// <summary>
    /// The icon is loaded from ArtAsset/UI/ItemIcon by the item's ICON name. The attack block
    /// appears only for an item with an attack element, whose enum value indexes the sprite name,
    /// color and name tables.
    /// </summary>
    public void SetData(DevelopItemInfoData itemData)
    {
        _titleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.USE_ITEM_INFO);

        _itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", itemData.ItemIconName);

        if (itemData.AttackElementalType != Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_NONE)
        {
            NGUITools.SetActive(_attackElemental, true);

            _attackElementalSprite.spriteName = Constants.EnumToString<Constant.ELEMENTAL_TYPE>(itemData.AttackElementalType);
            _attackElementalLabel.color = Constants.ELEMENTAL_COLOR_LIST[(int)itemData.AttackElementalType];
            _attackElementalLabel.stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[(int)itemData.AttackElementalType];
        }
        else
        {
            NGUITools.SetActive(_attackElemental, false);
        }

        _attackElementalLabel.stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[(int)itemData.AttackElementalType];
        _attackElementalLabel.color = Constants.ELEMENTAL_COLOR_LIST[(int)itemData.AttackElementalType];


        // Defence
        UnitDefenceElemental itemDefenceElemental = itemData.ItemDefenceElemental;

        // The defence block shows only if at least one clamped resistance is nonzero.
        bool is_defence_elemental = false;

        for (int i = 0; i < itemDefenceElemental.DefenceElementalList.Count; i++)
        {
            if (itemDefenceElemental.DefenceElementalList[i] != 0)
            {
                is_defence_elemental = true;
                break;
            }
        }

        // Deactivated first so a block from a previous item does not stay visible when every value
        // is zero.
        NGUITools.SetActive(_defenceElemental, false);

        if (is_defence_elemental == true)
        {
            NGUITools.SetActive(_defenceElemental, true);

            for (int i = 0; i < itemDefenceElemental.DefenceElementalList.Count; i++)
            {
                // Elemental tables are read at i + 1, so resistance 0 (impact) uses table entry 1.
                // Both label arrays need an entry for each resistance.
                _defenceElementalLabel[i].stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[i + 1];
                _defenceElementalLabel[i].color = Constants.ELEMENTAL_COLOR_LIST[i + 1];

                // A value of -20 shows "-20%" in the negative color and 20 shows "+20%" in the
                // positive color. A value of 0 shows "0%" in the default color.
                if (itemDefenceElemental.DefenceElementalList[i] != 0)
                {
                    if (itemDefenceElemental.DefenceElementalList[i] < 0)
                    {
                        _defenceElementalValueLabel[i].color = Constants.NEGATIVE_COLOR;
                        _defenceElementalValueLabel[i].text = string.Format("{0}%", itemDefenceElemental.DefenceElementalList[i]);
                    }
                    else
                    {
                        _defenceElementalValueLabel[i].color = Constants.POSITIVE_COLOR;
                        _defenceElementalValueLabel[i].text = string.Format("+{0}%", itemDefenceElemental.DefenceElementalList[i]);
                    }
                }
                else
                {
                    _defenceElementalValueLabel[i].color = Constants.DEFAULT_COLOR;
                    _defenceElementalValueLabel[i].text = string.Format("{0}%", itemDefenceElemental.DefenceElementalList[i]);
                }
            }
        }
    }
}

#endregion


#region Scroll Info
/// <summary>
/// Siege weapon panel: shows all four stats, a targeting text from the AI_siege table, range,
/// attack type and speed.
/// </summary>
[System.Serializable]
class DevelopSiegeWeaponInfoSubContainer
{
    [SerializeField]
    private GameObject _siegeWeaponInfoSubContainer;

    [SerializeField]
    private UILabel _nameLabel;

    [SerializeField]
    private List<UILabel> _statusValueLabelList;
    [SerializeField]
    private UILabel _firstAttackBuildingLabel;
    [SerializeField]
    private UILabel _attackRangeLabel;
    [SerializeField]
    private UILabel _attackTypeLabel;
    [SerializeField]
    private UILabel _moveSpeedLabel;

    [SerializeField]
    private UISprite _costTypeSprite;
    [SerializeField]
    private UILabel _costLabel;

    [SerializeField]
    private UILabel _makeTimeLabel;

    [SerializeField]
    private UILabel _profileLabel;

    /// <summary>
    /// Shows the panel, then fills it from itemData and the consume_item row; the name gains a "+N"
    /// suffix only for a positive EnchantCount.
    /// </summary>
    public void SetData(DevelopItemInfoData itemData)
    {
        NGUITools.SetActive(_siegeWeaponInfoSubContainer, true);

        CSVData consumeitemConsumeItemData = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
        CSVData enemyConsumeItemData = ClassSingleton<CSVDataManager>.Instance.GetData("AI_siege");

        if (itemData.EnchantCount <= 0)
        {
            _nameLabel.text = string.Format("{0}", itemData.Name);
        }
        else
        {
            _nameLabel.text = string.Format("{0} +{1}", itemData.Name, itemData.EnchantCount);
        }

        UnitStatus status = itemData.Status;

        // All four rows are shown in white with group separators and no decimals, even when a stat
        // is zero.
        _statusValueLabelList[0].color = Color.white;
        _statusValueLabelList[0].text = string.Format("{0:N0}", status.HP);

        _statusValueLabelList[1].color = Color.white;
        _statusValueLabelList[1].text = string.Format("{0:N0}", status.ATK);

        _statusValueLabelList[2].color = Color.white;
        _statusValueLabelList[2].text = string.Format("{0:N0}", status.DEF);

        _statusValueLabelList[3].color = Color.white;
        _statusValueLabelList[3].text = string.Format("{0:N0}", status.DEX);

        // AI_Siege 테이블의 String값으로 표시
        int aiID = consumeitemConsumeItemData.GetIntValue(itemData.ID, "SIEGE_AI");
        // SIEGE_AI links the consume_item row to an AI_siege row, whose STRING_ID becomes this
        // label's string.
        _firstAttackBuildingLabel.stringId = enemyConsumeItemData.GetIntValue(aiID, "STRING_ID");
        // Range and speed are shown as the raw CSV strings, not through the AtRange and MoveSpeed
        // properties of itemData.
        _attackRangeLabel.text = consumeitemConsumeItemData.GetStringValue(itemData.ID, "AT_RANGE");
        // IS_SPLASH picks between the wide-area and single-target texts.
        if (consumeitemConsumeItemData.GetBoolValue(itemData.ID, "IS_SPLASH") == true)
        {
            _attackTypeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.WIDE_AREA);
        }
        else
        {
            _attackTypeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.SINGLE_TARGET);
        }
        _moveSpeedLabel.text = consumeitemConsumeItemData.GetStringValue(itemData.ID, "MOVE_SPEED");

        int makeTime = consumeitemConsumeItemData.GetIntValue(itemData.ID, "MAKE_TIME");
        TimeClass _timeCalc = new TimeClass();
        _timeCalc.SetTime(makeTime);
        _makeTimeLabel.text = _timeCalc.GetTime();

        _profileLabel.text = itemData.Profile;

        Constant.RESOURCE_TYPE cost_type = (Constant.RESOURCE_TYPE)consumeitemConsumeItemData.GetIntValue(itemData.ID, "PRICE_TYPE");
        _costTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(cost_type);
        int cost = consumeitemConsumeItemData.GetIntValue(itemData.ID, "PRICE");

        // The rise percent times 0.01 multiplies the price directly, not 1 plus it: a price of
        // 1000 at 150 gives 1000 * 1.5 = 1500, and at 50 gives 500.
        if (itemData.EnchantCount != 0)
        {
            CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("research_amount_percent");
            cost = (int)(cost * (data.GetFloatValue(itemData.EnchantCount, "CONSUMEITEM_COST_RISE_PERCENT") * 0.01f));
        }

        _costLabel.text = Constants.ConvertCommaNnumber(cost);        
    }

    /// <summary>
    /// Hides the panel's root object; SetData shows it again.
    /// </summary>
    public void Close()
    {
        NGUITools.SetActive(_siegeWeaponInfoSubContainer, false);
    }
}



/// <summary>
/// Scroll panel: lists only nonzero stats, packed into the first free rows, plus make time, profile
/// and scaled price.
/// </summary>
[System.Serializable]
class DevelopScrollInfoSubContainer
{
    [SerializeField]
    private GameObject _scrollInfoSubContainer;

    [SerializeField]
    private UILabel _nameLabel;

    [SerializeField]
    private List<UISprite> _statusSpriteList;
    [SerializeField]
    private List<UILabel> _statusLabelList;
    [SerializeField]
    private List<UILabel> _statusValueLabelList;

    [SerializeField]
    private UISprite _costTypeSprite;
    [SerializeField]
    private UILabel _costLabel;

    [SerializeField]
    private UILabel _makeTimeLabel;

    [SerializeField]
    private UILabel _profileLabel;

    public void SetData(DevelopItemInfoData itemData)
    {
        NGUITools.SetActive(_scrollInfoSubContainer, true);

        CSVData research = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");

        if (itemData.EnchantCount <= 0)
        {
            _nameLabel.text = string.Format("{0}", itemData.Name);
        }
        else
        {
            _nameLabel.text = string.Format("{0} +{1}", itemData.Name, itemData.EnchantCount);
        }

        UnitStatus status = itemData.Status;
        int addStatus = 0;

        // Every row is hidden first, then HP, ATK, DEF and DEX take rows in that order only when
        // nonzero, with addStatus as the next free row. HP 0, ATK 50, DEF 0, DEX 10 puts ATK in
        // row 0 and DEX in row 1 and leaves the rest hidden.
        for (int i = 0; i < _statusSpriteList.Count; i++)
        {
            NGUITools.SetActive(_statusSpriteList[i].gameObject, false);
        }

        // Negative values use the negative color, others white. All three row lists need an entry
        // at each addStatus used, up to four when every stat is nonzero.
        if (status.HP != 0)
        {
            NGUITools.SetActive(_statusSpriteList[addStatus].gameObject, true);

            _statusSpriteList[addStatus].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_HP);
            _statusLabelList[addStatus].text = "HP";
            if (status.HP < 0)
            {
                _statusValueLabelList[addStatus].color = Constants.NEGATIVE_COLOR;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.HP);
            }
            else
            {
                _statusValueLabelList[addStatus].color = Color.white;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.HP);
            }

            addStatus++;
        }
        if (status.ATK != 0)
        {
            NGUITools.SetActive(_statusSpriteList[addStatus].gameObject, true);

            _statusSpriteList[addStatus].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_ATK);
            _statusLabelList[addStatus].text = "ATK";
            if (status.ATK < 0)
            {
                _statusValueLabelList[addStatus].color = Constants.NEGATIVE_COLOR;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.ATK);
            }
            else
            {
                _statusValueLabelList[addStatus].color = Color.white;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.ATK);
            }

            addStatus++;
        }
        if (status.DEF != 0)
        {
            NGUITools.SetActive(_statusSpriteList[addStatus].gameObject, true);

            _statusSpriteList[addStatus].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_DEF);
            _statusLabelList[addStatus].text = "DEF";
            if (status.DEF < 0)
            {
                _statusValueLabelList[addStatus].color = Constants.NEGATIVE_COLOR;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.DEF);
            }
            else
            {
                _statusValueLabelList[addStatus].color = Color.white;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.DEF);
            }

            addStatus++;
        }
        if (status.DEX != 0)
        {
            NGUITools.SetActive(_statusSpriteList[addStatus].gameObject, true);

            _statusSpriteList[addStatus].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_DEX);
            _statusLabelList[addStatus].text = "DEX";
            if (status.DEX < 0)
            {
                _statusValueLabelList[addStatus].color = Constants.NEGATIVE_COLOR;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.DEX);
            }
            else
            {
                _statusValueLabelList[addStatus].color = Color.white;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.DEX);
            }

            addStatus++;
        }

        // Make time, price type and price are read from the item's consume_item row.
        int makeTime = research.GetIntValue(itemData.ID, "MAKE_TIME");
        TimeClass _timeCalc = new TimeClass();
        _timeCalc.SetTime(makeTime);
        _makeTimeLabel.text = _timeCalc.GetTime();

        _profileLabel.text = itemData.Profile;

        Constant.RESOURCE_TYPE cost_type = (Constant.RESOURCE_TYPE)research.GetIntValue(itemData.ID, "PRICE_TYPE");
        _costTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(cost_type);
        int cost = research.GetIntValue(itemData.ID, "PRICE");
        // Same scaling as the siege panel, applied whenever EnchantCount is nonzero.
        if (itemData.EnchantCount != 0)
        {
            CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("research_amount_percent");
            cost = (int)(cost * (data.GetFloatValue(itemData.EnchantCount, "CONSUMEITEM_COST_RISE_PERCENT") * 0.01f));
        }
        _costLabel.text = Constants.ConvertCommaNnumber(cost);        
    }

    /// <summary>
    /// Hides the scroll panel's root object; SetData shows it again.
    /// </summary>
    public void Close()
    {
        NGUITools.SetActive(_scrollInfoSubContainer, false);
    }
}
#endregion


#region Potion Info
/// <summary>
/// Potion panel with the same compact stat rows as the scroll panel; its price is scaled only for a
/// positive EnchantCount.
/// </summary>
[System.Serializable]
class DevelopPotionInfoSubContainer
{
    [SerializeField]
    private GameObject _potionInfoSubContainer;

    [SerializeField]
    private UILabel _nameLabel;
    
    [SerializeField]
    private List<UISprite> _statusSpriteList;
    [SerializeField]
    private List<UILabel> _statusLabelList;
    [SerializeField]
    private List<UILabel> _statusValueLabelList;

    [SerializeField]
    private UISprite _costTypeSprite;
    [SerializeField]
    private UILabel _costLabel;

    [SerializeField]
    private UILabel _makeTimeLabel;

    [SerializeField]
    private UILabel _profileLabel;

    /// <summary>
    /// Shows the panel and names the item, adding a "+N" suffix when EnchantCount is positive.
    /// </summary>
    public void SetData(DevelopItemInfoData itemData)
    {
        NGUITools.SetActive(_potionInfoSubContainer, true);

        CSVData research = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");

        if (itemData.EnchantCount <= 0)
        {
            _nameLabel.text = string.Format("{0}", itemData.Name);
        }
        else
        {
            _nameLabel.text = string.Format("{0} +{1}", itemData.Name, itemData.EnchantCount);
        }

        UnitStatus status = itemData.Status;
        int addStatus = 0;
        // Same packing as the scroll panel: all rows are hidden, then nonzero stats fill them in
        // HP, ATK, DEF, DEX order.
        for (int i = 0; i < _statusSpriteList.Count; i++)
        {
            NGUITools.SetActive(_statusSpriteList[i].gameObject, false);
        }

        if (status.HP != 0)
        {
            NGUITools.SetActive(_statusSpriteList[addStatus].gameObject, true);

            _statusSpriteList[addStatus].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_HP);
            _statusLabelList[addStatus].text = "HP";
            if (status.HP < 0)
            {
                _statusValueLabelList[addStatus].color = Constants.NEGATIVE_COLOR;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.HP);
            }
            else
            {
                _statusValueLabelList[addStatus].color = Color.white;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.HP);
            }

            addStatus++;
        }
        if (status.ATK != 0)
        {
            NGUITools.SetActive(_statusSpriteList[addStatus].gameObject, true);

            _statusSpriteList[addStatus].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_ATK);
            _statusLabelList[addStatus].text = "ATK";
            if (status.ATK < 0)
            {
                _statusValueLabelList[addStatus].color = Constants.NEGATIVE_COLOR;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.ATK);
            }
            else
            {
                _statusValueLabelList[addStatus].color = Color.white;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.ATK);
            }

            addStatus++;
        }
        if (status.DEF != 0)
        {
            NGUITools.SetActive(_statusSpriteList[addStatus].gameObject, true);

            _statusSpriteList[addStatus].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_DEF);
            _statusLabelList[addStatus].text = "DEF";
            if (status.DEF < 0)
            {
                _statusValueLabelList[addStatus].color = Constants.NEGATIVE_COLOR;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.DEF);
            }
            else
            {
                _statusValueLabelList[addStatus].color = Color.white;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.DEF);
            }

            addStatus++;
        }
        if (status.DEX != 0)
        {
            NGUITools.SetActive(_statusSpriteList[addStatus].gameObject, true);

            _statusSpriteList[addStatus].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_DEX);
            _statusLabelList[addStatus].text = "DEX";
            if (status.DEX < 0)
            {
                _statusValueLabelList[addStatus].color = Constants.NEGATIVE_COLOR;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.DEX);
            }
            else
            {
                _statusValueLabelList[addStatus].color = Color.white;
                _statusValueLabelList[addStatus].text = string.Format("{0:N0}", status.DEX);
            }

            addStatus++;
        }

        // Make time, price type and price come from the item's consume_item row.
        int makeTime = research.GetIntValue(itemData.ID, "MAKE_TIME");
        TimeClass _timeCalc = new TimeClass();
        _timeCalc.SetTime(makeTime);
        _makeTimeLabel.text = _timeCalc.GetTime();

        _profileLabel.text = itemData.Profile;

        Constant.RESOURCE_TYPE cost_type = (Constant.RESOURCE_TYPE)research.GetIntValue(itemData.ID, "PRICE_TYPE");
        _costTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(cost_type);
        int cost = research.GetIntValue(itemData.ID, "PRICE");
        // Multiplies the price by the rise percent times 0.01; a price of 1000 at 200 gives 2000.
        if (0 < itemData.EnchantCount)
        {
            CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("research_amount_percent");
            cost = (int)(cost * (data.GetFloatValue(itemData.EnchantCount, "CONSUMEITEM_COST_RISE_PERCENT") * 0.01f));
        }

        _costLabel.text = Constants.ConvertCommaNnumber(cost);        
    }

    /// <summary>
    /// Hides the potion panel's root object; SetData shows it again.
    /// </summary>
    public void Close()
    {
        NGUITools.SetActive(_potionInfoSubContainer, false);
    }
}
#endregion
