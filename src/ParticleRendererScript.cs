/*
 * Gives this object's renderer a private copy of its material, drawn at the configured render
 * queue, and destroys that copy on teardown.
 */
using UnityEngine;

public class ParticleRendererScript : MonoBehaviour
{
    private Material mMat;
    public int renderQueue = 4000;

    void Start()
    {
        Renderer ren = GetComponent<Renderer>();
        if (ren == null)
        {
            ParticleSystem ps = GetComponent<ParticleSystem>();
            if (ps != null) ren = ps.GetComponent<Renderer>();
        }

        if (ren != null)
        {
            // Working on a copy keeps the shared material, and any other renderer using it, at its
            // own queue.
            mMat = new Material(ren.sharedMaterial);
            mMat.renderQueue = renderQueue;
            ren.material = mMat;
        }
    }

    void OnDestroy() { if (mMat != null) Destroy(mMat); }
}
