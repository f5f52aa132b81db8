/*
 * Shows up to two cubic choices. Both buttons are hidden first, then each non-null item shows its
 * button and fills it with the same target item serial and slot index.
 */
using UnityEngine;

public class CubicButtonContainer : MonoBehaviour 
{
	[SerializeField]
	CubicInfoButton[] _button = null;

	public void SetButtons( CubicItem button1, CubicItem button2, long targetItemSrl,  int slotIndex)
	{
		NGUITools.SetActive(_button[0].gameObject,false);
		NGUITools.SetActive(_button[1].gameObject,false);

		if(button1 != null)
		{
			NGUITools.SetActive(_button[0].gameObject , true);
			_button[0].SetData(button1, targetItemSrl, slotIndex);
		}
		if(button2 != null)
		{
			NGUITools.SetActive(_button[1].gameObject , true);
			_button[1].SetData(button2, targetItemSrl, slotIndex);
		}
	}
}
