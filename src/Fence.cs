/*
 * Runs a fence piece that swaps among four model variants according to which neighbouring fences
 * touch it. Init builds the variants and adds the fence to a static list shared by all fences.
 * CheckShape casts short rays backward and to the right, and SetShape shows the matching variant.
 * After an upgrade or a deselect, every fence in that list checks its shape again, since changing
 * one fence can change its neighbours.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Fence : BuildingObject
{
    /// <summary>
    /// The list is static and shared by every fence, and only ClearFenceList removes entries.
    /// </summary>
    private static List<Fence> _nearFenceList = new List<Fence>();
    private FenceShape _eShape;
    /// <summary>
    /// Holds the four shape variants, indexed by the shape enum value minus one.
    /// </summary>
    private GameObject[] _Fenceshap = new GameObject[4];

    /// <summary>
    /// Awake sets the button arrays before Start, and Start sets them again after base.Start.
    /// </summary>
    public void Awake()
    {
        _BuildingFeatures = new FeatureButton[]{ FeatureButton._InfoButton,
                                                 FeatureButton._UpgradeButton};
        _MaxLevelBuildingFeatures = new FeatureButton[1];
        if (state == BuildingState.Normal)
        {
            _Features = new FeatureButton[]{ FeatureButton._InfoButton,
                                             FeatureButton._UpgradeButton};
        }
        _eShape = FenceShape.NONE;
        for (int i = 0; i < _Fenceshap.Length; ++i)
        {
            _Fenceshap[i] = null;
        }
    }

    protected override void Start()
    {
        base.Start();
        _BuildingFeatures = new FeatureButton[]{ FeatureButton._InfoButton,
                                                 FeatureButton._UpgradeButton};
        _MaxLevelBuildingFeatures = new FeatureButton[1];

        if (state == BuildingState.Normal)
        {
            _Features = new FeatureButton[]{ FeatureButton._InfoButton,
                                             FeatureButton._UpgradeButton};
            SetBuildingButtons();
        }
        _eShape = FenceShape.NONE;
    }

    public void SetShape(FenceShape shape)
    {
        // A matching shape returns early, so UpgradeEnd resets _eShape to NONE to make the new
        // variants apply.
        if (_eShape == shape)
            return;
        _shapeObject.SetActive(false);
        _shapeObject = null;
        foreach (GameObject go in _Fenceshap)
        {
            if (go == null)
                continue;
            go.SetActive(false);
        }
        // Enum value 1 selects index 0, which is the "_0" model.
        _Fenceshap[((int)shape) - 1].SetActive(true);
        _shapeObject = _Fenceshap[((int)shape) - 1];
        _eShape = shape;
    }

    public void Init(int id)
    {
        SetFenceshap(id);
        _nearFenceList.Add(this);
    }

    public override void UpgradeEnd()
    {
        base.UpgradeEnd();
        SetFenceshap(_fixedData.Id);
        _eShape = FenceShape.NONE;
        AllFenceCheckshape();
    }

    public override void Deselect()
    {
        base.Deselect();
        AllFenceCheckshape();
    }

    public void CheckShape()
    {
        // Builds the variants on first use if Init has not done so.
        if (_Fenceshap[0] == null)
        {
            SetFenceshap(_fixedData.Id);
        }

        RaycastHit[] hits;
        int layerMask = 1 << LayerMask.NameToLayer("Building");
        Fence hitWall = null;
        Fence hitWall2 = null;

        // The rays start half a unit above the fence, reach 1 unit and hit only the Building
        // layer.
        Vector3 vector =  this.transform.position + new Vector3(0,0.5f,0);

        Ray ray = new Ray(vector, Vector3.back);
        hits = Physics.RaycastAll(ray, 1.0f , layerMask);

        hitWall = FindFence(hits);
        

        ray = new Ray(vector, Vector3.right);
        hits = Physics.RaycastAll(ray, 1.0f , layerMask);

        hitWall2 = FindFence(hits);

        // A hit both back and right gives BOTH, back only gives RIGHT, right only gives UP, and
        // neither gives DEFAULT.
        if (hitWall != null && hitWall2 != null)
            SetShape(FenceShape.BOTH);
        else if (hitWall != null)
            SetShape(FenceShape.RIGHT);
        else if (hitWall2 != null)
            SetShape(FenceShape.UP);
        else
            SetShape(FenceShape.DEFAULT);
    }

    public static void AllFenceCheckshape()
    {
        foreach (Fence script in _nearFenceList)
        {
            // Destroyed fences compare equal to null in Unity and are skipped.
            if (script == null)
                continue;
            script.CheckShape();
        }
    }

    public static void ClearFenceList()
    {
        _nearFenceList.Clear();
    }

    private Fence FindFence(RaycastHit[] hits)
    {
        int loopIndex = 0;

        // The collider sits on a variant whose parent is the Fence, and only the first hit is
        // examined.
        if (hits.Length > 0 && hits[loopIndex].transform.parent.GetComponent<Fence>() != null)
            return hits[loopIndex].transform.parent.GetComponent<Fence>();

        return null;
    }

    private void SetFenceshap(int Id)
    {
        StructureFixedData SFD = BuildingCreator.GetStructureData(Id);
  
        string modelname = SFD.ModelPrefabname;
        for (int i = 0; i < 4; i++)
        {
            // A model name "wall" gives "wall_0" through "wall_3".
            string newModelName = String.Format("{0}_{1}", modelname, i.ToString());
            // Existing variants are destroyed so that an upgrade replaces them.
            if (_Fenceshap[i] != null)
            {
                Destroy(_Fenceshap[i]);
                _Fenceshap[i] = null;
            }
            _Fenceshap[i] = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", newModelName), this.transform.position, this.transform.rotation) as GameObject;
            _Fenceshap[i].transform.parent = this.transform;
            _Fenceshap[i].SetActive(false);
            _Fenceshap[i].layer = LayerMask.NameToLayer("Building");
            // Each variant prefab must carry a BoxCollider, which is made a trigger on the
            // Building layer, the layer CheckShape raycasts against.
            _Fenceshap[i].GetComponent<BoxCollider>().isTrigger = true;
        }
    }
}
