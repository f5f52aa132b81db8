/*
 * Picks a separate random duration between _durationMin and _durationMax, 0.5 to 1.5 by default,
 * for each of the four tweeners at Awake, so copies of the effect run out of step.
 */
using UnityEngine;

public class Twinkle : MonoBehaviour
{
    [SerializeField]
    private UITweener _alpha;
    [SerializeField]
    private UITweener _color;
    [SerializeField]
    private UITweener _rotation;
    [SerializeField]
    private UITweener _scale;

    [SerializeField]
    private float _durationMin = 0.5f;
    [SerializeField]
    private float _durationMax = 1.5f;

    private void Awake()
    {
        _alpha.duration = Random.Range(_durationMin, _durationMax);
        _color.duration = Random.Range(_durationMin, _durationMax);
        _rotation.duration = Random.Range(_durationMin, _durationMax);
        _scale.duration = Random.Range(_durationMin, _durationMax);
    }
}
