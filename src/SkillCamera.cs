/*
 * Shows a picture-in-picture view that follows a target for a fixed time. Start configures the
 * viewport and hides the object. StartCamera activates it and fixes an offset: 5 units
 * horizontally from the target toward the main camera, and 3 units up. Update keeps that offset
 * and looks 1.5 units above the target. StopCamera runs once time runs out or the target is lost.
 */
using UnityEngine;

public class SkillCamera : MonoBehaviour
{
    Camera _camera;
    Transform _target;
    float _flowTime;
    float _targetTime;
    UISprite _blueSkillFrameTexture;
    Vector3 _cameraPosition;
    void Start()
    {
        _camera = GetComponent<Camera>();
        _camera.transform.position = Vector3.zero;
        _camera.aspect = 1.0f;
        _camera.farClipPlane = 300f;
        _camera.rect = new Rect(0.070f, 0.265f, 0.260f, 0.610f);
        _camera.fieldOfView = 60;
        // Recomputes the aspect from the pixel size of the viewport rect, replacing the 1.0 set
        // above.
        _camera.aspect = (float)_camera.pixelWidth / _camera.pixelHeight;

        gameObject.SetActive(false);
    }

    public void StartCamera(Transform target, float time, UISprite blueSkillFrameTexture)
    {
        gameObject.SetActive(true);
        _flowTime = 0;
        _targetTime = time;
        _blueSkillFrameTexture = blueSkillFrameTexture;
        _target = target;

        _cameraPosition = new Vector3(Camera.main.transform.position.x, 0, Camera.main.transform.position.z);
        _cameraPosition = (_cameraPosition - target.transform.position).normalized * 5;
        _cameraPosition.y = 3;
    }

    public void StopCamera()
    {
        if (_blueSkillFrameTexture != null)
        {
            NGUITools.SetActive(_blueSkillFrameTexture.gameObject, false);
        }

        this.transform.parent = null;
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (_target != null)
        {
            _flowTime += Time.deltaTime;

            // Elapsed time reaching the requested duration ends the view.
            if (_targetTime <= _flowTime)
            {
                StopCamera();
                return;
            }

            transform.position = _cameraPosition + _target.transform.position;
            _camera.transform.LookAt(_target.transform.position + Vector3.up * 1.5f);
        }
        else
        {
            StopCamera();
        }     
    }
}
