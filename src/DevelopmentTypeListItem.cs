/*
 * Holds the inspector-set DevelopmentType that DevelopmentTypeList reads when this entry is
 * centered.
 */
using UnityEngine;

public class DevelopmentTypeListItem : MonoBehaviour {
	#region Variables

	[SerializeField]
	DevelopmentType		_developmentType;
	
	#endregion // Variables
	
	public DevelopmentType DevelopmentType
	{
		get
		{
			return _developmentType;
		}
	}
}
