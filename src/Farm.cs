/*
 * Runs a food-producing building that offers a harvest once a 60-second timer has run out, showing
 * a crop model and a harvest icon when it is ready. LateUpdate waits for the BasicUI instance to
 * exist and then starts the timer once through CheckHarvestTime, which schedules AddHarvestIcon
 * with Invoke. Selecting the farm harvests when the icon is up and food is below its maximum, and
 * Harvest clears the icon, plays an effect and a sound and tells the server. UpgradeEnd rebuilds
 * the model itself instead of calling the base and then restarts the timer.
 */
using UnityEngine;
using System;

public class Farm : BuildingObject
{
    private GameObject plantobject;
    /// <summary>
    /// Set once the first CheckHarvestTime has run, after which LateUpdate does nothing.
    /// </summary>
    private bool _isInit = false;
    /// <summary>
    /// Holds the seconds elapsed on the harvest timer, adjusted by the user manager's nTimeSpan,
    /// and is written by CheckHarvestTime.
    /// </summary>
    public float _harvestTime { private get; set; }
    private string _effectPath = "Bread";
    private string _effectSoundPath = "get_food";

    protected override void Start()
    {
        base.Start();
        _BuildingFeatures = new FeatureButton[]{ FeatureButton._InfoButton,
                                                 FeatureButton._UpgradeButton,
                                                 FeatureButton._HarvestButton};
        _MaxLevelBuildingFeatures = new FeatureButton[]{ FeatureButton._InfoButton,
                                                             FeatureButton._HarvestButton};

        if (state == BuildingState.Normal)
        {
            _Features = new FeatureButton[]{ FeatureButton._InfoButton,
                                             FeatureButton._UpgradeButton,
                                             FeatureButton._HarvestButton};
            SetBuildingButtons();
        }
        // "farm_lv01_plant" is the crop shown while a harvest waits. includeInactive lets an
        // inactive child be found here.
        Transform[] childs = GetComponentsInChildren<Transform>(true);
        foreach (Transform t in childs )
        {
            if( t.name == "farm_lv01_plant" )
            {
                plantobject = t.gameObject;
            }
        }
    }

	public void LateUpdate () 
    {
        if( _isInit == false )
        {
            // BasicUI may not exist in the early frames, so the check repeats each frame until it
            // does, because AddHarvestIcon needs it.
            if( LimitedSingleton<BasicUI>.Instance  == null )
                return;
            _isInit = true;
            CheckHarvestTime();
        }
	}
    
    private void AddHarvestIcon()
    {
        // An upgrade in progress suppresses the icon, and UpgradeEnd schedules it again.
        if( state == BuildingState.Upgrading )
            return;
        
        if( plantobject != null )
        {
            plantobject.SetActive( true );
        }
        LimitedSingleton<BasicUI>.Instance.AddHarvestIcon(this);
        _isShowen = true;
    }

    public override void Harvest()
    {
        if (state != BuildingState.Normal)
            return;

        LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
        _isShowen = false;
        plantobject.SetActive( false );

        //effect
        GameObject fx = (GameObject)GameObject.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Environment", _effectPath));
        fx.SetActive(true);
        GameObject.Destroy(fx, 3f);
        ParticleSystem[] particles = fx.GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem particle in particles)
        {
            particle.gameObject.transform.position = this.transform.position;
            particle.Play();
        }
        //sound
        if(Singleton<OptionManager>.Instance.IsEffectSound)
        {
            AudioClip sound = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/StructureSound", _effectSoundPath);
            // The sound plays through the AudioSource on the option manager's object, and only
            // when effect sound is enabled.
            AudioSource playSound = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;
            if (playSound != null && sound != null)
            {
                playSound.clip = sound;
                playSound.Play();
            }
        }

        // Tells the server which building was harvested, by its Srl.
        NetworkModule.OutPacket sendPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GatherResourceFromStructure);
        sendPacket.Encode8(_fixedData.Srl);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(sendPacket);
    }

    public void CheckHarvestTime()
    {
        if (state == BuildingState.Normal && _fixedData != null)
        {
            CStructure stc = GSingleton<UserManager>.UniqueInstance.StructureManager.GetStructure(_fixedData.Srl);
            // The elapsed time is now minus dtEffectRemainTime, less nTimeSpan. For example, 45
            // seconds elapsed gives an Invoke delay of 60 + 1 - 45 = 16 seconds, while 75 seconds
            // elapsed takes the first branch and the icon appears after 1 second.
            TimeSpan dt = DateTime.Now - stc.dtEffectRemainTime;
            _harvestTime = (float)dt.TotalSeconds - (float)GSingleton<UserManager>.UniqueInstance.nTimeSpan;

            if( 60f - _harvestTime <= 0 )
                Invoke("AddHarvestIcon", 1f);
            else
                Invoke("AddHarvestIcon", 60f + 1f - _harvestTime);
        }
    }

    public override void UpgradeEnd()
    {
        // Finishes the upgrade by hand without the base call: it clears the upgrading flag,
        // removes the progress bar and refreshes the UI's resource values.
        ClassSingleton<StructureManger>.Instance.GetStruct(_fixedData.Srl).IsUpgrading = false;
        LimitedSingleton<BasicUI>.Instance.RemoveOperationBar(_fixedData.Srl);
        LimitedSingleton<BasicUI>.Instance.SetMaxValues();
        LimitedSingleton<BasicUI>.Instance.UpdateResource();

        GameObject newObj = null;

        // Spawns the new-level model at the same position and rotation. Its trigger collider
        // covers 80% of each tile extent, so tiles of 2 by 3 give 1.6 × 0.9 × 2.4, and the
        // Building layer puts it on the layer that raycasts use.
        newObj = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", _fixedData.ModelPrefabname), this.transform.position, this.transform.rotation) as GameObject;
        CSVData structureData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        if (newObj.GetComponent<BoxCollider>() == null)
            newObj.AddComponent<BoxCollider>();
        newObj.GetComponent<BoxCollider>().size = new Vector3(TileSizeH*0.8f, 0.9f, TileSizeV*0.8f);
        newObj.GetComponent<BoxCollider>().isTrigger = true;
        newObj.transform.parent = this.transform;
        newObj.layer = LayerMask.NameToLayer("Building");

        // Reads the level from the "structure" CSV row for the new Id.
        _Level = structureData.GetIntValue(_fixedData.Id, "LEVEL");
        GameObject.Destroy(_shapeObject);
        GameObject.Destroy(_upgradingPrefab);
        _shapeObject = newObj;
        state = BuildingState.Normal;
        _isShowen = false;

        // The crop object has to be found again inside the new model.
        Transform[] childs = GetComponentsInChildren<Transform>(true);
        foreach (Transform t in childs )
        {
            if( t.name == "farm_lv01_plant" )
            {
                plantobject = t.gameObject;
            }
        }
        if (_workerObj != null)
        {
            GameObject.Destroy(_workerObj);
        }
        // Restores the buttons saved in _tempButton, and Array.Clear empties its slots but keeps
        // the array.
        if (_tempButton != null)
        {
            _Features = (FeatureButton[])_tempButton.Clone();
            Array.Clear(_tempButton, 0, _tempButton.Length);
        }
        // Cancels any pending AddHarvestIcon so the new schedule does not show a second icon.
        CancelInvoke();
        CheckHarvestTime();
        InitRenderObjectList();
        SetBuildingButtons();
        Deselect();
    }

    public override void Select()
    {
        base.Select();

        // When food is already at its maximum, selecting only plays the select sound and the
        // harvest icon stays.
        if( _isShowen
           && ClassSingleton<LordManager>.Instance.Food < ClassSingleton<LordManager>.Instance.MaxFood )
           Harvest();
        else 
        {
            if(Singleton<OptionManager>.Instance.IsEffectSound)
            {
                AudioSource playSound = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;
                if (playSound != null && _effectSound != null)
                {
                    playSound.clip = _effectSound;
                    playSound.Play();
                }
            }
        }
    }
}
