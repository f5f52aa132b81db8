/*
 * DevelopmentType is an inspector-set record of a develop type together with a soldier type and an
 * item type. DevelopmentTypeList is a grid that hooks UICenterOnChild's onCenter in Start.
 * Whenever the centered object changes, it passes that object's DevelopmentType to the assigned
 * SetDevelopmentType delegate.
 */
using UnityEngine;

[System.Serializable]
public class DevelopmentType
{
	[SerializeField]
	Constant.SOLDIER_TYPE				_soldierType;
	[SerializeField]
	Constant.ITEM_TYPE					_itemType;
	[SerializeField]
	DevelopType							_developType = DevelopType.SOLDIER;
	
	public DevelopType DevelopType
	{
		get
		{
			return _developType;
		}
	}

	public Constant.SOLDIER_TYPE SoldierType
	{
		get
		{
			return _soldierType;
		}
	}

	public Constant.ITEM_TYPE ItemType
	{
		get 
		{
			return _itemType;
		}
	}
}

public class DevelopmentTypeList : UIGrid
{
	SetDevelopmentType	_funcSetDevelopmentType;
	GameObject			_currentItem;
	
	protected override void Start ()
	{
		base.Start ();
		
		// Start expects a UICenterOnChild on this same object.
		UICenterOnChild centerOnChild = gameObject.GetComponent<UICenterOnChild>();
		centerOnChild.onCenter = CenterCallback;	
	}
	
	public SetDevelopmentType FuncSetDevelopmentType
	{
		set
		{
			_funcSetDevelopmentType = value;
		}
	}

	void CenterCallback(GameObject centeredObject)
	{
		// Centering on the same object again does nothing. The delegate is optional, but a
		// centered object must carry a DevelopmentTypeListItem.
		if (_currentItem != centeredObject)
		{
			_currentItem = centeredObject;
			if (_funcSetDevelopmentType != null)
			{
				DevelopmentTypeListItem developItem = _currentItem.GetComponent<DevelopmentTypeListItem>();
				_funcSetDevelopmentType(developItem.DevelopmentType);
			}
		}
	}
}
