/*
 * Button for one cubic slot of an item. SetData records the item, the slot and the equipped cubic
 * and shows the cubic's icon; OpenCubicList then opens the cubic list popup for that slot.
 */
using UnityEngine;

public class OpenCubicListButton : MonoBehaviour
{
	long	_targetItemSrl;
	long	_EquippedCubicSrl;
	int		_cubicSlotIndex;

	[SerializeField]
	UITexture	_cubicTexture = null;

	public void SetData(Item targetItem, int index)
	{
		_cubicSlotIndex = index;
		_targetItemSrl = targetItem.FixedData.Srl;

		_EquippedCubicSrl =  targetItem.GetEquippedCubicSrl[index];

		// A serial of 0 means an empty slot, so no icon is shown.
		if(targetItem.GetEquippedCubicSrl[index] != (long)0)
			_cubicTexture.mainTexture = GetCubicTexture(_EquippedCubicSrl);
		else
			_cubicTexture.mainTexture = null;
	}

	public void OpenCubicList()
	{
		CubicListPopupWindowParam cubicListWindowParam = new CubicListPopupWindowParam();
		cubicListWindowParam.nCubicSlotIndex = _cubicSlotIndex;
		cubicListWindowParam.nTargetItemSrl = _targetItemSrl;
		cubicListWindowParam.nCubicSrl = _EquippedCubicSrl;
		LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.CUBICLIST,cubicListWindowParam);

	}

	Texture GetCubicTexture(long CublicSrl) 
	{
		Texture resultTexture = null;
		// Returns null when the cubic manager does not know this serial, which leaves the slot
		// blank.
		CubicItem cubicItem = ClassSingleton<CubicItemManager>.Instance.GetItem(CublicSrl);
		if(cubicItem == null)
			return resultTexture;

		Texture texture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/ItemIcon",cubicItem.FixedData.CubicIconName);
		resultTexture = texture;
		return resultTexture;
	}


}
