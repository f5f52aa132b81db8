/*
 * Shows one soldier entry at a time from a list handed to Open, filling NGUI widgets with its
 * icon, attack and defence elements, stats, and details read from CSV tables. Open resets the
 * cursor to the first entry, activates the panel, renders the entry and registers ClickCloseBtn
 * with the option manager's back-button handling. ClickCloseBtn removes that registration before
 * hiding the panel. Prev and Next move a wrapping index and re-render through SetCurrentData.
 * SetCurrentData fills the common fields, then calls SetStatus and SetETCInfo, which read the
 * _currentSoldierData it cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroPictorialBookSoldierInfoPanel : MonoBehaviour
{
    [SerializeField]
    private UITexture _soldierIconTexture;
    [SerializeField]
    private UILabel _maxCountLabel;
    [SerializeField]
    private UISprite _attackElementalSprite;
    [SerializeField]
    private UILabel _attackElementalLabel;
    [SerializeField]
    private UILabel[] _defenceElementalLabel;
    [SerializeField]
    private UILabel[] _defenceElementalValueLabel;
    [SerializeField]
    private UILabel _nameLabel;
    [SerializeField]
    private UISprite _soldierTypeSprite;
    [SerializeField]
    private List<UILabel> _statusLabelList;
    [SerializeField]
    private UILabel _profileLabel;
    [SerializeField]
    private UILabel _attackStructureLabel;
    [SerializeField]
    private UILabel _attackUnitLabel;
    [SerializeField]
    private UILabel _attackRangeLabel;
    [SerializeField]
    private UILabel _attackTypeLabel;
    [SerializeField]
    private UILabel _moveSpeedLabel;
    [SerializeField]
    private UILabel _makeTimeLabel;
    [SerializeField]
    private UISprite _costTypeSprite;
    [SerializeField]
    private UILabel _costLabel;

    /// <summary>
    /// _currentSoldierData is the entry at _index, cached by SetCurrentData so that SetStatus and
    /// SetETCInfo read the same soldier.
    /// </summary>
    private List<PictorialBookSoldierData> _soldierDataList;
    private int _index;
    private PictorialBookSoldierData _currentSoldierData;

    public void Open(List<PictorialBookSoldierData> dataList)
    {
        // The index is reset before rendering, so reopening the panel starts at the first entry
        // rather than where the last session stopped.
        _index = 0;
        _soldierDataList = dataList;
        NGUITools.SetActive(gameObject, true);
        SetCurrentData();
        // ClickCloseBtn passes an equal delegate to RemoveFuncProcessingBackBtn, so closing
        // through it undoes this registration; calling Close directly leaves the registration in
        // place.
        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(new ProcessingBackBtn(ClickCloseBtn),
            gameObject.name);
    }

    public void Close()
    {
        NGUITools.SetActive(gameObject, false);
    }

    public void ClickCloseBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(new ProcessingBackBtn(ClickCloseBtn));
        Close();
    }

    public void ClickPrevBtn()
    {
        // Wraps backwards: with three entries, stepping back from index 0 gives -1, which is
        // replaced by 2.
        _index--;
        if (_index == -1)
        {
            _index = _soldierDataList.Count - 1;
        }
        SetCurrentData();
    }

    public void ClickNextBtn()
    {
        // Wraps forwards: with three entries, index 2 steps to 3, which equals Count, so it
        // returns to 0.
        _index++;
        if (_index == _soldierDataList.Count)
        {
            _index = 0;
        }
        SetCurrentData();
    }

    private void SetCurrentData()
    {
        _currentSoldierData = _soldierDataList[_index];
        _soldierIconTexture.mainTexture =
            MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/SoldierIcon",
                _currentSoldierData.SoldierIconName, false);
        // The attack element sprite is hidden for ELEMENTAL_TYPE_NONE; otherwise the sprite name
        // is the enum member's string form.
        if (_currentSoldierData.AttackElementalType != Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_NONE)
        {
            NGUITools.SetActive(_attackElementalSprite.gameObject, true);
            _attackElementalSprite.spriteName =
                Constants.EnumToString<Constant.ELEMENTAL_TYPE>(_currentSoldierData.AttackElementalType);
        }
        else
        {
            NGUITools.SetActive(_attackElementalSprite.gameObject, false);
        }
        // The name and colour tables are indexed by the enum's integer value, and the label is set
        // even for NONE while the sprite is hidden.
        _attackElementalLabel.stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[(int)_currentSoldierData.AttackElementalType];
        _attackElementalLabel.color = Constants.ELEMENTAL_COLOR_LIST[(int)_currentSoldierData.AttackElementalType];
        UnitDefenceElemental unitDefenceElemental = _currentSoldierData.SoldierDefenceElemental;
        // Defence slot ii uses table entry ii + 1, so the resistances filled by
        // SoldierDefenceElemental pair with name and colour entries starting at 1, skipping entry
        // 0.
        for (int ii = 0; ii < unitDefenceElemental.DefenceElementalList.Count; ii++)
        {
            _defenceElementalLabel[ii].stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[ii + 1];
            _defenceElementalLabel[ii].color = Constants.ELEMENTAL_COLOR_LIST[ii + 1];
            // Values are shown as signed percentages: -15 becomes "-15%" in the negative colour,
            // 20 becomes "+20%" in the positive colour, and 0 becomes "0%" in the default colour.
            // A negative number already carries its minus sign when formatted, so only positives
            // need the explicit plus.
            if (unitDefenceElemental.DefenceElementalList[ii] != 0)
            {
                if (unitDefenceElemental.DefenceElementalList[ii] < 0)
                {
                    _defenceElementalValueLabel[ii].color = Constants.NEGATIVE_COLOR;
                    _defenceElementalValueLabel[ii].text = string.Format("{0}%",
                        unitDefenceElemental.DefenceElementalList[ii]);
                }
                else
                {
                    _defenceElementalValueLabel[ii].color = Constants.POSITIVE_COLOR;
                    _defenceElementalValueLabel[ii].text =
                        string.Format("+{0}%", unitDefenceElemental.DefenceElementalList[ii]);
                }
            }
            else
            {
                _defenceElementalValueLabel[ii].color = Constants.DEFAULT_COLOR;
                _defenceElementalValueLabel[ii].text = string.Format("{0}%", unitDefenceElemental.DefenceElementalList[ii]);
            }
        }
        _maxCountLabel.text = _currentSoldierData.MaxCount.ToString();
        _nameLabel.stringId = _currentSoldierData.NameID;
        _soldierTypeSprite.spriteName = Constants.EnumToString<Constant.SOLDIER_TYPE>(_currentSoldierData.SoldierType);
        _profileLabel.stringId = _currentSoldierData.ProfileID;
        // Stats and CSV details are filled last, and both read the _currentSoldierData set at the
        // top of this method.
        SetStatus();
        SetETCInfo();
    }

    private void SetStatus()
    {
        // The first four labels are fixed to HP, ATK, DEF and DEX in that order, so
        // _statusLabelList needs at least four entries. Each colour is reset to white on every
        // render.
        UnitStatus unitStatus = _currentSoldierData.Status;
        _statusLabelList[0].color = Color.white;
        _statusLabelList[0].text = string.Format("{0}", unitStatus.HP);
        _statusLabelList[1].color = Color.white;
        _statusLabelList[1].text = string.Format("{0}", unitStatus.ATK);
        _statusLabelList[2].color = Color.white;
        _statusLabelList[2].text = string.Format("{0}", unitStatus.DEF);
        _statusLabelList[3].color = Color.white;
        _statusLabelList[3].text = string.Format("{0}", unitStatus.DEX);
    }

    private void SetETCInfo()
    {
        // The soldier row gives SIEGE_AI and FIELD_AI ids. Each id is then looked up in its own AI
        // table to get the STRING_ID shown for structure and unit attacks.
        CSVData aiSiegeCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("AI_siege");
        CSVData aiFieldCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("AI_field");
        CSVData soldierCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
        int aiSiege = soldierCSVData.GetIntValue(_currentSoldierData.ID, "SIEGE_AI");
        int aiField = soldierCSVData.GetIntValue(_currentSoldierData.ID, "FIELD_AI");
        _attackStructureLabel.stringId = aiSiegeCSVData.GetIntValue(aiSiege, "STRING_ID");
        _attackUnitLabel.stringId = aiFieldCSVData.GetIntValue(aiField, "STRING_ID");
        _attackRangeLabel.text = _currentSoldierData.AtRange.ToString();
        _moveSpeedLabel.text = _currentSoldierData.MoveSpeed.ToString();
        // The IS_SPLASH flag picks the wide-area text; otherwise the single-target text is shown.
        if (soldierCSVData.GetBoolValue(_currentSoldierData.ID, "IS_SPLASH"))
        {
            _attackTypeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.WIDE_AREA, null);
        }
        else
        {
            _attackTypeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.SINGLE_TARGET, null);
        }
        // MAKE_TIME goes through TimeClass to produce the displayed time string.
        int makeTime = soldierCSVData.GetIntValue(_currentSoldierData.ID, "MAKE_TIME");
        TimeClass kTime = new TimeClass();
        kTime.SetTime(makeTime);
        _makeTimeLabel.text = kTime.GetTime();
        // PRICE_TYPE is cast to RESOURCE_TYPE, and that enum name picks the cost sprite. PRICE is
        // shown as the stored text without being parsed.
        _costTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(
            (Constant.RESOURCE_TYPE)soldierCSVData.GetIntValue(_currentSoldierData.ID, "PRICE_TYPE"));
        _costLabel.text = soldierCSVData.GetStringValue(_currentSoldierData.ID, "PRICE");
    }
}
