/*
 * Shows a received resource by copying the title, inner title, name and icon from its parameter,
 * and closes on the close button.
 */
using UnityEngine;

public class ResourceGetPopupWindow : PopupUIWindowBase
{
	public UILabel labelTitle;
	public UILabel labelInnerTitle;
	public UILabel labelName;
	public UITexture textureIcon;

	void Start()
	{
	
	}
	
	void Update()
	{
	
	}

	#region PopupUIWindowBase

	public override void Open( UIParam param )
	{
		// This is a direct cast, so a parameter of another type throws here instead of giving
		// null.
		ResourceGetWindowParam resourceGetWindowParam = (ResourceGetWindowParam)param;
		labelTitle.text = resourceGetWindowParam.strTitle;
		labelInnerTitle.text = resourceGetWindowParam.strInnerTitle;
		labelName.text = resourceGetWindowParam.strName;

		// The icon is loaded from the asset path and texture name that the parameter supplies.
		textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(resourceGetWindowParam.strAssetPath, resourceGetWindowParam.TextureIcon);
	}

	public override void Close() 
	{
		
	}
		
	public void ClickCloseBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
		LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
	}

	#endregion
}
