/*
 * Shows a label that fades out over _Time seconds, with an optional background sprite fading
 * alongside it. ShowText sets the text, colour and starting elapsed time and makes the label
 * visible. Update then waits out a 1.5 second delay, advances _currentTime and sets alpha to
 * (_Time - _currentTime) / _Time, so alpha is 0.5 at 1 second of a 2 second fade. Once the elapsed
 * time passes _Time, HideText clears the text, zeroes the sprite alpha and resets the delay for
 * the next showing.
 */
using UnityEngine;

public class FadeAwayText : MonoBehaviour
{
    public enum TextColor
    { 
        Normal,
        Red,
        Blue,
    }
    
	[SerializeField]
	public UILabel _Text;
	public float _Time;
	public bool _visible = false;

	[HideInInspector]
	public float _currentTime = 0;
    [HideInInspector]
    public TextColor _color;
    
    [SerializeField]
    private UISprite _BackSprite;
    
    // 자원이 꽉 찼을때, 잠시 기다렸다가 보이도록 수정
    private float _delayTime = 1.5f;

	public void OnEnable()
	{
		_visible = false;
		_currentTime = 0;
		HideText();
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(_visible)
		{
            if (_delayTime > 0)
            {
                _delayTime -= Time.deltaTime;
                return;
            }
            
            _currentTime += Time.deltaTime;
			
            switch (_color)
            {
                case TextColor.Normal :
                    _Text.color = new Color(1f, 1f, 1f, (_Time-_currentTime)/_Time);
                    break;
                case TextColor.Red :
                    _Text.color = new Color(255.0f / 255.0f, 25.0f / 255.0f, 15.0f / 255.0f, (_Time - _currentTime) / _Time);
                    break;
                case TextColor.Blue :
                    _Text.color = new Color(58.0f / 255.0f, 235.0f / 255.0f, 30.0f / 255.0f, (_Time - _currentTime) / _Time);
                    break;
            }
            
            if (_BackSprite != null)
            {
                _BackSprite.color = new Color(1f, 1f, 1f, (_Time-_currentTime)/_Time);
            }
            
			// Checked after the colours are set, so the frame that passes _Time still draws once
			// with alpha at or below zero before hiding.
			if(_currentTime > _Time)
			{
				HideText();
			}
		}
	}
    
	// text를 보여줌
	public void ShowText(string text, TextColor color = TextColor.Normal, float time = 0)
	{		
		_visible = true;
		// A nonzero time starts the fade partway through: with _Time 2 and time 1, alpha begins at
		// 0.5.
		_currentTime = time;
		
		_Text.text = text;

        switch (color)
        {
            case TextColor.Normal:
                _Text.color = new Color(1f, 1f, 1f, (_Time - time) / _Time);
                _color = color;
                break;
            case TextColor.Red:
                _Text.color = new Color(255.0f / 255.0f, 25.0f / 255.0f, 15.0f / 255.0f, (_Time - time) / _Time);
                _color = color;
                break;
            case TextColor.Blue:
                _Text.color = new Color(58.0f / 255.0f, 235.0f / 255.0f, 30.0f / 255.0f, (_Time - _currentTime) / _Time);
                _color = color;
                break;
        }
        
        if (_BackSprite != null)
        {
            _BackSprite.color = new Color(1f, 1f, 1f, (_Time-time)/_Time);
        }
	}
	
    // text를 숨김
	public void HideText()
	{
		_visible = false;
		_Text.text = string.Empty;
		_currentTime = 0;
        _delayTime = 1.5f;
        
        if (_BackSprite != null)
        {
            _BackSprite.color = new Color(1f, 1f, 1f, 0);
        }
	}
}
