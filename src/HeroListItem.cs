/*
 * Renders one hero card and handles its click. ImportData fills portrait, rank, class, soldier,
 * level and enchant. It then shows the deck flag with the hero's 1-based deck position or, outside
 * the deck, the training mark, and may settle edit mode. The selectable circle appears only in
 * edit mode for a hero neither in the deck nor training. ClickItem selects such a hero through
 * DeckEditManager in edit mode and otherwise opens the squad info window.
 */
using UnityEngine;

public class HeroListItem : MonoBehaviour
{
	[SerializeField] private UISprite _selectableCircleSprite;
	[SerializeField] private UITexture _portraitTexture;
	[SerializeField] private UISprite _flagSprite;
	[SerializeField] private UILabel _flagNumberLabel;
	[SerializeField] private UISprite _rankSprite;
	[SerializeField] private UISprite _classSprite;
	[SerializeField] private UISprite _soldierTypeSprite;
	[SerializeField] private UILabel _soldierCountLabel;
	[SerializeField] private UILabel _levelLabel;
    [SerializeField] private GameObject _trainingMark;
    [SerializeField] private UILabel _enchantCountLabel;

    public UIButton btUse;

    protected Hero _data;
    /// <summary>
    /// The hero's index in the whole list HeroList holds, or the item's page position when empty.
    /// </summary>
    protected int _index = -1;

    /// <summary>
    /// When true a click selects the hero; when false it opens squad info.
    /// </summary>
    private bool _isDeckEditMode;
    private HeroMixEnchantSelectHeroSrlCheck _funcHeroMixEnchantSelectHeroSrlCheck;

    public Hero Hero
    {
        get { return _data; }
    }

    public HeroMixEnchantSelectHeroSrlCheck FuncHeroMixEnchantSelectHeroSrlCheck
    {
        set
        {
            _funcHeroMixEnchantSelectHeroSrlCheck = value;
        }
    }

    public void ImportData(int index, Hero data)
    {
        _data = data;
        _index = index;
        // Null data only updates the fields; visuals and edit mode stay as they were.
        if (_data != null)
        {
            _portraitTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", _data.FixedData.MiniPortraitFile, false);
            _rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(_data.LiquidData.Rank);
            _classSprite.spriteName = Constants.EnumToString<Constant.JOB_CLASS>(_data.FixedData.JobClass);
            _soldierTypeSprite.spriteName = Constants.EnumToString<Constant.SOLDIER_TYPE>(_data.Soldier.FixedData.SoldierType);
            // Current over max, as 12/20.
            _soldierCountLabel.text = string.Format("{0}/{1}", _data.Soldier.LiquidData.CurrentCount, _data.Soldier.LiquidData.MaxCount);
            _levelLabel.text = _data.LiquidData.Level.ToString();
            _soldierTypeSprite.color = Constants.SOLDIER_TYPE_COLOR;

            if (_data.LiquidData.EnchantCount != 0)
            {
                // 강화 수치 +표시
                _enchantCountLabel.text = string.Format("+{0}", _data.LiquidData.EnchantCount);


                // +5 or less uses ENCHANT_COLOR, +6 and up uses OVER_ENCHANT_COLOR.
                if (_data.LiquidData.EnchantCount <= 5)
                {
                    _enchantCountLabel.color = Constants.ENCHANT_COLOR;
                }
                else
                {
                    _enchantCountLabel.color = Constants.OVER_ENCHANT_COLOR;
                }
            }
            else
            {
                // 0일땐 표시 X
                _enchantCountLabel.text = string.Empty;
            }

            // Deck entries are hero serials, so membership is checked by srl.
            if (ClassSingleton<DeckManager>.Instance.CurrentSelectDeck.Contains(_data.FixedData.Srl))
            {
                if (_flagSprite != null)
                {
                    NGUITools.SetActive(_flagSprite.gameObject, true);
                    // With a flag sprite, a deck hero hides the training mark.
                    NGUITools.SetActive(_trainingMark, false);

                    // IndexOf counts empty 0 positions: in deck [0, 55, 0], hero 55 shows 2.
                    _flagNumberLabel.text = string.Format("{0}", ClassSingleton<DeckManager>.Instance.CurrentSelectDeck.IndexOf(_data.FixedData.Srl) + 1);
                }
            }
            else
            {
                if (_flagSprite != null)
                {
                    NGUITools.SetActive(_flagSprite.gameObject, false);
                }

                // Training is looked up by hero srl.
                if (GSingleton<UserManager>.UniqueInstance.TrainingManager.dictTrainingByHero.ContainsKey(_data.FixedData.Srl))
                {
                    NGUITools.SetActive(_trainingMark, true);
                }
                else
                {
                    NGUITools.SetActive(_trainingMark, false);
                }
            }

            // With a checker, edit mode holds only for the hero whose srl it returns; without one
            // the earlier mode stays.
            if (_funcHeroMixEnchantSelectHeroSrlCheck != null)
            {
                if (_data.FixedData.Srl != _funcHeroMixEnchantSelectHeroSrlCheck())
                {
                    _isDeckEditMode = false;
                }
                else
                {
                    _isDeckEditMode = true;
                }
            }

            ToogleSelectableCircle();
        }
    }

    public void ClickItem()
    {
        if (_isDeckEditMode)
        {
            // Only items showing the circle can be picked, so deck and training heroes are
            // ignored; an empty item passes srl 0.
            if (_selectableCircleSprite.gameObject.activeSelf)
            {
                ClassSingleton<DeckEditManager>.Instance.SelectHero(DeckEditManager.SelectType.LIST_ITEM, _index, _data != null ? _data.FixedData.Srl : 0);
            }
        }
        else
        {
            SquadInfoWindowParam param = new SquadInfoWindowParam();
            param.Index = _index;
            // Squad info opens on the shared sorted list at this item's index.
            param.HeroList = ClassSingleton<DeckEditManager>.Instance.SortedHeroList;
            LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.SQUAD_INFO, param);
        }
    }

    public void SwitchCollideEnable(bool enable)
    {
        btUse.isEnabled = enable;
    }

    public void ToogleSelectableCircle( bool enable )
    {
        _isDeckEditMode = enable;
        ToogleSelectableCircle();
        // The button's enabled state follows the mode.
        SwitchCollideEnable(enable);
    }

    // ================================================ private method ================================================
    private void ToogleSelectableCircle()
    {
        // The circle shows only in edit mode with the training mark hidden and the flag hidden or
        // absent; every other case hides it.
        if (_isDeckEditMode)
        {
            if (!_trainingMark.activeSelf)
            {
                if (_flagSprite != null)
                {
                    if (!_flagSprite.gameObject.activeSelf)
                    {
                        NGUITools.SetActive(_selectableCircleSprite.gameObject, true);
                    }
                    else
                    {
                        NGUITools.SetActive(_selectableCircleSprite.gameObject, false);
                    }
                }
                else
                {
                    NGUITools.SetActive(_selectableCircleSprite.gameObject, true);
                }
            }
            else
            {
                NGUITools.SetActive(_selectableCircleSprite.gameObject, false);
            }
        }
        else
        {
            NGUITools.SetActive(_selectableCircleSprite.gameObject, false);
        }
    }
}
