using UnityEngine;

/// <summary>
/// One hero class cell of the HERO_INVENTORY category view: class icon, class name and how many
/// heroes of the class the player has. A click opens that class's hero list.
/// </summary>
public class HeroInventoryCategory : MonoBehaviour
{
    [SerializeField] private UISprite _classSprite;
    [SerializeField] private UILabel _classNameLabel;
    [SerializeField] private UILabel _heroCountLabel;

    private Constant.JOB_CLASS _heroClass = Constant.JOB_CLASS.JC_MAX;
    private HeroInventoryWindow _window;

    public Constant.JOB_CLASS HeroClass
    {
        get { return _heroClass; }
    }

    public void SetData(Constant.JOB_CLASS heroClass, HeroInventoryWindow window)
    {
        _heroClass = heroClass;
        _window = window;

        // JC_MAX hides the cell, as for the empty half of a row.
        if (_heroClass == Constant.JOB_CLASS.JC_MAX)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        NGUITools.SetActive(gameObject, true);

        if (_classSprite != null)
            _classSprite.spriteName = Constants.EnumToString(_heroClass);
        if (_classNameLabel != null)
            _classNameLabel.text = Util.GetStringByJob(_heroClass);
        if (_heroCountLabel != null && _window != null)
            _heroCountLabel.text = _window.HeroCountByJob(_heroClass).ToString("N0");
    }

    /// <summary>
    /// UIButton click.
    /// </summary>
    public void OnClick()
    {
        if (_window != null && _heroClass != Constant.JOB_CLASS.JC_MAX)
            _window.OnClickCategory(_heroClass);
    }
}
