/*
 * Floating production timer drawn over a building: an item or soldier icon, a radial fill and a
 * remaining-time label. Init picks the building's production source from its TypeID and reads the
 * icon, total time and remaining time from the matching CSV table. It then places the widget at
 * the top of the building mesh. Each LateUpdate reprojects the building from the world camera into
 * the GUI camera, rewrites the label and counts the remaining time down by the frame time.
 * ProductSrl exposes which product or research is being tracked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MakingIconNGUI : MonoBehaviour
{
    [SerializeField]
    private UITexture _ProductIcon;
    [SerializeField]
    private UISprite _FillSprite;
    [SerializeField]
    private UILabel _TimeLable;

    private Camera _worldCamrera;
    private Camera _guiCamrera;

    /// <summary>
    /// _targetTm also works as an on/off switch. Init clears it for an upgrading structure, so
    /// LateUpdate stops moving the icon.
    /// </summary>
    private Transform _targetTm;
    private int _targetSize;
    private BuildingObject _targetBuilding;

    private float _remainTime;
    private float _maxTime;
    private float _currentTime;

    /// <summary>
    /// Reused each frame to split the remaining seconds into days, hours, minutes and seconds.
    /// </summary>
    private TimeClass _elapsedTime;

    private float _maxHeight;

    public long ProductSrl { get; private set; }

    /// <summary>
    /// Start reads _targetBuilding, so Init must run before Start.
    /// </summary>
    void Start()
    {
        _elapsedTime = new TimeClass();
        _worldCamrera = NGUITools.FindCameraForLayer(_targetBuilding.gameObject.layer);
        _guiCamrera = NGUITools.FindCameraForLayer(gameObject.layer);
    }

    void LateUpdate()
    {
        if (_targetBuilding == null)
            return;

        if (_targetTm == null)
            return;

        // Anchors at a building corner offset by half the tile size, at 0.8 of the mesh height.
        // _targetSize / 2 is integer division, so a size of 3 gives an offset of 1, not 1.5.
        Vector3 pos = new Vector3(_targetTm.position.x + _targetSize / 2, _maxHeight * 0.8f, _targetTm.position.z - _targetSize / 2);
        // If either camera is missing, the icon is not moved this frame. FindCamera retries, and
        // the next frame uses what it found.
        if (_guiCamrera == null || _worldCamrera == null)
        {
            FindCamera();
            return;
        }

        // The position is turned into viewport coordinates on the world camera, then back into
        // world space on the GUI camera. z is set to 0 to keep the widget on the UI plane.
        Vector3 uiPos = _guiCamrera.ViewportToWorldPoint(_worldCamrera.WorldToViewportPoint(pos));
        uiPos.z = 0f;
        gameObject.transform.position = uiPos;

        ArrayList TimeInfo = new ArrayList();
        _elapsedTime.Reset();
        _elapsedTime.SetTime((int)_remainTime);

        // Only non-zero units are collected, from largest to smallest.
        if (_elapsedTime.Day != 0)
            TimeInfo.Add(string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_DAY_SAPCE), _elapsedTime.Day));
        if (_elapsedTime.Hour != 0)
            TimeInfo.Add(string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_HOUR_SAPCE), _elapsedTime.Hour));
        if (_elapsedTime.Minute != 0)
            TimeInfo.Add(string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_MINETE_SAPCE), _elapsedTime.Minute));
        if (_elapsedTime.Second != 0)
            TimeInfo.Add(string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_SECOND), _elapsedTime.Second));

        if (_TimeLable.text.Length > 0)
        {
            _TimeLable.text = _TimeLable.text.Remove(0);
        }
        // At most the first two parts are shown. For example, 1 day 2 hours 5 minutes shows only
        // the day and hour parts.
        for (int i = 0; i < TimeInfo.Count; ++i)
        {
            _TimeLable.text += TimeInfo[i].ToString();
            if (i >= 1)
                break;
        }

        // The countdown happens after drawing, so the label trails by one frame. It is clamped at
        // zero so the fill never goes past 1.
        _remainTime -= Time.deltaTime;
        if (_remainTime < 0f)
        {
            _remainTime = 0f;
        }

        // Example: 30 seconds left out of 120 gives a fill of 0.75.
        _FillSprite.fillAmount = 1f - _remainTime / _maxTime;
    }

    public void Init(BuildingObject target)
    {
        _targetTm = target.gameObject.transform;
        _targetSize = target.TileSizeH;
        _targetBuilding = target;

        CSVData csvItem = ClassSingleton<CSVDataManager>.Instance.GetData("item");
        CSVData csvConsumeItem = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
        CSVData csvResearch = ClassSingleton<CSVDataManager>.Instance.GetData("research");
        CSVData soldierData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");

        string iconName = string.Empty;
        string iconPath = string.Empty;
        CStructureMakedList makeList;
        ResearchInfo research = GSingleton<UserManager>.UniqueInstance.ResearchManager.pCurrentUpdate;

        // Maps building type IDs to the component that holds the production list; types not listed
        // get no list here.
        switch (target._fixedData.TypeID)
        {
            case 17:
                makeList = target.GetComponent<BuildingBlacksmith>()._makeList;
                break;
            case 45:
                makeList = target.GetComponent<Armorer>()._makeList;
                break;
            case 18:
                makeList = target.GetComponent<Sundry>()._makeList;
                break;
            case 23:
                makeList = target.GetComponent<Carpenter>()._makeList;
                break;
            case 22:
                makeList = target.GetComponent<Temple>()._makeList;
                break;
            case 21:
                makeList = target.GetComponent<WizardTower>()._makeList;
                break;
            default:
                makeList = null;
                break;
        }

        if (target._fixedData.TypeID == 17 || target._fixedData.TypeID == 45 || target._fixedData.TypeID == 18)
        {
            ProductSrl = makeList.Param[0];
            // Remaining time is the gap from now to the finish time plus the user's nTimeSpan
            // offset. MAKE_TIME from the same product row gives the total.
            _remainTime = (float)(makeList.dtEffectRemainTime - DateTime.Now).TotalSeconds + (float)GSingleton<UserManager>.UniqueInstance.nTimeSpan;
            iconName = csvItem.GetStringValue(makeList.Param[0], "ICON");
            iconPath = "ArtAsset/UI/ItemIcon";
            _maxTime = csvItem.GetIntValue(makeList.Param[0], "MAKE_TIME");
        }
        else if (target._fixedData.TypeID == 23 || target._fixedData.TypeID == 22 || target._fixedData.TypeID == 21)
        {
            ProductSrl = makeList.Param[0];
            _remainTime = (float)(makeList.dtEffectRemainTime - DateTime.Now).TotalSeconds + (float)GSingleton<UserManager>.UniqueInstance.nTimeSpan;
            iconName = csvConsumeItem.GetStringValue(makeList.Param[0], "ICON");
            iconPath = "ArtAsset/UI/ItemIcon";
            _maxTime = csvConsumeItem.GetIntValue(makeList.Param[0], "MAKE_TIME");
        }
        else if (target._fixedData.TypeID == 27)
        {
            // Type 27 reads its barracks list and finds the soldier through the hero referenced by
            // TargetSrl. Here ProductSrl is the list's own Srl rather than Param[0].
            makeList = target.GetComponent<Barrack>()._makeList;
            ProductSrl = makeList.Srl;
            _remainTime = (float)(makeList.dtEffectRemainTime - DateTime.Now).TotalSeconds + (float)GSingleton<UserManager>.UniqueInstance.nTimeSpan;
            CSVData csvSoldier = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
            long heroSrl = makeList.TargetSrl;
            Soldier soldier = ClassSingleton<HeroManager>.Instance.GetHero(heroSrl).Soldier;
            iconName = soldier.FixedData.SoldierIconName;
            iconPath = "ArtAsset/UI/SoldierIcon";
            _maxTime = csvSoldier.GetIntValue(ClassSingleton<HeroManager>.Instance.GetHero(makeList.TargetSrl).Soldier.FixedData.ID, "MAKE_TIME");
        }
        else if (target._fixedData.TypeID == 20)
        {
            // Type 20 uses the user's current research instead of a make list, and the research ID
            // serves as ProductSrl.
            DevelopType developType = (DevelopType)csvResearch.GetIntValue(research.nID, "TYPE");
            string researchIcon = string.Empty;
            ProductSrl = research.nID;
            _maxTime = csvResearch.GetFloatValue(research.nID, "MAKE_TIME");
            _remainTime = (float)(research.dtMakedTime - DateTime.Now).TotalSeconds + (float)GSingleton<UserManager>.UniqueInstance.nTimeSpan;

            switch (developType)
            {
                case DevelopType.SOLDIER:
                    int soldierType = csvResearch.GetIntValue(research.nID, "ITEM_TYPE");
                    List<int> soldierList = new List<int>(soldierData.GetColumnInSameValueID("TYPE", soldierType.ToString()));
                    // Soldiers of the researched type are sorted by RANK in ascending order. The
                    // loop keeps the last one whose RESEARCH_REQUIRED_ID is at most the research
                    // ID. Example: ranks 1, 2 and 3 needing 100, 200 and 300, with research 250,
                    // picks rank 2.
                    soldierList.Sort((left, right) =>
                    {
                        int leftRank = soldierData.GetIntValue(left, "RANK");
                        int rightRank = soldierData.GetIntValue(right, "RANK");
                        return leftRank.CompareTo(rightRank);
                    });
                    for (int i = 0; i < soldierList.Count; ++i)
                    {
                        if (soldierData.GetIntValue(soldierList[i], "RESEARCH_REQUIRED_ID") <= research.nID)
                        {
                            researchIcon = soldierData.GetStringValue(soldierList[i], "ICON");
                        }
                    }
                    iconName = researchIcon;
                    iconPath = "ArtAsset/UI/SoldierIcon";
                    break;
                case DevelopType.CONSUME_ITEM:
                    int itemType = csvResearch.GetIntValue(research.nID, "ITEM_TYPE");
                    researchIcon = csvConsumeItem.GetStringValue(itemType, "ICON");
                    iconName = researchIcon;
                    iconPath = "ArtAsset/UI/ItemIcon";
                    break;
            }
        }

        // An upgrading structure hides the icon. Clearing _targetTm also skips the placement
        // below.
        if (ClassSingleton<StructureManger>.Instance.GetStruct(target._fixedData.Srl).IsUpgrading)
        {
            _targetTm = null;
            gameObject.SetActive(false);
        }

        _ProductIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(iconPath, iconName, false);
        _FillSprite.fillAmount = 1f - _remainTime / _maxTime;

        FindCamera();
        // Placement is skipped when a camera is missing or the icon was hidden.
        if (_guiCamrera == null || _worldCamrera == null || _targetTm == null)
            return;

        _maxHeight = GetMaxHeight();
        Vector3 pos = new Vector3(_targetTm.position.x, _maxHeight, _targetTm.position.z);
        Vector3 uiPos = _guiCamrera.ViewportToWorldPoint(_worldCamrera.WorldToViewportPoint(pos));
        uiPos.z = 0f;
        gameObject.transform.position = uiPos;
    }

    /// <summary>
    /// Returns the highest local vertex y of the shape child whose mesh filter name equals
    /// FixedPrefabName; when several match, the last one wins. It returns 0 when none match.
    /// Because the search starts from 0, a mesh lying wholly below its origin also yields 0.
    /// </summary>
    private float GetMaxHeight()
    {
        float maxHeight = 0f;
        MeshFilter[] filters = _targetBuilding._shapeObject.GetComponentsInChildren<MeshFilter>();
        MeshFilter shapeFilter = null;

        if (filters.Length == 0)
            return 0f;

        for (int i = 0; i < filters.Length; ++i)
        {
            if (filters[i].name == _targetBuilding._fixedData.FixedPrefabName)
            {
                shapeFilter = filters[i];
            }
        }

        if (shapeFilter == null)
            return 0f;

        Vector3[] vertices = shapeFilter.mesh.vertices;
        foreach (Vector3 vertex in vertices)
        {
            maxHeight = Mathf.Max(maxHeight, vertex.y);
        }
        return maxHeight;
    }

    /// <summary>
    /// Each camera is looked up by layer: the building's layer for the world camera, this widget's
    /// layer for the GUI camera.
    /// </summary>
    private void FindCamera()
    {
        _worldCamrera = NGUITools.FindCameraForLayer(_targetBuilding.gameObject.layer);
        _guiCamrera = NGUITools.FindCameraForLayer(gameObject.layer);
    }
}
