/*
 * Defines four packet types whose WorkPacket applies an opponent's deck or formation change to the
 * hero-selection window. Each one checks the current battle type: PvP routes to the PvP
 * dual-control window, match routes to the match window, and any other type does nothing. The
 * window is located by a scene search at the moment the packet runs, so a packet run while no such
 * window is open has no effect. Data given to the constructors is held until WorkPacket passes it
 * on.
 */
using UnityEngine;
using System.Collections.Generic;

public class DPSetOtherUserData : DaulCtrlPacket {
    public DPSetOtherUserData()
    {
            
    }

    public void WorkPacket()
    {
        if ( GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_PVP )
        {
            BattleInfoPvPDualControlWindow heroSelectWindow = Object.FindObjectOfType<BattleInfoPvPDualControlWindow>();
            if ( heroSelectWindow != null )
            {
                // This packet carries no data and always selects enemy deck 1.
                heroSelectWindow.SetEnemyDeck(1);
            }
        }
        else if ( GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_MATCH )
        {
            // Same lookup as the PvP branch, but against the match window type; both windows
            // receive the same calls.
            BattleInfoPvPDualControlMatchWindow heroSelectWindow = Object.FindObjectOfType<BattleInfoPvPDualControlMatchWindow>();
            if ( heroSelectWindow != null )
            {

                heroSelectWindow.SetEnemyDeck(1);
            }
        }
    }
}

public class DPSetFormationNumber : DaulCtrlPacket {
    /// <summary>
    /// Deck index handed to SetEnemyDeck unchanged.
    /// </summary>
    int _formationNumber;

    public DPSetFormationNumber( int formationNum)
    {
        _formationNumber = formationNum;

    }

    public void WorkPacket()
    {
        if ( GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_PVP )
        {
            BattleInfoPvPDualControlWindow heroSelectWindow = Object.FindObjectOfType<BattleInfoPvPDualControlWindow>();
            if ( heroSelectWindow != null )
            {

                heroSelectWindow.SetEnemyDeck(_formationNumber);
            }
        }
        else if ( GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_MATCH )
        {
            BattleInfoPvPDualControlMatchWindow heroSelectWindow = Object.FindObjectOfType<BattleInfoPvPDualControlMatchWindow>();
            if ( heroSelectWindow != null )
            {

                heroSelectWindow.SetEnemyDeck(_formationNumber);
            }
        }
    }
}

public class DPUpdateDeckNumber : DaulCtrlPacket {
    int _deckNumber;
    /// <summary>
    /// The constructor replaces this initial empty list with the caller's list itself, so changes
    /// the caller makes to that list before the packet runs show up in the update.
    /// </summary>
    List<long> _ListHeroSrl = new List<long>();

    public DPUpdateDeckNumber( int deckNum, List<long> SrlList)
    {
        _deckNumber = deckNum;
        _ListHeroSrl = SrlList;

    }

    public void WorkPacket()
    {   
        if ( GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_PVP )
        {
            BattleInfoPvPDualControlWindow heroSelectWindow = Object.FindObjectOfType<BattleInfoPvPDualControlWindow>();
            if ( heroSelectWindow != null )
            {

                heroSelectWindow.UpdateEnemyDeck(_deckNumber,_ListHeroSrl);
            }
        }
        else if ( GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_MATCH )
        {
            BattleInfoPvPDualControlMatchWindow heroSelectWindow = Object.FindObjectOfType<BattleInfoPvPDualControlMatchWindow>();
            if ( heroSelectWindow != null )
            {

                heroSelectWindow.UpdateEnemyDeck(_deckNumber,_ListHeroSrl);
            }
        }
    }
}

public class DPUpdateFormation : DaulCtrlPacket {
    List<int> _posList = new List<int>();

    public DPUpdateFormation( List<int> posList)
    {
        // Stores the caller's list reference; the field's initial list is discarded.
        _posList = posList;
    }

    public void WorkPacket()
    {
        if ( GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_PVP )
        {
            BattleInfoPvPDualControlWindow heroSelectWindow = Object.FindObjectOfType<BattleInfoPvPDualControlWindow>();
            if ( heroSelectWindow != null )
            {

                heroSelectWindow.UpdateEnemyFormation(_posList);
            }
        }
        else if ( GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_MATCH )
        {
            BattleInfoPvPDualControlMatchWindow heroSelectWindow = Object.FindObjectOfType<BattleInfoPvPDualControlMatchWindow>();
            if ( heroSelectWindow != null )
            {

                heroSelectWindow.UpdateEnemyFormation( _posList );
            }
        }
    }
}
