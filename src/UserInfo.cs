/*
 * Holds the player's account, resource and game data. Decodefrom reads the full record and
 * DecodeFromForPVP reads a shorter one, each in a fixed field order. SetBenefit adds to one of
 * five resources and SetResource overwrites one. Both then copy all five totals into the
 * LordManager singleton and call ReflashResourceUI, which keeps this object and LordManager in
 * step. GetResource reads one resource back.
 */
using UnityEngine;
using NetworkModule;

public class UserInfo
{
    public uint CSN{ get; set; }
    public System.DateTime dtShieldTime;	
    public int EntryTicketCount;
    public byte TicketBuyingCount;
    public byte UpdateTicketBuyingCount;
    public long UpdateTicketTimer;
    public System.DateTime dtUpdateTicketTimer;
    public long FightMoney;
    public int UnlockStageNum;
    public byte TutorialGrade;
    public byte SendGiftToFriendCount;
    public byte SendInvitationMessageCount;
    public short AccumulateSendInvitationCount;
    public byte ReceiveCoupon;
    public string strPhotoUrl { get; set; }
    public long RankPoint;
    public byte ViewUnityAd;
    public string strFacebookID;
    public string strUserCode;

    // GameData
    public string StrGameName{ get; set; }
    public short Level { get; set; }
    public long Exp { get; set; }
    public long Fame { get; set; }
    public long Food { get; set; }
    public long Gold { get; set; }
    public long ManaStone{ get; set; }
    public long Gem{ get; set; }
    public long ShieldTime { get; set; }
    public byte CurrentSelectedDeckNum { get; set; }

    public int nVIPLevel = 0;

    public void SetBenefit(Constant.RESOURCE_TYPE eType, long nAmount)
    {
        // nAmount is added as given, so a negative value subtracts; a resource type not listed
        // changes nothing but still pushes the totals and refreshes the UI.
        if (eType == Constant.RESOURCE_TYPE.RT_FOOD)
            Food += nAmount;
        else if (eType == Constant.RESOURCE_TYPE.RT_GOLD)
            Gold += nAmount;
        else if (eType == Constant.RESOURCE_TYPE.RT_MANASTONE)
            ManaStone += nAmount;
        else if (eType == Constant.RESOURCE_TYPE.RT_GEM)
            Gem += nAmount;
        else if (eType == Constant.RESOURCE_TYPE.RT_FIGHT_MONEY)
            FightMoney += nAmount;

        // All five totals are pushed, not only the one that changed, so any LordManager value set
        // elsewhere is overwritten with this object's value.
        ClassSingleton<LordManager>.Instance.Food = Food;
        ClassSingleton<LordManager>.Instance.Gold = Gold;
        ClassSingleton<LordManager>.Instance.ManaStone = ManaStone;
        ClassSingleton<LordManager>.Instance.Gem = Gem;
        ClassSingleton<LordManager>.Instance.FightMoney = FightMoney;

        ClassSingleton<LordManager>.Instance.ReflashResourceUI();
    }

    public void SetResource(Constant.RESOURCE_TYPE eType, long nAmount)
    {
        // Same dispatch as SetBenefit, but it assigns instead of adding; for example, Gold 500
        // with nAmount 200 becomes 200 here, but 700 in SetBenefit.
        if (eType == Constant.RESOURCE_TYPE.RT_FOOD)
            Food = nAmount;
        else if (eType == Constant.RESOURCE_TYPE.RT_GOLD)
            Gold = nAmount;
        else if (eType == Constant.RESOURCE_TYPE.RT_MANASTONE)
            ManaStone = nAmount;
        else if (eType == Constant.RESOURCE_TYPE.RT_GEM)
            Gem = nAmount;
        else if (eType == Constant.RESOURCE_TYPE.RT_FIGHT_MONEY)
            FightMoney = nAmount;

        ClassSingleton<LordManager>.Instance.Food = Food;
        ClassSingleton<LordManager>.Instance.Gold = Gold;
        ClassSingleton<LordManager>.Instance.ManaStone = ManaStone;
        ClassSingleton<LordManager>.Instance.Gem = Gem;
        ClassSingleton<LordManager>.Instance.FightMoney = FightMoney;
        ClassSingleton<LordManager>.Instance.ReflashResourceUI();
    }

    public long GetResource(Constant.RESOURCE_TYPE eType)
    {
        if (eType == Constant.RESOURCE_TYPE.RT_FOOD)
            return Food;
        else if (eType == Constant.RESOURCE_TYPE.RT_GOLD)
            return Gold;
        else if (eType == Constant.RESOURCE_TYPE.RT_MANASTONE)
            return ManaStone;
        else if (eType == Constant.RESOURCE_TYPE.RT_GEM)
            return Gem;
        else if (eType == Constant.RESOURCE_TYPE.RT_FIGHT_MONEY)
            return FightMoney;

        // Types outside the five resources return 0.
        return 0;
    }

    public void Decodefrom(NetworkModule.InPacket iPacket)
    {
        // player info
        CSN = iPacket.Decode4();
        // Each read advances the packet, so the fields must stay in this exact order and width to
        // match the sender.
        StrGameName = iPacket.DecodeStr();
        Level = (short)iPacket.Decode2();
        Exp = (long)iPacket.Decode8();
        Fame = (long)iPacket.Decode8();
        Food = (long)iPacket.Decode8();
        Gold = (long)iPacket.Decode8();
        ManaStone = (long)iPacket.Decode8();
        Gem = (long)iPacket.Decode8();
        CurrentSelectedDeckNum = iPacket.Decode1();
        ShieldTime = (long)iPacket.Decode8();
        // The shield date is in the packet only when ShieldTime is non-zero; when it is zero, no
        // bytes are read and dtShieldTime keeps its previous value.
        if (ShieldTime != 0)
            dtShieldTime = iPacket.DecodeDateTime();
        EntryTicketCount = (int)iPacket.Decode4();
        TicketBuyingCount = iPacket.Decode1();
        UpdateTicketBuyingCount = iPacket.Decode1();
        UpdateTicketTimer = (long)iPacket.Decode8();
        // Unlike the shield date, the ticket timer date is always read.
        dtUpdateTicketTimer = iPacket.DecodeDateTime();
        FightMoney = (long)iPacket.Decode8();
        UnlockStageNum = (int)iPacket.Decode4();
        TutorialGrade = iPacket.Decode1();
        SendGiftToFriendCount = iPacket.Decode1();
        SendInvitationMessageCount = iPacket.Decode1();
        AccumulateSendInvitationCount = (short)iPacket.Decode2();
        ReceiveCoupon = iPacket.Decode1();
        strPhotoUrl = iPacket.DecodeStr();
        RankPoint = (long)iPacket.Decode8();
        ViewUnityAd = iPacket.Decode1();
        strFacebookID = iPacket.DecodeStr();
        strUserCode = iPacket.DecodeStr();
    }

    public void DecodeFromForPVP(NetworkModule.InPacket iPacket)
    {
        // Reads a subset of Decodefrom's fields in the same relative order, leaving out Exp, Gem,
        // the deck number and everything after the shield time; those fields keep their previous
        // values.
        CSN = iPacket.Decode4();
        StrGameName = iPacket.DecodeStr();
        Level = (short)iPacket.Decode2();
        Fame = (long)iPacket.Decode8();
        Food = (long)iPacket.Decode8();
        Gold = (long)iPacket.Decode8();
        ManaStone = (long)iPacket.Decode8();
        ShieldTime = (long)iPacket.Decode8();
        // Same rule as in Decodefrom: the shield date follows only a non-zero ShieldTime.
        if (ShieldTime != 0)
            dtShieldTime = iPacket.DecodeDateTime();
    }
}
