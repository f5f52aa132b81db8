/*
 * Drives a touch-controlled battle camera. Init records the starting pose and picks the object to
 * move: the scene's "BattleCamera" if one exists, otherwise this object. It also spawns the field
 * prefabs, builds an inactive copy camera and chooses one of two per-frame update delegates.
 * LateUpdate runs the chosen delegate unless a CameraMove tween is running, Init has not run, or
 * _uiTouched is set. One-finger drags pan by the offset between raycast hits on the TouchField
 * layer, and two-finger pinches step along the view axis. In the standard mode, results are pulled
 * back inside the copy camera's view by pushObjectBackinFrustom. MakeHPCamera and OnRenderImage
 * overlay a separately rendered HPBar layer.
 */
using UnityEngine;

public class MainCameraController : MonoBehaviour
{
    /// <summary>
    /// Holds either CameraControllerUpdate or AdventureCameraControllerUpdate; it stays null until
    /// Init, which is why LateUpdate checks _isInit before calling it.
    /// </summary>
    delegate void CameraUpdateFunction();
    CameraUpdateFunction CameraUpdater = null;

    /// <summary>
    /// Init fills this from the parent's world position when the camera is parented, but
    /// ResetCamera writes it to _mainCameraTm's localPosition.
    /// </summary>
    private Vector3 _startPosition;			// 초기 카메라 포지션
    private Vector3 _startRotation;			// 초기 카메라 로테이션
    private float _startFov;		// 초기 카메라 Fov

    /// <summary>
    /// Set at the end of Init; until then LateUpdate does nothing.
    /// </summary>
    private bool _isInit = false;
	// CameraField의 Z축 사이 한계값
    private float _limitedMaxPositionZ;
    /// <summary>
    /// Only assigned for adventure battle types; AdventureCameraControllerUpdate accepts a pan only
    /// when the new Z lies strictly between these two values.
    /// </summary>
    private float _limitedMinPositionZ;
    /// <summary>
    /// Created by MakeHPCamera and parented to this camera so it shares its pose.
    /// </summary>
    private Camera _childCamera = null;
    /// <summary>
    /// Transform of the OptionManager object, set by MakeAudioListener; SetAudioListenerPosition
    /// moves it whenever a zoom or pan is accepted.
    /// </summary>
    private Transform _audioListener = null;
    
    /// <summary>
    /// Shared scratch hit result, overwritten by Init and by every raycast in both update
    /// functions.
    /// </summary>
    private RaycastHit _cameraRayHitInfo;
    /// <summary>
    /// Candidate camera position computed before the limit checks; it is also blended into the
    /// audio listener position.
    /// </summary>
    private Vector3 _nextCameraPosition;
    /// <summary>
    /// Ground point the camera was looking at after the last accepted move.
    /// </summary>
    private Vector3 _cameraViewPosition;
    /// <summary>
    /// Distance from the candidate camera position to its TouchField hit, recomputed before each
    /// pinch limit test.
    /// </summary>
    private float _cameraDistance;
    
    /// <summary>
    /// Null until MakeHPCamera runs; OnRenderImage skips the HP overlay while it is null.
    /// </summary>
    private RenderTexture _hpBarRenderTarget;
    /// <summary>
    /// If nothing is assigned in the inspector, Init loads "BlitMaterial" through AssetController.
    /// </summary>
    [SerializeField]
    private Material _blitMaterial;

    //이값은 인풋과 연결됨.
    [HideInInspector]
    public bool _uiTouched = false;

    /// <summary>
    /// Renders only the "HPBar" layer into a screen-sized ARGB32 texture with a 16-bit depth
    /// buffer, so that OnRenderImage can blend it over the main image.
    /// </summary>
    public void MakeHPCamera()
    {
        _hpBarRenderTarget = new RenderTexture(Screen.width, Screen.height, 16);
        _hpBarRenderTarget.format = RenderTextureFormat.ARGB32;

        GameObject childCamera = new GameObject("HPCamera");

        childCamera.transform.parent = transform;
        // A zero local offset and identity rotation make the HP camera see exactly what this
        // camera sees.
        childCamera.transform.localPosition = Vector3.zero;
        childCamera.transform.localRotation = Quaternion.identity;

        _childCamera = childCamera.AddComponent<Camera>();
        _childCamera.clearFlags = CameraClearFlags.Color;
        // Clearing to fully transparent black leaves alpha at zero wherever no HP bar is drawn, so
        // only the bars show through the blit.
        _childCamera.backgroundColor = new Color(0, 0, 0, 0);
        // Field of view and clip planes are copied once here; later changes to the main camera are
        // not mirrored.
        _childCamera.fieldOfView = GetComponent<Camera>().fieldOfView;
        _childCamera.nearClipPlane = GetComponent<Camera>().nearClipPlane;
        _childCamera.farClipPlane = GetComponent<Camera>().farClipPlane;
        _childCamera.cullingMask = 1 << LayerMask.NameToLayer("HPBar");
        _childCamera.targetTexture = _hpBarRenderTarget;
    }
	
	/// <summary>
	/// Order matters here: _mainCameraTm must be found before ResetCamera uses it, and _copyCamera
	/// must exist before _maxHeight is read from it.
	/// </summary>
	public void Init () {
        // Parented cameras take their start position from the parent's world position; otherwise
        // they use their own.
        if (this.GetComponent<Camera>().transform.parent != null)
        {
            _startPosition = this.GetComponent<Camera>().transform.parent.position;
        }
        else
        {
            _startPosition = this.GetComponent<Camera>().transform.position;
        }
        
       
        _startRotation = this.GetComponent<Camera>().transform.localEulerAngles;
        _startFov = this.GetComponent<Camera>().fieldOfView;

        // Measures the initial distance along the view direction to the CameraField layer within
        // 1000 units; the hit result is not checked.
        Physics.Raycast(transform.position, transform.forward, out _cameraRayHitInfo, 1000, 1 << LayerMask.NameToLayer("CameraField"));
        _cameraDistance = Vector3.Distance(_cameraRayHitInfo.point, transform.position);

        if (_blitMaterial == null)
        {
            _blitMaterial = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>("ArtAsset/Effect/CommonMaterials", "BlitMaterial", false);
        }
        // Looked up by name; whichever object ends up here is the one that pans, tweens and
        // clamping move.
        _mainCameraTm = GameObject.Find("BattleCamera");
        if (_mainCameraTm == null)
        {//만약 없다면 그대로 사용.
            Debug.Log("cameraTm is null");
            _mainCameraTm = this.gameObject;
            _existBattleCamera = false;
        }
        else
        {
            _existBattleCamera = true;
        }
        // Snaps back to the recorded pose now that _mainCameraTm is known.
        ResetCamera();

        _isInit = true;

        // The field and camerafield prefabs are spawned only when nothing with the matching tag
        // exists. The CameraField object is kept because adventure modes read its collider bounds.
        if (GameObject.FindGameObjectWithTag("Field") == null)
            Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Common", "field", false));

        GameObject cameraField = GameObject.FindGameObjectWithTag("CameraField");
        if(cameraField == null)
        {
            cameraField = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Common", "camerafield", false)) as GameObject;
        }
        // Spawned unconditionally, so each call to Init adds another TouchField instance.
        Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Common", "TouchField", false));

        // The copy camera is built only while a main camera exists and no copy exists yet. It
        // copies the main camera's aspect and pose, plus this camera's projection, then steps one
        // unit back along its forward axis.
        if (Camera.main != null)
        {
            GameObject copyCam = new GameObject();

            if (_copyCamera == null)
            {
                GameObject copyCamera = new GameObject("CopyCamera");
                _copyCamera = copyCamera.AddComponent<Camera>();
                _copyCamera.name = "copycamera";
                _copyCamera.aspect = Camera.main.aspect;
                _copyCamera.fieldOfView = GetComponent<Camera>().fieldOfView;
                _copyCamera.nearClipPlane = GetComponent<Camera>().nearClipPlane;
                _copyCamera.farClipPlane = GetComponent<Camera>().farClipPlane;
                _copyCamera.transform.position = Camera.main.transform.position;
                _copyCamera.transform.rotation = Camera.main.transform.rotation;
                _copyCamera.transform.position -= _copyCamera.transform.forward;
            }
            // Kept inactive so it never renders; it serves only as a fixed reference frustum for
            // pushObjectBackinFrustom and GetCameraFieldPos.
            _copyCamera.gameObject.SetActive(false);
        }

        _minHeight = 20f;
        // The pinch zoom-out limit sits 0.1 below the copy camera's height, which is the height
        // pushObjectBackinFrustom snaps to.
        _maxHeight = _copyCamera.transform.position.y - 0.1f;
        // Adventure modes apply only under SUPPRESSION or HEROWAR starts; they pan along Z only,
        // between the CameraField collider's bounds.
        if (ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.SUPPRESSION ||
            ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.HEROWAR)
        {
            // Adventure battle types pan only along Z, within the CameraField collider bounds;
            // every other combination uses the standard updater.
            if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_ADVENTURE_MELEE ||
                GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_ADVENTURE_COLLECTING ||
                GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_ADVENTURE_ESCAPE ||
                GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_ADVENTURE_RAIDBOSS ||
                GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_ADVENTURE_SURVIVAL)
            {
                CameraUpdater = AdventureCameraControllerUpdate;
                _limitedMaxPositionZ = cameraField.GetComponent<Collider>().bounds.max.z;
                _limitedMinPositionZ = cameraField.GetComponent<Collider>().bounds.min.z;
            }
            else
            {
                CameraUpdater = CameraControllerUpdate;
            }
        }
        else
        {
            CameraUpdater = CameraControllerUpdate;
        }
    }

    /// <summary>
    /// Restores the recorded pose: position goes to _mainCameraTm, while rotation and field of view
    /// go to this object.
    /// </summary>
    public void ResetCamera()
    {
        _mainCameraTm.transform.localPosition = _startPosition;
        transform.localRotation = Quaternion.Euler(_startRotation);
        this.GetComponent<Camera>().fieldOfView = _startFov;
    }

    /// <summary>
    /// Removes this object's AudioListener and instead tracks the OptionManager's transform, which
    /// SetAudioListenerPosition then repositions.
    /// </summary>
    public void MakeAudioListener()
    {
        AudioListener listener = GetComponent<AudioListener>();
        if (listener != null)
            Destroy(listener);
        
        OptionManager findObj = FindObjectOfType<OptionManager>();
        _audioListener = findObj.transform;
    }

    /// <summary>
    /// iTween calls this when a CameraMove or CameraMoveZoom tween finishes. It runs the zoom-out
    /// clamp, then the zoom-in clamp, when a BattleCamera exists. Clearing _moveCamera re-enables
    /// touch handling in LateUpdate.
    /// </summary>
    public void EndCameraMove()
    {
        if (_existBattleCamera)
        {//battleCamera 가 있을 경우만.
            pushObjectBackinFrustom(_mainCameraTm.transform, false);
            pushObjectBackinFrustom(_mainCameraTm.transform, true);
        }

        SetAudioListenerPosition();
        _moveCamera = false;
    }

    /// <summary>
    /// Finds the ground point at the centre of the view by raycasting from _mainCameraTm along this
    /// camera's forward. It then tweens _mainCameraTm by the offset from that point to movePosition
    /// over 0.7 s. Example: hit (10,0,5) and movePosition (14,0,2) give an offset of (4,0,-3). If
    /// the ray misses CameraField, nothing happens.
    /// </summary>
    public void CameraMove(Vector3 movePosition)
    {
        RaycastHit hit;
        if (Physics.Raycast(_mainCameraTm.transform.position, transform.forward, out hit, 1000, 1 << LayerMask.NameToLayer("CameraField")))
        {
            Vector3 direction = movePosition - hit.point;
            _moveCamera = true;
            // Cancels any running tween on _mainCameraTm so a new move replaces it rather than
            // competing with it.
            iTween.Stop(_mainCameraTm);
            iTween.MoveTo(_mainCameraTm, iTween.Hash("position", _mainCameraTm.transform.position + direction, "time", 0.7f, "oncomplete", "EndCameraMove", "oncompletetarget", gameObject));
        }
    }

    /// <summary>
    /// Places the camera above movePosition at height 30 for zoom-in or _maxHeight for zoom-out. It
    /// backs off horizontally along the current yaw so the point stays in front of the view. The
    /// destination is clamped, then tweened over 0.7 s. Unlike CameraMove, this does not set
    /// _moveCamera.
    /// </summary>
    public void CameraMoveZoom(Vector3 movePosition, bool zoomin)
    {
        // This stops tweens on this object, not on _mainCameraTm.
        iTween.Stop(gameObject);

        Vector3 toPosition = Vector3.zero;
        float height;

        if (zoomin)
        {
            height = 30f;
        }
        else
        {
            height = _maxHeight;
        }
        // A downward pitch of 45 gives tan(-45°) = -1, so distance = -height. With yaw 0 and
        // height 30, direction becomes (0,30,-30), placing the camera behind and above the target.
        float distance = height / Mathf.Tan(-transform.rotation.eulerAngles.x * Mathf.Deg2Rad);

        float xx = distance * Mathf.Sin(transform.rotation.eulerAngles.y * Mathf.Deg2Rad);
        float zz = distance * Mathf.Cos(transform.rotation.eulerAngles.y * Mathf.Deg2Rad);

        Vector3 direction = new Vector3(xx, height, zz);

        toPosition = movePosition + direction;
        // A temporary transform lets pushObjectBackinFrustom clamp the destination before the
        // tween starts; here the zoom-in pass runs before the zoom-out pass.
        GameObject emptyObject = new GameObject();
        emptyObject.transform.position = toPosition;
        if (_existBattleCamera)
        {
            pushObjectBackinFrustom(emptyObject.transform, true);
            pushObjectBackinFrustom(emptyObject.transform, false);
        }
        iTween.MoveTo(_mainCameraTm, iTween.Hash("position", emptyObject.transform.position, "time", 0.7f, "oncomplete", "EndCameraMove", "oncompletetarget", gameObject));
    }

    public void CameraShake(float num)
    {
    }

    /// <summary>
    /// Places the listener 95% of the way toward the viewed ground point and 5% toward the camera.
    /// Example: view (0,0,0) and camera (0,40,-40) give (0,2,-2).
    /// </summary>
    private void SetAudioListenerPosition()
    {
        if (_audioListener != null)
            _audioListener.position = _cameraViewPosition * (1f - 0.05f) + 0.05f * _nextCameraPosition;
    }

    /// <summary>
    /// The standard mode moves _mainCameraTm and clamps it when a BattleCamera exists. Screen rays
    /// come from the object tagged MainCamera, looked up every frame; if none is found, input is
    /// ignored.
    /// </summary>
    private void CameraControllerUpdate()
    {
        var mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        if (mainCamera == null)
            return;
        var camera = mainCamera.GetComponent<Camera>();
        if (Input.touchCount == 1)
        {
            // Touch-down anchors the ground point under the finger; later Moved events measure
            // against this fixed anchor.
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (Physics.Raycast(camera.ScreenPointToRay(Input.GetTouch(0).position), out _cameraRayHitInfo, 1000, 1 << LayerMask.NameToLayer("TouchField")))
                {
                    _prePosition = _cameraRayHitInfo.point;
                }
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if ((Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition).magnitude > 1f)
                {
                    if (Physics.Raycast(camera.ScreenPointToRay(Input.GetTouch(0).position), out _cameraRayHitInfo, 1000, 1 << LayerMask.NameToLayer("TouchField")))
                    {
                        // Moving the camera by anchor minus current hit brings the anchored ground
                        // point back under the finger. The offset is added to this object's
                        // position but written to _mainCameraTm.
                        _moveDirection = _prePosition - _cameraRayHitInfo.point;
                        _nextCameraPosition = transform.position + _moveDirection;
                        _mainCameraTm.transform.position = _nextCameraPosition;
                        if (_existBattleCamera)
                        {//battleCamera 가 있을 경우만.
                            pushObjectBackinFrustom(_mainCameraTm.transform, false);
                        }
                    }
                }
            }
        }
        else if (Input.touchCount == 2)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                // Finger separation now versus one event earlier: a negative distSub means a pinch
                // closing, a positive one a spread. Changes within 2 pixels are ignored.
                Vector2 now = Input.GetTouch(0).position - Input.GetTouch(1).position;
                Vector2 before = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);

                float distSub = now.magnitude - before.magnitude;
                // The step size is the summed finger speeds times 0.01. Example: two fingers at
                // 500 px/s move the camera 10 units.
                float speed0 = Input.GetTouch(0).deltaPosition.magnitude / Input.GetTouch(0).deltaTime;
                float speed1 = Input.GetTouch(1).deltaPosition.magnitude / Input.GetTouch(1).deltaTime;

                if (distSub < -2)
                {
                    // Closing fingers move the camera back along the view axis. The move is
                    // accepted only if a TouchField is still hit and the new height stays below
                    // _maxHeight.
                    _nextCameraPosition = transform.position - transform.forward * (speed0 + speed1) * 0.01f;
                    if (Physics.Raycast(_nextCameraPosition, transform.forward, out _cameraRayHitInfo, 1000, 1 << LayerMask.NameToLayer("TouchField")))
                    {
                        _cameraDistance = Vector3.Distance(_cameraRayHitInfo.point, _nextCameraPosition);
                        if (_nextCameraPosition.y < _maxHeight)
                        {
                            _cameraViewPosition = _cameraRayHitInfo.point;
                            _mainCameraTm.transform.position = _nextCameraPosition;
                            if (_existBattleCamera)
                            {//battleCamera 가 있을 경우만.
                                pushObjectBackinFrustom(_mainCameraTm.transform, true);
                            }
                            SetAudioListenerPosition();
                        }
                    }
                }

                if (distSub > 2)
                {
                    // Spreading fingers move it forward. The move is accepted only while the new
                    // position stays more than 20 units from the TouchField hit.
                    _nextCameraPosition = transform.position + transform.forward * (speed0 + speed1) * 0.01f;
                    if (Physics.Raycast(_nextCameraPosition, transform.forward, out _cameraRayHitInfo, 1000, 1 << LayerMask.NameToLayer("TouchField")))
                    {
                        _cameraDistance = Vector3.Distance(_cameraRayHitInfo.point, _nextCameraPosition);
                        if (_cameraDistance > 20f)
                        {
                            _cameraViewPosition = _cameraRayHitInfo.point;
                            _mainCameraTm.transform.position = _nextCameraPosition;
                            if (_existBattleCamera)
                            {//battleCamera 가 있을 경우만.
                                pushObjectBackinFrustom(_mainCameraTm.transform, true);
                            }
                            SetAudioListenerPosition();
                        }
                    }
                }
            }
            else
            {
                // When one finger lifts, the anchor is re-taken under the remaining finger. That
                // finger gets no new Began phase, so without this the next one-finger drag would
                // jump.
                if (Input.GetTouch(1).phase == TouchPhase.Ended)
                {
                    if (Physics.Raycast(camera.ScreenPointToRay(Input.GetTouch(0).position), out _cameraRayHitInfo, 1000, 1 << LayerMask.NameToLayer("TouchField")))
                    {
                        _prePosition = _cameraRayHitInfo.point;
                    }
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    if (Physics.Raycast(camera.ScreenPointToRay(Input.GetTouch(1).position), out _cameraRayHitInfo, 1000, 1 << LayerMask.NameToLayer("TouchField")))
                    {
                        _prePosition = _cameraRayHitInfo.point;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Inactive reference camera built in Init; its frozen pose defines the outer view bound.
    /// </summary>
    private Camera _copyCamera;
    private float _minHeight;
    private float _maxHeight;
    /// <summary>
    /// The object that pans and tweens move: the BattleCamera, or this object when none exists.
    /// </summary>
    private GameObject _mainCameraTm;
    private bool _existBattleCamera = false;
    /// <summary>
    /// True from CameraMove until EndCameraMove; while set, LateUpdate skips input.
    /// </summary>
    private bool _moveCamera = false;
    /// <summary>
    /// Ground anchor on the TouchField layer for one-finger drags.
    /// </summary>
    private Vector3 _prePosition;
    private Vector3 _moveDirection;
    /// <summary>
    /// Keeps obj inside the copy camera's view. The zoom pass clamps its viewport x and y to [0,1]
    /// at the same depth and converts back to world space. Example: viewport (1.3, 0.5, 40) becomes
    /// (1, 0.5, 40). A result at or above the copy camera's height snaps to the copy camera
    /// position.
    /// </summary>
    public void pushObjectBackinFrustom(Transform obj, bool zoom = true)
    {
        Vector3 screenPosition = _copyCamera.WorldToViewportPoint(obj.position);

        if (zoom)//zoomin
        {
            if (screenPosition.x < 0f)
                screenPosition.x = 0f;
            else if (screenPosition.x > 1f)
                screenPosition.x = 1f;
            if (screenPosition.y < 0f)
                screenPosition.y = 0f;
            else if (screenPosition.y > 1f)
                screenPosition.y = 1f;
            
            obj.position = _copyCamera.ViewportToWorldPoint(screenPosition);
            
            if (_copyCamera.transform.position.y <= obj.position.y)
                obj.position = _copyCamera.transform.position;
            else
                obj.position = _copyCamera.ViewportToWorldPoint(screenPosition);
        }
        else//zoomOut
        {
            // The non-zoom pass first snaps anything at or above the copy camera's height to it.
            // Each out-of-range axis then moves obj to where a ray through that viewport edge hits
            // BattleCameraField, falling back to the copy camera position on a miss.
            if (obj.position.y >= _copyCamera.transform.position.y)
            {
                obj.position = _copyCamera.transform.position;
                return;
            }

            if (screenPosition.x < 0f)
            {
                Vector3 temp = GetCameraFieldPos(new Vector3(0f, screenPosition.y, 0f));
                if (temp == Vector3.zero)
                    obj.position = _copyCamera.transform.position;
                else
                    obj.position = temp;

                // Clamping the stored coordinate makes later checks use the corner. For example, x
                // < 0 with y > 1 ends at the ray through (0,1), which overwrites the earlier
                // result.
                screenPosition.x = 0f;
            }
            if (screenPosition.x > 1f)
            {
                Vector3 temp = GetCameraFieldPos(new Vector3(1f, screenPosition.y, 0f));
                if (temp == Vector3.zero)
                    obj.position = _copyCamera.transform.position;
                else
                    obj.position = temp;

                screenPosition.x = 1f;
            }
            if (screenPosition.y < 0f)
            {
                Vector3 temp = GetCameraFieldPos(new Vector3(screenPosition.x, 0f, 0f));
                if (temp == Vector3.zero)
                    obj.position = _copyCamera.transform.position;
                else
                    obj.position = temp;

                screenPosition.y = 0f;
            }
            if (screenPosition.y > 1f)
            {
                Vector3 temp = GetCameraFieldPos(new Vector3(screenPosition.x, 1f, 0f));
                if (temp == Vector3.zero)
                    obj.position = _copyCamera.transform.position;
                else
                    obj.position = temp;

                screenPosition.y = 1f;
            }
        }
    }

    /// <summary>
    /// Casts an unlimited-length ray from the copy camera through a viewport point onto the
    /// BattleCameraField layer. Vector3.zero signals a miss, so a hit exactly at the world origin
    /// reads as a miss.
    /// </summary>
    private Vector3 GetCameraFieldPos(Vector3 ViwePortPos)
    {
        Ray ray = _copyCamera.ViewportPointToRay(ViwePortPos);
        int layerMask = 1 << LayerMask.NameToLayer("BattleCameraField");
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
        {
            return hit.point;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// The adventure mode moves this object directly and skips frustum clamping. Zoom-out is
    /// limited to a distance under 85 from the TouchField, and zoom-in to over 20.
    /// </summary>
    private void AdventureCameraControllerUpdate()
    {
        var mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        if (mainCamera == null)
            return;
        var camera = mainCamera.GetComponent<Camera>();
        if (Input.touchCount == 2)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                Vector2 now = Input.GetTouch(0).position - Input.GetTouch(1).position;
                Vector2 before = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);

                float distSub = now.magnitude - before.magnitude;
                float speed0 = Input.GetTouch(0).deltaPosition.magnitude / Input.GetTouch(0).deltaTime;
                float speed1 = Input.GetTouch(1).deltaPosition.magnitude / Input.GetTouch(1).deltaTime;

                if (distSub < -2)
                {
                    _nextCameraPosition = transform.position - transform.forward * (speed0 + speed1) * 0.01f;
                    if (Physics.Raycast(_nextCameraPosition, transform.forward, out _cameraRayHitInfo, 1000, 1 << LayerMask.NameToLayer("TouchField")))
                    {
                        _cameraDistance = Vector3.Distance(_cameraRayHitInfo.point, _nextCameraPosition);
                        if (_cameraDistance < 85f)
                        {
                            _cameraViewPosition = _cameraRayHitInfo.point;
                            transform.position = _nextCameraPosition;
                            SetAudioListenerPosition();
                        }
                    }
                }

                if (distSub > 2)
                {
                    _nextCameraPosition = transform.position + transform.forward * (speed0 + speed1) * 0.01f;
                    if (Physics.Raycast(_nextCameraPosition, transform.forward, out _cameraRayHitInfo, 1000, 1 << LayerMask.NameToLayer("TouchField")))
                    {
                        _cameraDistance = Vector3.Distance(_cameraRayHitInfo.point, _nextCameraPosition);
                        if (_cameraDistance > 20f)
                        {
                            _cameraViewPosition = _cameraRayHitInfo.point;
                            transform.position = _nextCameraPosition;
                            SetAudioListenerPosition();
                        }
                    }
                }
            }
            else
            {
                if (Input.GetTouch(1).phase == TouchPhase.Ended)
                {
                    if (Physics.Raycast(camera.ScreenPointToRay(Input.GetTouch(0).position), out _cameraRayHitInfo, 1000, 1 << LayerMask.NameToLayer("TouchField")))
                    {
                        _prePosition = _cameraRayHitInfo.point;
                    }
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    if (Physics.Raycast(camera.ScreenPointToRay(Input.GetTouch(1).position), out _cameraRayHitInfo, 1000, 1 << LayerMask.NameToLayer("TouchField")))
                    {
                        _prePosition = _cameraRayHitInfo.point;
                    }
                }
            }
        }
        else if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (Physics.Raycast(camera.ScreenPointToRay(Input.GetTouch(0).position), out _cameraRayHitInfo, 1000, 1 << LayerMask.NameToLayer("TouchField")))
                {
                    _prePosition = _cameraRayHitInfo.point;
                }
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if (Physics.Raycast(camera.ScreenPointToRay(Input.GetTouch(0).position), out _cameraRayHitInfo, 1000, 1 << LayerMask.NameToLayer("TouchField")))
                {
                    _moveDirection = _prePosition - _cameraRayHitInfo.point;

                    _nextCameraPosition = transform.position + _moveDirection;

                    // Only the Z component is applied, and only when it lies strictly inside the
                    // collider bounds. With bounds -50..50, a move from z 48 to 53 is rejected
                    // entirely, leaving the camera at 48 rather than at the edge.
                    if (_nextCameraPosition.z > _limitedMinPositionZ && _nextCameraPosition.z < _limitedMaxPositionZ)
                    {
                        _cameraViewPosition = _cameraRayHitInfo.point;
                        transform.position = new Vector3(transform.position.x, transform.position.y, _nextCameraPosition.z);
                        SetAudioListenerPosition();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each early return blocks input for a separate reason: an active CameraMove tween, Init not
    /// yet run, or a UI touch reported through _uiTouched.
    /// </summary>
    void LateUpdate()
    {
        if (_moveCamera)
            return;
        if (!_isInit)
            return;
        if (_uiTouched)
            return;
        CameraUpdater();
    }
   
    /// <summary>
    /// Copies the frame, then blends the HP bar texture over it with _blitMaterial once
    /// MakeHPCamera has run.
    /// </summary>
    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination);

        if (_hpBarRenderTarget != null)
            Graphics.Blit(_hpBarRenderTarget, destination, _blitMaterial);
    }

    /// <summary>
    /// Returns whether a ray from startRay along this camera's forward hits CameraField within 1000
    /// units.
    /// </summary>
    bool CameraMoveableCheck(Vector3 startRay)
    {
        if (Physics.Raycast(startRay, transform.forward, 1000, 1 << LayerMask.NameToLayer("CameraField")))
            return true;
        else
            return false;
    }
}
