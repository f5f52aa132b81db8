/*
 * Plays a sequence of portrait-and-text lines with a typing effect, then runs a callback. Init
 * finds the child widgets and builds a DialogueManager for the given number. StartDialogue and
 * EndDialogue choose the opening or closing lines, store the callback and show the first line
 * through SetScriptUI. Update then reveals one character at a time. A touch release either
 * completes the current line or moves to the next, and a finished line also advances on its own
 * after a delay. When no line remains, the UI hides and the callback runs.
 */
using UnityEngine;

public class BattleTalkUI : MonoBehaviour
{
    public delegate void ScriptEndFunction();

    /// <summary>
    /// Adds deltaTime scaled by _textSpeed each frame and goes back to 0 whenever a character is
    /// revealed or a new line starts.
    /// </summary>
    float _flowTime;
    string _scriptString;

    DialogueManager _dialogue;

    UITexture _portraitTexture;
    UITexture _smallPortraitTexture;
    UILabel _talkLabel;
    UILabel _name;
    UISprite _talkBackground;
    UITexture _portraitFrameTexture;

    Vector3 _portraitPosition = Vector3.zero;
    Vector3 _talkPosition = Vector3.zero;

    bool _isStart;
    bool _scriptScroll;

    /// <summary>
    /// true reads the opening lines from the DialogueManager and false reads the closing lines.
    /// </summary>
    bool _isStartScript = true;

    /// <summary>
    /// At 8, one character appears roughly every 0.5/8 = 0.0625 s, and a finished line waits about
    /// 10/8 = 1.25 s before advancing.
    /// </summary>
    private float _textSpeed = 8f;

    ScriptEndFunction _sciprEndFunction;

    int _stringIndex;

    /// <summary>
    /// Hiding also clears _isStart, which stops Update's handling. The small portrait is a child of
    /// the frame, so it hides along with the frame.
    /// </summary>
    void VisibleUI(bool visible)
    {
        _isStart = false;

        NGUITools.SetActive(_portraitTexture.gameObject, visible);
        NGUITools.SetActive(_talkBackground.gameObject, visible);
        NGUITools.SetActive(_portraitFrameTexture.gameObject, visible);
    }

    public void Init(int number)
    {
        _talkBackground = transform.FindChild("TalkBackground").GetComponent<UISprite>();
        _portraitFrameTexture = transform.FindChild("PortraitFrameTexture").GetComponent<UITexture>();
        _portraitTexture = transform.FindChild("PortraitTexture").GetComponent<UITexture>();
        _smallPortraitTexture = transform.FindChild("PortraitFrameTexture/PortraitTexture").GetComponent<UITexture>();
        _talkLabel = transform.FindChild("TalkBackground/TalkLabel").GetComponent<UILabel>();
        _name = transform.FindChild("PortraitFrameTexture/NameRibbonTexture/NameLabel").GetComponent<UILabel>();

        _isStart = false;
        VisibleUI(false);

        _dialogue = new DialogueManager(number);
    }

    /// <summary>
    /// Init must have run first, since SetScriptUI uses the widgets and the DialogueManager that
    /// Init creates.
    /// </summary>
    public void StartDialogue(ScriptEndFunction endFunction)
    {
        _isStart = true;
        _isStartScript = true;

        _sciprEndFunction = endFunction;


        SetScriptUI();
    }

    public void EndDialogue(ScriptEndFunction endFunction)
    {
        _isStart = true;
        _isStartScript = false;

        _sciprEndFunction = endFunction;

        SetScriptUI();
    }

    private void SetScriptUI()
    {
        // The background is shown first. If no script comes back, the UI is hidden again and the
        // callback runs at once, so a dialogue with no lines finishes straight away.
        NGUITools.SetActive(_talkBackground.gameObject, true);

        DialogueScript script = _dialogue.GetScript(_isStartScript);
        if (script == null)
        {
            VisibleUI(false);

            if (_sciprEndFunction != null)
                _sciprEndFunction();
            return;
        }
        // _position true puts the portrait on the right at x 420 with the speech background
        // flipped; false puts it at x -420 unflipped.
        if (script._position)
        {
            _portraitPosition.x = 420;
            _talkBackground.flip = UIBasicSprite.Flip.Horizontally;	
        }
        else
        {
            _portraitPosition.x = -420;
            _talkBackground.flip = UIBasicSprite.Flip.Nothing;
        }

        // A texture taller than 300 px is shown at its own size with the text above it. A shorter
        // one goes into the framed small portrait with the text placed lower.
        if (script._portraitTexture.height > 300)
        {
            NGUITools.SetActive(_portraitTexture.gameObject, true);
            NGUITools.SetActive(_portraitFrameTexture.gameObject, false);

            _portraitTexture.mainTexture = script._portraitTexture;
            _portraitTexture.height = script._portraitTexture.height;
            _portraitTexture.width = script._portraitTexture.width;

            _portraitPosition.y = -42;
            _talkPosition.y = 190;

            _portraitTexture.transform.localPosition = _portraitPosition;
            _talkBackground.transform.localPosition = _talkPosition;
        }
        else
        {
            NGUITools.SetActive(_portraitTexture.gameObject, false);
            NGUITools.SetActive(_portraitFrameTexture.gameObject, true);

            _smallPortraitTexture.mainTexture = script._portraitTexture;

            _talkPosition.y = -100;
            _portraitPosition.y = -210;

            _portraitFrameTexture.transform.localPosition = _portraitPosition;
            _talkBackground.transform.localPosition = _talkPosition;
        }

        _name.text = script._characterName;
        _scriptString = script._script;
        _talkLabel.text = string.Empty;
        // Scrolling starts at index 0, so the first reveal shows an empty string and each later
        // step adds one character.
        _scriptScroll = true;

        _stringIndex = 0;
        _flowTime = 0f;
    }
    
    // Update is called once per frame
    void Update()
    {
        if (_isStart)
        {
            // While any touch is down, scrolling and the auto-advance timer pause, because the
            // else branch only runs when there are no touches.
            if (Input.touchCount >= 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    // A release while text is still scrolling shows the whole line at once. A
                    // release after the line is complete moves to the next line or ends the
                    // dialogue.
                    if (_scriptScroll == false)
                    {
                        if (_dialogue.HaveNextScript(_isStartScript))
                        {
                            SetScriptUI();
                        }
                        else
                        {
                            VisibleUI(false);

                            if (_sciprEndFunction != null)
                                _sciprEndFunction();
                        }
                    }
                    else
                    {
                        _talkLabel.text = _scriptString;
                        _scriptScroll = false;
                    }
                }               
            }
            else
            {
                if (_scriptScroll)
                {
                    // The scaled timer must reach 0.5 before the next character is shown.
                    _flowTime += Time.deltaTime * _textSpeed;	

                    if (_flowTime >= 0.5f)
                    {
                        _flowTime = 0f;

                        // Substring shows the first _stringIndex characters, and scrolling stops
                        // once the index passes Length. For example, a 3-character line shows
                        // lengths 0, 1, 2 and 3, then stops.
                        _talkLabel.text = _scriptString.Substring(0, _stringIndex);
                        _stringIndex++;

                        if (_stringIndex > _scriptString.Length)
                            _scriptScroll = false;
                    }
                }
                else
                {
                    // Once the line is complete, the same scaled timer must pass 10 before the
                    // dialogue moves on by itself.
                    _flowTime += Time.deltaTime * _textSpeed;

                    if (_flowTime > 10f)
                    {
                        _flowTime = 0f;

                        // 다음 대화를 읽는다
                        if (_dialogue.HaveNextScript(_isStartScript))
                        {
                            SetScriptUI();
                        }
                        else
                        {
                            VisibleUI(false);

                            if (_sciprEndFunction != null)
                                _sciprEndFunction();
                        }
                    }
                }
            }
        }
    }
}
