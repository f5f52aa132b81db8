/*
 * Opens a treasure building when the player holds enough of its removal resource. Start shows the
 * removal price and sets isRemovable once, from the amounts at that moment. OnClick then either
 * shows a not-enough-resource notice or sends the treasure open request.
 */
using UnityEngine;

public class OpenBoxButton : MonoBehaviour { 

    StructureFixedData _targetData;
    [SerializeField]
    private UISprite _priceTypeSprite;
    [SerializeField]
    private UILabel _removePriceLabel;

    bool isRemovable = true;

    void Start () 
    {
        _targetData = transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>()._targetBuilding.GetComponent<BuildingObject>()._fixedData;

        _removePriceLabel.text = _targetData.RemovePrice.ToString("N0");
        CSVData Typedata = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
        CSVData buildingData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        // The resource type comes from REMOVE_PRICE_TYPE. Gold is checked against gold, and any
        // other type is checked against food. The label shows _targetData.RemovePrice, while the
        // check uses REMOVE_PRICE from the structure table.
        Constant.RESOURCE_TYPE type = (Constant.RESOURCE_TYPE)Typedata.GetIntValue(_targetData.TypeID, "REMOVE_PRICE_TYPE");
        _priceTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(type);
        if(type == Constant.RESOURCE_TYPE.RT_GOLD)
        {
            if (buildingData.GetIntValue(_targetData.Id, "REMOVE_PRICE") > ClassSingleton<LordManager>.Instance.Gold)
                isRemovable = false;
        }
        else
        {
            if (buildingData.GetIntValue(_targetData.Id, "REMOVE_PRICE") > ClassSingleton<LordManager>.Instance.Food)
                isRemovable = false;

        }

        if(!isRemovable)
            _removePriceLabel.color = new Color(235/255f, 63/255f, 17/255f);
    }
	
	// Update is called once per frame
	void Update () 
    {
        
	}

    public void OnClick()
    {
        if(!isRemovable)
        {
            string text = ServiceText.GetSerivceText(ServiceText.eTextID.NOT_ENOUGH_RESOURCE);
            LimitedSingleton<BasicUI>.Instance.AddNotice(text, FadeAwayText.TextColor.Red);
            return;
        }

        // Integer division by 100 takes the structure index from the Id, so an Id of 1203 gives
        // 12. Only treasure structures send the request; for others the click does nothing.
        if (_targetData.Id / 100 == (int)Constant.STRUCTURE_INDEX.TREASURE)
        {
            NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_TreasureOpenRequest);

            packet.Encode8(_targetData.Srl);

            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
        }
    }

}
