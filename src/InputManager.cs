using UnityEngine;

/// <summary>
/// Touch state rebuilt on each Update call.
/// </summary>
public class InputManager : ClassSingleton<InputManager> {

    public enum InputState {
        None = 0,
        TouchDown,
        TouchUp,
        Touch,
    } // InputState

    private InputState  _inputState;
    private int         _selectUnitLayer;

    private Vector3 _enemyTouchFieldPosition = Vector3.zero;
    private Vector3 _touchFieldPosition = Vector3.zero;

    /// <summary>
    /// 입력상태 확인
    /// </summary>
    public InputState inputState {
        get {
            return _inputState;
        }
    } // inputState  

    /// <summary>
    /// 적 지형 터치 위치 확인
    /// </summary>
    public Vector3 enemyFieldTouchPosition {
        get {
            return _enemyTouchFieldPosition;
        }
    } // enemyFieldTouchPosition  

    /// <summary>
    /// 아군 지형 터치 위치 확인
    /// </summary>
    public Vector3 fieldTouchPosition {
        get {
            return _touchFieldPosition;
        }
    } // fieldTouchPosition  

    /// <summary>
    /// 레이캐스트 검출 레이어
    /// </summary>
    public int selectedUnitLayer {
        get {
            return _selectUnitLayer;
        }
    } // selectedUnitLayer    
    
    /// <summary>
    /// 유닛선택 함수
    /// </summary>
    public void SelectedTouch() {
        // Toggles between the PlayerUnit and EnemyUnit layers. Any other value, including the
        // initial 0, switches to PlayerUnit.
        if ( _selectUnitLayer == LayerMask.NameToLayer("PlayerUnit") ) {
            _selectUnitLayer = LayerMask.NameToLayer("EnemyUnit");
        } // if
        else {
            _selectUnitLayer = LayerMask.NameToLayer("PlayerUnit");
        } // else
    } // SelectedTouch()   
    
    /// <summary>
    /// 입력상태 업데이트
    /// </summary>
    public void Update() {
        // A state lasts one frame unless input sets it again.
        if(_inputState != InputState.None) {
            _inputState = InputState.None;
        } // if
        
        //아군화면 터치가 누르는 시점을 터치로 판정
        if(Input.GetMouseButtonUp(0)) {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            //터치시 발생 좌표 판단
            //터치한 곳이 지면인 경우
            if ( Physics.Raycast( ray, out hit, 1000, 1 << LayerMask.NameToLayer( "Field" ) ) ) {
                _touchFieldPosition = hit.point;
            } // if
            
            if ( Physics.Raycast( ray, out hit, 1000, 1 << LayerMask.NameToLayer( "PlayerUnit" ) ) ) {
                _touchFieldPosition = hit.point;
            } // if

            _inputState = InputState.TouchUp;
        } // if

        if(Input.GetMouseButtonDown(0)) {
            _inputState = InputState.TouchDown;
        } // if
        // Checked last, so on the press frame the state ends as Touch rather than TouchDown.
        if(Input.GetMouseButton(0)) {
            _inputState = InputState.Touch;
        } // if
    }// Update()
} // InputManager
