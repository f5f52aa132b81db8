/*
 * A potion-crafting building that reflects its production queue in the scene and UI. SetMakingList
 * collects this building's jobs from the user's structure manager, sorted by Srl, and toggles the
 * "working" and "idle" child objects and texture cells. It shows a making icon for the first job
 * or a notice icon when idle. Unlike Sundry, it rebuilds in any state. _productCount keeps the job
 * count, so Select allows upgrading only with an empty queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class Temple : BuildingObject 
{
	/// <summary>
	/// Job count from the last SetMakingList; upgrading is enabled only when it is 0.
	/// </summary>
	int					_productCount 				= 0;

	/// <summary>
	/// First job by Srl, displayed by the making icon.
	/// </summary>
	[HideInInspector]
	public CStructureMakedList  _makeList;

    GameObject _idle;
    GameObject _work;

	protected override void Start ()
	{
		base.Start ();

		_BuildingFeatures = new FeatureButton[]
		{
			FeatureButton._InfoButton,	    
			FeatureButton._UpgradeButton,		
			FeatureButton._PosionCraftButton,					
		};
		_MaxLevelBuildingFeatures = new FeatureButton[]
		{							
			FeatureButton._InfoButton,	    													
			FeatureButton._PosionCraftButton,							
		};
		if(state == BuildingState.INIT)
		{
			_Features = new FeatureButton[]
			{
				FeatureButton._InfoButton,	    
				FeatureButton._UpgradeButton,		
				FeatureButton._PosionCraftButton,					
			};
			SetBuildingButtons();
		}

        // Includes inactive children so whichever of "idle" and "working" is hidden is still
        // found.
        var targetes = GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < targetes.Length; ++i)
        {
            if (targetes[i].name == "idle")
                _idle = targetes[i].gameObject;
            else if (targetes[i].name == "working")
                _work = targetes[i].gameObject;
            else
                continue;
        }
	}

    //Temple
    public override void UpgradeEnd()
    {
        base.UpgradeEnd();

        AddNoticeIcon("Temple.UpgradeEnd");
    }//Temple

	public override void Select ()
	{
		base.Select ();
		
		if(UpgardeButton != null)
		{
			UpgardeButton.SetEnable(_productCount == 0);
		}
	}
	
	/// <summary>
	/// Rebuilds the job list for this building whatever its state, then updates effects, icons and
	/// the upgrade button.
	/// </summary>
	public override void SetMakingList()
	{
		CStructureManager structureManager = GSingleton<UserManager>.UniqueInstance.StructureManager;
		
		List<CStructureMakedList> tmpList = new List<CStructureMakedList>();
		
		foreach (KeyValuePair<long, CStructureMakedList> pair in structureManager.dictStructureMakedList) 
		{
			if (pair.Value.StructureSrl == _fixedData.Srl)
				tmpList.Add (pair.Value);			
		}

		// Sorting by Srl keeps tmpList[0] stable across calls.
		tmpList.Sort(delegate(CStructureMakedList a, CStructureMakedList b)
		{
			return a.Srl.CompareTo(b.Srl);
		});

		// No jobs: idle visuals, notice icon in place of the making icon, upgrading re-enabled and
		// the count reset.
		if(tmpList.Count == 0)
		{
			ActiveWorkEffect (false);

			LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);

            if (UpgardeButton != null)
			{
				UpgardeButton.SetEnable(true);
			}
            AddNoticeIcon("Temple.SetMakingList");
			_productCount = 0;

			return;
		}
		
		// A shrinking queue drops the old icon so the next job gets a fresh one.
		if(_productCount > tmpList.Count)
		{
			LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
		}
		
		_productCount = tmpList.Count;
		
		GameObject makingObj = LimitedSingleton<BasicUI>.Instance.FindMakinIcon(_fixedData.Srl);
		if(makingObj != null)
		{	
			// The icon already shows the first job's product (Param[0]), so the rest is skipped.
			if(makingObj.GetComponent<MakingIconNGUI>() != null && tmpList[0].Param[0] == makingObj.GetComponent<MakingIconNGUI>().ProductSrl)
				return;
		}
		
		if (tmpList.Count > 0)
		{
			ActiveWorkEffect (true);
			
			_makeList = tmpList [0];			
			
			
			LimitedSingleton<BasicUI>.Instance.AddMakingIcon(this);
			
			if(UpgardeButton != null)
			{
				UpgardeButton.SetEnable(false);
			}
        }
	}

    /// <summary>
    /// Finds the "idle" and "working" children on demand if they are not yet set. Cell 1 is shown
    /// while working and cell 0 while idle.
    /// </summary>
    private void ActiveWorkEffect(bool work)
    {
        if (_work == null || _idle == null)
        {
            var targetes = GetComponentsInChildren<Transform>(true);
            if (targetes != null)
            {
                for (int i = 0; i < targetes.Length; ++i)
                {
                    if (targetes[i].name == "idle")
                        _idle = targetes[i].gameObject;
                    else if (targetes[i].name == "working")
                        _work = targetes[i].gameObject;
                    else
                        continue;
                }
            }
        }

        if (_work != null)
            _work.SetActive(work);

        if (_idle != null)
            _idle.SetActive(!work);
        
        // Open Texture
        if (GetComponent<SelectTexture>() != null)
        {
            if (work)
                GetComponent<SelectTexture>().SetMeshTexture(1);
            else
                GetComponent<SelectTexture>().SetMeshTexture(0);
        }
    }

}
