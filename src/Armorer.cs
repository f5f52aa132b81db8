/*
 * Building that reflects its armor crafting queue. Start fills the feature button lists and caches
 * the "idle" and "working" child objects. SetMakingList collects this building's entries from the
 * structure manager's dictStructureMakedList, sorted by Srl. From them it sets the working
 * visuals, the making icon, the upgrade button and _productCount. Select reads _productCount, so
 * upgrading is allowed only while the queue is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Armorer : BuildingObject
{
	/// <summary>
	/// Number of queued entries seen by the last SetMakingList; 0 means nothing is being crafted.
	/// </summary>
	private int _productCount = 0;

	[HideInInspector]
	public CStructureMakedList _makeList;

	private GameObject _idle;
	private GameObject _work;
	
	protected override void Start()
	{
		base.Start();

		_BuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._UpgradeButton, FeatureButton._CraftArmorButton, FeatureButton._BlueprintAssembleButton };
		_MaxLevelBuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._CraftArmorButton, FeatureButton._BlueprintAssembleButton };
		
		if (state == BuildingState.Normal)
		{
			_Features = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._UpgradeButton, FeatureButton._CraftArmorButton, FeatureButton._BlueprintAssembleButton };
			SetBuildingButtons();
		}
		
		Transform[] transforms = GetComponentsInChildren<Transform>( true );
		for( int i = 0; i < transforms.Length; ++i )
		{
			if( transforms[i].name == "idle")
			{
				_idle = transforms[i].gameObject;
			}
			else if( transforms[i].name == "working")
			{
				_work = transforms[i].gameObject;
			}
		}
	}

	public override void UpgradeEnd()
	{
		base.UpgradeEnd();
		AddNoticeIcon("Armorer.UpgradeEnd");
	}

	public override void Select()
	{
		base.Select();
		if (UpgardeButton != null)
			UpgardeButton.SetEnable(_productCount == 0);
	}

    public void ShowMakingIcon()
    {
        CStructureManager structureManager = GSingleton<UserManager>.UniqueInstance.StructureManager;
        CStructureMakedList st = null;
        // Looks up an entry keyed by this building's Srl; st stays null when there is none.
        structureManager.dictStructureMakedList.TryGetValue(_fixedData.Srl, out st);
        if (st == null)
            return;
    }

    //생산품이 나왔을때 보여주기
    public override void SetMakingList()
    {
        CStructureManager structureManager = GSingleton<UserManager>.UniqueInstance.StructureManager;
        List<CStructureMakedList> sorted_list = new List<CStructureMakedList>();
        foreach (CStructureMakedList st in structureManager.dictStructureMakedList.Values)
        {
            if (st.StructureSrl == _fixedData.Srl)
            {
                sorted_list.Add(st);
            }
        }
        // Ascending Srl puts the lowest Srl at index 0; for example, Srls 12, 7 and 9 give 7
        // first.
        sorted_list.Sort((a, b) => { return a.Srl.CompareTo(b.Srl); });

        // Empty queue: idle visuals, no icon, upgrade enabled, a notice, and the count reset to 0.
        if (sorted_list.Count == 0)
        {
            ActiveWorkEffect(false);
            LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
            if (UpgardeButton != null)
                UpgardeButton.SetEnable(true);
            AddNoticeIcon("Armorer.SetMakingList");
            _productCount = 0;
            return;
        }

        // The queue shrank since the last call (for example from 3 entries to 2), so the old icon
        // is removed before the head is checked again.
        if (_productCount > sorted_list.Count)
        {
            LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
        }
        _productCount = sorted_list.Count;

        GameObject makingIcon = LimitedSingleton<BasicUI>.Instance.FindMakinIcon(_fixedData.Srl);
        if (makingIcon != null && makingIcon.GetComponent<MakingIconNGUI>() != null)
        {
            // Param[0] of the head entry is compared with the icon's ProductSrl; a match means the
            // icon already shows this product.
            if (sorted_list[0].Param[0] == makingIcon.GetComponent<MakingIconNGUI>().ProductSrl)
            {
                return;
            }
        }
        if (sorted_list.Count > 0)
        {
            // Reached when there is no icon or it shows another product: switch to working, store
            // the head and show its icon.
            ActiveWorkEffect(true);
            _makeList = sorted_list[0];
            LimitedSingleton<BasicUI>.Instance.AddMakingIcon(this);
            if (UpgardeButton != null)
                UpgardeButton.SetEnable(false);
        }
    }

    void ActiveWorkEffect(bool work)
    {
        // Repeats Start's child search if either object was not found yet.
        if (_work == null || _idle == null)
        {
            Transform[] transforms = GetComponentsInChildren<Transform>(true);
            if (transforms != null)
            {
                for (int i = 0; i < transforms.Length; ++i)
                {
                    if (transforms[i].name == "idle")
                    {
                        _idle = transforms[i].gameObject;
                    }
                    else if (transforms[i].name == "working")
                    {
                        _work = transforms[i].gameObject;
                    }
                }
            }
        }

        if (_work != null)
            _work.SetActive(work);
        if (_idle != null)
            _idle.SetActive(!work);

        // Mesh texture 1 is the working look and 0 the idle look.
        if (GetComponent<SelectTexture>() != null)
        {
            if (work)
            {
                GetComponent<SelectTexture>().SetMeshTexture(1);
            }
            else
            {
                GetComponent<SelectTexture>().SetMeshTexture(0);
            }
        }
    }

}
