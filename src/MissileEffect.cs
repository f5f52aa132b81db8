/*
 * A pooled projectile effect that flies from a start point to an end point and reacts on arrival.
 * SetProperty stores the targets, move method, camera flags and combat result, then starts the
 * motion, particles and sound. SetMovemethod either jumps straight to the end or starts an iTween
 * move whose completion callback is DestroyEffect. DestroyEffect plays the arrival effects and
 * returns the object to the pool named by _effectName. SetSound must run before SetProperty for
 * its clip to play, and SetZoneEffect must run before arrival, which for move method 0 means
 * before SetProperty.
 */
using UnityEngine;

public class MissileEffect : dfPooledObject
{
    [HideInInspector]
    public SkillEffectManager    _effectManager;
    
    public string _effectName = string.Empty;
    Vector3 _startVector;       
    Vector3 _endVector;          
    /// <summary>
    /// Chooses the flight shape in SetMovemethod, from 0 to 6; any other value starts no motion, so
    /// the object stays at the start and DestroyEffect is never reached.
    /// </summary>
    int _moveMethod;
    
    public string _destinationEffectName = string.Empty;
    
    [HideInInspector]
    Constant.UNIT_COMBAT_MESSAGE _attackMessage;

    public ParticleSystem _particleSystem;
    public AudioSource _audioSource;

    /// <summary>
    /// Bit flags read in DestroyEffect: 1 is a strong shake, 4 a weak shake, 2 a UI fade.
    /// </summary>
    byte _cameraEffect;


    public void SetProperty(SkillEffectManager effectManager,Vector3 startPosition, Vector3 endPosition, string effectname, int moveMethod, float speed,byte cameraEffect,Constant.UNIT_COMBAT_MESSAGE attackMessage) 
    {
        _effectManager = effectManager;

        _startVector = startPosition;
        _endVector = endPosition;
        _effectName = effectname;
        _moveMethod = moveMethod;
        _cameraEffect = cameraEffect;

        _attackMessage = attackMessage;

        transform.position = startPosition;

        SetMovemethod(speed);

        _particleSystem = GetComponent<ParticleSystem>();

        if (_particleSystem != null)
        {
            _particleSystem.Play();
        }

        if (Singleton<OptionManager>.Instance.IsEffectSound && _audioSource != null)
        {
           _audioSource.Play();
        }
    }


    /// <summary>
    /// Where the flight is timed, speed is in units per second, so a distance of 10 at speed 5
    /// takes 2 seconds; method 4 instead uses speed itself as the duration in seconds.
    /// </summary>
    void SetMovemethod(float speed)
    {
        if (_moveMethod == 0)
        {
            transform.position = _endVector;

            DestroyEffect();
        }

        else if (_moveMethod == 1)
        {
            transform.position = _startVector;

            float distance = Vector3.Distance(_startVector, _endVector);

            iTween.MoveTo(gameObject, iTween.Hash("position", _endVector, "time", distance / speed, "oncomplete", "DestroyEffect", "oncompletetarget", gameObject, "orienttopath", true,"easetype",iTween.EaseType.linear));

        }
        else if (_moveMethod == 2)
        {
            transform.position = _startVector;

            Vector3[] path = new Vector3[3];

            float distance = Vector3.Distance(_startVector, _endVector);

            path[0] = _startVector + ((_endVector - _startVector) * 0.33333f);
            path[1] = _startVector + ((_endVector - _startVector) * 0.66666f);

            path[2] = _endVector;
            // Both inner points are lifted to the first point's height plus 5% of the distance,
            // giving a flat-topped arc; at a distance of 20 the lift is 1 unit.
            path[1].y = path[0].y = path[0].y + (distance * 0.05f);

            iTween.MoveTo(gameObject, iTween.Hash("path", path, "time", distance / speed, "oncomplete", "DestroyEffect", "oncompletetarget", gameObject, "orienttopath", true, "easetype", iTween.EaseType.linear));
        }
        else if (_moveMethod == 3)
        {
            transform.position = _startVector;

            Vector3[] path = new Vector3[3];

            float distance = Vector3.Distance(_startVector, _endVector);

            path[0] = _startVector + ((_endVector - _startVector) * 0.33333f);
            path[1] = _startVector + ((_endVector - _startVector) * 0.66666f);
            path[2] = _endVector;

            float randomDistance = Random.Range(-1.5f, 1.5f);

            // A vector perpendicular to path[0]'s own position in the XY plane; both inner points
            // move by the same random offset of up to 1.5 units along it.
            Vector3 normalVec2 = new Vector3(path[0].y, -path[0].x, 0);
            var _nV2 = normalVec2.normalized;
            var _nV21 = _nV2 * randomDistance;

            path[0] += _nV21;
            path[1] += _nV21;

            float randomDelay = Random.Range(0f, 0.5f);

            // The random delay is added to the duration as well, and the cubic ease-in makes the
            // projectile speed up toward the target.
            iTween.MoveTo(gameObject, iTween.Hash("delay", randomDelay, "path", path, "time", distance / speed + randomDelay, "oncomplete", "DestroyEffect", "oncompletetarget", gameObject, "orienttopath", true, "easetype", iTween.EaseType.easeInCubic));
        }
        else if (_moveMethod == 4)
        {
            // Starts off to the camera's right and 60 units up, ignoring the start position.
            transform.position = Camera.main.transform.right * 100 + Vector3.up* 60;

            iTween.MoveTo(gameObject, iTween.Hash("position", _endVector, "time", speed, "oncomplete", "DestroyEffect", "oncompletetarget", gameObject, "orienttopath", true, "easetype", iTween.EaseType.easeInQuad));
        }
        else if (_moveMethod == 5)
        {
            transform.position = _startVector;
            float distance = Vector3.Distance(_startVector, _endVector);

            iTween.MoveTo(gameObject, iTween.Hash("position", _endVector, "time", distance / speed, "oncomplete", "DestroyEffect", "oncompletetarget", gameObject, "orienttopath", true, "easetype", iTween.EaseType.linear));
        }
        else if (_moveMethod == 6)
        {
            transform.position = _startVector;

            Vector3[] path = new Vector3[3];

            float distance = Vector3.Distance(_startVector, _endVector);

            path[0] = _startVector + ((_endVector - _startVector) * 0.33333f);
            path[1] = _startVector + ((_endVector - _startVector) * 0.66666f);

            // The end point is one unit below the target, and the inner points rise by half the
            // distance, a much higher arc than method 2.
            path[2] = _endVector - Vector3.up;
            path[0].y = path[0].y + (distance * 0.5f);
            path[1].y = path[1].y + (distance * 0.5f);

            iTween.MoveTo(gameObject, iTween.Hash("path", path, "time", distance / speed, "oncomplete", "DestroyEffect", "oncompletetarget", gameObject, "orienttopath", true, "easetype", iTween.EaseType.linear));
        }
    }

    /// <summary>
    /// With effect sound disabled, any existing AudioSource is muted rather than removed, and no
    /// source is added.
    /// </summary>
    public void SetSound(AudioClip audioClip)
    {
        if (Singleton<OptionManager>.Instance.IsEffectSound)
        {
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();

                if (_audioSource == null)
                    _audioSource = gameObject.AddComponent<AudioSource>();
            }
            
            _audioSource.clip = audioClip;
            _audioSource.loop = false;
            _audioSource.volume = 0.5f;
        }

        else
        {
            _audioSource = GetComponent<AudioSource>();

            if (_audioSource != null)
            {
                _audioSource.volume = 0f;
            }
        }
    }


    /// <summary>
    /// An empty name leaves the previous value in place, so a reused pooled object keeps its old
    /// destination effect.
    /// </summary>
    public void SetZoneEffect(string effectName)
    {
        if (effectName != string.Empty)
        {
            _destinationEffectName = effectName;
        }
    }

    /// <summary>
    /// Called by iTween through its oncomplete target, or directly for method 0. A flag value of 5
    /// gives only the strong shake, because the weak shake is checked only when bit 1 is clear.
    /// </summary>
    void DestroyEffect()
    {
        if (_destinationEffectName != string.Empty)
        {
            _effectManager.PlayEffect(_destinationEffectName, transform.position, Vector3.zero, 3f);
        }

        if ((_cameraEffect & 1) == 1)
        {
            Camera.main.GetComponent<MainCameraController>().CameraShake(2f);
        }

        else if ((_cameraEffect & 4) == 4)
        {
            Camera.main.GetComponent<MainCameraController>().CameraShake(0.5f);
        }

        if ((_cameraEffect & 2) == 2)
        {
            if (_moveMethod == 1 || _moveMethod == 2 || _moveMethod == 3 || _moveMethod == 4 || _moveMethod == 4)
                _effectManager._unitControllerManager.battleStageManager._battleUI.StartAlpha(2);
        }

        // The miss effect plays at the intended end point, not where the projectile stopped.
        if (_attackMessage == Constant.UNIT_COMBAT_MESSAGE.UCM_EVADE || _attackMessage == Constant.UNIT_COMBAT_MESSAGE.UCM_MISS)
        {
            _effectManager.PlayEffect("Miss", _endVector, Vector3.zero, 2f);
        }


        // The pool is looked up by _effectName, so that name must match a registered pool.
        dfPoolManager.Pool[_effectName].Despawn(gameObject);       
    }

    /// <summary>
    /// Stops the particles and parks the object far off-screen so that it is not seen while pooled.
    /// </summary>
    void DespawnEvent(GameObject instance)
    {
        if (_particleSystem != null)
        {
            _particleSystem.Stop();            
        }

        instance.transform.position = new Vector3(-10000, -10000, -10000);
    }
}
