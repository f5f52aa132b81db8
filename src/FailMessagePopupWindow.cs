/*
 * Message popup that, after the base setup, shows a dwarf picture for item enchant failures and an
 * elf picture for hero enchant failures.
 */
using UnityEngine;

public class FailMessagePopupWindow : MessagePopupWindow
{
	[SerializeField] GameObject _elfTexture;
	[SerializeField] GameObject _dwarfTexture;

	public override void Open( UIParam param )
	{
		base.Open(param);

		UIWindow type = (param as FailMessagePopupWindowParam).WindowType;
		// Other window types leave both pictures as they were.
		switch(type)
		{
		case UIWindow.ITEM_ENCHANT:
			{
				NGUITools.SetActive(_elfTexture, false);
				NGUITools.SetActive(_dwarfTexture, true);
			}
			break;
		case UIWindow.HERO_ENCHANT:
			{
				NGUITools.SetActive(_elfTexture, true);
				NGUITools.SetActive(_dwarfTexture, false);
			}
			break;
		}

	}

	public override void Close() 
	{
		base.Close();
	}
}
