/*
 * Decodes three kinds of match-end records used for replays: a normal match, a siege and a control
 * match. Each reads fame and rank point for both sides, fame or rank gained, end state and star,
 * fight money, unit counts and remaining time in a fixed order, then per-resource amounts. The
 * siege record has no enemy counts and adds stolen amounts before its bonuses, and the control
 * record adds winner and attacker fields.
 */
using NetworkModule;
using UnityEngine;

public class ReplayPacketPVPMatchEnd
{
	public long nFame;
	public long nTargetFame;
	public long nRankPoint;
	public long nTargetRankPoint;
	public short nGetFame;
	public short nTargetGetFame;
	public Constant.COMBAT_END_STATE eEndState;
	public Constant.COMBAT_END_STAR eStar;
	public short nEarnFightMoney;
	public byte btTotalAllyDeadCount;
	public byte btTotalEnemyDeadCount;
	public byte btTotalAllyCount;
	public byte btTotalEnemyCount;
	public short nRemainTime;
	public int[] nrgBonus = new int[4];

	public ReplayPacketPVPMatchEnd()
	{
	}

	public void DecodeFrom( InPacket iPacket )
	{
		// Both values are read only to move past them, so the fields after them line up with the
		// packet.
		int nLoserUser = (int)iPacket.Decode4();
		int nBattleResult = (int)iPacket.Decode4();
		nFame = (long)iPacket.Decode8();
		nTargetFame = (long)iPacket.Decode8();
		nRankPoint = (long)iPacket.Decode8();
		nTargetRankPoint = (long)iPacket.Decode8();
		nGetFame = (short)iPacket.Decode2();
		nTargetGetFame = (short)iPacket.Decode2();
		// End state and star are single bytes cast straight to their enums; a byte outside the
		// defined values is kept as is.
		eEndState = (Constant.COMBAT_END_STATE)iPacket.Decode1();
		eStar = (Constant.COMBAT_END_STAR)iPacket.Decode1();
		nEarnFightMoney = (short)iPacket.Decode2();
		btTotalAllyDeadCount = iPacket.Decode1();
		btTotalEnemyDeadCount = iPacket.Decode1();
		btTotalAllyCount = iPacket.Decode1();
		btTotalEnemyCount = iPacket.Decode1();
		nRemainTime = (short)iPacket.Decode2();

		// 각나라별 자원양 추가되어 수정됨
		for (int i = 1; i < 4; i++)
		{
			// Only bonus slots 1 to 3 are filled from the packet; slot 0 keeps its default of
			// zero.
			nrgBonus[i] = (int)iPacket.Decode4();
		}
	}
}

public class ReplayPacketPVPSiegeEnd
{
	public long nFame;
	public long nTargetFame;
	public long nRankPoint;
	public long nTargetRankPoint;
	public short nGetFame;
	public short nTargetGetFame;
	public Constant.COMBAT_END_STATE eEndState;
	public Constant.COMBAT_END_STAR eStar;
	public short nEarnFightMoney;
	public byte btTotalAllyDeadCount;
	public byte btTotalAllyCount;
	public short nRemainTime;
	public int[] nrgTotalSteal = new int[4];
	public int[] nrgBonus = new int[4];

	public ReplayPacketPVPSiegeEnd()
	{
	}

	public void DecodeFrom( InPacket iPacket )
	{
		// As in the match record, these two leading values are consumed without being stored.
		int nLoserUser = (int)iPacket.Decode4();
		int nBattleResult = (int)iPacket.Decode4();
		nFame = (long)iPacket.Decode8();
		nTargetFame = (long)iPacket.Decode8();
		nRankPoint = (long)iPacket.Decode8();
		nTargetRankPoint = (long)iPacket.Decode8();
		nGetFame = (short)iPacket.Decode2();
		nTargetGetFame = (short)iPacket.Decode2();
		eEndState = (Constant.COMBAT_END_STATE)iPacket.Decode1();
		eStar = (Constant.COMBAT_END_STAR)iPacket.Decode1();
		nEarnFightMoney = (short)iPacket.Decode2();
		btTotalAllyDeadCount = iPacket.Decode1();
		btTotalAllyCount = iPacket.Decode1();
		nRemainTime = (short)iPacket.Decode2();

		// 각나라별 자원양 추가되어 수정됨
		for (int i = 1; i < 4; i++)
		{
			// Stolen amounts for slots 1 to 3 come first, then bonuses for the same slots;
			// swapping the two loops would misread both.
			nrgTotalSteal[i] = (int)iPacket.Decode4();
		}

		for (int i = 1; i < 4; i++)
		{
			nrgBonus[i] = (int)iPacket.Decode4();
		}
	}
}

public class ReplayPacketPVPControlMatchEnd
{
	public int nWinUser;
	public int nAttacker;
	public long nFame;
	public long nTargetFame;
	public long nRankPoint;
	public long nTargetRankPoint;
	public short nGetRank;
	public short nTargetGetRank;
	public Constant.COMBAT_END_STATE eEndState;
	public Constant.COMBAT_END_STAR eStar;
	public short nEarnFightMoney;
	public byte btTotalAllyDeadCount;
	public byte btTotalEnemyDeadCount;
	public byte btTotalAllyCount;
	public byte btTotalEnemyCount;
	public short nRemainTime;
	public int[] nrgBonus = new int[4];

	public ReplayPacketPVPControlMatchEnd()
	{
	}

	public void DecodeFrom( InPacket iPacket )
	{
		// Unlike the other two records, the second and third values are kept as winner and
		// attacker, and the gain fields are rank rather than fame.
		int nLoserUser = (int)iPacket.Decode4();
		nWinUser = (int)iPacket.Decode4();
		nAttacker = (int)iPacket.Decode4();
		nFame = (long)iPacket.Decode8();
		nTargetFame = (long)iPacket.Decode8();
		nRankPoint = (long)iPacket.Decode8();
		nTargetRankPoint = (long)iPacket.Decode8();
		nGetRank = (short)iPacket.Decode2();
		nTargetGetRank = (short)iPacket.Decode2();
		eEndState = (Constant.COMBAT_END_STATE)iPacket.Decode1();
		eStar = (Constant.COMBAT_END_STAR)iPacket.Decode1();
		nEarnFightMoney = (short)iPacket.Decode2();
		btTotalAllyDeadCount = iPacket.Decode1();
		btTotalEnemyDeadCount = iPacket.Decode1();
		btTotalAllyCount = iPacket.Decode1();
		btTotalEnemyCount = iPacket.Decode1();
		nRemainTime = (short)iPacket.Decode2();

		// 각나라별 자원양 추가되어 수정됨
		for (int i = 1; i < 4; i++)
		{
			// Slot 0 of the bonus array stays zero here too.
			nrgBonus[i] = (int)iPacket.Decode4();
		}
	}
}
