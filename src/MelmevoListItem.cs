/*
 * Base class for the rows of MelmevoList: ImportData stores the index and data and shows the row
 * only when the data is non-null, and OnEnable applies the same rule again.
 */
using UnityEngine;

public abstract class MelmevoListItem<DataType> : MonoBehaviour where DataType : class
{
	protected int _index = -1;
	
	protected DataType _data;

	void OnEnable()
	{
		if(null != _data)
		{
			NGUITools.SetActive(gameObject, true);
		}
		else
		{
			NGUITools.SetActive(gameObject, false);
		}
	}

	public virtual void ImportData(int index, DataType data)
	{
		_index = index;
		_data = data;		
				
		if(null != _data)
		{
			NGUITools.SetActive(gameObject, true);
		}
		else
		{
			NGUITools.SetActive(gameObject, false);
		}
	}

	public Vector3 _tempLocalPos;
	/// <summary>
	/// Stores the row's position so that SetSavedPos can put it back later.
	/// </summary>
	public void SaveCurrentLocal()
	{
		_tempLocalPos = transform.localPosition;
	}

	public void SetSavedPos()
	{
		transform.localPosition = _tempLocalPos;
	}
}
