/*
 * Fills a popup with one soldier's details, taken from the Hero in a SoldierInfoPopupWindowParam:
 * icon, counts, elements, name, level, stats, profile, AI texts, attack type, training time and
 * cost. Open sets most labels directly. It then calls SetStatus for the four stat labels and
 * SetETCInfo, which reads the soldier, AI and commander CSV tables to derive the rest. Open
 * registers ClickCloseBtn as the back-button handler under this object's name. ClickCloseBtn
 * removes that handler before asking UIManager to close the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoldierInfoPopupWindow : PopupUIWindowBase 
{
    #region SERIALIZE
    [SerializeField] private UITexture _soldierIconTexture;

    [SerializeField] private UISprite _attackElementalSprite;
    [SerializeField] private UILabel _attackElementalLabel;

    /// <summary>
    /// These arrays are indexed in parallel with the soldier's DefenceElementalList, and slot i
    /// shows elemental table entry i + 1.
    /// </summary>
    [SerializeField] private UILabel[] _defenceElementalLabel;
    [SerializeField] private UILabel[] _defenceElementalValueLabel;

    [SerializeField] private UILabel _currentCountLabel;
    [SerializeField] private UILabel _maxCountLabel;

	[SerializeField] private UILabel _nameLabel;
	[SerializeField] private UISprite _soldierTypeSprite;

    [SerializeField] private UILabel _currentLevelLabel;
    [SerializeField] private UILabel _maxLevelLabel;

    /// <summary>
    /// This list needs at least four labels, filled in the order HP, ATK, DEF, DEX.
    /// </summary>
    [SerializeField] private List<UILabel> _statusLabelList;

    [SerializeField] private UILabel _profileLabel;

    [SerializeField] private UILabel _attackStructureLabel;
    [SerializeField] private UILabel _attackUnitLabel;
    [SerializeField] private UILabel _attackRangeLabel;
    [SerializeField] private UILabel _attackTypeLabel;
    [SerializeField] private UILabel _moveSpeedLabel;
    [SerializeField] private UILabel _makeTimeLabel;
    [SerializeField] private UISprite _costTypeSprite;
    [SerializeField] private UILabel _costLabel;
    #endregion SERIALIZE

    public override void Open(UIParam param)
    {
        Hero hero = (param as SoldierInfoPopupWindowParam).Hero;
        _soldierIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/SoldierIcon", hero.Soldier.FixedData.SoldierIconName);

        _currentCountLabel.text = hero.Soldier.LiquidData.CurrentCount.ToString();
        _maxCountLabel.text = string.Format("/{0}", hero.Soldier.LiquidData.MaxCount);

        // The icon sprite is shown only when there is an attack element, and it is named after the
        // enum value. The label below is set for every type, NONE included, by indexing the name
        // and colour tables with the enum's integer value.
        if (hero.Soldier.FixedData.AttackElementalType != Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_NONE)
        {
            NGUITools.SetActive(_attackElementalSprite.gameObject, true);
            _attackElementalSprite.spriteName = Constants.EnumToString<Constant.ELEMENTAL_TYPE>(hero.Soldier.FixedData.AttackElementalType);
        }
        else
        {
            NGUITools.SetActive(_attackElementalSprite.gameObject, false);
        }

        _attackElementalLabel.stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[(int)hero.Soldier.FixedData.AttackElementalType];
        _attackElementalLabel.color = Constants.ELEMENTAL_COLOR_LIST[(int)hero.Soldier.FixedData.AttackElementalType];

        UnitDefenceElemental soldierDefenceElemental = hero.Soldier.SoldierDefenceElemental;

        // Entry i of the defence list uses table index i + 1, so index 0 of the name and colour
        // tables is never read here.
        for (int i = 0; i < soldierDefenceElemental.DefenceElementalList.Count; i++)
        {
            _defenceElementalLabel[i].stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[i + 1];
            _defenceElementalLabel[i].color = Constants.ELEMENTAL_COLOR_LIST[i + 1];

            // A negative value shows as "-10%" in NEGATIVE_COLOR, and a positive one gets an
            // explicit plus, "+15%", in POSITIVE_COLOR. Zero shows as "0%" in DEFAULT_COLOR.
            if (soldierDefenceElemental.DefenceElementalList[i] != 0)
            {
                if (soldierDefenceElemental.DefenceElementalList[i] < 0)
                {
                    _defenceElementalValueLabel[i].color = Constants.NEGATIVE_COLOR;
                    _defenceElementalValueLabel[i].text = string.Format("{0}%", soldierDefenceElemental.DefenceElementalList[i]);
                }
                else
                {
                    _defenceElementalValueLabel[i].color = Constants.POSITIVE_COLOR;
                    _defenceElementalValueLabel[i].text = string.Format("+{0}%", soldierDefenceElemental.DefenceElementalList[i]);
                }
            }
            else
            {
                _defenceElementalValueLabel[i].color = Constants.DEFAULT_COLOR;
                _defenceElementalValueLabel[i].text = string.Format("{0}%", soldierDefenceElemental.DefenceElementalList[i]);
            }
        }

		// A nonzero develop level is appended to the name, so level 3 turns "Name" into "Name +3".
		if (hero.Soldier.LiquidData.DevelopLevel != 0)
        {
            _nameLabel.text = string.Format("{0} +{1}", hero.Soldier.FixedData.Name, hero.Soldier.LiquidData.DevelopLevel);
        }
        else
        {
            _nameLabel.text = hero.Soldier.FixedData.Name;
        }
		_soldierTypeSprite.spriteName = Constants.EnumToString<Constant.SOLDIER_TYPE>(hero.Soldier.FixedData.SoldierType);

        _currentLevelLabel.text = string.Format("Lv. {0}", hero.LiquidData.Level);
        // The maximum level shown is the fixed value 80, not read from data.
        _maxLevelLabel.text = string.Format("/{0}", 80);

        _profileLabel.text = hero.Soldier.FixedData.Profile;

        SetStatus(hero.Soldier.Status);

        SetETCInfo(hero);

        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, gameObject.name);
    }

    public override void Close()
    { }

    public void ClickCloseBtn()
    {
        // The back-button handler is removed before closing so the back button stops calling into
        // this window.
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
        LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
    }

    private void SetStatus(UnitStatus status)
    {
        // Each label is reset to white and given a grouped number: 12345 becomes "12,345" under a
        // culture that groups with commas.
        _statusLabelList[0].color = Color.white;
        _statusLabelList[0].text = string.Format("{0:N0}", status.HP);

        _statusLabelList[1].color = Color.white;
        _statusLabelList[1].text = string.Format("{0:N0}", status.ATK);

        _statusLabelList[2].color = Color.white;
        _statusLabelList[2].text = string.Format("{0:N0}", status.DEF);

        _statusLabelList[3].color = Color.white;
        _statusLabelList[3].text = string.Format("{0:N0}", status.DEX);

    }

    void SetETCInfo(Hero hero)
    {
        CSVData AI_siegeData = ClassSingleton<CSVDataManager>.Instance.GetData("AI_siege");
        CSVData AI_fieldData = ClassSingleton<CSVDataManager>.Instance.GetData("AI_field");
        CSVData soldierData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
        CSVData commanderData = ClassSingleton<CSVDataManager>.Instance.GetData("commander");

        // The soldier row gives IDs into the siege and field AI tables. Their STRING_ID columns
        // supply the text for the structure and unit attack labels.
        int AI_siegeID = soldierData.GetIntValue(hero.Soldier.FixedData.ID, "SIEGE_AI");
        int AI_fieldID = soldierData.GetIntValue(hero.Soldier.FixedData.ID, "FIELD_AI");
        _attackStructureLabel.stringId = AI_siegeData.GetIntValue(AI_siegeID, "STRING_ID");
        _attackUnitLabel.stringId = AI_fieldData.GetIntValue(AI_fieldID, "STRING_ID");

        _attackRangeLabel.text = hero.Soldier.FixedData.AtRange.ToString();

        _moveSpeedLabel.text = hero.Soldier.FixedData.MoveSpeed.ToString();

        // IS_SPLASH chooses between the wide-area and single-target text.
        if (soldierData.GetBoolValue(hero.Soldier.FixedData.ID, "IS_SPLASH") == true)
        {
            _attackTypeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.WIDE_AREA);
        }
        else
        {
            _attackTypeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.SINGLE_TARGET);
        }

        // If at least one structure of type 26 exists, the first one's level selects a commander
        // row. That row's TRAINING_TIME_FASTER_PERCENT shortens MAKE_TIME: 100 at 20 percent gives
        // 100 * 0.8 = 80, and the int cast drops any fraction.
        List<Structure> structureList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(26);
        int makeTime = soldierData.GetIntValue(hero.Soldier.FixedData.ID, "MAKE_TIME");

        if (structureList.Count != 0)
        {
            float reductionRate = (1.0f - commanderData.GetFloatValue(structureList[0].Level, "TRAINING_TIME_FASTER_PERCENT") * 0.01f);
            makeTime = (int)(makeTime * reductionRate);
        }

        TimeClass time = new TimeClass();
        time.SetTime(makeTime);
        _makeTimeLabel.text = time.GetTime();

        // PRICE_TYPE, cast to RESOURCE_TYPE, names the cost sprite and picks the rate applied
        // below.
        Constant.RESOURCE_TYPE costType = (Constant.RESOURCE_TYPE)soldierData.GetIntValue(hero.Soldier.FixedData.ID, "PRICE_TYPE");
        _costTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(costType);

        // The base cost is the rank value computed from the four stats, move speed, attack range
        // and five resistances.
        int cost = ClassSingleton<RankManager>.Instance.CalculateRankValue(
            hero.Soldier.Status.HP,
            hero.Soldier.Status.ATK,
            hero.Soldier.Status.DEF,
            hero.Soldier.Status.DEX,
            hero.Soldier.FixedData.MoveSpeed,
            hero.Soldier.FixedData.AtRange,
            hero.Soldier.FixedData.ResImpact,
            hero.Soldier.FixedData.ResHoly,
            hero.Soldier.FixedData.ResFire,
            hero.Soldier.FixedData.ResIce,
            hero.Soldier.FixedData.ResLightning
        );
        // Food costs 10 percent and manastone 5 percent of that value, rounded down, so 1234 gives
        // 123 food or 61 manastone. Any other price type shows 0.
        switch (costType)
        {
            case Constant.RESOURCE_TYPE.RT_FOOD:
                cost = Mathf.FloorToInt(cost * 0.1f);
                break;
            case Constant.RESOURCE_TYPE.RT_MANASTONE:
                cost = Mathf.FloorToInt(cost * 0.05f);
                break;
            default:
                cost = 0;
                break;
        }
        _costLabel.text = Constants.ConvertCommaNnumber(cost);
    }
}
