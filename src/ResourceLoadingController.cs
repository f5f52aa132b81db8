/*
 * Shows resource loading progress with a bar, current and maximum counters, and a callback run
 * when loading completes.
 */
using UnityEngine;

public class ResourceLoadingController : MonoBehaviour
{
    public delegate void CompleteProgressDo();

    public bool _bStartProcess;

    public UIProgressBar _progressDoing;

    public float _ProgressValue;

    public UILabel _labelCurrent;

    private int _currentIndex;

    public UILabel _labelMax;

    private int _maxIndex;

    public CompleteProgressDo _doActWhenComplete;

    private void Start()
    {
    }

    /// <summary>
    /// Activates the object first; the coroutine from LoginController runs on this component, so it
    /// keeps running only while this object stays active.
    /// </summary>
    public void StartResourceLoad()
    {
        NGUITools.SetActive(base.gameObject, true);
        StartCoroutine(MonoSingleton<LoginController>.UniqueInstance.StartResourceLoad());
    }

    public void SetProgressValue(float fValue)
    {
        if (_ProgressValue != fValue)
        {
            _ProgressValue = fValue;
            _progressDoing.value = _ProgressValue;
            // Bar snaps to full from 0.9 up, so 0.93 shows 1 while _ProgressValue keeps 0.93.
            if (_progressDoing.value >= 0.9f)
            {
                _progressDoing.value = 1f;
            }
        }
    }

    public void SetCurrentIndex(int nIndex)
    {
        // Labels are rewritten only when the number changes.
        if (_currentIndex != nIndex)
        {
            _currentIndex = nIndex;
            _labelCurrent.text = _currentIndex.ToString();
        }
    }

    public void SetMaxIndex(int nIndex)
    {
        if (_maxIndex != nIndex)
        {
            _maxIndex = nIndex;
            _labelMax.text = _maxIndex.ToString();
        }
    }

    public void Completed()
    {
        // Hides the object before running the optional callback.
        NGUITools.SetActive(base.gameObject, false);
        if (_doActWhenComplete != null)
        {
            _doActWhenComplete();
        }
    }

    private void Update()
    {
    }
}
