using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pre-battle window of a siege against a friend's territory (BATTLE_FRIEND_PVP_SIEGE). The
/// battle starts with CI_FriendSiegeStartBattle; leaving goes back to the territory.
/// </summary>
public class BattleFriendPvPSiegeWindow : BattleInfoSiegeWindow
{
    /// <summary>
    /// Heroes of the friend's deck.
    /// </summary>
    protected override void SetEnemyDeck()
    {
        List<CHero> enemyHeroList = new List<CHero>(GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager.dictHero.Values);
        _battleInfoEnemyList.SetData(enemyHeroList, -1);
    }

    public override void ClickBattleStartBtn()
    {
        SendSiegeStartBattle(PacketProtocol.ECLIENTINTER.CI_FriendSiegeStartBattle);
    }

    public override void ClickBackBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);

        BattleMapPreLoader preLoader = GameObject.FindObjectOfType<BattleMapPreLoader>();
        if (preLoader != null)
        {
            preLoader.PreDestroy();
            GameObject.Destroy(preLoader.gameObject);
        }

        ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");
    }
}
