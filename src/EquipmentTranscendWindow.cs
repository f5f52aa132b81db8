/*
 * Opening the window switches to the dwarf village, hides the base UI and shows the picker panel,
 * and closing undoes each of these. Button clicks pass straight to the picker panel. A result runs
 * in three steps that share _itemServerData: SetEnchantResult stores the reply and starts the
 * fade-in, OnFinishWhiteOutFadeInEffect shows success or failure and starts the fade-out, and
 * OnFinishWhiteOutFadeOutEffect hides the fade and clears the reply.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dwarf village window for transcending (raising an SS item enchanted +5 to +9 with an SS
/// material). Like EquipmentEnchantWindow it hosts the picker and result panels and covers the swap
/// between them with a white-out fade.
/// </summary>
public class EquipmentTranscendWindow : UIWindowBase {
	[SerializeField]
	EquipmentTranscendPanel _equipmentTranscendPanel;

	[SerializeField]
	EquipmentTranscendSuccessPanel _equipmentTranscendSuccessPanel;

	[SerializeField]
	GameObject _whiteOutFadeIn;

	[SerializeField]
	GameObject _whiteOutFadeOut;

	[SerializeField]
	TweenAlpha _whiteOutFadeInEffect;

	[SerializeField]
	TweenAlpha _whiteOutFadeOutEffect;

	[SerializeField]
	AudioSource _bgm;

	/// <summary>
	/// Kept from SetEnchantResult until the fade-out ends; null there means the transcend failed.
	/// </summary>
	CInventoryItem _itemServerData;

	public override void Open(UIParam param) {
		LimitedSingleton<VillageController>.Instance.OpenDwarfVillage();
		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(false);
		_equipmentTranscendPanel.Open();
		_equipmentTranscendSuccessPanel.Close();

		// Only the volume changes: 0.5 with the BGM option on, 0 with it off.
		if (Singleton<OptionManager>.Instance.IsBGMSound == true) {
			_bgm.volume = 0.5f;
		} else {
			_bgm.volume = 0;
		}
		// The back key calls ClickBackBtn, which removes this handler before it closes the window.
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, this.gameObject.name);
	}

	public override void Close() {
		_equipmentTranscendPanel.Close();
		_equipmentTranscendSuccessPanel.Close();
		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(true);
		LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
		LimitedSingleton<BasicUI>.Instance.UpdateResource();
		LimitedSingleton<VillageController>.Instance.CloseDwarfVillage();
	}

	/// <summary>
	/// Base and material slots (MixEnchantPositionType order); empty slots are null.
	/// </summary>
	public List<Item> GetItemList() {
		return _equipmentTranscendPanel.GetItemList();
	}

	public void ClickBackBtn() {
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);
		LimitedSingleton<UIManager>.Instance.CloseWindow();
	}

	public void ClickEnchantBtn() {
		_equipmentTranscendPanel.ClickEnchantBtn();
	}

	public void ClickEmptyEquipment() {
		_equipmentTranscendPanel.ClickEmptyEquipment();
	}

	public void ClickEquipment(Item item) {
		_equipmentTranscendPanel.SetItem(item);
	}

	public void ClickBaseEquipmentInfo() {
		_equipmentTranscendPanel.ExceptItem(MixEnchantPositionType.BASE);
	}

	public void ClickMaterialEquipmentInfo() {
		_equipmentTranscendPanel.ExceptItem(MixEnchantPositionType.MATERIAL);
	}

	public void ClickConfirmBtn() {
		_equipmentTranscendSuccessPanel.Close();
		_equipmentTranscendPanel.Open();
		// Clears the reply so that a later null result is not mistaken for this success.
		_itemServerData = null;
	}

	/// <summary>
	/// The server's reply to CI_ItemReinforce. A null result is handled as a failure when the
	/// fade-in ends.
	/// </summary>
	public void SetEnchantResult(CInventoryItem itemServerData) {
		_itemServerData = itemServerData;
		LimitedSingleton<VillageController>.Instance.EquipmentMixEnchantEffect.SetActive(true);
		NGUITools.SetActive(_whiteOutFadeIn, true);
		_whiteOutFadeInEffect.PlayForward();
	}

	public void OnFinishWhiteOutFadeInEffect() {
		if (_itemServerData != null) {
			_equipmentTranscendPanel.Close();
			_equipmentTranscendSuccessPanel.Open(_itemServerData);
		} else {
			// A failure keeps the base item chosen and empties only the material slot.
			_equipmentTranscendPanel.EnchantFail();
			_equipmentTranscendPanel.ExceptItem(MixEnchantPositionType.MATERIAL);

			FailMessagePopupWindowParam param = new FailMessagePopupWindowParam();
			param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.FAIL_REINFORECE_MESSAGE);
			// The dwarf portrait, as for enchanting equipment.
			param.WindowType = UIWindow.ITEM_ENCHANT;
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow (PopupUIWindow.FAIL_MESSAGE, param);
		}
		// Both cases then hide the effect and hand over to the fade-out; ResetToBeginning rewinds
		// the fade-in so its next PlayForward starts from the beginning.
		LimitedSingleton<VillageController>.Instance.EquipmentMixEnchantEffect.SetActive(false);
		NGUITools.SetActive(_whiteOutFadeOut, true);
		NGUITools.SetActive(_whiteOutFadeIn, false);
		_whiteOutFadeInEffect.ResetToBeginning();
		_whiteOutFadeOutEffect.PlayForward();
	}

	public void OnFinishWhiteOutFadeOutEffect() {
		NGUITools.SetActive(_whiteOutFadeOut, false);
		_whiteOutFadeOutEffect.ResetToBeginning();
		// Clears the reply after a success too, since the success branch kept it for the success
		// panel.
		_itemServerData = null;
	}

}
