/*
 * Shows the cost of removing the selected building and sends the removal request when clicked.
 * Start finds the target through the panel two levels up, shows the fixed data's RemovePrice, and
 * picks the icon from the type's REMOVE_PRICE_TYPE. It then decides once whether the player can
 * pay, by comparing the CSV REMOVE_PRICE with held resources. OnClick uses that flag to either
 * show a shortage notice or send a treasure-open or remove-structure packet.
 */
using UnityEngine;

using static PacketProtocol;

public class RemoveButtonNGUI : MonoBehaviour {

    [SerializeField] private UISprite _priceTypeSprite = null;
    [SerializeField] private UILabel _removePriceLabel = null;
	private StructureFixedData _targetData;
	private bool isRemovable = true;

    private void Start()
    {
        //ビルドアウトラインのScriptを取得.
        _targetData = this.transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>()
            ._targetBuilding.GetComponent<BuildingObject>()._fixedData;

        // The label shows the fixed data's RemovePrice, while the affordability check below reads
        // REMOVE_PRICE from the structure CSV.
        _removePriceLabel.text = _targetData.RemovePrice.ToString("N0");

        CSVData _csvData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
        CSVData _csvStructureData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        Constant.RESOURCE_TYPE type = (Constant.RESOURCE_TYPE)_csvData.GetIntValue(_targetData.TypeID, "REMOVE_PRICE_TYPE");
        _priceTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(type);

		//資源量足りているかどうかを判定する
		switch(type)
		{
		// Gold is compared with gold. Every other type, mana stone included, is compared with
		// food.
		case Constant.RESOURCE_TYPE.RT_GOLD:
			if(_csvStructureData.GetIntValue(_targetData.Id, "REMOVE_PRICE") > ClassSingleton<LordManager>.Instance.Gold)
			{
				isRemovable = false;
			}
			break;
		default:
			if(_csvStructureData.GetIntValue(_targetData.Id, "REMOVE_PRICE") > ClassSingleton<LordManager>.Instance.Food)
			{
				isRemovable = false;
			}
			break;
		}
		if(!isRemovable)
		{
			// Set once in Start, so the label does not update if resources change while the panel
			// is open.
			_removePriceLabel.color = new Color(0.92156863f, 0.24705882f, 0.06666667f);
		}
	}

    private void Update()
    {

    }

    public void OnClick()
    {
		//資源
		if(!isRemovable)
		{
			LimitedSingleton<BasicUI>.Instance.AddNotice(ServiceText.GetSerivceText(ServiceText.eTextID.NOT_ENOUGH_RESOURCE), FadeAwayText.TextColor.Red);
			// Nothing is sent when resources are short.
			return;
		}

		//トレジャー建築物の場合 (id == treasure_open)
		if((_targetData.Id / 100) == (int)Constant.ST.TREASURE_2)
		{
			//トレジャー開封Requestを本サーバに送信する
			NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_TreasureOpenRequest);
			// Reached when the Id divided by 100, using integer division, equals TREASURE_2. For
			// example, an Id of 1203 gives 12.
			packet.Encode8(_targetData.Srl);
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
		}
		//通常の建築物
		else
		{
	        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_RemoveStructure);
	        packet.Encode8(_targetData.Srl);
	        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
		}
    }
}
