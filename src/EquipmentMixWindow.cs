/*
 * Hosts the combine screen as a UI window. It switches to the dwarf village scene, delegates slot
 * clicks to EquipmentMixPanel, and handles the server result. SetMixResult stores the returned
 * item and starts a white fade-in. When the fade-in finishes, the combine panel is swapped for the
 * success panel under the white cover and a fade-out starts. ClickConfirmBtn returns to an empty
 * combine panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentMixWindow : UIWindowBase {
    [SerializeField]
    EquipmentMixPanel           _equipmentMixPanel;

    [SerializeField]
    EquipmentMixSuccessPanel    _equipmentMixSuccessPanel;

    [SerializeField]
    GameObject                  _whiteOutFadeIn;
    [SerializeField]
    GameObject                  _whiteOutFadeOut;
    [SerializeField]
    TweenAlpha                  _whiteOutFadeInEffect;
    [SerializeField]
    TweenAlpha                  _whiteOutFadeOutEffect;
    [SerializeField]
    AudioSource  _bgm;

    CInventoryItem              _itemServerData;

    public override void Open(UIParam param)
    {
        // The village is opened and the base UI hidden before the panels open. Close undoes both
        // in reverse.
        LimitedSingleton<VillageController>.Instance.OpenDwarfVillage();
        LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(false);

        _equipmentMixPanel.Open();
        _equipmentMixSuccessPanel.Close();
        // 사운드 설정을 확인한다.
        if(Singleton<OptionManager>.Instance.IsBGMSound)
        {
            // Background music plays at half volume when the BGM option is on, and is silent
            // otherwise.
            _bgm.volume = 0.5f;
        }
        else
        {
            _bgm.volume = 0f;
        }

        // Registers ClickBackBtn with OptionManager under this object's name. ClickBackBtn removes
        // it again before closing the window.
        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, this.gameObject.name);
    }

    public override void Close()
    {
        _equipmentMixPanel.Close();
        _equipmentMixSuccessPanel.Close();

        LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(true);
        LimitedSingleton<VillageController>.Instance.CloseDwarfVillage();
    }

    public List<Item> GetItemList()
    {
        return _equipmentMixPanel.GetItemList();
    }

    public void ClickBackBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);

        LimitedSingleton<UIManager>.Instance.CloseWindow();
    }

    public void ClickMixBtn()
    {
        _equipmentMixPanel.ClickMixBtn();
    }

    public void ClickEmptyEquipment()
    {
        _equipmentMixPanel.ClickEmptyEquipment();
    }

    public void ClickEquipment(Item item)
    {
        _equipmentMixPanel.SetItem(item);
    }

    public void ClickBaseEquipmentInfo()
    {
        _equipmentMixPanel.ExceptItem(MixEnchantPositionType.BASE);
    }

    public void ClickMaterialEquipmentInfo()
    {
        _equipmentMixPanel.ExceptItem(MixEnchantPositionType.MATERIAL);
    }

    /// <summary>
    /// Reopening the combine panel clears both slots and rereads the mana balance.
    /// </summary>
    public void ClickConfirmBtn()
    {
        _equipmentMixSuccessPanel.Close();
        _equipmentMixPanel.Open();
        _itemServerData = null;
    }
    
    /// <summary>
    /// Only stores the data and starts the fade-in. The success panel opens later in
    /// OnFinishWhiteOutFadeInEffect, which reads _itemServerData.
    /// </summary>
    public void SetMixResult(CInventoryItem itemServerData)
    {
        // set result
        _itemServerData = itemServerData;

        // play effect
        LimitedSingleton<VillageController>.Instance.EquipmentMixEnchantEffect.SetActive(true);

        NGUITools.SetActive(_whiteOutFadeIn, true);
        _whiteOutFadeInEffect.PlayForward();
    }

    /// <summary>
    /// The panel swap happens here, while the screen is fully white. The fade-in tween is reset so
    /// the next combine can play it again.
    /// </summary>
    public void OnFinishWhiteOutFadeInEffect()
    {
        // close
        _equipmentMixPanel.Close();
        // open
        _equipmentMixSuccessPanel.Open(_itemServerData);

        LimitedSingleton<VillageController>.Instance.EquipmentMixEnchantEffect.SetActive(false);

        NGUITools.SetActive(_whiteOutFadeOut, true);
        NGUITools.SetActive(_whiteOutFadeIn, false);

        _whiteOutFadeInEffect.ResetToBeginning();
        _whiteOutFadeOutEffect.PlayForward();
    }

    /// <summary>
    /// Hides the fade-out object and rewinds its tween for the next use.
    /// </summary>
    public void OnFinishWhiteOutFadeOutEffect()
    {
        NGUITools.SetActive(_whiteOutFadeOut, false);
        _whiteOutFadeOutEffect.ResetToBeginning();
    }
}
