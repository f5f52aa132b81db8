using UnityEngine;

/// <summary>
/// One-finger drag spins target around its Y axis; a two-finger pinch moves the hero camera along x
/// and z, between -2 and -3.
/// </summary>
public class SpinWithMouseAndCameraMove : MonoBehaviour
{

	/// <summary>
	/// 마우스 회전을 기록해둘 변수 
	/// </summary>
	private Vector2 _clickPos1;
	private Vector2 _clickPos2;
	
	/// <summary>
	/// 마우스 회전 중심부 
	/// </summary>
	[SerializeField]
	public Transform target;
	
	/// <summary>
	/// 마우스 회전 속도 
	/// </summary>
	[SerializeField]
	public float speed = 1f;

	/*
	 * 아래부터는 현제 마우스 포인터의 위치를 계속 갖고 있으면서 
	 * 매프레임마다 카메라의 위치를 옮기는 부분 
	*/
	private float _cameraMoveSpeed = 10;
	private Camera _heroCamera;

	private void Start()
	{
		// _heroCamera is set only for these two scene names, and stays null in any other scene.
		switch (SceneLoader.Instance.TargetSceneName)
		{
			case "DeckEdit":
				_heroCamera = SceneMain.Instance.HeroCamera;
				break;

			case "TerritoryManage01":
				_heroCamera = VillageController.Instance.HeroCamera;
				break;
		}
	}

	private void LateUpdate()
	{
		switch (Input.touchCount)
		{
			case 1:
			{
				Touch touc1 = Input.GetTouch(0);

				if (touc1.phase == TouchPhase.Moved)
				{
					// delta를 이용해 회전값을 구함
					Vector2 delta = touc1.deltaPosition;

					// The rotation is applied before the current one, so it turns around the
					// parent's Y. Example: delta.x 100 px with speed 1 turns -50 degrees.
					target.localRotation = Quaternion.Euler(0, -0.5f * delta.x * speed, 0) * target.localRotation;
				}

				// Stored every frame, not only on Moved, so a pinch that follows starts from the
				// last frame rather than from where the touch began.
				_clickPos1 = touc1.position;
			}
			break;

			case 2:
			{
				Touch touc1 = Input.GetTouch(0);
				Touch touc2 = Input.GetTouch(1);

				if (touc1.phase == TouchPhase.Moved && touc2.phase == TouchPhase.Moved)
				{
					// 두 점간 거리
					float currentDistance = Vector2.Distance(touc1.position, touc2.position);
					float prevDistance = Vector2.Distance(_clickPos1, _clickPos2);

					float result = currentDistance - prevDistance;
					Vector3 pos = _heroCamera.transform.localPosition;
					Vector3 heightVec = _heroCamera.transform.forward * _cameraMoveSpeed * Time.deltaTime;

					// Spreading the fingers (result >= 0) moves forward until x reaches -2, and
					// pinching in moves back until -3. At a limit, x and z are both set to that
					// value.
					if (result >= 0)
					{
						if (pos.x >= -2)
						{
							pos.x = -2;
							pos.z = -2;
						}
						else
						{
							pos.x += heightVec.x;
							pos.z += heightVec.z;
						}
					}
					else
					{
						if (pos.x <= -3)
						{
							pos.x = -3;
							pos.z = -3;
						}
						else
						{
							pos.x -= heightVec.x;
							pos.z -= heightVec.z;
						}
					}

					_heroCamera.transform.localPosition = pos;
				}

				_clickPos1 = touc1.position;
				_clickPos2 = touc2.position;
			}
			break;

			default:
				return;
		}
	}

	/// <summary>
	/// 마을에서 마우스로 카메라 줌 땡긴체로 웨폰룸 나간 후 
	/// 마을 돌아오니 카메라가 줌당겨진 체로 돌아오는것 방지. 
	/// </summary>
	private void OnDestroy()
	{
		if( _heroCamera != null )
			_heroCamera.transform.localPosition = new Vector3( -3f,_heroCamera.transform.localPosition.y,-3f);
	}
	/// <summary>
	/// 카메라 리셋 
	/// </summary>
	public void CameraReset()
	{
		_heroCamera.transform.localPosition = new Vector3(-3f, _heroCamera.transform.localPosition.y, -3f);
	}
}
