using UnityEngine;

/// <summary>
/// After 0.5 s of holding, the button fires a click every 0.1 s until released.
/// </summary>
public class ProduceSoldierListItemBtn : UIButton
{
	//원래버튼을 길게 누르면 계속 클릭하도록 할려고 만듬
	bool _isStartPress = false;	//눌렀을 때 시작
	bool _onPressed = false;	//누르는 중
	bool _dontOnClick = false;	//OnPress에서 false리턴이 되서 onClick이 안되도록 대비
	float _elapsedTime = 0f;
	float _pressCheckTime = 0.5f;
	float _pressTickTime = 0.1f;
	
	protected override void OnClick()
	{
		if(_dontOnClick == false)
		{
			base.OnClick();
			_isStartPress = false;
			_elapsedTime = 0f;
		}
		else
		{
			_dontOnClick = false;
		}
	}
	
	protected override void OnPress(bool isPressed)
	{
		base.OnPress(isPressed);
		//처음 눌렀을떄
		if(isPressed == true && mState == State.Pressed)
		{
			_isStartPress = true;
		}
		//원래 눌린상태(isPressed true로 넘어왔다가 마우스를 밖으로 치워서 locp state가 normal)에서 마우스를 땔때
		else if(isPressed == false)
		{
			//멈추게하고
			if(_onPressed == true)
			{
				//press종료
				_onPressed = false;
				// Release after repeating sets this flag so the click that follows is swallowed
				// once, and the last click isn't doubled.
				_dontOnClick = true;
				//이때 토글되면 안되니까 _dontClick로 OnClick으로 넘어가는 것을 막고 onclick은 딱 한번만 실행되게 함
				_elapsedTime = 0f;
			}
			else
			{
				_isStartPress = false;
				_elapsedTime = 0f;
			}
			
		}
	}
	
	private void Update()
	{
		//버튼 누를 때 체크타임만큼 지나면
		if(_isStartPress == true)
		{
			_elapsedTime += Time.deltaTime;
			if(_elapsedTime >= _pressCheckTime)
			{
				_elapsedTime = 0f;
				_isStartPress = false;
				_onPressed = true;
			}
			
		}
		//체크타임을 지나서 누르고 있으면
		if(_onPressed == true)
		{
			_elapsedTime += Time.deltaTime;
			//틱타임만큼 재속 클릭
			if(_elapsedTime >= _pressTickTime)
			{
				_elapsedTime = 0f;
				
				// Calls base.OnClick directly, bypassing the suppression above. A UIPlaySound
				// component is required on the same object.
				base.OnClick();
				
				gameObject.GetComponent<UIPlaySound>().Play();
			}
		}
	}
}
