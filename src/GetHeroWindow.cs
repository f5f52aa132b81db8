using UnityEngine;

/// <summary>
/// Shows the hero just gained (hired at the inn, summoned, assembled from a soul or taken from a
/// mail gift). A gem summon also shows the rank it guaranteed and how many summons remain until
/// the next guarantee. Confirm returns to the mail list when the hero came from a mail gift.
/// </summary>
public class GetHeroWindow : UIWindowBase
{
	[SerializeField] private NewHeroContainer	_newHeroContainer	= null;
	[SerializeField] private UILabel			_heroNameLabel		= null;

	[SerializeField] private GameObject			_gemInfo			= null;
	[SerializeField] private UISprite			_gemRankSprite		= null;
	[SerializeField] private UILabel			_remainCountLabel	= null;

	private GetHeroWindowParam _param = null;

	public override void Open(UIParam param)
	{
		_param = param as GetHeroWindowParam;

		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(false);

		Hero hero = (_param != null) ? ClassSingleton<HeroManager>.Instance.GetHero(_param.Srl) : null;
		if (hero != null)
		{
			_newHeroContainer.SetData(hero);
			if (_heroNameLabel != null)
				_heroNameLabel.text = hero.FixedData.Name;
		}

		bool bIsGem = (_param != null && _param.btIsGem == 1);
		NGUITools.SetActive(_gemInfo, bIsGem);
		if (bIsGem)
		{
			_gemRankSprite.spriteName = _param.strRankSpriteName;
			_remainCountLabel.text = _param.btRemainCount.ToString();
		}

		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickConfirmBtn, gameObject.name);
	}

	public override void Close()
	{
	}

	public void ClickConfirmBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickConfirmBtn);

		bool bOpenBattleHistory = (_param != null && _param.btOpenBattleHistory == 1);

		LimitedSingleton<UIManager>.Instance.CloseWindow();

		// A mail gift came from the mail tab of the battle history window.
		if (bOpenBattleHistory)
		{
			LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.PVP_BATTLE_HISTORY);
		}
		else
		{
			LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(true);
		}
	}
}
