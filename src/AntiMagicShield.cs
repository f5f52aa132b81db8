/*
 * Trap that tints every other building within its effect range red while it is selected and its
 * range is shown. Select starts a coroutine that wakes every 0.5 seconds and rescans only if
 * _isShow is true and the shield has moved since the last scan. Each scan turns current hits red
 * and resets buildings that have left the range. Deselect stops the loop, and ShowRange(false)
 * resets every tinted building. _prePosition is the position of the last scan and is shared by the
 * coroutine and ShowRange.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AntiMagicShield : Trap
{
    List<BuildingObject> _effectedBuildingList = null;
    Vector3 _prePosition;
    IEnumerator _showEffectRoutine;

    protected override void Start()
    {
        base.Start();

        System.Array.Clear(_BuildingFeatures, 0, _BuildingFeatures.Length);
        _BuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._UpgradeButton, FeatureButton._ChargeShieldButton };
        _MaxLevelBuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._ChargeShieldButton };

        if (state == BuildingState.Normal)
        {
            _Features = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._UpgradeButton, FeatureButton._ChargeShieldButton };
            SetBuildingButtons();
        }

        _effectedBuildingList = new List<BuildingObject>();
        // Any position other than the shield's current one forces the first scan to run.
        _prePosition = new Vector3(0, -10, 0);
    }

    public override void Select()
    {
        base.Select();
        // Stopping the previous loop first keeps repeated Select calls from stacking coroutines.
        if (_showEffectRoutine != null)
            StopCoroutine(_showEffectRoutine);
        _showEffectRoutine = ShowEffectBuildings();
        StartCoroutine(_showEffectRoutine);
    }

    public override void Deselect()
    {
        base.Deselect();
        if (_showEffectRoutine != null)
        {
            StopCoroutine(_showEffectRoutine);
            _showEffectRoutine = null;
        }
    }


    public override void ShowRange(bool show)
    {
        base.ShowRange(show);
        // Range hidden: tint every listed building Normal again and empty the list. _prePosition
        // is moved so the next scan is not skipped, unless the shield stands exactly at (0, 10,
        // 0).
        if (_isShow == false)
        {
            for (int i = 0; i < _effectedBuildingList.Count; i++)
            {
                _effectedBuildingList[i].SetColor(BuildingObject.ColorState.Normal);
            }
            _effectedBuildingList.Clear();
            _prePosition = new Vector3(0, 10, 0);
        }
    }

	IEnumerator ShowEffectBuildings()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			if (_isShow)
			{
				// Skips the scan while the shield stays where it was last scanned.
				if (_prePosition != transform.position)
				{
					_prePosition = transform.position;
					// Bit mask that keeps only colliders on the "Building" layer.
					int layerMask = 1 << LayerMask.NameToLayer("Building");
					RaycastHit[] hits = Physics.SphereCastAll(transform.position, _effectRange, transform.up, _effectRange, layerMask);
					List<BuildingObject> hitBuilds = new List<BuildingObject>();
					for (int i = 0; i < hits.Length; i++)
					{
						// A hit collider sits under its building, so the BuildingObject is read
						// from the parent, and the shield itself is left out.
						if (hits[i].transform.parent != null)
						{
							if (hits[i].transform.parent.gameObject.GetComponent<BuildingObject>() != null)
							{
								if (hits[i].transform.parent.gameObject.GetComponent<BuildingObject>() != this)
								{
									hitBuilds.Add(hits[i].transform.parent.gameObject.GetComponent<BuildingObject>());
								}
							}
						}
					}

					for (int i = 0; i < _effectedBuildingList.Count; i++)
					{
						BuildingObject b = null;
						// Buildings are matched by _fixedData.Srl; one tinted last time but absent
						// now goes back to Normal.
						b = hitBuilds.Find(x => x._fixedData.Srl == _effectedBuildingList[i]._fixedData.Srl);
						if (b == null)
						{
							//제거되어야할 건물.
							_effectedBuildingList[i].SetColor(BuildingObject.ColorState.Normal);
						}
					}
					// The list is rebuilt from this scan's hits, so buildings still in range are
					// simply tinted red again.
					_effectedBuildingList.Clear();

					for (int j = 0; j < hitBuilds.Count; j++)
					{
						hitBuilds[j].SetColor(BuildingObject.ColorState.SelectColorRed);
						_effectedBuildingList.Add(hitBuilds[j]);
					}
					hitBuilds.Clear();
				}
			}
		}
	}
}
