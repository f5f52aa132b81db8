/*
 * Building that reflects its soldier recruiting queue. SetMakingList gathers this building's
 * entries by StructureSrl, sorted by Srl, and for the head entry shows a making icon plus a
 * TrainingObject figure beside the building. _productCount holds the head's Param[1] and
 * _productSrl its Srl. These two decide whether the current display is kept or torn down and
 * rebuilt. Before a figure is replaced or dropped, SendSquad is called on it. Select enables
 * upgrading only while _productCount is 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Barrack : BuildingObject
{
	/// <summary>
	/// Param[1] of the tracked head entry, not the number of queue entries.
	/// </summary>
	private int _productCount = 0;
	private long _productSrl = 0;
	/// <summary>
	/// Training figure shown beside the barrack; it gets SendSquad before its reference is cleared.
	/// </summary>
	private GameObject _Soldier;

	[HideInInspector]
	public CStructureMakedList _makeList;

	protected override void Start()
	{
		base.Start();

		_BuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._UpgradeButton, FeatureButton._RecruitSoldierButton };
		_MaxLevelBuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._RecruitSoldierButton };
		
		if (state == BuildingState.Normal)
		{
			_Features = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._UpgradeButton, FeatureButton._RecruitSoldierButton};
			SetBuildingButtons();
		}
	}

	public override void UpgradeEnd()
	{
		base.UpgradeEnd();
		AddNoticeIcon("Barrack.UpgradeEnd");
	}

	public override void Select()
	{
		base.Select();
		if (UpgardeButton != null)
			UpgardeButton.SetEnable(_productCount == 0);
	}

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
		sorted_list.Sort((a, b) => { return a.Srl.CompareTo(b.Srl); });

		// Empty queue: remove the icon, send off the figure, enable upgrading and reset the count.
		if (sorted_list.Count == 0)
		{
			LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
			if (_Soldier != null)
			{
				_Soldier.GetComponent<TrainingObject>().SendSquad();
				_Soldier = null;
			}
			if (UpgardeButton != null)
				UpgardeButton.SetEnable(true);
			AddNoticeIcon("Barrack.SetMakingList");
			_productCount = 0;
			return;
		}

		Soldier soldier = null;
		GameObject soldierGameObject = null;
		// Nothing tracked yet and the head has a positive count: start tracking it. When Param[1]
		// is 0, this branch is skipped.
		if (_productCount == 0 && sorted_list[0].Param[1] > 0)
		{
			_productCount = sorted_list[0].Param[1];
			_productSrl = sorted_list[0].Srl;
			_makeList = sorted_list[0];
			// The hero looked up by the entry's TargetSrl provides the soldier shown by the
			// figure.
			soldier = ClassSingleton<HeroManager>.Instance.GetHero(sorted_list[0].TargetSrl).Soldier;

			LimitedSingleton<BasicUI>.Instance.AddMakingIcon(this);

			if (_Soldier != null)
			{
				_Soldier.GetComponent<TrainingObject>().SendSquad();
				_Soldier = null;
			}
			// The figure is offset (-0.5, 0, 0.5) from the barrack and parented to it.
			soldierGameObject = new GameObject();
			soldierGameObject.AddComponent<TrainingObject>();
			soldierGameObject.GetComponent<TrainingObject>().Init(soldier);
			soldierGameObject.GetComponent<TrainingObject>()._Objtm.position = this.transform.position + new Vector3(-0.5f, 0.0f, 0.5f);
			soldierGameObject.gameObject.transform.parent = this.transform;
			_Soldier = soldierGameObject;
			if (UpgardeButton != null)
				UpgardeButton.SetEnable(false);
			return;
		}

		// Same head entry with a count that did not drop, for example 3 tracked and 5 now: just
		// store 5. A drop to 2 falls through and rebuilds.
		if (_productSrl == sorted_list[0].Srl)
		{
			if (_productCount <= sorted_list[0].Param[1])
			{
				_productCount = sorted_list[0].Param[1];
				return;
			}
		}

		// The head changed or its count dropped: replace the icon and the figure for the new
		// state.
		LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
		if (_Soldier != null)
		{
			_Soldier.GetComponent<TrainingObject>().SendSquad();
			_Soldier = null;
		}
		_productCount = sorted_list[0].Param[1];
		_productSrl = sorted_list[0].Srl;
		GameObject makingIcon = LimitedSingleton<BasicUI>.Instance.FindMakinIcon(_fixedData.Srl);
		_makeList = sorted_list[0];
		soldier = ClassSingleton<HeroManager>.Instance.GetHero(sorted_list[0].TargetSrl).Soldier;
		LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
		LimitedSingleton<BasicUI>.Instance.AddMakingIcon(this);

		if (_Soldier != null)
		{
			_Soldier.GetComponent<TrainingObject>().SendSquad();
			_Soldier = null;
		}
		soldierGameObject = new GameObject();
		soldierGameObject.AddComponent<TrainingObject>();
		soldierGameObject.GetComponent<TrainingObject>().Init(soldier);
		soldierGameObject.GetComponent<TrainingObject>()._Objtm.position = this.transform.position + new Vector3(-0.5f, 0.0f, 0.5f);
		soldierGameObject.gameObject.transform.parent = this.transform;
		_Soldier = soldierGameObject;
		if (UpgardeButton != null)
			UpgardeButton.SetEnable(false);
	}

	public void CancelMakingList()
	{

	}
}
