using UnityEngine;
using NetworkModule;

/// <summary>
/// Inn window (UIWindow.HERO_EMPLOY). From here the player hires a hero (EmployDefaultHeroContainer,
/// the hire the tutorial points at), summons one with gems (once or ten times in a row), or goes to
/// the inn shop (BUYING_HERO) or the hero souls (COMPLETE_HERO_SOUL); both of those come back here.
/// The server's reply opens GET_HERO with the new hero.
/// </summary>
public class HeroEmployWindow : UIWindowBase
{
	/// <summary>
	/// The one byte of CI_CreateHero: how the hero is paid for. The reply's bIsJewelHero tells a
	/// gem summon (2) the same way.
	/// </summary>
	public enum EmployType : byte
	{
		RESOURCE	= 1,
		GEM			= 2,
	}

	[SerializeField] private UILabel _fightMoneyLabel;
	[SerializeField] private UILabel _gemLabel;

	public override void Open(UIParam param)
	{
		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(false);

		if (_fightMoneyLabel != null)
			_fightMoneyLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.FightMoney);
		if (_gemLabel != null)
			_gemLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gem);

		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, gameObject.name);
	}

	public override void Close()
	{
	}

	#region event
	public void ClickEmployDefaultHero()
	{
		SendCreateHero(EmployType.RESOURCE);
	}

	public void ClickEmployGemHero()
	{
		SendCreateHero(EmployType.GEM);
	}

	/// <summary>
	/// Ten gem summons in a row (reply OnCreateHeroPlusResult).
	/// </summary>
	public void ClickEmployGemHeroPlus()
	{
		OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_CreateHeroPlusRequest);
		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
	}

	public void ClickBuyingHeroBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
		LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.BUYING_HERO);
	}

	public void ClickHeroSoulBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
		LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.COMPLETE_HERO_SOUL);
	}

	public void ClickCloseBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(true);
		LimitedSingleton<UIManager>.Instance.CloseWindow();
	}
	#endregion

	/// <summary>
	/// Reply OnCreateHeroResult. The loading popup opens only when the send succeeds.
	/// </summary>
	private void SendCreateHero(EmployType eType)
	{
		OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_CreateHero);
		packet.Encode1((byte)eType);
		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
	}
}
