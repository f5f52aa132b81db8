using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level-up tab of the battle reward window: one LevelUpContainer per hero the battle gave
/// experience to (BattleResultReceiver.UpdateHeroTable), animating from the hero's stored values
/// to the server's.
/// </summary>
[System.Serializable]
class LevelUpPanel
{
	[SerializeField] private UILabel				_titleLabel				= null;
	[SerializeField] private GameObject				_levelUpPanel			= null;
	[SerializeField] private List<LevelUpContainer>	_levelUpContainerList	= null;

	private bool _isSetData = false;

	/// <summary>
	/// Containers are filled only on the first Open, like ItemRewardPanel's lists.
	/// </summary>
	public void Open()
	{
		if(!this._isSetData)
			this.SetData();

		this._titleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.GET_EXP);
		NGUITools.SetActive(this._levelUpPanel, true);
	}

	public void Close()
	{
		NGUITools.SetActive(this._levelUpPanel, false);
	}

	private void SetData()
	{
		this._isSetData = true;

		List<CHero> updateHeroList = new List<CHero>(ClassSingleton<BattleResultReceiver>.Instance.UpdateHeroTable.Values);

		// Containers past the hero count stay hidden; heroes past the container count are not
		// shown.
		for(int i = 0 ; i < this._levelUpContainerList.Count ; i++)
		{
			Hero hero = (i < updateHeroList.Count) ? ClassSingleton<HeroManager>.Instance.GetHero(updateHeroList[i].Srl) : null;
			if(hero == null)
			{
				NGUITools.SetActive(this._levelUpContainerList[i].gameObject, false);
				continue;
			}

			NGUITools.SetActive(this._levelUpContainerList[i].gameObject, true);
			// Only the first container ticks its experience sound, so the ticks do not stack.
			this._levelUpContainerList[i].IsSound = (i == 0);
			this._levelUpContainerList[i].SetData(hero, updateHeroList[i]);
		}
	}
}
