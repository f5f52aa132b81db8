/*
 * Builds one outgoing message in a growable byte buffer: the protocol id goes first as two bytes,
 * then fields are appended with BitConverter in the device's byte order, and m_uOffset is both the
 * write position and the payload length. Pack then splits the payload into chunks of at most
 * SOCKET_BUFFSIZE. Only the first chunk carries the sequence word and length header, and each
 * chunk is encrypted with the key returned from the chunk before it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;  // List<T>
using System.Net.Sockets;

namespace NetworkModule
{
    public class OutPacket
    {
        public PacketProtocol.ECLIENTINTER m_eE;

        /// <summary>
        /// Bytes written so far; Pack uses it as the payload length.
        /// </summary>
        uint m_uOffset;
        byte[] m_abOutBuff;

        public OutPacket(PacketProtocol.ECLIENTINTER e)
        {
            m_eE = e;
            m_abOutBuff = new byte[Preparer.INITIAL_BUFFSIZE];
            Init((UInt16)(e));
        }

        public UInt32 Offset
        {
            get
            {
                return m_uOffset;
            }
        }

        /// <summary>
        /// Rewinds and writes the id again; Reset only rewinds, so an id must be written before
        /// fields are added.
        /// </summary>
        public void Init(UInt16 e)
        {
            m_uOffset = 0;
            Encode2(e);

        }
        public void Reset()
        {
            m_uOffset = 0;
        }
        public void Encode1(Byte bByte)
        {
            Preparer.EnlargeBuffer(ref m_abOutBuff, m_uOffset, 1);
            m_abOutBuff[m_uOffset++] = bByte;
        }

        /// <summary>
        /// The EncodeAt methods patch bytes already written: they neither grow the buffer nor move
        /// the offset, so the position plus width must lie inside the buffer.
        /// </summary>
        public void EncodeAt1(Byte bByte, UInt32 uOffset)
        {
            m_abOutBuff[uOffset] = bByte;
        }


        public void Encode2(UInt16 uUInt16)
        {
            Preparer.EnlargeBuffer(ref m_abOutBuff, m_uOffset, 2);
            BitConverter.GetBytes(uUInt16).CopyTo(m_abOutBuff, m_uOffset);
            m_uOffset += 2;
        }

        public void Encode2(Int16 nInt16)
        {
            Encode2((UInt16)nInt16);
        }

        public void EncodeAt2(UInt16 uUInt16, UInt32 uOffset)
        {
            BitConverter.GetBytes(uUInt16).CopyTo(m_abOutBuff, uOffset);
        }

        public void EncodeAt2(Int16 nInt16, UInt32 uOffset)
        {
            BitConverter.GetBytes(nInt16).CopyTo(m_abOutBuff, uOffset);
        }

        public void Encode4(UInt32 uUInt32)
        {
            Preparer.EnlargeBuffer(ref m_abOutBuff, m_uOffset, 4);
            BitConverter.GetBytes(uUInt32).CopyTo(m_abOutBuff, m_uOffset);
            m_uOffset += 4;
        }

        /// <summary>
        /// Four bytes in the device's byte order, copied in through EncodeBuffer.
        /// </summary>
        public void EncodeFloat(float fFloat)
        {
            byte[] abBuff = new byte[4];
            abBuff = System.BitConverter.GetBytes(fFloat);
            EncodeBuffer(ref abBuff, 4);

        }

        public void Encode4(Int32 nInt32)
        {
            Encode4((UInt32)nInt32);
        }

        public void EncodeAt4(UInt32 uUInt32, UInt32 uOffset)
        {
            BitConverter.GetBytes(uUInt32).CopyTo(m_abOutBuff, uOffset);
        }

        public void EncodeAt4(Int32 nInt32, UInt32 uOffset)
        {
            BitConverter.GetBytes(nInt32).CopyTo(m_abOutBuff, uOffset);
        }

        public void Encode8(UInt64 uUInt64)
        {
            Preparer.EnlargeBuffer(ref m_abOutBuff, m_uOffset, 8);

            BitConverter.GetBytes(uUInt64).CopyTo(m_abOutBuff, m_uOffset);
            m_uOffset += 8;
        }

        public void Encode8(Int64 nInt64)
        {
            Encode8((UInt64)nInt64);
        }

        public void EncodeAt8(UInt64 uUInt64, UInt32 uOffset)
        {
            BitConverter.GetBytes(uUInt64).CopyTo(m_abOutBuff, uOffset);
        }

        public void EncodeAt8(Int64 nInt64, UInt32 uOffset)
        {
            BitConverter.GetBytes(nInt64).CopyTo(m_abOutBuff, uOffset);
        }

        /// <summary>
        /// Writes a UInt16 character count and then UTF-16 little-endian bytes; on a little-endian
        /// device "ab" becomes 02 00 61 00 62 00, six bytes. Null is written as a zero count.
        /// </summary>
        public void EncodeStr(string sStr)
        {
            if (sStr == null)
                sStr = string.Empty;
            UInt16 uLen = (UInt16)sStr.Length;

            UInt32 uSize = 2u + (uLen * 2u);
            Preparer.EnlargeBuffer(ref m_abOutBuff, m_uOffset, uSize);
            BitConverter.GetBytes(uLen).CopyTo(m_abOutBuff, m_uOffset);
            m_uOffset += 2;
            System.Text.Encoding.Unicode.GetBytes(sStr).CopyTo(m_abOutBuff, m_uOffset);
            m_uOffset += (UInt32)(uLen * 2);
        }

        public void EncodeBuffer(ref byte[] pSrc, UInt32 uSize)
        {
            Preparer.EnlargeBuffer(ref m_abOutBuff, m_uOffset, uSize);
            m_uOffset += Preparer.EncodeBuffer(ref pSrc, uSize, ref m_abOutBuff, m_uOffset);
        }

        /// <summary>
        /// The header holds uSeqBase XOR the key's top 16 bits and then payload length + 4. With 10
        /// bytes written, the length field is 14 and uTotalLen is HEADER_SIZE + 14.
        /// </summary>
        public void Pack(List<byte[]> lSendBuff, UInt16 uSeqBase, UInt32 uSeqKey)
        {
            UInt32 uResidueLen = 4;  // len for retrieve remain size
            UInt32 uOffset = 0;      // offset for buffer
            UInt32 uTotalLen = Preparer.HEADER_SIZE + uResidueLen + m_uOffset;

            UInt32 uPacketSize = (UInt32)Math.Min(uTotalLen, Preparer.SOCKET_BUFFSIZE);
            byte[] pSendBuff = new byte[uPacketSize];

            BitConverter.GetBytes((UInt16)(uSeqBase ^ ((uSeqKey >> 16) & 0xffff))).CopyTo(pSendBuff, 0);

            BitConverter.GetBytes(m_uOffset + uResidueLen).CopyTo(pSendBuff, 2);

            // The body gets a zero UInt32 in front of the buffer, and that prefix counts toward
            // the first chunk.
            byte[] pOutContents = new byte[uResidueLen + m_abOutBuff.Length];
            BitConverter.GetBytes((UInt32)0).CopyTo(pOutContents, 0);
            m_abOutBuff.CopyTo(pOutContents, uResidueLen);

            uSeqKey = EncDec.Encrypt(ref pSendBuff, Preparer.HEADER_SIZE, pOutContents, uOffset, uPacketSize - Preparer.HEADER_SIZE, uSeqKey);

            // The first chunk used its space minus the 4 prefix bytes of payload, so later chunks
            // read m_abOutBuff from that point, with no header.
            uOffset += uPacketSize - Preparer.HEADER_SIZE - uResidueLen;
            lSendBuff.Add(pSendBuff);

            uTotalLen -= uPacketSize;

            while (0 < uTotalLen)
            {
                uPacketSize = (UInt32)Math.Min(uTotalLen, Preparer.SOCKET_BUFFSIZE);
                pSendBuff = new byte[uPacketSize];

                uSeqKey = EncDec.Encrypt(ref pSendBuff, 0, m_abOutBuff, uOffset, uPacketSize, uSeqKey);

                uOffset += uPacketSize;
                lSendBuff.Add(pSendBuff);

                uTotalLen -= uPacketSize;
            }
        }

        /// <summary>
        /// Appends the second packet's written bytes, including its id, to the first packet, which
        /// is changed in place and returned.
        /// </summary>
        public static OutPacket operator +(OutPacket oPacket1, OutPacket oPacket2)
        {
            oPacket1.EncodeBuffer(ref oPacket2.m_abOutBuff, oPacket2.m_uOffset);
            return oPacket1;
        }
    }
}
