/*
 * Construction progress bar that follows a building on screen. Init reads the total BUILD_TIME
 * from the "structure" table and the building's remaining time. Each LateUpdate reprojects the
 * building into GUI space, lifts the bar 20 units, counts the time down, and updates the label and
 * fill. The public camera fields are filled by Init from the building's layer and the bar's layer.
 */
using UnityEngine;
using System.Collections;

public class OperationBar : MonoBehaviour {

    public GameObject _targetObject;

    private Transform _targetTm;
    private int _targetSize;

    private double _buildTime;
    private double _remainTime;

    private TimeClass _elapsedTime;

    public UILabel _remainTimeLabel;

    private UIProgressBar _bar;

    public Camera worldCamrera;
    public Camera guiCamrera;
	// Use this for initialization
    
	void Start () {
        // Start reads the times that Init set.
        _bar = GetComponent<UIProgressBar>();
        _elapsedTime = new TimeClass();
        _bar.value = System.Convert.ToSingle(_remainTime / _buildTime);
        _remainTimeLabel.text = ((int)_remainTime).ToString() + ServiceText.GetSerivceText(ServiceText.eTextID.SECOND_STRING);
    }

    void LateUpdate()
    {
        if (_targetObject == null)
            return;

        Vector3 pos = new Vector3(_targetTm.position.x + _targetSize / 2, _targetTm.position.y, _targetTm.position.z - _targetSize / 2);
        Vector3 uiPos = guiCamrera.ViewportToWorldPoint(worldCamrera.WorldToViewportPoint(pos));
        uiPos.z = 0f;

        // 파워바는 건물 머리 위에 항상 존재한다.
        gameObject.transform.position = uiPos;
        NGUIMath.MoveWidget(GetComponent<UIRect>(), 0.0f, 20.0f);

        _remainTime -= Time.deltaTime;
        if (_remainTime <= 0.0)
        {
            _remainTime = 0.0;
        }

        _elapsedTime.SetTime((int)_remainTime);
        ArrayList TimeInfo = new ArrayList();

        if (_elapsedTime.Day != 0)
            TimeInfo.Add(string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_DAY_SAPCE), _elapsedTime.Day));
        if (_elapsedTime.Hour != 0)
            TimeInfo.Add(string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_HOUR_SAPCE), _elapsedTime.Hour));
        if (_elapsedTime.Minute != 0)
            TimeInfo.Add(string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_MINETE_SAPCE), _elapsedTime.Minute));
        if (_elapsedTime.Second != 0)
            TimeInfo.Add(string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_SECOND), _elapsedTime.Second));
        // When the seconds part is zero, a "1 second" part is added. So exactly 2 minutes shows as
        // two minutes and one second, and a finished timer still shows one second.
        if (_elapsedTime.Second == 0)
            TimeInfo.Add(string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_SECOND), 1));

        // 최대 2개의 문자를 출력한다.

        if (_remainTimeLabel.text.Length > 0)
        {
            _remainTimeLabel.text = _remainTimeLabel.text.Remove(0);
        }
        // Only the first two collected parts are printed.
        for (int i = 0; i < TimeInfo.Count; ++i)
        {
            _remainTimeLabel.text += TimeInfo[i].ToString();
            if (i >= 1)
                break;
        }

        // Example: a 100-second build with 25 seconds left gives a bar value of 0.75.
        _bar.value = System.Convert.ToSingle((_buildTime - _remainTime) / _buildTime);

    }
    public void Init( BuildingObject target )
    {
        _targetObject = target.gameObject;
        _targetTm = _targetObject.transform;
        _targetSize = target.TileSizeH;
        worldCamrera = NGUITools.FindCameraForLayer(_targetObject.layer);
        guiCamrera = NGUITools.FindCameraForLayer(gameObject.layer);

        CStructure structure = GSingleton<UserManager>.UniqueInstance.StructureManager.GetStructure(target._fixedData.Srl);

        CSVData csvStructure = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        _buildTime = csvStructure.GetDoubleValue(structure.ID, "BUILD_TIME");
        // nTimeSpan is added to the building's remaining time, the same offset that MakingIconNGUI
        // applies.
        _remainTime = target._remainTime.TotalSeconds + (double)GSingleton<UserManager>.UniqueInstance.nTimeSpan;
        gameObject.SetActive(true);
    }

    public void HIdeBar()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Retargets the bar without changing its times or cameras.
    /// </summary>
    public void SetTargetObjet( GameObject target )
    {
        _targetObject = target;
        _targetTm = _targetObject.transform;
    }

}
