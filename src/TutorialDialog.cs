/*
 * Tutorial speaker display made of one of two character textures plus a speech bubble and its
 * text. Start captures the default character's position and anchor offsets and the bubble's
 * position, then hides everything. SetMaidTexture relies on those captured values to put the
 * default character back on the left or mirror it to the right edge. Hide turns off both
 * characters, the skip label and the bubble. ShowDialog separately turns the bubble and text on or
 * off and records the state in _isActiveText.
 */
using UnityEngine;

public class TutorialDialog : MonoBehaviour
{
	[SerializeField] UITexture 	_defaultMaid = null;
	[SerializeField] UITexture 	_secondMaid  = null;
	[SerializeField] UISprite 	_dialogueSprite	= null;
	[SerializeField] UILabel 	_skipButton 	= null;
	[SerializeField] UILabel 	_dialogueText 	= null;

	UITexture _activeTexture		= null;
	/// <summary>
	/// Working copy of the default position whose x is overwritten for the right side; going back
	/// to the left does not reset it.
	/// </summary>
	Vector3 _characterPostion		= Vector3.zero;
	Vector3 _defaultPostion			= Vector3.zero;
	Vector3 _dialogPosition			= Vector3.zero;
	int _anchorLeft					= 0;
	int _anchorRight				= 0;

	[HideInInspector]
	public bool _isActiveText		= false;

	public void Start()
	{
		_defaultPostion	 		= _defaultMaid.transform.localPosition;
		UIRect.AnchorPoint point	= _defaultMaid.leftAnchor;
		UIRect.AnchorPoint point2	= _defaultMaid.rightAnchor;

		// Absolute anchor offsets saved so the left-side layout can be restored after a right-side
		// layout has changed them.
		_anchorLeft 			= point.absolute;
		_anchorRight			= point2.absolute;
		_characterPostion		= _defaultPostion;
		_dialogPosition			= _dialogueSprite.transform.localPosition;

		Hide();
	}

	public void SetMaidTexture(bool isLeft, bool isDefault)
	{
		Hide();
		
		// Only the default character shows the skip label; the second character hides it.
		if (isDefault)
		{
			NGUITools.SetActive(_defaultMaid.gameObject, true);
			
			if( _skipButton != null )
			{
				NGUITools.SetActive(_skipButton.gameObject, true);
			}
			
			_activeTexture = _defaultMaid;
		}
		else
		{
			NGUITools.SetActive(_secondMaid.gameObject, true);
			
			if( _skipButton != null )
			{
				NGUITools.SetActive(_skipButton.gameObject, false);
			}
			
			_activeTexture = _secondMaid;
		}

		if (isLeft)
		{
			// The second character is neither moved nor flipped on either side; only the bubble
			// direction changes for it.
			if (isDefault)
			{
				_activeTexture.flip = UIBasicSprite.Flip.Nothing;
				_activeTexture.leftAnchor.absolute		= _anchorLeft;
				_activeTexture.leftAnchor.relative 		= 0f;
				_activeTexture.rightAnchor.absolute		= _anchorRight;
				_activeTexture.rightAnchor.relative		= 0f;
				_activeTexture.transform.localPosition	= _defaultPostion;
			}
		}
		else
		{
			if (isDefault)
			{
				_characterPostion.x						= 450f;
				_activeTexture.flip 					= UIBasicSprite.Flip.Horizontally;
				// Both edges anchor to the parent's right side (relative 1), with the left edge
				// one texture width inward, which keeps the mirrored character against the right
				// edge.
				_activeTexture.leftAnchor.absolute		= -_activeTexture.width;
				_activeTexture.leftAnchor.relative  	= 1f;
				_activeTexture.rightAnchor.absolute		= 0;
				_activeTexture.rightAnchor.relative		= 1f;
				_activeTexture.transform.localPosition	= _characterPostion;
			}
		}

		// This clears the text because script defaults to empty; the bubble stays disabled from
		// Hide until ShowDialog enables it.
		SetDialog(isLeft);
	}

	public void SetDialog(bool isLeft, string script = "")
	{
		if(isLeft)
		{
			_dialogueSprite.flip = UIBasicSprite.Flip.Nothing;
		}
		else
		{
			_dialogueSprite.flip = UIBasicSprite.Flip.Horizontally;
		}
		
		_dialogueText.text = script;
	}

	public void Hide()
	{
		NGUITools.SetActive(_defaultMaid.gameObject, false);
		NGUITools.SetActive(_secondMaid.gameObject, false);

		if( _skipButton != null )
		{
        	NGUITools.SetActive(_skipButton.gameObject, false);
		}

		// Disables the renderers rather than the game objects, so ShowDialog can re-enable them
		// directly.
		_dialogueSprite.GetComponent<UISprite>().enabled	= false;
		_dialogueText.GetComponent<UILabel>().enabled		= false;

		_isActiveText		= false;
		_activeTexture		= null;
	}

	public void ShowDialog(bool isShow)
	{
		_dialogueSprite.GetComponent<UISprite>().enabled	= isShow;
		_dialogueText.GetComponent<UILabel>().enabled		= isShow;

		_dialogueSprite.transform.localPosition = _dialogPosition;

		_isActiveText = isShow;
	}
}
