/*
 * Runs one placed building on the territory map. It swaps the visible models while the building is
 * constructed or upgraded, tints its renderers while it is selected, and chooses which feature
 * buttons the UI offers for it. Construct or Upgrade starts a timed state. Update then counts
 * _remaintotalTime down each frame and, at half and full progress, swaps in the half-construction
 * model and returns to Normal. Select and Deselect talk to the shared BasicUI panels and start or
 * stop tint loops over the renderers that FindMaterialList collects. UpgradeEnd and CancelUpgrade
 * remove the temporary objects and rebuild the buttons through SetBuildingButtons.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class BuildingObject : MonoBehaviour 
{
    /// <summary>
    /// Asset names looked up through AssetController by CreateWorker and ShowUpgradeArrow.
    /// </summary>
    private const string _workerPrefabPath = "Worker";
    private const string _upgardeArrowPrefabPath = "upgradeArrow";
    private const string _indicatorPrefabPath = "Indicator";

    #region EXPORTED
    /// <summary>
    /// TileSizeH picks the construction and upgrade prefab sets and decides whether a worker is
    /// spawned. TileSizeH and TileSizeV also size the finished model's collider and place the
    /// upgrade arrow.
    /// </summary>
    public int TileSize;
    public int TileSizeH;
    public int TileSizeV;
    #endregion

    /// <summary>
    /// Static row for this building. Its Id indexes the structure CSV, and Id + 1 is read as the
    /// next level's row in Upgrade and SetBuildingButtons.
    /// </summary>
    public StructureFixedData _fixedData;

    /// <summary>
    /// Buttons handed to BuildingFeatureEventsNGUI on Select. Construct and Upgrade replace them
    /// with info, cancel and boost, and SetBuildingButtons restores a normal set.
    /// </summary>
    protected FeatureButton[] _Features = new FeatureButton[] 
    { 
      FeatureButton._InfoButton, 
      FeatureButton._UpgradeButton 
    };

    protected string _nextLevelShape = string.Empty;

    private Color _color;
    public GameObject _shapeObject;

    /// <summary>
    /// Renderers under _shapeObject, filled by InitRenderObjectList and driven by the frame-stepped
    /// tint coroutines.
    /// </summary>
    protected List<Renderer> _childRenderList = new List<Renderer>();

    /// <summary>
    /// SetColor returns early when asked for the state it already holds, so Deselect resets this to
    /// Normal to let the next selection tint again.
    /// </summary>
    protected ColorState _curColorState = ColorState.Normal;

    /// <summary>
    /// Holds the scaffold model instantiated by Upgrade. It is swapped at half progress and
    /// destroyed by UpgradeEnd and CancelUpgrade, while _shapeObject stays in place beside it.
    /// </summary>
    [SerializeField]
    protected GameObject _upgradingPrefab;

    [SerializeField]
    protected AudioClip _effectSound;

    /// <summary>
    /// Brightness on a 0 to 255 scale, stepped by 3 per frame in the tint coroutines and divided by
    /// 255 when applied.
    /// </summary>
    protected float _defaultvalue = 255f;
    
    public long _remaintime;
    /// <summary>
    /// Update dispatches on this; only Building and Upgrading advance a timer.
    /// </summary>
    public BuildingState state;

    /// <summary>
    /// Templates that SetBuildingButtons clones into _Features. Cloning keeps them intact when
    /// Construct or Upgrade clears _Features in place.
    /// </summary>
    protected FeatureButton[] _BuildingFeatures;
    protected FeatureButton[] _MaxLevelBuildingFeatures;

    /// <summary>
    /// Copy of the buttons taken just before Construct or Upgrade overwrites _Features.
    /// </summary>
    protected FeatureButton[] _tempButton;

    /// <summary>
    /// Worker spawned by CreateWorker; destroyed in UpgradeEnd and CancelUpgrade.
    /// </summary>
    protected GameObject _workerObj;

    /// <summary>
    /// Chosen from TileSizeH by Construct or Upgrade. The half path is loaded once progress reaches
    /// 50 percent.
    /// </summary>
    protected string _constructionPrefabPath = string.Empty;
    protected string _halfConstructionPrefabPath = string.Empty;

    public string _StructureTypeName;
    public int _StructureTypeNameID;
    public int _Level;

    /// <summary>
    /// Remaining duration; Construct and Upgrade add UserManager.nTimeSpan to it to get
    /// _remaintotalTime.
    /// </summary>
    public TimeSpan _remainTime;
    /// <summary>
    /// Seconds left in the current build or upgrade, counted down by Update and clamped at zero.
    /// </summary>
    public float _remaintotalTime;
    public float _currentTime;
    /// <summary>
    /// Total duration used as the denominator of the progress fraction (_buildingTime -
    /// _remaintotalTime) / _buildingTime.
    /// </summary>
    public float _buildingTime;

    /// <summary>
    /// Set once the half model is swapped in, so the swap happens only once rather than every frame
    /// after 50 percent. It is also required before completion is detected.
    /// </summary>
    protected bool _halfbuild = false;
    public bool _isShowen;

  #region 기본 색상
    protected Color _defaultColor;
  #endregion

    protected GameObject _upgardeArrow;
    private Indicator _indicator;

    /// <summary>
    /// Direction of the manual brightness pulse: false dims, true brightens back to 255.
    /// </summary>
    protected bool _flag = false;

    public UpgradeButtonNGUI UpgardeButton;

  #region 색상 맞춰줄 오브젝트 리스트
    /// <summary>
    /// Maps each tinted renderer's GameObject to the _TintColor it had when collected. SetColor and
    /// Deselect write these values back to undo a tween.
    /// </summary>
    private Dictionary<GameObject, Color> _renderObjectList;
  #endregion

    public enum ColorState
    {
        SelectColorNormal,
        SelectColorRed,
        SelectColorYello,
        Normal
    }

    /// <summary>
    /// Builds the button templates already in Awake, so they exist before Start runs.
    /// </summary>
    public void Awake()
    {
        _BuildingFeatures = new FeatureButton[] 
        { 
          FeatureButton._InfoButton, 
          FeatureButton._UpgradeButton 
        };

        _MaxLevelBuildingFeatures = new FeatureButton[]
        {
          FeatureButton._InfoButton
        };

        if(state == BuildingState.Normal)
        {
          _Features = new FeatureButton[] 
          { 
            FeatureButton._InfoButton, 
            FeatureButton._UpgradeButton 
          };
        }
    }

  protected virtual void Start() 
  {
    _BuildingFeatures = new FeatureButton[] 
    { 
      FeatureButton._InfoButton, 
      FeatureButton._UpgradeButton 
    };

    _MaxLevelBuildingFeatures = new FeatureButton[]
    {
      FeatureButton._InfoButton
    };

    if(state == BuildingState.Normal)
    {
      _Features = new FeatureButton[] 
      { 
        FeatureButton._InfoButton, 
        FeatureButton._UpgradeButton 
      };

      SetBuildingButtons();
    }

    _flag = false;
    _defaultvalue = 255;
    _curColorState = ColorState.Normal;

    // The dictionary must exist before FindMaterialList runs and before SetColor reads its Count.
    _renderObjectList = new Dictionary<GameObject, Color>();
    
    FindMaterialList();
  }

  protected virtual void Update()
  {
      // Both checks run each frame; state changes only inside these update methods and the public
      // entry points.
      if(state == BuildingState.Building) BuildingUpdate();
      if(state == BuildingState.Upgrading) UpgradingUpdate();
  }

  protected virtual void BuildingUpdate()
  {
      // Time.deltaTime makes the countdown frame-rate independent; the clamp keeps progress from
      // passing 1.
      _remaintotalTime -= Time.deltaTime;

      if(_remaintotalTime <= 0f)
      {
          _remaintotalTime = 0f;
      }

      // Example: _buildingTime 60 with 29 seconds left gives (60 - 29) / 60 = 0.517, which
      // triggers the half swap. Footprints of 2 or less never take this branch.
      if((_buildingTime - _remaintotalTime) / _buildingTime >= 0.5f && !_halfbuild && TileSizeH > 2)
      {
        GameObject halfConstructObj = null;
        
        // Picks the asset folder by footprint, the same way Construct does.
        if(TileSizeH != 2){
          halfConstructObj = Instantiate(AssetController.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", _halfConstructionPrefabPath)
                                                                                                                        , transform.position, transform.rotation)
                                                                                                                        as GameObject;
        }
        else{
         halfConstructObj = Instantiate(AssetController.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Environment", _halfConstructionPrefabPath)
                                                                                                                        , transform.position, transform.rotation)
                                                                                                                        as GameObject;
        }

        // Gives the half model the same layer and trigger collider setup as the model it replaces
        // in Construct.
        halfConstructObj.layer = LayerMask.NameToLayer("Building");
        halfConstructObj.transform.parent = transform;

        if(halfConstructObj.GetComponent<BoxCollider>() != null)
            halfConstructObj.GetComponent<BoxCollider>().isTrigger = true;

        Destroy(_shapeObject);

        _shapeObject = halfConstructObj;

        // The shape changed, so both renderer caches are rebuilt from the new model.
        InitRenderObjectList();
        FindMaterialList();

        _halfbuild = true;
      }
      else if((_buildingTime - _remaintotalTime) / _buildingTime >= 1f && _halfbuild)
      {
        _halfbuild = false;

        // Only the state flips here; buttons, operation bar and worker are left as they are.
        state = BuildingState.Normal;
      }
  }

  /// <summary>
  /// Uses the same timing as BuildingUpdate, but swaps only the scaffold in _upgradingPrefab and
  /// always loads from the territory folder, leaving the current model visible.
  /// </summary>
  protected virtual void UpgradingUpdate()
  {
      _remaintotalTime -= Time.deltaTime;

      if(_remaintotalTime <= 0f)
        _remaintotalTime = 0f;

      if((_buildingTime - _remaintotalTime) / _buildingTime >= 0.5f && !_halfbuild && TileSizeH > 2)
      {
        Debug.Log(string.Format("half build {0}", _halfConstructionPrefabPath));

        GameObject halfConstructObj = Instantiate(AssetController.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", _halfConstructionPrefabPath)
                                                                                                                      , transform.position, transform.rotation)
                                                                                                                      as GameObject;
        halfConstructObj.transform.parent = transform;

        Destroy(_upgradingPrefab);
        
        _upgradingPrefab = halfConstructObj;

        _halfbuild = true;

        // Only the tint dictionary is refreshed; _shapeObject is unchanged, so _childRenderList
        // stays valid.
        FindMaterialList();

      }
      else if((_buildingTime - _remaintotalTime) / _buildingTime >= 1f && _halfbuild)
      {
        _halfbuild = false;
        state = BuildingState.Normal;
      }
  }

  /// <summary>
  /// Rebuilds the tint cache from every active renderer under this transform whose shader is one of
  /// the listed ones. Each entry's current _TintColor is stored as the baseline to restore. Reading
  /// Renderer.material gives each renderer its own material instance, so tinting affects only this
  /// building.
  /// </summary>
  private void FindMaterialList()
  {
    if(_renderObjectList == null)
    {
      _renderObjectList = new Dictionary<GameObject, Color>();
    }

    _renderObjectList.Clear();

    Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();

    for(int i = 0; i < renderers.Length; i++)
    {
      if(!renderers[i].gameObject.activeInHierarchy)
        continue;

      if(renderers[i].material.shader.name == "Guarneri/Mobile/UnlitDiffuse" ||
            renderers[i].material.shader.name == "Guarneri/Mobile/UnlitLightmap" || 
            renderers[i].material.shader.name == "Guarneri/Mobile/UnlitDiffuseVertexColor" || 
            renderers[i].material.shader.name == "Particles/Additive")
      {
        _renderObjectList.Add(renderers[i].gameObject, renderers[i].material.GetColor("_TintColor"));
      }
    }
  }

  /// <summary>
  /// Returns false if any cached object was destroyed or deactivated; SetColor then rebuilds the
  /// cache.
  /// </summary>
  private bool IsActiveRender()
  {
    foreach(KeyValuePair<GameObject, Color> b in _renderObjectList)
    {
      if(b.Key == null || !b.Key.activeInHierarchy)
      {
        return false;
      }
    }

    return true;
  }

  /// <summary>
  /// The panels are filled only after BasicUI has initialised. The tint and the pop animation run
  /// either way.
  /// </summary>
  public virtual void Select() {

    if(LimitedSingleton<BasicUI>.Instance._init)
    {
      if(LimitedSingleton<BasicUI>.Instance._BuildingFeaturePanel.GetComponent<BuildingFeatureEventsNGUI>() != null && _fixedData != null)
      {
        LimitedSingleton<BasicUI>.Instance._BuildingFeaturePanel.GetComponent<BuildingFeatureEventsNGUI>().ShowFeatureButtons(_Features, gameObject);
        LimitedSingleton<BasicUI>.Instance._BuildingFeaturePanel.GetComponent<BuildingFeatureEventsNGUI>().ShowName(_fixedData.NameID);
      }
    
      if(gameObject != null && LimitedSingleton<BasicUI>.Instance._BuildingInfoPanel.GetComponent<BuildingInfoPanelNGUI>() != null)
      {
        LimitedSingleton<BasicUI>.Instance._BuildingInfoPanel.GetComponent<BuildingInfoPanelNGUI>().SetTargetBuilding(gameObject);
      }
    }
    
    SetColor(ColorState.SelectColorNormal);
    _curColorState = ColorState.SelectColorNormal;

    // Started by name. Each call starts a new Popping run, which scales _shapeObject.
    StartCoroutine("Popping");
  }

  /// <summary>
  /// Hides the panels only when this building had the plain selection tint or its type category is
  /// 7. The category comes from the structure row's TYPE_ID looked up in structure_type. Red or
  /// yellow tints leave the panels alone.
  /// </summary>
  public virtual void Deselect() {
    if(LimitedSingleton<BasicUI>.Instance._init){
      CSVData structCSV = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
      CSVData structTypeCSV = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
      int typeId = structCSV.GetIntValue(_fixedData.Id, "TYPE_ID");
      int category = structTypeCSV.GetIntValue(typeId, "CATEGORY");

      if(_curColorState == ColorState.SelectColorNormal || category == 7)
      {
        LimitedSingleton<BasicUI>.Instance._BuildingFeaturePanel.GetComponent<BuildingFeatureEventsNGUI>().HideFeatureButtons();
        LimitedSingleton<BasicUI>.Instance._BuildingInfoPanel.GetComponent<BuildingInfoPanelNGUI>().Unset();
      }
    }
    
    // Reset before restoring, so a later SetColor with any select state is not skipped by its
    // early return.
    _curColorState = ColorState.Normal;

    foreach(KeyValuePair<GameObject, Color> b in _renderObjectList)
    {
      if(b.Key == null)
      {
        continue;
      }

      // The looping tween is stopped first; otherwise it would keep overwriting the restored
      // colour.
      iTween.Stop(b.Key, "ColorTo", false);

      b.Key.GetComponent<Renderer>().material.SetColor("_TintColor", b.Value);
    }
  }

  /// <summary>
  /// Returns early when the state is unchanged. It refreshes the cache if it is empty or stale,
  /// restores every baseline tint, and then starts a looping ping-pong tween for the three select
  /// states. Normal only restores.
  /// </summary>
  public void SetColor(ColorState state) 
  {
    if(_curColorState == state)
    {
      return;
    }
    else
      _curColorState = state;

    // An empty or stale cache is rebuilt; if it is still empty there is nothing to tint.
    if(_renderObjectList.Count == 0 || !IsActiveRender())
    {
      FindMaterialList();
    }

    if(_renderObjectList.Count == 0)
    {
        return;
    }

    Debug.Log(state.ToString());

    foreach(KeyValuePair<GameObject, Color> b in _renderObjectList)
    {
        if(!b.Key.activeInHierarchy)
          continue;

      iTween.Stop(b.Key, "ColorTo", false);

      b.Key.GetComponent<Renderer>().material.SetColor("_TintColor", b.Value);
    }

    // Red pulses toward (1, 0.255, 0.255), since 65 / 255 is about 0.255, over 0.7 seconds per
    // half-cycle.
    if(_curColorState == ColorState.SelectColorRed)
    {
      foreach(KeyValuePair<GameObject, Color> b in _renderObjectList)
      {
          if(!b.Key.activeInHierarchy)
              continue;
        
        iTween.ColorTo(b.Key, iTween.Hash("color", new Color(255f/255f, 65f/255f, 65f/255f), 
                       "NamedColorValue", 
                       "_TintColor",
                       "time", 0.7f, 
                       "looptype", 
                       iTween.LoopType.pingPong,
                       "includechildren", false));
      }
    }
    else if(_curColorState == ColorState.SelectColorNormal)
    {
      // The plain selection pulses toward a mid grey of 130 / 255, about 0.51 per channel.
      foreach(KeyValuePair<GameObject, Color> b in _renderObjectList)
      {
          if(!b.Key.activeInHierarchy)
              continue;
        
        iTween.ColorTo(b.Key, iTween.Hash("color", new Color(130f/255f, 130f/255f, 130f/255f), 
                       "NamedColorValue", 
                       "_TintColor",
                       "time", 0.7f, 
                       "looptype", 
                       iTween.LoopType.pingPong,
                       "includechildren", false));
      }
    }
    else if(_curColorState == ColorState.SelectColorYello)
    {
      // Yellow uses a shorter 0.3 second half-cycle, so it flashes faster than the other states.
      foreach(KeyValuePair<GameObject, Color> b in _renderObjectList)
      {
        if(!b.Key.activeInHierarchy)
          continue;

        iTween.ColorTo(b.Key, iTween.Hash("color", new Color(255f/255f, 255f/255f, 30f/255f), 
                       "NamedColorValue", 
                       "_TintColor",
                       "time", 0.3f, 
                       "looptype", 
                       iTween.LoopType.pingPong,
                       "includechildren", false));
      }
    }
  }

  /// <summary>
  /// Starts construction. Footprint 3 or 4 gets its scaffold pair, 2 uses the "Build" effect, and
  /// any other size uses the finished model name, with "_0" appended when TypeID is 3.
  /// </summary>
  public virtual void Construct()
  {
    string[] constructionPath = { "constructiong_3x3_01", "constructiong_3x3_02", "constructiong_4x4_01", "constructiong_4x4_02"};

    if(TileSizeH ==  3)
    {
      _constructionPrefabPath = constructionPath[0];
      _halfConstructionPrefabPath = constructionPath[1];
    }
    else if(TileSizeH == 4)
    {
      _constructionPrefabPath = constructionPath[2];
      _halfConstructionPrefabPath = constructionPath[3];
    }
    else if(TileSizeH == 2)
    {
      _constructionPrefabPath = "Build";
      _halfConstructionPrefabPath = "Build";
    }
    else
    {
      if(_fixedData.TypeID == 3)
      {
          _constructionPrefabPath = _fixedData.ModelPrefabname + "_0";
      }
      else
        _constructionPrefabPath = _fixedData.ModelPrefabname;

      _halfConstructionPrefabPath = _constructionPrefabPath;
    }

    state = BuildingState.Building;

    // Example: 120 seconds remaining plus an nTimeSpan of 5 gives 125 seconds.
    _remaintotalTime = (float)_remainTime.TotalSeconds + (float)GSingleton<UserManager>.UniqueInstance.nTimeSpan;

    _currentTime = Time.time;

    // The total is set equal to the remaining time, so construction progress always starts at 0. A
    // build resumed with 30 seconds left reaches its half swap at 15 seconds left.
    _buildingTime = _remaintotalTime;

    GameObject constructionObj = null;
    
    if(TileSizeH != 2){
      constructionObj = Instantiate(AssetController.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", _constructionPrefabPath)
                                                                                                      , transform.position, transform.rotation)
                                                                                                      as GameObject;
    }
    else{
     constructionObj = Instantiate(AssetController.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Environment", _constructionPrefabPath)
                                                                                                      , transform.position, transform.rotation)
                                                                                                      as GameObject;
    }
    
    constructionObj.layer = LayerMask.NameToLayer("Building");
    constructionObj.transform.parent = transform;

    if(constructionObj.GetComponent<BoxCollider>() != null)
        constructionObj.GetComponent<BoxCollider>().isTrigger = true;

    // The current model is replaced outright by the scaffold, unlike Upgrade, which keeps it.
    Destroy(_shapeObject);

    _shapeObject = constructionObj;

    InitRenderObjectList();
    FindMaterialList();

    // No operation bar is added when no time remains.
    if(_remaintotalTime > 0f)
    {
      LimitedSingleton<BasicUI>.Instance.AddOperationBar(GetComponent<BuildingObject>());
    }
    
    // Saves the old buttons, clears the old array in place, and then offers only info, cancel and
    // boost while the build runs.
    _tempButton = (FeatureButton[])_Features.Clone();

    Array.Clear(_Features, 0, _Features.Length);

    _Features = new FeatureButton[] 
    { 
      FeatureButton._InfoButton,
      FeatureButton._CancelBuilding, 
      FeatureButton._BoostStructure
    };

    // Construction spawns a worker only for footprints of 3 or more.
    if(TileSizeH >= 3)
    {
      CreateWorker();
    }

    // Plays the fixed "building" clip through the OptionManager's AudioSource, only when effect
    // sound is enabled.
    if(Singleton<OptionManager>.Instance.IsEffectSound)
    {
        AudioSource effectAudio = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;

        if(effectAudio != null)
        {
            AudioClip setSound = AssetController.UniqueInstance.GetAsset<AudioClip>("Sound/StructureSound", "building");
            effectAudio.PlayOneShot(setSound);
        }
    }
  }

  /// <summary>
  /// Starts an upgrade. Footprints 2 to 5 map to scaffold prefabs; other sizes set only the
  /// construction path, and the half path keeps its earlier value.
  /// </summary>
  public virtual void Upgrade() {
    CSVData structCSV = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

    string[] upgradePath = { "upgrade_3x3_01", "upgrade_3x3_02", "upgrade_4x4_01", "upgrade_4x4_02", "upgrade_5x5_01", "upgrade_5x5_02"};

    switch(TileSizeH)
    {
      case 2:
        _constructionPrefabPath = "Build";
        _halfConstructionPrefabPath = "Build";
        break;
      case 3:
        _constructionPrefabPath = upgradePath[0];
        _halfConstructionPrefabPath = upgradePath[1];
        break;
      case 4:
        _constructionPrefabPath = upgradePath[2];
        _halfConstructionPrefabPath = upgradePath[3];
        break;      
      case 5:
        _constructionPrefabPath = upgradePath[4];
        _halfConstructionPrefabPath = upgradePath[5];
        break;
      default:
      if(_fixedData.TypeID == 3)
        {
            _constructionPrefabPath = _fixedData.ModelPrefabname + "_0";
        }
        else
          _constructionPrefabPath = _fixedData.ModelPrefabname;
        break;
    }

    state = BuildingState.Upgrading;

    _remaintotalTime = (float)_remainTime.TotalSeconds + (float)GSingleton<UserManager>.UniqueInstance.nTimeSpan;

    _currentTime = Time.time;

    // The duration comes from the next level's BUILD_TIME, not from the remaining time. With
    // BUILD_TIME 100 and 40 seconds left, progress starts at 0.6, so for footprints over 2 the
    // half swap happens on the first frame.
    _buildingTime = structCSV.GetFloatValue(_fixedData.Id + 1, "BUILD_TIME");

    _nextLevelShape = _fixedData.ModelPrefabname;

    GameObject constructionObj = null;
    
    if(TileSizeH != 2){
      constructionObj = Instantiate(AssetController.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", _constructionPrefabPath)
                                                                                                      , transform.position, transform.rotation)
                                                                                                      as GameObject;
    }
    else{
     constructionObj = Instantiate(AssetController.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Environment", _constructionPrefabPath)
                                                                                                      , transform.position, transform.rotation)
                                                                                                      as GameObject;
    }

    constructionObj.layer = LayerMask.NameToLayer("Building");

    constructionObj.transform.parent = transform;

    // The scaffold is kept beside the current _shapeObject, which stays visible.
    _upgradingPrefab = constructionObj;
    
    FindMaterialList();

    if(_remaintotalTime > 0f)
    {
      LimitedSingleton<BasicUI>.Instance.AddOperationBar(GetComponent<BuildingObject>());
    }
    
    if(_Features != null)
    {
      _tempButton = (FeatureButton[])_Features.Clone();

      Array.Clear(_Features, 0, _Features.Length);

      _Features = new FeatureButton[] 
      { 
        FeatureButton._InfoButton,
        FeatureButton._CancelBuilding, 
        FeatureButton._BoostStructure
      };
    }

    // Unlike Construct, an upgrade spawns a worker for footprints of 2 or more.
    if(TileSizeH >= 2)
    {
      CreateWorker();
    }

    if(Singleton<OptionManager>.Instance.IsEffectSound)
    {
        AudioSource effectAudio = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;

        if(effectAudio != null)
        {
            AudioClip setSound = AssetController.UniqueInstance.GetAsset<AudioClip>("Sound/StructureSound", "building");
            effectAudio.PlayOneShot(setSound);
        }
    }
  }

  /// <summary>
  /// Finishes an upgrade. It clears the manager's upgrading flag and the operation bar,
  /// instantiates the finished model from _fixedData as it stands, and destroys the old model and
  /// scaffold. It then returns to Normal, rebuilds buttons, removes the worker and deselects.
  /// </summary>
  public virtual void UpgradeEnd(){

    ClassSingleton<StructureManger>.Instance.GetStruct(_fixedData.Srl).IsUpgrading = false;

    _nextLevelShape = _fixedData.ModelPrefabname;

    LimitedSingleton<BasicUI>.Instance.RemoveOperationBar(_fixedData.Srl);

    GameObject temp = null;
    
    if(_fixedData.TypeID == 3)
    {
        temp = Instantiate(AssetController.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", _fixedData.ModelPrefabname + "_0") 
                                                                                                          , transform.position, transform.rotation) 
                                                                                                          as GameObject;
    }
    else{
        temp = Instantiate(AssetController.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", _fixedData.ModelPrefabname)
                                                                                                          , transform.position, transform.rotation) 
                                                                                                          as GameObject;
    }

    if(temp.GetComponent<BoxCollider>() == null)
        temp.AddComponent<BoxCollider>();

    // The collider covers 80 percent of the footprint; a 3 by 4 building gets 2.4 x 0.9 x 3.2.
    temp.GetComponent<BoxCollider>().size = new Vector3(TileSizeH * 0.8f, 0.9f, TileSizeV * 0.8f);
    temp.GetComponent<BoxCollider>().isTrigger = true;

    temp.transform.parent = transform;
    temp.layer = LayerMask.NameToLayer("Building");
    
    CSVData structCSV = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

    // _Level is read from the CSV row of the current _fixedData.Id.
    _Level = structCSV.GetIntValue(_fixedData.Id, "LEVEL");

    if(_shapeObject != null)
        Destroy(_shapeObject);

    if(_upgradingPrefab != null)
        Destroy(_upgradingPrefab);

    _shapeObject = temp;

    InitRenderObjectList();
    FindMaterialList();

    // State is set to Normal before SetBuildingButtons so the normal button rules apply.
    state = BuildingState.Normal;

    SetBuildingButtons();

    if(_workerObj != null)
      Destroy(_workerObj);

    // Deselect comes last so the tint cache of the new model is restored and the panels close.
    Deselect();
  }

  public void AddNoticeIcon(string log)
  {
    CSVData buildingCSV = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
    // The icon id is the NOTICE_ID column of this building's structure_type row.
    int iconId = buildingCSV.GetIntValue(_fixedData.TypeID, "NOTICE_ID");

    LimitedSingleton<BasicUI>.Instance.AddNoticeIcon(iconId, this);
  }

  /// <summary>
  /// Cancels either a build or an upgrade. A building still under construction is removed from both
  /// managers. An upgrade is rolled back to Normal by dropping its scaffold and restoring buttons.
  /// </summary>
  public void CancelUpgrade()
  {
    LimitedSingleton<BasicUI>.Instance.RemoveOperationBar(_fixedData.Srl);

    if(_workerObj != null)
      Destroy(_workerObj);

    // Deselect runs before any state-specific teardown, so it still sees the current state.
    Deselect();
    
    if (state == BuildingState.Building) {

        ClassSingleton<StructureManger>.Instance.RemoveStructure(_fixedData.Srl);
        ClassSingleton<BuildingManger>.Instance.RemoveBuilding(_fixedData.Srl);
        LimitedSingleton<BasicUI>.Instance.ShowNewBuildingCount();
    }
    else if (state == BuildingState.Upgrading) {

        ClassSingleton<StructureManger>.Instance.GetStruct(_fixedData.Srl).IsUpgrading = false;

        BuildControl buildingControl = FindObjectOfType<BuildControl>();

        if(buildingControl != null)
            buildingControl.DeselectBuilding();

        Destroy(_upgradingPrefab);

        // Re-collects renderers from _shapeObject, which the rollback leaves in place.
        InitRenderObjectList();
        
        state = BuildingState.Normal;
        SetBuildingButtons();
    }
  }

  /// <summary>
  /// Id / 100 == 35 marks removable buildings, for example Id 3512 gives 35, and these get only
  /// Remove. A missing row at Id + 1 means maximum level, which gets info only. All other buildings
  /// get info and upgrade. Clones keep the templates safe from in-place clears.
  /// </summary>
  protected void SetBuildingButtons()
  {   
    CSVData structCSV = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
    
    if(_fixedData.Id / 100 == 35)
    {
      _Features = new FeatureButton[]
      {
        FeatureButton._RemoveButton
      };
    }
    else if(structCSV.GetRowValues(_fixedData.Id + 1) == null)
    {
      _Features = (FeatureButton[])_MaxLevelBuildingFeatures.Clone();
    }
    else
    {
      _Features = (FeatureButton[])_BuildingFeatures.Clone();
    }
  }

  /// <summary>
  /// The worker is not parented to this building; Worker.Init receives this building.
  /// </summary>
  protected void CreateWorker()
  {
    _workerObj = Instantiate(AssetController.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/NPC", _workerPrefabPath)
                                                                                    , transform.position, transform.rotation) as GameObject;

    _workerObj.AddComponent<Worker>();
    _workerObj.GetComponent<Worker>().Init(this);
  }

  public void SetSoundClip(string soundName)
  {
     // Stores the clip in _effectSound; Construct and Upgrade play their own fixed clip.
     _effectSound = AssetController.UniqueInstance.GetAsset<AudioClip>("Sound/StructureSound", soundName); 
  }

  /// <summary>
  /// Empty hooks that subclasses may override.
  /// </summary>
  public virtual void SetMakingList()
  {

  }

  public virtual void Harvest()
  {

  }

  #region UPDATE COLOR 
  /// <summary>
  /// Each pass runs the coroutine whose method name matches _curColorState and waits for it, so
  /// every frame advances the pulse by one step.
  /// </summary>
  private IEnumerator ColorStateUpdate()
  {
    while (true)
    {
       yield return StartCoroutine(_curColorState.ToString());
    }
  }

  /// <summary>
  /// Performs one step of a grey pulse. Brightness falls by 3 until it reaches 130 or less, which
  /// takes 42 steps from 255 to 129, then rises by 3 and clamps at 255.
  /// </summary>
  private IEnumerator SelectColorNormal()
  {
    if(_childRenderList.Count > 0)
    {
    if(!_flag)
    {
      _defaultvalue -= 3;
 
      foreach (Renderer curNode in _childRenderList)
      {
        if(curNode)
          curNode.material.SetColor("_TintColor", new Color(_defaultvalue/255f, _defaultvalue/255f, _defaultvalue/255f));
      }

      if(_defaultvalue <= 130f)
        _flag = true;

      yield return null;
    }
    else if(_flag)
    {
      _defaultvalue += 3;

      if(_defaultvalue > 255f)
      {
        _defaultvalue = 255f;
        _flag = false;
      }

      foreach (Renderer curNode in _childRenderList)
      {
        if(curNode)
          curNode.material.SetColor("_TintColor", new Color(_defaultvalue/255f, _defaultvalue/255f, _defaultvalue/255f));
      }
 
      yield return null;
    }
    }
    yield return null;
  }

  /// <summary>
  /// At full brightness this stops the ColorStateUpdate loop; otherwise it snaps the renderers back
  /// to white first.
  /// </summary>
  private IEnumerator Normal()
  {
    if(_defaultvalue == 255)
    {
      StopCoroutine("ColorStateUpdate");
      yield return null;
    }
    else
    {
      _defaultvalue = 255;
      foreach (Renderer curNode in _childRenderList)
      {
        if(curNode)
          curNode.material.SetColor("_TintColor", new Color(_defaultvalue/255f, _defaultvalue/255f, _defaultvalue/255f));
      }
      yield return null;
    }
  }

  /// <summary>
  /// Red counterpart of SelectColorNormal. Red stays at 1 while green and blue dim to 65 or less
  /// (64 steps from 255 to 63) and then rise back.
  /// </summary>
  private IEnumerator SelectColorRed()
  {
    if(_childRenderList.Count > 0)
    {
    if(!_flag)
    {
      _defaultvalue -= 3;
 
      foreach (Renderer curNode in _childRenderList)
        {
          if(curNode)
            curNode.material.SetColor("_TintColor", new Color(1f, _defaultvalue/255f, _defaultvalue/255f));
        }

        if(_defaultvalue <= 65f)
          _flag = true;

        yield return null;
      }
      else if(_flag)
      {
        _defaultvalue += 3;

        if(_defaultvalue > 255f)
        {
          _defaultvalue = 255f;
          _flag = false;
        }

        foreach (Renderer curNode in _childRenderList)
        {
          if(curNode)
          curNode.material.SetColor("_TintColor", new Color(1f, _defaultvalue/255f, _defaultvalue/255f));
        }

        yield return null;
      }
    }
    yield return null;
  }

  /// <summary>
  /// Collects the Renderer on every active transform under _shapeObject. It returns without
  /// clearing when there is no shape, so the old list is kept.
  /// </summary>
  public void InitRenderObjectList()
  {
    if(_shapeObject == null)
      return;

    _childRenderList.Clear();

    Transform[] childofChilds = _shapeObject.GetComponentsInChildren<Transform>();

    for(int i = 0; i < childofChilds.Length; i++)
    {
      if(childofChilds[i].GetComponent<Renderer>())
        _childRenderList.Add(childofChilds[i].GetComponent<Renderer>());
    }
  }
  #endregion

  /// <summary>
  /// A short pop. Scale grows from 1 to 1.2 as curTime * 6 goes from 0 to 1, which happens at
  /// curTime 1/6 after about 1/12 second at 2 * deltaTime per frame. It then shrinks at the same
  /// rate and ends at scale 1, since Lerp clamps below 0.
  /// </summary>
  private IEnumerator Popping()
  {
    float maxsize = 1.2f;
    float currentsize = 1f;
    float curTime = 0f;

    
    bool grow = true;

    while(true)
    {
      if(grow == true)
      {
        curTime += Time.deltaTime * 2f;
        currentsize = Mathf.Lerp(1f, maxsize, curTime * 6f);

        _shapeObject.transform.localScale = new Vector3(currentsize, currentsize, currentsize);

        if(currentsize >= maxsize)
          grow = false;
      }
      else if(grow == false)
      {
        curTime -= Time.deltaTime * 2f;
        currentsize = Mathf.Lerp(1f, maxsize, curTime * 6f);

        _shapeObject.transform.localScale = new Vector3(currentsize, currentsize, currentsize);

        if(currentsize <= 1f)
          break;

      }

      yield return null;
    }
  }

  /// <summary>
  /// Creates the arrow once and parents it to this building. A 4 by 4 footprint puts it at local
  /// (-2, 0, 2). It is forced hidden whenever the building is not Normal, whatever isshow is.
  /// </summary>
  public void ShowUpgradeArrow(bool isshow)
  {
    if(_upgardeArrow == null)
    {
      _upgardeArrow = Instantiate<GameObject>(AssetController.UniqueInstance.GetAsset<GameObject>("Prefabs/Territory/etc", _upgardeArrowPrefabPath));
      _upgardeArrow.transform.parent = transform;
      _upgardeArrow.transform.localPosition = new Vector3(-TileSizeH * 0.5f, 0, TileSizeV *0.5f);
      _upgardeArrow.SetActive(false);
    }

    if(_upgardeArrow != null)
    {
      _upgardeArrow.SetActive(isshow);
      
      if(state != BuildingState.Normal)
          _upgardeArrow.SetActive(false);
    }
  }
}
