/*
 * Building that mirrors the user's current research. Start fills the feature button lists and
 * caches the "idle" and "working" child objects. SetMakingList reads
 * ResearchManager.pCurrentUpdate and from it sets the idle or working visuals, the making icon and
 * _isWorking. Select then uses _isWorking to enable the upgrade button only while no research
 * runs.
 */
using UnityEngine;

public class Academy : BuildingObject
{
	GameObject _idle;
	GameObject _work;
	/// <summary>
	/// Set by SetMakingList and read by Select, so the upgrade button stays disabled for as long as
	/// research is in progress.
	/// </summary>
	bool _isWorking;

	protected override void Start()
	{
		base.Start();

		_BuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._UpgradeButton, FeatureButton._ResearchButton };
		_MaxLevelBuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._ResearchButton };
		
		// Only a building in the Normal state gets _Features and its buttons set up here.
		if (state == BuildingState.Normal)
		{
			_Features = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._UpgradeButton, FeatureButton._ResearchButton };
			SetBuildingButtons();
		}
		
		// Passing true includes inactive children, so a hidden "working" object is still found; if
		// two children share a name, the later one wins.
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
		AddNoticeIcon("Academy.UpgradeEnd");
	}

	public override void SetMakingList()
	{
		ResearchInfo item = GSingleton<UserManager>.UniqueInstance.ResearchManager.pCurrentUpdate;
		// No research in progress: show the idle visuals, drop the icon, re-enable upgrading and
		// raise a notice.
		if (item == null)
		{
			ActiveWorkEffect(false);
			LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
			_isWorking = false;
			if (UpgardeButton != null)
				UpgardeButton.SetEnable(!_isWorking);
			AddNoticeIcon("Academy.SetMakingList");
			return;
		}

		GameObject makingIcon = LimitedSingleton<BasicUI>.Instance.FindMakinIcon(_fixedData.Srl);
		if (makingIcon != null && makingIcon.GetComponent<MakingIconNGUI>() != null)
		{
			// The icon already shows this research, so return without adding a second icon.
			if (item.nID == makingIcon.GetComponent<MakingIconNGUI>().ProductSrl)
			{
				return;
			}
		}

		ActiveWorkEffect(true);
		LimitedSingleton<BasicUI>.Instance.AddMakingIcon(this);
		_isWorking = true;

		if (UpgardeButton != null)
			UpgardeButton.SetEnable(!_isWorking);
	}

	void ActiveWorkEffect(bool work)
	{
		// Repeats Start's child search when either object is still missing, for example when
		// SetMakingList runs before Start.
		if (_work == null || _idle == null)
		{
			Transform[] transforms = GetComponentsInChildren<Transform>( true );
			if (transforms != null)
			{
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
		}

		if (_work != null)
			_work.SetActive(work);
		if (_idle != null)
			_idle.SetActive(!work);

		// Mesh texture 1 marks the working look and 0 the idle look.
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

	public override void Select()
	{
		base.Select();
		if (UpgardeButton != null)
			UpgardeButton.SetEnable(!_isWorking);
	}
}
