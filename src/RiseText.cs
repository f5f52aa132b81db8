/*
 * Floating text that stays pinned to a world position while it drifts up and fades out. Init sets
 * the text, the gradient colours and a 3-second fade. LateUpdate reprojects the position each
 * frame, raises it by 30 units per elapsed second, and scales every alpha by the fraction of time
 * left. Start schedules the object for destruction 4 seconds later.
 */
using UnityEngine;

public class RiseText : MonoBehaviour {

    [SerializeField]
    public UILabel _Text;

    public float _Time;
    public bool _visible;

    [HideInInspector]
    public float _currentTime;

    public Color32 _colorTop;
    public Color32 _colorBottom;


    private Transform _targetTm;

    private Camera _worldCamrera;
    private Camera _guiCamrera;

    private Vector3 _position;
    // Use this for initialization
    void Start () {
        _worldCamrera = Camera.main;
        _guiCamrera = NGUITools.FindCameraForLayer(gameObject.layer);
        Destroy(gameObject, 4.0f);
    }
	
	// Update is called once per frame
    public void LateUpdate()
    {
        if (gameObject.activeInHierarchy == false)
            return;

        // Alpha is (_Time - _currentTime) / _Time. At 1.5 of 3 seconds it is 0.5, and after 3
        // seconds it drops below zero.
        _currentTime += Time.deltaTime;

        Vector3 uiPos = _guiCamrera.ViewportToWorldPoint(_worldCamrera.WorldToViewportPoint(_position));
        uiPos.z = 0f;

        gameObject.transform.position = uiPos;
        // The offset is applied to a freshly projected position each frame, so it tracks elapsed
        // time instead of adding up from frame to frame.
        NGUIMath.MoveWidget(GetComponent<UIRect>(), 0.0f, _currentTime * 30.0f);
        _Text.gradientTop = new Color(_colorTop.r / 255.0f, _colorTop.g / 255.0f, _colorTop.b / 255.0f, (_Time - _currentTime) / (_Time));
        _Text.gradientBottom = new Color(_colorBottom.r / 255.0f, _colorBottom.g / 255.0f, _colorBottom.b / 255.0f, (_Time - _currentTime) / (_Time));
        _Text.color = new Color(1f,1f,1f,(_Time - _currentTime) / (_Time));
        _Text.overflowMethod = UILabel.Overflow.ResizeFreely;
    }
    
    public void Init(Vector3 position, string text , Color32 top , Color32 bottom)
    {
        _position = position;
        _Text.text = text;
        _currentTime = 0f;
        _Time = 3f;
        _colorTop = top;
        _colorBottom = bottom;
    }
}
