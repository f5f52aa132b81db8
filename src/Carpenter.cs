/*
 * Runs a building that crafts siege weapons. It sets its feature buttons and keeps its working or
 * idle look, its making icon and its upgrade button in step with the craft entries the user's
 * structure manager holds for it. SetMakingList rebuilds that view from the manager's dictionary
 * and stores the entry count in _productCount. Select reads that count and allows upgrading only
 * while nothing is queued. ActiveWorkEffect swaps between the "working" and "idle" children that
 * Start finds by name, and finds them again if either is still missing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Carpenter : BuildingObject
{
    /// <summary>
    /// Holds the first queued entry, the one with the lowest Srl, and is set only when a new making
    /// icon is added.
    /// </summary>
    [HideInInspector]
    public CStructureMakedList _makeList;
    
    /// <summary>
    /// Holds the number of matching entries seen on the last SetMakingList call, where zero means
    /// nothing is being made.
    /// </summary>
    private int _productCount;
    private GameObject _idle;
    private GameObject _work;

    protected override void Start()
    {
        base.Start();
        _BuildingFeatures = new FeatureButton[]{ FeatureButton._InfoButton,
                                                FeatureButton._UpgradeButton,
                                                FeatureButton._CraftSiegeWeaponButton};
        _MaxLevelBuildingFeatures = new FeatureButton[]{ FeatureButton._InfoButton,
                                                         FeatureButton._CraftSiegeWeaponButton};
        if (state == BuildingState.Normal)
        {
            _Features = new FeatureButton[]{ FeatureButton._InfoButton,
                                             FeatureButton._UpgradeButton,
                                             FeatureButton._CraftSiegeWeaponButton};
            SetBuildingButtons();
        }

        // Passing true includes inactive children, so whichever of the two states is hidden at
        // start is still found.
        Transform[] childs = GetComponentsInChildren<Transform>(true);
        for (int i = 0;i < childs.Length; ++i)
        {
            if (childs[i].name == "idle")
            {
                _idle = childs[i].gameObject;
            }
            else if (childs[i].name == "working")
            {
                _work = childs[i].gameObject;
            }
        }
    }

    public override void Select()
    {
        base.Select();

        // Upgrading stays blocked while any product is queued.
        if( UpgardeButton != null )
            UpgardeButton.SetEnable( _productCount == 0 );
    }

    public override void UpgradeEnd()
    {
        base.UpgradeEnd();
        AddNoticeIcon("Carpenter.UpgradeEnd");
    }

    public override void SetMakingList()
    {
        CStructureManager structureManager = GSingleton<UserManager>.UniqueInstance.StructureManager;
        List<CStructureMakedList> makeList = new List<CStructureMakedList>();

        // Keeps only the entries whose StructureSrl equals this building's Srl, and the sort below
        // puts the lowest Srl first so that entry drives the icon.
        foreach(CStructureMakedList list in structureManager.dictStructureMakedList.Values )
        {
            if(list.StructureSrl == _fixedData.Srl)
            {
                makeList.Add(list);
            }
        }
        makeList.Sort(delegate(CStructureMakedList a, CStructureMakedList b){
            return a.Srl.CompareTo(b.Srl);
        });

        // With nothing queued, the building shows idle, drops its icon, allows upgrading and
        // resets the count.
        if(makeList.Count == 0)//THERE IS NO LIST TO MAKE
        {
            ActiveWorkEffect(false);
            LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
            if(UpgardeButton != null)
                UpgardeButton.SetEnable( true );
            AddNoticeIcon("Carpenter.SetMakingList");
            _productCount = 0;
            return;
        }

        // When the count drops, for example from 3 to 2, the old icon is removed before the lookup
        // below.
        if( _productCount > makeList.Count )
            LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
        _productCount = makeList.Count;

        GameObject iconObject = LimitedSingleton<BasicUI>.Instance.FindMakinIcon(_fixedData.Srl);
        // If an icon already shows the product of the first entry (its Param[0]), the effect, the
        // icon and the button are left as they are.
        if( iconObject != null
            && iconObject.GetComponent<MakingIconNGUI>() != null
            && makeList[0].Param[0] == iconObject.GetComponent<MakingIconNGUI>().ProductSrl )
        {
            //THIS ICON ALREADY EXISTING
            return;
        }

        if(makeList.Count > 0)
        {
            ActiveWorkEffect(true);
            _makeList = makeList[0];
            LimitedSingleton<BasicUI>.Instance.AddMakingIcon(this);
            if(UpgardeButton != null)
                UpgardeButton.SetEnable(false);
        }
    }

    private void ActiveWorkEffect( bool work )
    {
        // Start may not have found the children yet, so they are searched again, inactive ones
        // included.
        if( _work == null || _idle == null )
        {
            Transform[] childs = GetComponentsInChildren<Transform>(true);
            if( childs != null )
            {
                for (int i = 0;i < childs.Length; ++i)
                {
                    if (childs[i].name == "idle")
                    {
                        _idle = childs[i].gameObject;
                    }
                    else if (childs[i].name == "working")
                    {
                        _work = childs[i].gameObject;
                    }
                }
            }
        }
        if( _work != null )
            _work.SetActive( work );
        if( _idle != null )
            _idle.SetActive( !work );
        // Texture index 1 goes with working and index 0 with idle.
        if( GetComponent<SelectTexture>() != null )
        {
            if( work )
                GetComponent<SelectTexture>().SetMeshTexture( 1 );
            else
                GetComponent<SelectTexture>().SetMeshTexture( 0 );
        }
    }
}
