/*
 * Fills one hero row of the battle info list from a Hero and drives the two-tap position swap.
 * ImportData copies the portrait, rank, class, soldier and level data into the widgets. It shows
 * the arrow only on the row whose index matches the swap manager's selected deck index. A click
 * shows the arrow and passes the row index to HeroPositionChangeManager.SelectHero, which shows or
 * hides the highlights through its toggle delegate.
 */
using UnityEngine;

public class BattleInfoHeroListItem : MelmevoListItem<Hero> {
    [SerializeField]
    private UITexture _portraitTexture;
    [SerializeField]
    private UILabel _flagNumberLabel;
    [SerializeField]
    private UISprite _rankSprite;
    [SerializeField]
    private UISprite _classSprite;
    [SerializeField]
    private UISprite _soldierTypeSprite;
    [SerializeField]
    private UILabel _soldierCountLabel;
    [SerializeField]
    private UILabel _levelLabel;
    [SerializeField]
    private UILabel _enchantCountLabel;
    [SerializeField]
    private GameObject _selectable;
    [SerializeField]
    private GameObject _arrow;

    public override void ImportData(int index, Hero data) {
        base.ImportData(index, data);
        if (_data != null) {
            _portraitTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", _data.FixedData.MiniPortraitFile);
            // The flag shows a 1-based number, so index 0 reads "1".
            _flagNumberLabel.text = string.Format("{0}", _index + 1);
            _rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(_data.LiquidData.Rank);
            _classSprite.spriteName = Constants.EnumToString<Constant.JOB_CLASS>(_data.FixedData.JobClass);
            _soldierTypeSprite.spriteName = Constants.EnumToString<Constant.SOLDIER_TYPE>(_data.Soldier.FixedData.SoldierType);
            _soldierCountLabel.text = string.Format("{0}/{1}", _data.Soldier.LiquidData.CurrentCount, _data.Soldier.LiquidData.MaxCount);
            _levelLabel.text = _data.LiquidData.Level.ToString();

            //병종 색상 처리
            _soldierTypeSprite.color = Constants.SOLDIER_TYPE_COLOR;

            // A count of zero shows no text. Counts up to 5 get the normal enchant color and
            // higher counts get the over-enchant color, so 5 shows "+5" in ENCHANT_COLOR and 6
            // shows "+6" in OVER_ENCHANT_COLOR.
            if (_data.LiquidData.EnchantCount != 0) {
                _enchantCountLabel.text = string.Format("+{0}", _data.LiquidData.EnchantCount);
                if (_data.LiquidData.EnchantCount <= 5) {
                    _enchantCountLabel.color = Constants.ENCHANT_COLOR;
                } else {
                    _enchantCountLabel.color = Constants.OVER_ENCHANT_COLOR;
                }
            } else {
                _enchantCountLabel.text = string.Empty;
            }

            // When rows are rebuilt, the arrow stays on the hero whose swap is in progress.
            if (ClassSingleton<HeroPositionChangeManager>.Instance.SelectedDeckIndex != _index) {
                NGUITools.SetActive(_arrow, false);
            } else {
                NGUITools.SetActive(_arrow, true);
            }
        }
    }

    public void ToggleSelectable(bool flag) {
        NGUITools.SetActive(_selectable, flag);
        // Hiding the highlight also hides the arrow; showing it leaves the arrow as it was.
        if (!flag) {
            NGUITools.SetActive(_arrow, false);
        }
    }

    public void ClickBattleInfoHeroListItem() {
        NGUITools.SetActive(_arrow, true);
        ClassSingleton<HeroPositionChangeManager>.Instance.SelectHero(_index);
    }
}
