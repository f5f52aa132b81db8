/*
 * Runs a splash sequence that waits five seconds on the app's first activation and otherwise
 * starts at once. It plays a scale tween after SplashBackgroundFinish and fills a texture at one
 * unit per second after SplashAmatiFinish. It then holds for a second, fades the whole panel out
 * and loads the login scene. Update moves through each stage using flags and time stamps set by
 * the earlier stage or by those callbacks.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class SplashMain : MonoBehaviour
{
    [SerializeField]
    private UIPanel _panelTotal;

    [SerializeField]
    private TweenScale _splashAmati;
    private bool _splashAmatiStart = false;

    [SerializeField]
    private UITexture _splashFenvania;

    private float _fAnimationStartTime = 0f;
    private bool _bAnimationStart = false;
    private bool _bStartFenvaniaAnim = false;
    private float _fHoldTime = 0f;
    private bool _bStartPanelHide = false;
    private bool _bStartLoadLoginScene = false;

    void Start()
    {


    }


    void Awake()
    {
        if (Singleton<OptionManager>.Instance._isFirstActiveApplication)
        {
            Singleton<OptionManager>.Instance._isFirstActiveApplication = false;
            // This is an absolute time, and zero means no delay was set, so Update checks that it
            // is above zero.
            _fAnimationStartTime = Time.time + 5f;
        }
        else
        {
            _bAnimationStart = true;
        }
    }

    /// <summary>
    /// Only sets a flag, and the tween starts in the first Update after the start gate opens.
    /// </summary>
    public void SplashBackgroundFinish()
    {
        _splashAmatiStart = true;
    }

    public void SplashAmatiFinish()
    {
        _bStartFenvaniaAnim = true;
    }

    public void SplashEndFinish()
    {
        SceneManager.LoadScene("1_Login");
    }



    void Update()
    {
        if(_fAnimationStartTime > 0f && _fAnimationStartTime < Time.time)
        {
            _bAnimationStart = true;
        }

        if(_bAnimationStart == false)
        {
            return;
        }



        if(_splashAmatiStart == true)
        {
            _splashAmatiStart = false;
            _splashAmati.PlayForward();
        }


        if(_bStartFenvaniaAnim == true)
        {
            _splashFenvania.fillAmount += Time.deltaTime;

            if(_splashFenvania.fillAmount > 1f)
            {
                // Clamping before the exact equality test makes the hold start reliably once the
                // fill completes.
                _splashFenvania.fillAmount = 1f;
            }
                

            if(_splashFenvania.fillAmount == 1f)
            {
                _bStartFenvaniaAnim = false;
                _fHoldTime = Time.time + 1f;
            }
        }


        if(_fHoldTime > 0f && _fHoldTime < Time.time)
        {
            _bStartPanelHide = true;
            // Resetting to zero keeps this check from firing again on later frames.
            _fHoldTime = 0f;
        }


        if(_bStartPanelHide == true)
        {
            _panelTotal.alpha -= Time.deltaTime;
            if (_panelTotal.alpha <= 0f)
            {
                _panelTotal.alpha = 0f;
                _bStartLoadLoginScene = true;
            }
        }


        if(_bStartLoadLoginScene == true)
        {
            _bStartLoadLoginScene = false;
            this.SplashEndFinish();
        }
    }

    
}
