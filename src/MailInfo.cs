/*
 * Holds one mail and reads it from a packet: serial, message string, text ID, two 4-byte text
 * parameters, present type, present ID and two one-byte fields.
 */
using UnityEngine;
using NetworkModule;

public class MailInfo
{
    public long nSrl;
    public string strMessage;
    public int nTextID;
    public int[] nTextParam = new int[2];
    public Constant.MAIL_PRESENT_TYPE ePresentType;
    public int nPresentID;
    public byte btGradeRandom;
    public byte btCategoryRandom;

    public void Decodefrom(NetworkModule.InPacket iPacket)
    {
        nSrl = (long)iPacket.Decode8();
        strMessage = iPacket.DecodeStr();
        nTextID = (int)iPacket.Decode4();
        for (int i = 0; i < nTextParam.Length; ++i)
            nTextParam[i] = (int)iPacket.Decode4();
        // The present type arrives as one byte and is cast to the enum without a check.
        ePresentType = (Constant.MAIL_PRESENT_TYPE)iPacket.Decode1();
        nPresentID = (int)iPacket.Decode4();
        btGradeRandom = (byte)iPacket.Decode1();
        btCategoryRandom = (byte)iPacket.Decode1();
    }
}
