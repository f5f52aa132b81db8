/*
 * Fills one hero card from a Hero: the portrait texture, the rank, class and soldier-type sprites
 * chosen by enum name, the soldier count, the level and an enchant tag.
 */
using UnityEngine;

public class SelectHero : MonoBehaviour
{
    [SerializeField]
    private UITexture   _portraitTexture;
    [SerializeField]
    private UISprite    _rankSprite;
    [SerializeField]
    private UISprite    _classSprite;
    [SerializeField]
    private UISprite    _soldierTypeSprite;
    [SerializeField]
    private UILabel     _soldierCountLabel;
    [SerializeField]
    private UILabel     _levelLabel;
    [SerializeField]
    private UILabel     _enchantCountLabel;

    public void SetData(Hero hero)
    {
        // The portrait is loaded by the hero's mini-portrait file name under the portraitui108
        // asset path.
        _portraitTexture.mainTexture    = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108",hero.FixedData.MiniPortraitFile);
        _rankSprite.spriteName          = Constants.EnumToString<Constant.COMMON_RANK>(hero.LiquidData.Rank);
        _classSprite.spriteName         = Constants.EnumToString<Constant.JOB_CLASS>(hero.FixedData.JobClass);
        _soldierTypeSprite.spriteName   = Constants.EnumToString<Constant.SOLDIER_TYPE>(hero.Soldier.FixedData.SoldierType);
        // Shown as current over max, so counts 7 and 10 give "7/10".
        _soldierCountLabel.text         = string.Format("{0}/{1}", hero.Soldier.LiquidData.CurrentCount, hero.Soldier.LiquidData.MaxCount);
        _levelLabel.text                = hero.LiquidData.Level.ToString();
        _soldierTypeSprite.color        = Constants.SOLDIER_TYPE_COLOR;

        // A zero enchant count clears the label, so a card reused for another hero does not keep
        // an old tag.
        if (hero.LiquidData.EnchantCount != 0)
        {
            _enchantCountLabel.text = string.Format("+{0}", hero.LiquidData.EnchantCount);

            // Counts up to 5 use ENCHANT_COLOR, so +3 is normal, and 6 or more use
            // OVER_ENCHANT_COLOR.
            if (hero.LiquidData.EnchantCount <= 5)
                _enchantCountLabel.color = Constants.ENCHANT_COLOR;
            else
                _enchantCountLabel.color = Constants.OVER_ENCHANT_COLOR;
        }
        else
            _enchantCountLabel.text = string.Empty;
    }
}
