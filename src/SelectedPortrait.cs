/*
 * Mirrors the selected hero in the battle UI: skill icon, portrait, soldier and hero class
 * sprites, level, grade, name, HP bar and a soldier-count gauge. Its widgets are set either one at
 * a time or all at once by copying from a SkillPortraitButton or a ChangePortraitButton.
 */
using UnityEngine;

public class SelectedPortrait : MonoBehaviour
{
    BattleUI _battleFieldUI;

    public UITexture _skill;
    public UITexture _portrait;
    public UISprite _soldierKind;
    public UISprite _heroKind;
    public UISprite _soldierCount;
    public UILabel _heroLevel;
    public UISprite _heroGrade;
    public UIProgressBar _heroHp;
    public UILabel _heroName;

    void Awake()
    {
        _battleFieldUI = FindObjectOfType<BattleUI>() as BattleUI;
    }

    public void SetSkillSprite(string textureName)
    {
        _skill.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/BattleField", textureName, false);
    }

    public void SetPortrait(string name)
    {
        _portrait.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/portraitui108", name, false);
    }

    /// <summary>
    /// The gauge treats 10 soldiers as full, so a count of 7 gives a fill of 0.7.
    /// </summary>
    public void SetSoldierCount(int count)
    {
        _soldierCount.fillAmount = ((float)count / 10.0f);
    }

    /// <summary>
    /// Takes one tenth off the displayed fill, floored at zero, so 0.3 becomes 0.2; no count is
    /// stored here.
    /// </summary>
    public void SetSoldierMinusCount()
    {
        _soldierCount.fillAmount = Mathf.Max(_soldierCount.fillAmount - 0.1f, 0.0f);
    }

    public void SetHeroLevel(int level)
    {
        _heroLevel.text = level.ToString();
    }

    public void SetHeroName(string heroName)
    {
        _heroName.text = heroName;
    }

    /// <summary>
    /// Copies the display from a skill portrait button. Textures come from its widgets, while text,
    /// sprite names, HP and soldier count come from its stored fields. HP is the ratio _heroHP /
    /// _maxHP, so 450 of 600 gives 0.75.
    /// </summary>
    public void ChangeCharacter(SkillPortraitButton ui)
    {
        _skill.mainTexture = ui._skillTexture.mainTexture;
        _portrait.mainTexture = ui._portraitTexture.mainTexture;
        _soldierKind.spriteName = ui._soldierTypeName;
        _heroKind.spriteName = ui._heroJobName;
        _heroLevel.text = ui._heroLevel;
        _heroGrade.spriteName = ui._heroGradeName;
        _heroName.text = ui._heroName;
        _heroHp.value = ui._heroHP / ui._maxHP;
        _soldierCount.fillAmount = (float)ui._soldierCount / 10.0f;
    }

    /// <summary>
    /// Does the same copy from a ChangePortraitButton, but reads sprite names from its sprite
    /// widgets and converts its level to text.
    /// </summary>
    public void ChangeCharacter(ChangePortraitButton ui)
    {
        _skill.mainTexture = ui._skillTexture.mainTexture;
        _portrait.mainTexture = ui._portraitTexture.mainTexture;
        _soldierKind.spriteName = ui._soldierType.spriteName;
        _heroKind.spriteName = ui._heroJob.spriteName;
        _heroLevel.text = ui._heroLevel.ToString();
        _heroGrade.spriteName = ui._heroGrade.spriteName;
        _soldierCount.fillAmount = (float)ui._soldierCount / 10.0f;
        _heroName.text = ui._heroName;
        _heroHp.value = ui._curHP / ui._maxHP;
        _soldierCount.fillAmount = (float)ui._soldierCount / 10.0f;
    }

    /// <summary>
    /// The bar value is the plain ratio, so 30 of 120 gives 0.25.
    /// </summary>
    public void SetHeroHP(float curHp, float maxHp)
    {
        _heroHp.value = (float)curHp / (float)maxHp;
    }
}
