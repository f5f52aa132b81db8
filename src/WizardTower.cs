/*
 * Runs a scroll-crafting building. SetMakingList collects this building's crafting entries. The
 * lowest serial one gets a making icon and switches the building to its working look. The entry
 * count decides whether upgrading is allowed. Start and ActiveWorkEffect find the "idle" and
 * "working" children that show the two looks.
 */
using UnityEngine;
using System.Collections.Generic;

public class WizardTower: BuildingObject
{
	/// <summary>
	/// Holds the number of crafting entries found by the last SetMakingList call. Select allows
	/// upgrading only while it is 0.
	/// </summary>
	int _productCount;
	
	[HideInInspector]
	public CStructureMakedList _makeList;
	
	GameObject _idle;
	GameObject _work;
	
	protected override void Start()
	{
		base.Start();

		_BuildingFeatures = new FeatureButton[]{FeatureButton._InfoButton,FeatureButton._UpgradeButton,FeatureButton._CraftScrollButton};
		_MaxLevelBuildingFeatures = new FeatureButton[]{FeatureButton._InfoButton,FeatureButton._CraftScrollButton};

		if(state == BuildingState.Normal)
		{
			_Features = new FeatureButton[]{FeatureButton._InfoButton,FeatureButton._UpgradeButton,FeatureButton._CraftScrollButton};
			SetBuildingButtons();
		}
		
		// The search includes inactive children, because one of the two looks is normally hidden.
		Transform[] ts = GetComponentsInChildren<Transform>(true);
		for(int i = 0; i < ts.Length; i++)
		{
			if(ts[i].name == "idle")
			{
				_idle = ts[i].gameObject;
			}
			else if(ts[i].name == "working")
			{
				_work = ts[i].gameObject;
			}
		}
	}

	public override void UpgradeEnd()
	{
		base.UpgradeEnd();

		AddNoticeIcon("WizardTower.UpgradeEnd");
	}

	public override void Select()
	{
		base.Select();
		if(UpgardeButton != null)
		{
			UpgardeButton.SetEnable(_productCount == 0);
		}
	}

	public override void SetMakingList()
	{
		CStructureManager sm = GSingleton<UserManager>.UniqueInstance.StructureManager;
		List<CStructureMakedList> makinglists = new List<CStructureMakedList>();
		
		foreach(CStructureMakedList makedlist in sm.dictStructureMakedList.Values)
		{
			if(makedlist.StructureSrl == _fixedData.Srl)
			{
				makinglists.Add(makedlist);
			}
		}
		
		// Sorting by serial makes index 0 the lowest serial entry, which the making icon follows.
		makinglists.Sort((CStructureMakedList a, CStructureMakedList b) => {return a.Srl.CompareTo(b.Srl);});
		
		// When nothing is being made, the building shows its idle look and loses its icon, and
		// upgrading is allowed again.
		if(makinglists.Count == 0)
		{
			ActiveWorkEffect(false);
			LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
			if(UpgardeButton != null)
			{
				UpgardeButton.SetEnable(true);
			}
			AddNoticeIcon("WizardTower.SetMakingList");
			_productCount = 0;
		}
		else
		{
			// When the count drops, for example from 3 entries to 2, the current icon is removed
			// so one can be added for the new head of the list.
			if(_productCount > makinglists.Count)
			{
				LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
			}
			_productCount = makinglists.Count;
			//제작 아이콘이 이미 나오고 있는 상태인지 확인한다
			GameObject obj = LimitedSingleton<BasicUI>.Instance.FindMakinIcon(_fixedData.Srl);
			//제작 아이콘이 이미 나오고 있을시 리턴
			if(obj != null 
			   && obj.GetComponent<MakingIconNGUI>() != null
			   && makinglists[0].Param[0] == obj.GetComponent<MakingIconNGUI>().ProductSrl)
			{
				return;
			}
			
			if(makinglists.Count > 0)
			{
				ActiveWorkEffect(true);
				_makeList = makinglists[0];
				LimitedSingleton<BasicUI>.Instance.AddMakingIcon(this);
				if(UpgardeButton != null)
				{
					UpgardeButton.SetEnable(false);
				}
			}
		}
	}

	/// <summary>
	/// The children are searched again when either reference is missing. The working and idle
	/// objects are always set to opposite states. Texture index 1 marks working and 0 marks idle.
	/// </summary>
	void ActiveWorkEffect(bool work)
	{
		if(_work == null || _idle == null)
		{
			Transform[] ts = GetComponentsInChildren<Transform>(true);
			if(ts != null)
			{
				for(int i = 0; i < ts.Length; i++)
				{
					if(ts[i].name == "idle")
					{
						_idle = ts[i].gameObject;
					}
					else if(ts[i].name == "working")
					{
						_work = ts[i].gameObject;
					}
				}
			}
		}
		if(_work != null)
		{
			_work.SetActive(work);
		}
		if(_idle != null)
		{
			_idle.SetActive(!work);
		}
		
		//기존 재질 애니메이션 대신 텍스쳐 변경
		if(GetComponent<SelectTexture>() != null)
		{
			if(work)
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
