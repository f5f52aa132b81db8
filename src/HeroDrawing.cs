using UnityEngine;

/// <summary>
/// One hero cell of the HERO_INVENTORY list. A click shows the hero's info in normal mode; in the
/// deck, elf village and training modes it hands the hero to that window and closes the popup. Its
/// info button shows the hero's info in every mode.
/// </summary>
public class HeroDrawing : MonoBehaviour
{
    [SerializeField] private UITexture _portraitTexture;
    [SerializeField] private UISprite _rankSprite;
    [SerializeField] private UISprite _classSprite;
    [SerializeField] private UISprite _soldierTypeSprite;
    [SerializeField] private UILabel _soldierCountLabel;
    [SerializeField] private UILabel _levelLabel;
    [SerializeField] private UILabel _enchantCountLabel;
    [SerializeField] private GameObject _trainingMark;

    private HeroDrawingData _data;

    public HeroDrawingData Data
    {
        get { return _data; }
    }

    #region public 함수
    /// <summary>
    /// Null data or a hero-less entry hides the cell, as for the empty half of a row.
    /// </summary>
    public void SetData(HeroDrawingData data)
    {
        _data = data;

        if (_data == null || _data.HeroData == null)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        NGUITools.SetActive(gameObject, true);
        DataUpdate();
    }

    /// <summary>
    /// Redraws the cell from the hero as it is now (soldier count, level, enchant, training).
    /// </summary>
    public void DataUpdate()
    {
        if (_data == null || _data.HeroData == null)
            return;

        Hero hero = _data.HeroData;

        if (_portraitTexture != null)
            _portraitTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(Constants.HERO_MINI_PORTRAIT_PATH, hero.FixedData.MiniPortraitFile, false);
        if (_rankSprite != null)
            _rankSprite.spriteName = Constants.EnumToString(hero.LiquidData.Rank);
        if (_classSprite != null)
            _classSprite.spriteName = Constants.EnumToString(hero.FixedData.JobClass);
        if (_soldierTypeSprite != null)
            _soldierTypeSprite.spriteName = Constants.EnumToString(hero.Soldier.FixedData.SoldierType);
        if (_soldierCountLabel != null)
            _soldierCountLabel.text = string.Format("{0}/{1}", hero.Soldier.LiquidData.CurrentCount, hero.Soldier.LiquidData.MaxCount);
        if (_levelLabel != null)
            _levelLabel.text = hero.LiquidData.Level.ToString();

        if (_enchantCountLabel != null)
        {
            // Zero shows nothing; up to +5 uses the normal colour, above it the over-enchant one.
            if (hero.LiquidData.EnchantCount != 0)
            {
                _enchantCountLabel.text = string.Format("+{0}", hero.LiquidData.EnchantCount);
                _enchantCountLabel.color = (hero.LiquidData.EnchantCount <= 5) ? Constants.ENCHANT_COLOR : Constants.OVER_ENCHANT_COLOR;
            }
            else
            {
                _enchantCountLabel.text = string.Empty;
            }
        }

        if (_trainingMark != null)
            NGUITools.SetActive(_trainingMark, GSingleton<UserManager>.UniqueInstance.TrainingManager.dictTrainingByHero.ContainsKey(hero.FixedData.Srl));
    }
    #endregion

    #region event
    /// <summary>
    /// UIButton click. The deck pick is a list pick (index -1: not a row of the deck window's
    /// list).
    /// </summary>
    public void OnClick()
    {
        if (_data == null || _data.HeroData == null)
            return;

        long heroSrl = _data.HeroData.FixedData.Srl;

        if (_data.FuncClickHeroDrawing != null)
        {
            _data.FuncClickHeroDrawing(DeckEditManager.SelectType.LIST_ITEM, -1, heroSrl);
        }
        else if (_data.FuncClickHeroEnchant != null)
        {
            _data.FuncClickHeroEnchant(_data.HeroData);
        }
        else if (_data.FuncClickHeroTraining != null)
        {
            _data.FuncClickHeroTraining(_data.HeroData);
        }
        else
        {
            if (_data._delClickInfo != null)
                _data._delClickInfo(heroSrl);
            return;
        }

        HeroInventoryWindow window = FindObjectOfType<HeroInventoryWindow>();
        if (window != null)
            window.ClickCloseBtn();
    }

    /// <summary>
    /// The card's info button: the hero's squad info, in every mode.
    /// </summary>
    public void ClickInfoBtn()
    {
        if (_data != null && _data.HeroData != null && _data._delClickInfo != null)
            _data._delClickInfo(_data.HeroData.FixedData.Srl);
    }
    #endregion
}
