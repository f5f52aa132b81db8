/*
 * Shows the average frame rate on this object's GUIText every _updateInterval seconds and keeps
 * the object across scene loads.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour
{
    public float _updateInterval = 0.5f;

    private float _accum;
    private float _frames;
    private float _timeleft;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    
    private void Start()
    {
        if ( !GetComponent<GUIText>() )
        {
            enabled = false;
            return;
        }

        _timeleft = _updateInterval;
    }

    private void Update()
    {
        _timeleft -= Time.deltaTime;
        // Adds timeScale/deltaTime per frame; e.g. 15 frames of 1/30 s at timeScale 1 sum to 450,
        // and 450/15 shows 30.00.
        _accum += Time.timeScale / Time.deltaTime;
        ++_frames;

        if (_timeleft <= 0.0)
        {
            GetComponent<GUIText>().text = "FPS : " + (_accum / _frames).ToString("f2");
            _timeleft = _updateInterval;
            _accum = 0f;
            _frames = 0f;
        }
    }
}
