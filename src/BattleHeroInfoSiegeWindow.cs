/*
 * Builds the enemy lineup for a siege-style hero quest from CSV tables and sends the battle start
 * request. SetEnemyDeck reads the herostage row picked by BattleStageID, turns each enemy id into
 * a CHero with a full squad, and passes the list to _battleInfoEnemyList. ClickBattleStartBtn
 * packs the inherited selection state (_currentFormationIndex, _HeroPosIdList, _selectItemSrlList)
 * into one packet. ClickBackBtn drops its back-button registration, tears down any preloaded
 * battle map and loads BattleHero.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pre-battle window of a hero quest fought as a siege (BATTLE_HERO_INFO_SIEGE). The enemy comes
/// from the herostage row (BattleInfoManager.BattleStageID); the battle starts with
/// CI_StartSearchBattle, as in BattleHeroInfoDualWindow.
/// </summary>
public class BattleHeroInfoSiegeWindow : BattleInfoSiegeWindow
{
    /// <summary>
    /// Enemy heroes of the stage: columns Enemy1_ID to Enemy10_ID, -1 ending the list, at the
    /// stage's ENEMY_LEVEL.
    /// </summary>
    protected override void SetEnemyDeck()
    {
        // The stage id is also the herostage row key for every read below.
        int enemyGroupID = ClassSingleton<BattleInfoManager>.Instance.BattleStageID;

        CSVData herostageCSV = ClassSingleton<CSVDataManager>.Instance.GetData("herostage");
        CSVData heroCSV = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
        CSVData monsterHeroCSV = ClassSingleton<CSVDataManager>.Instance.GetData("monster_hero");
        CSVData soldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
        CSVData monsterSoldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData("monster_soldier");

        List<CHero> enemyList = new List<CHero>();
        for (int i = 0; i < HERO_SLOT_COUNT; ++i)
        {
            // Columns are one-based, so slot i = 0 reads Enemy1_ID; a -1 stops the loop, so a
            // stage may list fewer than HERO_SLOT_COUNT enemies.
            int enemyID = herostageCSV.GetIntValue(enemyGroupID, string.Format("Enemy{0}_ID", i + 1));
            if (-1 == enemyID)
            {
                break;
            }

            CHero cEnemy = new CHero();
            cEnemy.Soldier = new CSoldier();
            cEnemy.ID = enemyID;
            // Every enemy gets the same stage-wide ENEMY_LEVEL, cast to short.
            cEnemy.Level = (short)herostageCSV.GetIntValue(enemyGroupID, "ENEMY_LEVEL");

            // Ids below 20000000 are heroes (first RANK 1 soldier of their type), the rest
            // monsters.
            if (cEnemy.ID < 20000000)
            {
                cEnemy.btGrade = (byte)heroCSV.GetIntValue(cEnemy.ID, "RANK");
                string soldierType = heroCSV.GetStringValue(cEnemy.ID, "SOLDIER_TYPE");
                // If no soldier of this type has RANK 1, nothing is set and the soldier keeps its
                // default id and counts.
                int[] solierIDs = soldierCSV.GetColumnInSameValueID("TYPE", soldierType);
                for (int j = 0; j < solierIDs.Length; ++j)
                {
                    if (1 == soldierCSV.GetIntValue(solierIDs[j], "RANK"))
                    {
                        cEnemy.Soldier.ID = solierIDs[j];
                        // The squad starts full: CurrentCount and MaxCount both take MAX_SOLDIER.
                        cEnemy.Soldier.CurrentCount = cEnemy.Soldier.MaxCount = soldierCSV.GetIntValue(cEnemy.Soldier.ID, "MAX_SOLDIER");
                        break;
                    }
                }
            }
            else
            {
                cEnemy.btGrade = 0;
                // Here SOLDIER_TYPE is read as an int and used directly as a monster_soldier row
                // id; grade is fixed at 0.
                cEnemy.Soldier.ID = monsterHeroCSV.GetIntValue(cEnemy.ID, "SOLDIER_TYPE");
                cEnemy.Soldier.CurrentCount = cEnemy.Soldier.MaxCount = monsterSoldierCSV.GetIntValue(cEnemy.Soldier.ID, "MAX_SOLDIER");
            }
            enemyList.Add(cEnemy);
        }
        _battleInfoEnemyList.SetData(enemyList, -1);
    }

    /// <summary>
    /// Stage id (4 bytes), formation index (4), the twelve position ids (2 each), then one 8-byte
    /// serial per item slot.
    /// </summary>
    public override void ClickBattleStartBtn()
    {
        // Starting needs a positive value in the deck's first slot; otherwise only an error line
        // is shown and nothing is sent.
        if (0 < ClassSingleton<DeckManager>.Instance.CurrentSelectDeck[0])
        {
            NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_StartSearchBattle);
            outPacket.Encode4(ClassSingleton<BattleInfoManager>.Instance.BattleStageID);
            outPacket.Encode4(_currentFormationIndex);
            for (int i = 0; i < POSITION_COUNT; ++i)
            {
                // Position ids are narrowed to short to fit the 2-byte fields.
                outPacket.Encode2((short)_HeroPosIdList[i]);
            }
            for (int i = 0; i < _selectItemSrlList.Count; ++i)
            {
                outPacket.Encode8(_selectItemSrlList[i]);
            }
            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket);
        }
        else
        {
            Constants.PopupErrorLineMSG(ServiceText.GetSerivceText(ServiceText.eTextID.NO_HERO_IN_COMBAT));
        }
    }

    public override void ClickBackBtn()
    {
        // Removed before leaving so the back-button handler list stops holding this window's
        // callback.
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);

        BattleMapPreLoader preLoader = GameObject.FindObjectOfType<BattleMapPreLoader>();
        if (preLoader != null)
        {
            // PreDestroy runs before the preloader's GameObject is destroyed.
            preLoader.PreDestroy();
            GameObject.Destroy(preLoader.gameObject);
        }

        ClassSingleton<SceneLoader>.Instance.LoadScene("BattleHero");
    }
}
