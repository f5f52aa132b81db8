/*
 * Runs a hero pictorial book's category carousel and its hero grid cells.
 * HeroPictorialBookCategoryList hooks its UICenterOnChild. When a different child becomes
 * centered, it passes that child's HeroPictorialBookCategoryListItem class to the registered
 * SetHeroClass callback. HeroPictorialBookGridItem fills one cell from the "hero" CSV table and
 * the owned-hero record, and reports its hero ID through a click callback.
 */
using UnityEngine;
using Constant;

public class HeroPictorialBookCategoryList : UIGrid
{
	SetHeroClass _funcSetHeroClass;

	GameObject _currentItem = null;

	protected override void Start()
	{ 
		base.Start();

		// Expects a UICenterOnChild on the same GameObject, and assigning onCenter replaces any
		// earlier handler.
		UICenterOnChild center = this.gameObject.GetComponent<UICenterOnChild>();

		center.onCenter = CenterCallback;
	}

	public SetHeroClass FuncSetHeroClass
	{
		set
		{
			_funcSetHeroClass = value;
		}
	}

	void CenterCallback(GameObject centeredObject)
	{
		// Re-centering on the same child does nothing, so the callback fires only when the
		// centered category changes. With no callback set, the new item is still remembered.
		if(_currentItem != centeredObject)
		{
			_currentItem = centeredObject;

			if(_funcSetHeroClass != null)
			{
				var categoryListItem = _currentItem.GetComponent<HeroPictorialBookCategoryListItem>();

				_funcSetHeroClass(categoryListItem.HeroClass);
			}
		}
	}
}

public class HeroPictorialBookCategoryListItem : MonoBehaviour
{
	/// <summary>
	/// Stays JC_MAX unless set in the inspector.
	/// </summary>
	[SerializeField] JOB_CLASS _heroClass = JOB_CLASS.JC_MAX;

	public JOB_CLASS HeroClass
	{
		get
		{
			return _heroClass;
		}
	}
}

public class HeroPictorialBookGridItem : MonoBehaviour
{
	[SerializeField] UIDragScrollView _uiDragScrollView;
	[SerializeField] UITexture _portraitTexture;
	[SerializeField] UISprite _rankSprite;
	[SerializeField] GameObject _maxLevelCountBg;
	[SerializeField] UILabel _maxLevelCountLabel;
	[SerializeField] GameObject _disable;

	ClickHeroPictorialBookGridItem _funcClickPictorialBookGridItem;

	int _heroID = -1;

	public ClickHeroPictorialBookGridItem FuncClickPictorialBookGridItem
	{
		set
		{
			_funcClickPictorialBookGridItem = value;
		}
	}
	
	/// <summary>
	/// A null heroData means the hero is not owned, so the cell shows the disabled overlay and
	/// hides the max-level badge. Otherwise the badge shows only when nMaxLevelCount is nonzero, so
	/// a count of 0 hides it.
	/// </summary>
	public void SetData(int heroID, ClickHeroPictorialBookGridItem funcClickPictorialBookGridItem, UIScrollView scrollView, CHeroAlbum heroData)
	{
		_heroID = heroID;
		_funcClickPictorialBookGridItem = funcClickPictorialBookGridItem;
		_uiDragScrollView.scrollView = scrollView;
		
		var csvData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");

		string portrait = csvData.GetStringValue(_heroID, "PORTRAIT");
		COMMON_RANK rank = (COMMON_RANK)csvData.GetIntValue(_heroID, "RANK");

		_portraitTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", portrait);
		_rankSprite.spriteName = Constants.EnumToString<COMMON_RANK>(rank);

		if(heroData != null)
		{
			NGUITools.SetActive(_disable, false);

			if(heroData.nMaxLevelCount != 0)
			{
				NGUITools.SetActive(_maxLevelCountBg, true);
				_maxLevelCountLabel.text = heroData.nMaxLevelCount.ToString();
			}
			else
			{
				NGUITools.SetActive(_maxLevelCountBg, false);
			}
		}
		else
		{
			NGUITools.SetActive(_maxLevelCountBg, false);
			NGUITools.SetActive(_disable, true);
		}
	}

	public void ClickItem()
	{
		if(_funcClickPictorialBookGridItem != null)
		{
			_funcClickPictorialBookGridItem(_heroID);
		}
	}
}
