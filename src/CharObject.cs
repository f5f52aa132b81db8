/*
 * Fades character materials in by raising the alpha of their _TintColor from 0 to 1 over _time
 * seconds after Start, then sets them to opaque white and stops. OnDestroy sets the alpha back to
 * 0 on the same materials.
 */
using UnityEngine;

public class CharObject : MonoBehaviour
{
    [SerializeField]
    Material[] _charMaterials;

    bool _isWork = false;
    float _elapsedTime = 0.0f;

    [SerializeField]
    float _time = 2.0f;

    void Start()
    {
        _isWork = true;
    }

    void Update()
    {
        if (_isWork)
        {
            _elapsedTime += Time.deltaTime;

            // Example: 1 second into a 2-second fade, alpha is 0.5. Once elapsed time reaches
            // _time, the colour snaps to white and Update stops changing it.
            if (_time <= _elapsedTime)
            {
                _elapsedTime = 0.0f;
                _isWork = false;

                for (int i = 0; i < _charMaterials.Length; ++i)
                {
                    _charMaterials[i].SetColor("_TintColor", Color.white);
                }
            }
            else
            {
                for (int i = 0; i < _charMaterials.Length; ++i)
                {
                    _charMaterials[i].SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, _elapsedTime / _time));
                }
            }
        }

    }

    /// <summary>
    /// Alpha goes back to 0, so the materials start transparent when they are used again.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < _charMaterials.Length; ++i)
        {
            _charMaterials[i].SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, 0.0f));
        }
    }
}
