/*
 * Fills one slot's hero detail card from a Hero: the rank sprite, the four stats, the skill icon,
 * level and name looked up in the skill table by the hero's SkillID, and the soldier icon, type
 * and counts.
 */
using UnityEngine;
using System;

public class HeroMixEnchantHeroInfo : MonoBehaviour {

    [SerializeField]
    private UISprite _rankSprite;

    [SerializeField]
    private UILabel _hpLabel;
    [SerializeField]
    private UILabel _atkLabel;
    [SerializeField]
    private UILabel _defLabel;
    [SerializeField]
    private UILabel _dexLabel;

    [SerializeField]
    private UITexture _skillIconTexture;
    [SerializeField]
    private UILabel _skillLevelLabel;
    [SerializeField]
    private UILabel _skillNameLabel;

    [SerializeField]
    private UITexture _soldierIconTexture;
    [SerializeField]
    private UISprite _soldierTypeSprite;
    [SerializeField]
    private UILabel _soldierTypeNameLabel;
    [SerializeField]
    private UILabel _maxCountLabel;
    [SerializeField]
    private UILabel _currentCountLabel;

    /// <summary>
    /// Textures load from the SkillIcon and SoldierIcon asset folders by the names on the hero. The
    /// skill name label gets a string ID rather than text, and the soldier counts show as the
    /// current count and then "/max".
    /// </summary>
    public void SetData(Hero hero)
    {
        UnitStatus status = hero.Status;
        CSVData skillData = CSVDataManager.Instance.GetData("skill");

        _rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(hero.LiquidData.Rank);

        _hpLabel.text = status.HP.ToString();
        _atkLabel.text = status.ATK.ToString();
        _defLabel.text = status.DEF.ToString();
        _dexLabel.text = status.DEX.ToString();

        _skillIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/SkillIcon", hero.FixedData.SkillIconName, false);
        _skillLevelLabel.text = String.Format("Lv. {0}", skillData.GetStringValue(hero.LiquidData.SkillID, "SKILL_LEVEL"));
        _skillNameLabel.stringId = skillData.GetIntValue(hero.LiquidData.SkillID, "SKILL_NAME_ID");

        _soldierIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/SoldierIcon", hero.Soldier.FixedData.SoldierIconName, false);
        _soldierTypeSprite.spriteName = Constants.EnumToString<Constant.SOLDIER_TYPE>(hero.Soldier.FixedData.SoldierType);
        _soldierTypeNameLabel.text = hero.Soldier.FixedData.SoldierTypeName;
        _maxCountLabel.text = String.Format("/{0}", hero.Soldier.LiquidData.MaxCount);
        _currentCountLabel.text = hero.Soldier.LiquidData.CurrentCount.ToString();

    }
}
