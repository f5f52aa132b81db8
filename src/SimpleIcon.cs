/*
 * Sets a texture from an asset bundle and a label text on an icon; each setter does nothing when
 * its field is not assigned in the Inspector.
 */
using UnityEngine;

public class SimpleIcon : MonoBehaviour
{

    [SerializeField]
    private UITexture _texture;

    [SerializeField]
    private UILabel _label;

    public void SetTExture(string assetbundle,string assetName)
    {
        if(_texture == null)
        {
            return;
        }

        _texture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(assetbundle,assetName);

    }

    public void SetLabel(string text)
    {
        if (_label == null)
        {
            return;
        }

        _label.text = text;
    }

}
