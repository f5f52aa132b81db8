using UnityEngine;

/// <summary>
/// Harvest button for a producing building. The icon shows the resource the building produces.
/// </summary>
public class HarvestButtonNGUI : MonoBehaviour 
{
    StructureFixedData _targetData;
    BuildingObject _targetObject;

    [SerializeField]
    private UISprite _priceTypeSprite;

    bool _canHarveset = true;

    void Start () 
    {
        _targetData = transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>()._targetBuilding.GetComponent<BuildingObject>()._fixedData;
        _targetObject = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_targetData.Srl);

        CSVData Typedata = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
        Constant.RESOURCE_TYPE type = (Constant.RESOURCE_TYPE)Typedata.GetIntValue(_targetData.TypeID, "PRODUCT_TYPE");
        _priceTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(type);


        // Harvesting is blocked when that resource is already at its maximum. This is checked
        // once, when the menu opens. Other product types stay allowed.
        switch(type)
        {
            case Constant.RESOURCE_TYPE.RT_FOOD:
                _canHarveset = ClassSingleton<LordManager>.Instance.Food < ClassSingleton<LordManager>.Instance.MaxFood ;
                break;
            case Constant.RESOURCE_TYPE.RT_GOLD:
                _canHarveset = ClassSingleton<LordManager>.Instance.Gold < ClassSingleton<LordManager>.Instance.MaxGold;
                break;
            case Constant.RESOURCE_TYPE.RT_MANASTONE:
                _canHarveset = ClassSingleton<LordManager>.Instance.ManaStone < ClassSingleton<LordManager>.Instance.MaxManaStone;
                break;
        }
    }

    public void OnClick()
    {
        if (_targetObject != null)
        {
            // 보이지 않는 건물도 수확작동을 차단해준다.
            // 수확버튼이 보이지 않는 건물은 정상적으로 접근 불가능하나 줌인아웃에 따른 특정 프레임 차이로
            // 보이지 않는 건물의 버튼을 누를 수 있는 현상 또한 차단하기 위함. 버그에서 이슈 제기.
            if (!_targetObject.gameObject.GetComponent<BuildingObject>()._isShowen)
                return;
            // 창고가 가득 떠있으면 작동 차단한다.
            if (!_canHarveset)
                return;

            _targetObject.gameObject.GetComponent<BuildingObject>().Harvest();
        }

        // Harvest() sends the gather request.
        GameObject buildController = GameObject.Find("BuildController");
        buildController.GetComponent<BuildControl>().HideFeaturPanel();

        // The button is disabled so a second press does not repeat the request.
        GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
    }
}
