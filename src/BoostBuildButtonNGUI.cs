/*
 * Shows the gem cost of finishing a building's remaining time at once, and sends the boost request
 * when the player can pay. Start resolves the target building through the feature panel and sets
 * the first cost. Update recomputes the cost every frame from the remaining time. OnButtonClick
 * compares that cost with the player's gems.
 */
using UnityEngine;
using NetworkModule;

public class BoostBuildButtonNGUI : MonoBehaviour 
{
    private StructureFixedData _targetData;
    private BuildingObject _targetObject;
    private System.DateTime _EffectTime;

    [SerializeField]
    private UILabel _CostLabel;


    private int _cost;
    void Start () 
    {
        _targetData = transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>()._targetBuilding.GetComponent<BuildingObject>()._fixedData;
        _targetObject = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_targetData.Srl);

        // Remaining time is divided by 60 and rounded up, so each started minute costs one gem: 90
        // remaining gives 1.5, which is shown and charged as 2.
        float remainTimeMin = _targetObject._remaintotalTime / 60.0f;
        _cost = Mathf.CeilToInt(remainTimeMin);

        if (Mathf.CeilToInt(remainTimeMin) == 0 && remainTimeMin > 0)
        {
            _cost = 1;
            _CostLabel.text = "1";
        }
        else
            _CostLabel.text = Mathf.CeilToInt(remainTimeMin).ToString("N0");

    }


    private void Update()
    {
        float remainTimeMin = _targetObject._remaintotalTime / 60.0f;

        if (Mathf.CeilToInt(remainTimeMin) == 0 && remainTimeMin > 0)
            _CostLabel.text = "1";
        else
        {
            _cost = Mathf.CeilToInt(remainTimeMin);
            _CostLabel.text = _cost.ToString("N0");
        }
    }

    public void OnButtonClick()
    {
        if (_targetObject == null)
            return;

        GameObject buildController = GameObject.Find("BuildController");
        // The feature panel is closed before the gem check, so it is hidden whether the boost is
        // sent or refused.
        buildController.GetComponent<BuildControl>().HideFeaturPanel();

        // _cost is the value last written by Start or Update.
        if (_cost > GSingleton<UserManager>.UniqueInstance.UserInfo.Gem)
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.INSUFFICIENT_GEMS);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
        }
        else
        {
            OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_BoostStructure);

            packet.Encode8(_targetData.Srl);

            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
        }

    }
}
