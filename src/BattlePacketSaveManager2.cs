/*
 * Collects a battle's setup values and the packets received during it. The constructor stores the
 * start type and battle type, takes the art map name from the scene's BattleMapPreLoader, and
 * takes the stage ID from BattleInfoManager. SetUnitGroup copies the combat room's unit dictionary
 * and both player names. AddPacket appends one entry per packet and keeps _packetCount equal to
 * the list length. SendBattlePacket only checks that SetUnitGroup has already set the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattlePacketSaveManager2
{
    /// <summary>
    /// Reset to 0 by the constructor and raised by one on each AddPacket call.
    /// </summary>
    public int _packetCount = 0;

    public Constant.BATTLE_TYPE _battleType = Constant.BATTLE_TYPE.BT_NONE;
    public string _artMapName = string.Empty;
    public BattleStartType _battleStartType;
    public int _enemyLevel = 0;

    public int _battleMapID = 0;

    public bool _isVictory = false;
    public int _food = 0;
    public int _mana = 0;
    public int _gold = 0;
    public int _fame = 0;
    public int _fightMoney = 0;

    public int _startCount = 0;

    public int _beforeSoldier = 0;
    public int _afterSoldier = 0;

    public int _leftFood = 0;
    public int _leftMana = 0;
    public int _leftDefeatHonor = 0;
    public int _leftGold = 0;
    public int _leftHonor = 0;

    public int _rightFood = 0;
    public int _rightMana = 0;
    public int _rightGem = 0;
    public int _rightGold = 0;

    public int _rightMaxFood = 0;
    public int _rightMaxMana = 0;
    public int _rightMaxGold = 0;

    public string _userName = string.Empty;
    public string _enemyName = string.Empty;

    public BattlePacketSaveManager2(BattleStartType battleStartType, Constant.BATTLE_TYPE battleType)
    {
        _packetCount = 0;
        _battleStartType = battleStartType;
        _battleType = battleType;
        _battlePackeList = new List<BattlePacket>();

        // This default is overwritten on the next lines by the preloader's value, so a
        // BattleMapPreLoader must exist in the scene when this object is built.
        _artMapName = "territory01";

        BattleMapPreLoader preLoader = GameObject.FindObjectOfType<BattleMapPreLoader>();
        _artMapName = preLoader._loadArtLevel;

        _battleMapID = ClassSingleton<BattleInfoManager>.Instance.BattleStageID;
    }

    /// <summary>
    /// Two-dimensional grid of int-keyed unit maps, filled by SetUnitGroup.
    /// </summary>
    public Dictionary<int, CCombatUnit>[,] _dictUnitByGroup;

    public void SetUnitGroup()
    {
        _dictUnitByGroup = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom.dictUnitByGroup;

        _userName = GSingleton<UserManager>.UniqueInstance.UserInfo.StrGameName;
        _enemyName = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo.StrGameName;
    }
    public List<BattlePacket> _battlePackeList;

    public void AddPacket(float time, PacketProtocol.EINTERCLIENT packetKind, NetworkModule.InPacket packet)
    {
        _packetCount++;

        // packet.Position is read now and stored as an int, so later reads of the same InPacket
        // leave the saved start position unchanged.
        _battlePackeList.Add(new BattlePacket(time, packetKind, packet, packet.Position));
    }

    public void SendBattlePacket()
    {
        if (_dictUnitByGroup == null)
            return;
    }
}
