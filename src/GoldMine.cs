/*
 * Runs a gold-producing building with the same 60-second harvest cycle as the farm, shown here by
 * a cart animation and a swapped mesh texture instead of a crop. LateUpdate starts the timer once
 * BasicUI exists, and CheckHarvestTime schedules AddHarvestIcon. Select harvests if gold is below
 * its maximum, and Harvest resets the visuals, plays an effect and a sound and sends the gather
 * packet. UpgradeEnd replaces the model itself, finds the cart animator in it again and schedules
 * the timer anew.
 */
using UnityEngine;
using System;

public class GoldMine : BuildingObject
{
    /// <summary>
    /// Holds the cart's Animator inside the shape model, which is shown only while a harvest is
    /// waiting.
    /// </summary>
    private Animator _cartAni;
    private bool _isInit = false;
    public float _harvestTime { private get; set; }
    private string _effectPath = "Gold";
    private string _effectSoundPath = "get_gold";

    protected override void Start()
    {
        base.Start();
        _BuildingFeatures = new FeatureButton[]{ FeatureButton._InfoButton,
                                                 FeatureButton._UpgradeButton,
                                                 FeatureButton._HarvestButton};
        _MaxLevelBuildingFeatures = new FeatureButton[]{ FeatureButton._InfoButton,
                                                             FeatureButton._HarvestButton};

        // Only type 12 gets the live button set and a cart lookup in Start, so for any other type
        // _cartAni stays null here and every cart step is skipped.
        if( _fixedData.TypeID == 12 )
        {
            if (state == BuildingState.Normal)
            {
                _Features = new FeatureButton[]{ FeatureButton._InfoButton, 
                                                 FeatureButton._UpgradeButton,
                                                 FeatureButton._HarvestButton};
                SetBuildingButtons();
            }
            _cartAni = _shapeObject.GetComponentInChildren<Animator>();
        }
        // The cart starts hidden until the timer runs out.
        if (_cartAni != null)
            _cartAni.gameObject.SetActive(false);
    }

    public void LateUpdate () 
    {
        if( _isInit == false )
        {
            // The check repeats each frame until BasicUI exists, and then the timer starts once.
            if( LimitedSingleton<BasicUI>.Instance  == null )
                return;
            _isInit = true;
            CheckHarvestTime();
        }
	}
    
    private void AddHarvestIcon()
    {
        if( state == BuildingState.Upgrading )
            return;

        // Texture 1 and a visible cart mark a ready harvest, and Harvest puts back texture 0 and
        // hides the cart.
        if( GetComponent<SelectTexture>() != null )
            GetComponent<SelectTexture>().SetMeshTexture( 1 );
        if( _cartAni != null )
            _cartAni.gameObject.SetActive( true );
        LimitedSingleton<BasicUI>.Instance.AddHarvestIcon(this);
        _isShowen = true;
    }

    public override void Harvest()
    {
        // Harvest is ignored unless the mine is in the Normal state, so it does nothing during an
        // upgrade.
        if (state != BuildingState.Normal)
            return;

        LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
        _isShowen = false;

        //effect
        GameObject fx = (GameObject)GameObject.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Environment", _effectPath));
        fx.SetActive(true);
        // The effect is removed after 3 seconds, and its particles are moved onto the mine before
        // they play.
        GameObject.Destroy(fx, 3f);
        ParticleSystem[] particles = fx.GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem particle in particles)
        {
            particle.gameObject.transform.position = this.transform.position;
            particle.Play();
        }

        if( GetComponent<SelectTexture>() != null )
            GetComponent<SelectTexture>().SetMeshTexture( 0 );
        if( _cartAni != null )
            _cartAni.gameObject.SetActive( false );
        //sound
        if(Singleton<OptionManager>.Instance.IsEffectSound)
        {
            AudioClip sound = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/StructureSound", _effectSoundPath);
            // The gather sound plays only with effect sound enabled and both the clip and the
            // AudioSource present.
            AudioSource playSound = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;
            if (playSound != null && sound != null)
            {
                playSound.clip = sound;
                playSound.Play();
            }
        }

        // Tells the server which building was gathered from, by its Srl.
        NetworkModule.OutPacket sendPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GatherResourceFromStructure);
        sendPacket.Encode8(_fixedData.Srl);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(sendPacket);
    }

    public void CheckHarvestTime()
    {
        if (state == BuildingState.Normal && _fixedData != null)
        {
            CStructure stc = GSingleton<UserManager>.UniqueInstance.StructureManager.GetStructure(_fixedData.Srl);
            TimeSpan dt = DateTime.Now - stc.dtEffectRemainTime;
            // For example, 30 seconds elapsed gives a delay of 60 + 1 - 30 = 31 seconds, while 60
            // or more takes the 1-second branch.
            _harvestTime = (float)dt.TotalSeconds - (float)GSingleton<UserManager>.UniqueInstance.nTimeSpan;
            if( 60f - _harvestTime <= 0 )
                Invoke("AddHarvestIcon", 1f);
            else
                Invoke("AddHarvestIcon", 60f + 1f - _harvestTime);
        }
    }

    public override void UpgradeEnd()
    {
        // Finishes the upgrade without base.UpgradeEnd: it clears the upgrading flag, removes the
        // progress bar and refreshes the UI values.
        ClassSingleton<StructureManger>.Instance.GetStruct(_fixedData.Srl).IsUpgrading = false;
        LimitedSingleton<BasicUI>.Instance.RemoveOperationBar(_fixedData.Srl);
        LimitedSingleton<BasicUI>.Instance.SetMaxValues();
        LimitedSingleton<BasicUI>.Instance.UpdateResource();

        GameObject newObj = null;

        newObj = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", _fixedData.ModelPrefabname), transform.position, transform.rotation) as GameObject;
        CSVData structureData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        if (newObj.GetComponent<BoxCollider>() == null)
            newObj.AddComponent<BoxCollider>();
        // The trigger collider covers 80% of each tile side at a height of 0.9, so 3 by 3 tiles
        // give 2.4 × 0.9 × 2.4.
        newObj.GetComponent<BoxCollider>().size = new Vector3(TileSizeH * 0.8f, 0.9f, TileSizeV * 0.8f);
        newObj.GetComponent<BoxCollider>().isTrigger = true;
        newObj.transform.parent = transform;
        newObj.layer = LayerMask.NameToLayer("Building");

        // Takes the level from the "structure" CSV for the upgraded Id, then swaps the old shape
        // and upgrade prefab for the new model.
        _Level = structureData.GetIntValue(_fixedData.Id, "LEVEL");
        GameObject.Destroy(_shapeObject);
        GameObject.Destroy(_upgradingPrefab);
        _shapeObject = newObj;
        state = BuildingState.Normal;
        _isShowen = false;
        if (_workerObj != null)
        {
            GameObject.Destroy(_workerObj);
        }
        if (_tempButton != null)
        {
            // Restores the saved buttons, and Array.Clear blanks the slots of _tempButton without
            // setting it to null.
            _Features = (FeatureButton[])_tempButton.Clone();
            Array.Clear(_tempButton, 0, _tempButton.Length);
        }
        // The model was replaced, so the cart animator is looked up again, whatever the TypeID.
        _cartAni = _shapeObject.GetComponentInChildren<Animator>();
        // Drops any pending AddHarvestIcon before the timer is scheduled again, so only one icon
        // can appear.
        CancelInvoke();
        CheckHarvestTime();
        InitRenderObjectList();
        SetBuildingButtons();
        Deselect();
    }

    public override void Select()
    {
        base.Select();

        // With gold at its maximum nothing is harvested, and the select sound plays instead when
        // it is set.
        if (_isShowen 
            && ClassSingleton<LordManager>.Instance.Gold < ClassSingleton<LordManager>.Instance.MaxGold )
            Harvest();
        else  if(Singleton<OptionManager>.Instance.IsEffectSound && _effectSound != null)
        {
            AudioSource playSound = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;
            if (playSound != null)
            {
                playSound.clip = _effectSound;
                playSound.Play();
            }
        }
    }
}
