/*
 * Shows the resources gained from selling the selected building and sends the removal request when
 * clicked. Start fills the icon and a "+"-prefixed amount from the structure CSV, and OnClick
 * reads the target again from the panel two levels up.
 */
using UnityEngine;

using static PacketProtocol;

public class SellBuildingButton : MonoBehaviour {


	[SerializeField] private UISprite _priceTypeSprite = null;
	[SerializeField] private UILabel _removePriceLabel = null;
	
	//売却対象物
	private StructureFixedData _targetData;

	private void Start()
	{
		//ビルドアウトラインのScriptを取得.
		if(_targetData == null)
		{
			// _targetData is null at start, so this always runs. It takes the first
			// BuildingFeatureEventsNGUI found in the scene rather than this button's own panel.
			BuildingFeatureEventsNGUI targetScript = 
				FindObjectOfType(typeof(BuildingFeatureEventsNGUI)) as BuildingFeatureEventsNGUI;
			_targetData = targetScript._targetBuilding.GetComponent<BuildingObject>()._fixedData;
		}

		// The reward reads the REMOVE_PRICE column, and its type reads REMOVE_PRICE_TYPE from the
		// structure_type row.
		CSVData _csvData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
		CSVData _csvStructureData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

		//報酬の値を取得
		int fReward = _csvStructureData.GetIntValue(_targetData.Id, "REMOVE_PRICE");
		//報酬タイプを取得
		Constant.RESOURCE_TYPE type = (Constant.RESOURCE_TYPE)_csvData.GetIntValue(_targetData.TypeID, "REMOVE_PRICE_TYPE");

		//報酬報酬タイプに対応している画像を表示
		_priceTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(type);
		//報酬表示
		_removePriceLabel.text = string.Format("+{0:N0}", fReward);
	}



	//外枠の売却ボタンをタッチすると
	public void OnClick()
	{
		//ビルドアウトラインのScriptを取得.
		BuildingFeatureEventsNGUI targetScript = this.gameObject.transform.parent.parent.gameObject
			.GetComponent<BuildingFeatureEventsNGUI>();
		
		// No resource check comes first; the packet carries only the building serial.
		NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_RemoveStructure);
		packet.Encode8(targetScript._targetBuilding.GetComponent<BuildingObject>()._fixedData.Srl);
		MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
	}
}
