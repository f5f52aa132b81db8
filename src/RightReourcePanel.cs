/*
 * Shows the lord's food, gold, mana-stone and gem amounts, each with a label. The three capped
 * resources also get a progress bar and a max label. Init looks up the child widgets by path,
 * writes the max labels, then seeds the current totals through SetResource. After that,
 * SetResource applies signed deltas to the running totals and redraws the matching label and bar.
 * Init must run before SetResource, because every widget field is null until it does. One Init
 * overload reads amounts from LordManager; the other takes them as arguments.
 */
using UnityEngine;

public class RightReourcePanel : MonoBehaviour
{
    UIProgressBar _foodProgressBar;
    UIProgressBar _goldProgressBar;
    UIProgressBar _manaProgressBar;
    UILabel _maxFoodLabel;
    UILabel _maxGoldLabel;
    UILabel _maxManaLabel;
    UILabel _foodLabel;
    UILabel _goldLabel;
    UILabel _manaLabel;
    UILabel _gemLabel;

    /// <summary>
    /// Caps are kept as floats so the bar ratio uses float division, and SetResource compares them
    /// against 0.0f before dividing.
    /// </summary>
    float _maxFood = 0.0f;
    /// <summary>
    /// Running totals start at 0 and change only through SetResource, which adds to them.
    /// </summary>
    int _curFood = 0;

    float _maxGold = 0.0f;
    int _curGold = 0;

    float _maxMana = 0.0f;
    int _curMana = 0;

    int _curGem = 0;

    /// <summary>
    /// Reads current amounts and caps from the LordManager singleton; each cap is cast to int
    /// before it is stored in its float field.
    /// </summary>
    public void Init()
    {
        NGUITools.SetActive(this.gameObject, true);

        _foodProgressBar = transform.FindChild("FoodProgressBar").GetComponent<UIProgressBar>();
        _goldProgressBar = transform.FindChild("GoldProgressBar").GetComponent<UIProgressBar>();
        _manaProgressBar = transform.FindChild("ManaProgressBar").GetComponent<UIProgressBar>();

        _maxFoodLabel = transform.FindChild("FoodProgressBar/MaxFoodLabel").GetComponent<UILabel>();
        _maxGoldLabel = transform.FindChild("GoldProgressBar/MaxGoldLabel").GetComponent<UILabel>();
        _maxManaLabel = transform.FindChild("ManaProgressBar/MaxManaLabel").GetComponent<UILabel>();

        _foodLabel = transform.FindChild("FoodProgressBar/FoodLabel").GetComponent<UILabel>();
        _goldLabel = transform.FindChild("GoldProgressBar/GoldLabel").GetComponent<UILabel>();
        _manaLabel = transform.FindChild("ManaProgressBar/ManaLabel").GetComponent<UILabel>();
        // The gem label sits under GemSprite but keeps the child name ManaLabel; if that node is
        // renamed, FindChild returns null and the GetComponent call throws.
        _gemLabel = transform.FindChild("GemSprite/ManaLabel").GetComponent<UILabel>();

        _maxFood = (int)ClassSingleton<LordManager>.Instance.MaxFood;
        _maxGold = (int)ClassSingleton<LordManager>.Instance.MaxGold;
        _maxMana = (int)ClassSingleton<LordManager>.Instance.MaxManaStone;

        // Each max label is the localized MAX_COLON prefix followed by the comma-grouped cap.
        _maxFoodLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.MAX_COLON) + Constants.ConvertCommaNnumber((int)_maxFood);
        _maxGoldLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.MAX_COLON) + Constants.ConvertCommaNnumber((int)_maxGold);
        _maxManaLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.MAX_COLON) + Constants.ConvertCommaNnumber((int)_maxMana);

        // The totals start at 0 and SetResource adds to them, so on the first Init these calls set
        // the displayed amounts; since the totals are never reset, a later Init adds these values
        // on top of what is already shown.
        SetResource(Constant.RESOURCE_TYPE.RT_FOOD, (int)ClassSingleton<LordManager>.Instance.Food);
        SetResource(Constant.RESOURCE_TYPE.RT_GOLD, (int)ClassSingleton<LordManager>.Instance.Gold);
        SetResource(Constant.RESOURCE_TYPE.RT_MANASTONE, (int)ClassSingleton<LordManager>.Instance.ManaStone);
        SetResource(Constant.RESOURCE_TYPE.RT_GEM, (int)ClassSingleton<LordManager>.Instance.Gem);
    }

    /// <summary>
    /// Does the same widget setup as the parameterless Init, but takes the amounts and caps as
    /// arguments instead of reading LordManager; the same additive seeding applies.
    /// </summary>
    public void Init(int food, int gold, int manaStone, int gem, int maxFood, int maxGold, int maxMana)
    {
        NGUITools.SetActive(this.gameObject, true);

        _foodProgressBar = transform.FindChild("FoodProgressBar").GetComponent<UIProgressBar>();
        _goldProgressBar = transform.FindChild("GoldProgressBar").GetComponent<UIProgressBar>();
        _manaProgressBar = transform.FindChild("ManaProgressBar").GetComponent<UIProgressBar>();

        _maxFoodLabel = transform.FindChild("FoodProgressBar/MaxFoodLabel").GetComponent<UILabel>();
        _maxGoldLabel = transform.FindChild("GoldProgressBar/MaxGoldLabel").GetComponent<UILabel>();
        _maxManaLabel = transform.FindChild("ManaProgressBar/MaxManaLabel").GetComponent<UILabel>();

        _foodLabel = transform.FindChild("FoodProgressBar/FoodLabel").GetComponent<UILabel>();
        _goldLabel = transform.FindChild("GoldProgressBar/GoldLabel").GetComponent<UILabel>();
        _manaLabel = transform.FindChild("ManaProgressBar/ManaLabel").GetComponent<UILabel>();
        _gemLabel = transform.FindChild("GemSprite/ManaLabel").GetComponent<UILabel>();

        _maxFood = (int)maxFood;
        _maxGold = (int)maxGold;
        _maxMana = (int)maxMana;

        _maxFoodLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.MAX_COLON) + Constants.ConvertCommaNnumber((int)_maxFood);
        _maxGoldLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.MAX_COLON) + Constants.ConvertCommaNnumber((int)_maxGold);
        _maxManaLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.MAX_COLON) + Constants.ConvertCommaNnumber((int)_maxMana);

        SetResource(Constant.RESOURCE_TYPE.RT_FOOD, food);
        SetResource(Constant.RESOURCE_TYPE.RT_GOLD, gold);
        SetResource(Constant.RESOURCE_TYPE.RT_MANASTONE, manaStone);
        SetResource(Constant.RESOURCE_TYPE.RT_GEM, gem);
    }

    /// <summary>
    /// Adds addAmount to the running total of the given type (a negative value subtracts), then
    /// redraws its label with comma grouping. For food, gold and mana stone it also sets the bar to
    /// current/max. The ratio is not clamped here, so a total above its cap passes a value above 1
    /// to the bar.
    /// </summary>
    public void SetResource(Constant.RESOURCE_TYPE type, int addAmount)
    {
        switch (type)
        {
            case Constant.RESOURCE_TYPE.RT_FOOD:
                {
                    _curFood += addAmount;
                    _foodLabel.text = Constants.ConvertCommaNnumber(_curFood);

                    // With a zero cap there is no ratio, so the bar shows empty when the total is
                    // also zero and full otherwise.
                    if (_maxFood == 0.0f)
                    {
                        if (_curFood == 0)
                        {
                            _foodProgressBar.value = 0.0f;
                        }
                        else
                        {
                            _foodProgressBar.value = 1.0f;
                        }
                    }
                    else
                    {
                        // Example: a total of 300 with a cap of 1200 gives 300 / 1200 = 0.25.
                        _foodProgressBar.value = ((float)_curFood / _maxFood);
                    }
                    break;
                }
            case Constant.RESOURCE_TYPE.RT_GOLD:
                {
                    _curGold += addAmount;
                    _goldLabel.text = Constants.ConvertCommaNnumber(_curGold);

                    if (_maxGold == 0.0f)
                    {
                        if (_curGold == 0)
                        {
                            _goldProgressBar.value = 0.0f;
                        }
                        else
                        {
                            _goldProgressBar.value = 1.0f;
                        }
                    }
                    else
                    {
                        _goldProgressBar.value = (float)_curGold / _maxGold;
                    }
                    break;
                }
            case Constant.RESOURCE_TYPE.RT_MANASTONE:
                {
                    _curMana += addAmount;
                    _manaLabel.text = Constants.ConvertCommaNnumber(_curMana);

                    // Unlike food and gold, a zero mana cap leaves the bar empty even when the
                    // total is nonzero.
                    if (_maxMana == 0.0f)
                    {
                        _manaProgressBar.value = 0.0f;
                    }
                    else
                    {
                        _manaProgressBar.value = (float)_curMana / _maxMana;
                    }
                    break;
                }
            // Gems have no cap or bar, so only the label changes.
            case Constant.RESOURCE_TYPE.RT_GEM:
                {
                    _curGem += addAmount;
                    _gemLabel.text = Constants.ConvertCommaNnumber(_curGem);
                    break;
                }
            // RT_MAX adds the same amount to both food and gold and redraws both, leaving mana
            // stone and gems untouched; for example, 50 raises food by 50 and gold by 50.
            case Constant.RESOURCE_TYPE.RT_MAX:
                {
                    _curFood += addAmount;
                    _curGold += addAmount;

                    _foodLabel.text = Constants.ConvertCommaNnumber(_curFood);
                    _goldLabel.text = Constants.ConvertCommaNnumber(_curGold);

                    if (_maxFood == 0.0f)
                    {
                        if (_curFood == 0)
                        {
                            _foodProgressBar.value = 0.0f;
                        }
                        else
                        {
                            _foodProgressBar.value = 1.0f;
                        }
                    }
                    else
                    {
                        _foodProgressBar.value = ((float)_curFood / _maxFood);
                    }

                    if (_maxGold == 0.0f)
                    {
                        if (_curGold == 0)
                        {
                            _goldProgressBar.value = 0.0f;
                        }
                        else
                        {
                            _goldProgressBar.value = 1.0f;
                        }
                    }
                    else
                    {
                        _goldProgressBar.value = (float)_curGold / _maxGold;
                    }
                    break;
                }
        }
    }
}
