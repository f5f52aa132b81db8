/*
 * Reads typed values one after another from a byte buffer, with Position as a cursor shared by
 * every Decode call. Fields must be read in the same order and with the same widths they were
 * written in. Multi-byte values go through BitConverter and so use the machine's byte order.
 * unPack reads the 6-byte header (2-byte type, 4-byte length) and then decrypts the body in place.
 * EncodePacketType and AddBytes build a buffer instead of reading one.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

namespace NetworkModule
{
	/// <summary>
	/// CInPacket 클래스
	/// Packet을 되돌려주거나 생성하는데 사용하는 Class
	/// </summary>
	public class InPacket
	{
		/// <summary>
		/// This stays null after the parameterless constructor until EncodePacketType allocates it.
		/// </summary>
		private byte[] m_Buff;

		public InPacket()
		{
			this.Position = 0;
		}

		public InPacket(byte[] data)
		{
			m_Buff = data;
			this.Position = 0;
			// Length counts the whole array, header included.
			this.Length = m_Buff.Length;
		}

		public int Position { get; set; }
		public int Length { get; private set; }
		public int BytesAvalable { get { return Length - Position; } }

		/// <summary>
		/// nEnd is exclusive. For example, (6, 10) copies m_Buff[6..9] into tempValue[0..3], so
		/// tempValue needs at least nEnd - nBegin slots.
		/// </summary>
		public void GetBytes(int nBegin, int nEnd, byte[] tempValue)
		{
			for (int i = 0; i < nEnd - nBegin; i++)
				tempValue[i] = m_Buff[nBegin + i];
		}

        public void EncodePacketType(ushort nType)
        {
			// Replaces any existing buffer with a new 128-byte one, so it has to come before
			// AddBytes.
			m_Buff = new byte[Preparer.INITIAL_BUFFSIZE]; //날릴데이터가 없으니까..
			//패킷 번호를 보낸다.
			Preparer.EnlargeBuffer(ref m_Buff, (uint)Position, sizeof(ushort));
			BitConverter.GetBytes(nType).CopyTo(m_Buff, Position);
			Position += sizeof(ushort);
			Length += sizeof(ushort);
		}

        public void AddBytes(byte[] data)
        {
            // Grows the buffer until Position + data.Length fits, then copies the data at
            // Position. Length grows by the data size, but Position stays where it was.
            Preparer.EnlargeBuffer(ref m_Buff, (uint)Position, (uint)data.Length);
            data.CopyTo(m_Buff, Position);
            Length += data.Length;
        }

        public void unPack(uint decKey)
        {
            ushort nType = this.Decode2();
            uint nLen = this.Decode4();

            // Decrypts in place from offset HEADERSIZE (6), which is where the two reads above
            // leave the cursor when unPack starts at Position 0. The cursor stays at 6, so the
            // next Decode reads the first body byte.
            EncDec.Decrypt(ref m_Buff, (uint)Preparer.HEADERSIZE, m_Buff, (uint)Preparer.HEADERSIZE, nLen, decKey);
        }

		/// <summary>
		/// CInPacket::Decode1
		/// Returns the 8bit value at the iterator position, and moves the iterator forwards accordingly
		/// </summary>
		/// <returns></returns>
		public byte Decode1()
		{
			byte retVal = m_Buff[Position];
			Position += 1;
			return retVal;
		}

		/// <summary>
		/// CInPacket::Decode2
		/// Returns the 16bit value at the iterator position, and moves the iterator forwards accordingly
		/// </summary>
		/// <returns></returns>
		public ushort Decode2()
		{
			ushort retVal = BitConverter.ToUInt16(m_Buff, Position);
			Position += 2;
			return retVal;
		}

		/// <summary>
		/// CInPacket::Decode4
		/// Returns the 32bit value at the iterator position, and moves the iterator forwards accordingly
		/// </summary>
		/// <returns></returns>
		public uint Decode4()
		{
			uint retVal = BitConverter.ToUInt32(m_Buff, Position);
			Position += 4;
			return retVal;
		}

		/// <summary>
		/// CInPacket::Decode8
		/// Returns the 64bit value at the iterator position, and moves the iterator forwards accordingly
		/// </summary>
		/// <returns></returns>
		public ulong Decode8()
		{
			ulong retVal = BitConverter.ToUInt64(m_Buff, Position);
			Position += 8;
			return retVal;
		}

		/// <summary>
		/// CInPacket::DecodeBoolean
		/// Returns the true or false at the iterator position, and moves the iterator forwards accordingly
		/// </summary>
		/// <returns></returns>
		public bool DecodeBoolean()
		{
			// A boolean takes 4 bytes, and any nonzero value reads as true.
			uint retVal = BitConverter.ToUInt32(m_Buff, Position);
			Position += 4;
			return Convert.ToBoolean(retVal);
		}

		/// <summary>
		/// CInPacket::DecodeStr
		/// Returns the unicode string at the iterator position, and moves the iterator forwards accordingly
		/// </summary>
		/// <returns></returns>
		public string DecodeStr()
		{
			// The 2-byte prefix counts UTF-16 code units, not bytes. For example, a prefix of 3
			// reads 6 bytes.
			int nLenVal = this.Decode2() * 2;
			string sVal = Encoding.Unicode.GetString(m_Buff, Position, nLenVal);
			Position += nLenVal;
			return sVal;
		}

		/// <summary>
		/// CInPacket::DecodeFloat
		/// Returns the floating point value at the iterator position, and moves the iterator forwards accordingly
		/// </summary>
		/// <returns></returns>
		public float DecodeFloat()
		{
			float retVal = BitConverter.ToSingle(m_Buff, Position);
			Position += 4;
			return retVal;
		}

		/// <summary>
		/// Returns the DateTime object at the iterator position, and moves the iterator forwards accordingly
		/// </summary>
		/// <returns></returns>
		public DateTime DecodeDateTime()
		{
			// Reads eight 2-byte fields, 16 bytes in all. The day of week is read only to move the
			// cursor past it.
			int nYear = this.Decode2();
			int nMonth = this.Decode2();
			int nDayOfWeek = this.Decode2();
			int nDay = this.Decode2();
			int nHour = this.Decode2();
			int nMinute = this.Decode2();
			int nSecond = this.Decode2();
			int nMilliseconds = this.Decode2();

			DateTime pTime;
			try
			{
				pTime = new DateTime(nYear, nMonth, nDay, nHour, nMinute, nSecond, nMilliseconds);
			}
			catch (Exception e)
			{
				TelraTix.Logger.Log(string.Format("[InPacket::DecodeDateTime] nYear[{0}] nMonth[{1}] nDay[{2}] nHour[{3}] nMinute[{4}] nSecond[{5}]", nYear, nMonth, nDay, nHour, nMinute, nSecond));
				TelraTix.Logger.Log("[NetworkModule::DecodeDateTime] DateTime error = " + e.ToString());

				// If the fields form no valid date, the current local time is returned. The cursor
				// has still moved past all 16 bytes.
				pTime = DateTime.Now;
			}

			return pTime;
		}
	}
}
