using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pre-battle window of a territory (PvP siege) attack (BATTLE_INFO_PVP_TERRITORY). The enemy is
/// the target found by CI_GetRandomPVPSiegeTarget; the battle starts with CI_PVPSiegeStartBattle.
/// A revenge siege (BATTLE_REVENGE_SIEGE) is the same window on another prefab id: its target
/// comes from CI_RevengePVP into the same pvp user data.
/// </summary>
public class BattleInfoPvPTerritory : BattleInfoSiegeWindow
{
    /// <summary>
    /// Side of the territory a direction flag stands for, named after the keypad digits; the
    /// values are the SIEGE_DIRECTION digits.
    /// </summary>
    public enum Walldir
    {
        eDir1 = Constant.SIEGE_DIRECTION.SIEGE_DIRECTION_1,
        eDir3 = Constant.SIEGE_DIRECTION.SIEGE_DIRECTION_3,
        eDir7 = Constant.SIEGE_DIRECTION.SIEGE_DIRECTION_7,
        eDir9 = Constant.SIEGE_DIRECTION.SIEGE_DIRECTION_9,
    }

    /// <summary>
    /// Heroes of the target's defence deck.
    /// </summary>
    protected override void SetEnemyDeck()
    {
        List<CHero> enemyHeroList = new List<CHero>(GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager.dictHero.Values);
        _battleInfoEnemyList.SetData(enemyHeroList, -1);
    }

    public override void ClickBattleStartBtn()
    {
        SendSiegeStartBattle(PacketProtocol.ECLIENTINTER.CI_PVPSiegeStartBattle);
    }

    /// <summary>
    /// Retreat: as in the duel window, the preloaded map and the target data are dropped and the
    /// server is asked to remove the target.
    /// </summary>
    public override void ClickBackBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);

        BattleMapPreLoader preLoader = GameObject.FindObjectOfType<BattleMapPreLoader>();
        if (preLoader != null)
        {
            preLoader.PreDestroy();
            GameObject.Destroy(preLoader.gameObject);
        }

        GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager = new CHeroManager();
        GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPDeck = new CDeck();

        NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_PVPSiegeTargetRemove);
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket))
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }
    }
}
