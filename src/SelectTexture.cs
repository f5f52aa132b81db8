/*
 * Shows one cell of a texture whose cells sit side by side in columns by shifting the main texture
 * offset. Each SetMeshTexture call rescans child renderers, keeping only those with a texture
 * wider than tall, and sets the horizontal offset to index / columns; with 2 columns, index 1
 * gives 0.5.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectTexture : MonoBehaviour
{

    Renderer childrender;

    List<Renderer> rendererList;

    int columns = 2;

    void Awake()
    {
        rendererList = new List<Renderer>();
    }

    void RendererSetting()
    {
        rendererList.Clear();
        Transform[] selectRenderer = GetComponentsInChildren<Transform>();
        
        foreach (var item in selectRenderer)
        {
            if (item.GetComponent<Renderer>() == null)
                continue;

            Texture t = item.GetComponent<Renderer>().material.mainTexture;
            // Renderers without a texture, or with one no wider than tall, are left alone.
            if (t == null || t.width <= t.height)
                continue;

            rendererList.Add(item.GetComponent<Renderer>());
        }

    }

    public void SetMeshTexture(int index)
    {
        var offset = new Vector2((float)index / (float)columns, 0);

        RendererSetting();

        if (rendererList.Count == 0)
            return;
		
        for (int i = 0; i < rendererList.Count; i++)
        {
            rendererList[i].material.SetTextureOffset("_MainTex", offset);
        }


    }

}
