/*
 * Hosts the enchant flow as a window. It forwards button clicks to the selection panel, opens the
 * inventory popup with a callback that places a base or material hero, and plays the result
 * transition. SetEnchantResult stores the outcome and starts a white fade-in.
 * OnFinishWhiteOutFadeInEffect then either switches to the success panel or records a failure and
 * starts the fade-out, and the fade-out's finish handler clears the stored outcome.
 */
using UnityEngine;

public class HeroEnchantWindow : UIWindowBase
{
    [SerializeField]
    private HeroEnchantPanel _heroEnchantPanel;
    [SerializeField]
    private HeroEnchantSuccessPanel _heroEnchantSuccessPanel;

    [SerializeField]
    private GameObject _whiteOutFadeIn;
    [SerializeField]
	private GameObject _whiteOutFadeOut;
    [SerializeField]
	private TweenAlpha _whiteOutFadeInEffect;
    [SerializeField]
	private TweenAlpha _whiteOutFadeOutEffect;
    [SerializeField]
    private AudioSource _bgm;

    /// <summary>
    /// Outcome for the current transition; null is treated as a failed attempt when the fade-in
    /// finishes.
    /// </summary>
    CHero _heroServerData;

    /// <summary>
    /// Opens the village scene and hides the base UI before opening the panels; music plays at half
    /// volume only when the BGM option is on, and the back button is routed to ClickBackBtn.
    /// </summary>
    public override void Open(UIParam param)
    {
        VillageController.Instance.OpenElfVillage();
        BasicUI.Instance.VisibleBaseUI(false);

        _heroEnchantPanel.Open();
        _heroEnchantSuccessPanel.Close();

        if (Singleton<OptionManager>.Instance.IsBGMSound)
            _bgm.volume = 0.5f;
        else
            _bgm.volume = 0;

        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, this.gameObject.name);
    }

    public override void Close()
    {
        _heroEnchantPanel.Close();
        _heroEnchantSuccessPanel.Close();

        BasicUI.Instance.VisibleBaseUI(true);
        BasicUI.Instance.UpdateResource();
        VillageController.Instance.CloseElfVillage();
    }

    #region Call Function

    //\uad00\ub828 \uba54\uc18c\ub4dc
    public void ClickBackBtn()
    {
        // The handler is removed before the window closes, so the back button no longer points at
        // this window.
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);
        UIManager.Instance.CloseWindow();
    }

    public void ClickEnchantBtn()
    {
        _heroEnchantPanel.ClickEnchantBtn();
    }

    public void ClickBaseHeroInventory()
    {
        // \uc601\uc6c5\uc120\ud0dd\uc73c\ub85c
        HeroInventoryWindowParam param = new HeroInventoryWindowParam();
        param.nTitleTextID = 795;
        param.eOpenType = HeroInventoryWindow.INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_ELF;
        param._funcHeroEnchant = SetBaseHero;
        UIManager.Instance.OpenPopupWindow(PopupUIWindow.HERO_INVENTORY, param);
    }

    public void SetBaseHero(Hero hero)
    {
        _heroEnchantPanel.SetHero(hero, true);
    }

    public void ClickMaterialHeroInventory()
    {
        // \uc601\uc6c5\uc120\ud0dd\uc73c\ub85c
        HeroInventoryWindowParam param = new HeroInventoryWindowParam();
        param.nTitleTextID = 795;
        param.eOpenType = HeroInventoryWindow.INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_ELF;
        param._funcHeroEnchant = SetMaterialHero;
        UIManager.Instance.OpenPopupWindow(PopupUIWindow.HERO_INVENTORY, param);
    }

    public void SetMaterialHero(Hero hero)
    {
        _heroEnchantPanel.SetHero(hero, false);
    }
    public void ClickHeroEnchantHeroListItem(HeroMixEnchantHeroListItem item)
    {

    }

    public void ClickBaseHeroNameTag()
    {
        _heroEnchantPanel.ExceptHero(MixEnchantPositionType.BASE);
    }

    public void ClickMaterialHeroNameTag()
    {
        _heroEnchantPanel.ExceptHero(MixEnchantPositionType.MATERIAL);
    }

    /// <summary>
    /// Reopening the panel after a success resets the fail bonus and empties both slots.
    /// </summary>
    public void ClickConfirmBtn()
    {
        _heroEnchantSuccessPanel.Close();
        _heroEnchantPanel.Open();

        _heroServerData = null;
    }

    public void SetEnchantResult(CHero heroServerData)
    {
        _heroServerData = heroServerData;
        

        VillageController.Instance.HeroMixEnchantEffect.SetActive(true);
        NGUITools.SetActive(_whiteOutFadeIn, true);
        _whiteOutFadeInEffect.PlayForward();
    }

    public void OnFinishWhiteOutFadeInEffect()
    {
        // On failure the base stays and only the material is released, so picking a new material
        // recomputes the chance with the raised fail bonus.
        if (_heroServerData != null)
        {
            _heroEnchantPanel.Close();
            _heroEnchantSuccessPanel.Open(_heroServerData);
        }
        else
        {
            _heroEnchantPanel.EnchantFail();
            _heroEnchantPanel.ExceptHero(MixEnchantPositionType.MATERIAL);
            FailMessagePopupWindowParam param = new FailMessagePopupWindowParam();
            param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.HEROENCHANT_FAIL_MESSAGE, null);
            param.WindowType = UIWindow.HERO_ENCHANT;
            UIManager.Instance.OpenPopupWindow(PopupUIWindow.FAIL_MESSAGE, param);
        }

        VillageController.Instance.HeroMixEnchantEffect.SetActive(false);
        NGUITools.SetActive(_whiteOutFadeOut, true);
        NGUITools.SetActive(_whiteOutFadeIn, false);
        _whiteOutFadeInEffect.ResetToBeginning();
        _whiteOutFadeOutEffect.PlayForward();
    }

    public void OnFinishWhiteOutFadeOutEffect()
    {
        NGUITools.SetActive(_whiteOutFadeOut, false);
        _whiteOutFadeOutEffect.ResetToBeginning();
        _heroServerData = null;
    }
    #endregion
}
