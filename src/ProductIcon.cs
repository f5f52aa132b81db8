/*
 * Shows a texture, fetched from the AssetController by bundle path and asset name, on the attached
 * UITexture.
 */
using UnityEngine;

public class ProductIcon : MonoBehaviour {
    [SerializeField]
    private UITexture _productTexture;

	public void SetTexture(string assetbundlePath, string path)
	{
        _productTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(assetbundlePath, path, false);
	}
}
