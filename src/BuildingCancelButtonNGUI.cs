/*
 * Asks for confirmation, and only on Yes sends the cancel-structure request for this building,
 * identified by its serial.
 */
using UnityEngine;
using NetworkModule;


public class BuildingCancelButtonNGUI : MonoBehaviour 
{
    StructureFixedData _targetData;
    BuildingObject _targetObject;

    void Start () 
    {
        _targetData = transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>()._targetBuilding.GetComponent<BuildingObject>()._fixedData;
        _targetObject = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_targetData.Srl);
    }


    private void Update()
    {
    }

    public void OnButtonClick()
    {
        MessageYesNoPopupWindowParam param = new MessageYesNoPopupWindowParam();
        param.Text = "취소하시겠습니까";
        // The packet is built inside the Yes callback, so closing the popup any other way sends
        // nothing. _targetData must already be set by Start.
        param.FuncClickYesBtn
        = () =>
        {
            OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_CancelStructure);
            packet.Encode8(_targetData.Srl);
            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
        };
        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, param);
    }

}
