/*
 * Shows how many cubic removers the player owns, and shows a disabled overlay when there are none.
 */
using UnityEngine;
using System.Collections.Generic;

public class RemoveCubicButton : MonoBehaviour
{

	[SerializeField]
	UISprite _disableSprite = null;

	[SerializeField]
	UILabel	_CubicRemoverCountLabel = null;

	public void Init()
	{
		RefreshButton();
	}

	public void RefreshButton()
	{
		List<ConsumeItem> itemList = ClassSingleton<ConsumeItemManager>.Instance.GetItemList( Constant.ITEM_TYPE.IT_CUBIC_REMOVER);
		int cubicRemoverCount = 0;

		// A null list from the manager counts as zero removers.
		if(null != itemList)
		{
			cubicRemoverCount = itemList.Count;
			
		}else
			cubicRemoverCount = 0;

		NGUITools.SetActive(_disableSprite.gameObject, cubicRemoverCount == 0);
		
		_CubicRemoverCountLabel.text = cubicRemoverCount.ToString();
	}
}
