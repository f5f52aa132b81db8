/*
 * One grid entry in the castle upgrade list. It loads the building texture from the given asset
 * path and name. It shows the "new" marker only when isNew is true, and shows an "x N" count only
 * when count is positive.
 */
using UnityEngine;

public class NewBuildingIcon : MonoBehaviour 
{
    [SerializeField]
    private UITexture _BuildingTexture;

    [SerializeField]
    private UISprite _newIcon;

    [SerializeField]
    private UILabel _newCount;

    public void Init(string assetbundlePath, string assetName , bool isNew , int count )
    {
        _BuildingTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>(assetbundlePath, assetName);

        NGUITools.SetActive(_newIcon.gameObject, isNew);

        // The text is set even when it will be hidden; a count of 0 or less hides the label.
        _newCount.text = string.Format("x {0}", count);
        NGUITools.SetActive(_newCount.gameObject, count > 0);
    }
}
