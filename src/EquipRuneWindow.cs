/*
 * Hosts two panels for one structure, with only one of them active at a time: one shows the runes
 * already fitted to the structure, the other lists the runes that can be picked for a slot. Open
 * copies the structure serial, type ID and level from the param and shows the fitted-rune panel.
 * Picking a slot stores that slot's index and switches to the picking panel, and a rune picked
 * there is fitted into the stored slot. The back-button handler is registered under this window's
 * object name in Open and removed again in ClickCloseBtn.
 */
using UnityEngine;

public class EquipRuneWindow : UIWindowBase 
{
	[SerializeField]
	private EquipRunePanel _equipRunePanel;
	[SerializeField]
	private SelectRunePanel _selectRunePanel;

	/// <summary>
	/// Stays -1 until Open copies the value from the param, and is then passed to every fit and
	/// unfit call.
	/// </summary>
	private long _structureSrl = -1;

	private int _structureTypeID = -1;
	private int _structureLevel = -1;
	/// <summary>
	/// Slot chosen in ClickRuneSelectableEffect; -1 means no slot is chosen, and OpenEquipRunePanel
	/// resets it to -1.
	/// </summary>
	private int _selectRuneInfoContainerIndex = -1;

	public override void Open(UIParam param)
	{
		// Turned on here and turned off in Close, so the two calls stay paired for as long as the
		// window is open.
		LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(true);
		
		_structureSrl = (param as EquipRuneWindowParam).StructureSrl;
		_structureTypeID = (param as EquipRuneWindowParam).StructureTypeID;
		_structureLevel = (param as EquipRuneWindowParam).StructureLevel;
		OpenEquipRunePanel();

		OptionManager.Instance.ImportFuncProcessingBackBtn(
			new ProcessingBackBtn(ClickCloseBtn),
			this.gameObject.name);
	}

	public override void Close()
	{
		_equipRunePanel.Close();
		_selectRunePanel.Close();
		LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(false);
	}

	public void ClickCloseBtn()
	{
		OptionManager.Instance.RemoveFuncProcessingBackBtn(new ProcessingBackBtn(ClickCloseBtn));
		LimitedSingleton<UIManager>.Instance.CloseWindow();
	}

	public void ClickBackBtn()
	{
		_selectRunePanel.Close();
		_equipRunePanel.Open(_structureSrl);
	}

	public void ClickRuneSelectableEffect(int index)
	{
		_selectRuneInfoContainerIndex = index;
		_equipRunePanel.Close();
		// The window's object name is passed on so the picking panel registers its own back-button
		// handler under the same name.
		_selectRunePanel.Open(_structureTypeID, _structureLevel, this.gameObject.name);
	}

	public void ClickExceptRune(int index)
	{
		_equipRunePanel.UnequipRune(_structureSrl, index);
	}

	public void ClickRune(RuneItem data, Constant.ErrorCode errorCode)
	{
		// A code other than SUCCESS only shows the error popup: nothing is fitted, and the stored
		// slot index is kept for another try.
		if(Constant.ErrorCode.SUCCESS != errorCode)
		{
			Constants.PopupErrorLineMSG(errorCode);
			return;
		}

		_equipRunePanel.EquipRune(_structureSrl, _selectRuneInfoContainerIndex, data);
	}

	public void OpenEquipRunePanel()
	{
		_selectRunePanel.Close();
		_equipRunePanel.Open(_structureSrl);
		// The index is cleared after the panel reopens, so a ClickRune with no new slot choice
		// passes -1 as the slot.
		_selectRuneInfoContainerIndex = -1;
	}
}
