/*
 * Holds shared packet sizes and two buffer helpers. HEADERSIZE of 6 matches the 2-byte type plus
 * 4-byte length that InPacket reads before the body. EnlargeBuffer grows an array in place through
 * its ref parameter, and EncodeBuffer copies bytes into a destination at an offset.
 */
using System;

namespace NetworkModule
{
	/// <summary>
	/// CPreparer 클래스
	/// Packet을 변환하는 Class.
	/// 모바일에서는 32bit 체제를 사용함으로 inline으로 사용함 (이동성 확보)
	/// </summary>
	public class Preparer
	{
		public static ushort INITIAL_BUFFSIZE = 128;
		public static byte HEADER_SIZE = 6;
		public static int HEADERSIZE = 6;
		public static int SOCKET_BUFFSIZE = 1460;
		public static int RECVDATA_MAXSIZE = 1024 * 1024;

		/// <summary>
		/// Buffer size를 늘림.
		/// </summary>
		/// <param name="abBuff">입력 버퍼 (base)</param>
		/// <param name="uIdx">입력 버퍼 (main buffer)</param>
		/// <param name="uSize">입력 버퍼 (buffer size)</param>
		public static void EnlargeBuffer(ref byte[] abBuff, uint uIdx, uint uSize)
		{
			uint uBuffLen = (uint)abBuff.Length;

			//최대 들어갈 수 있는 버퍼 크기 보다 데이터의 크기가 크면 ...
			if (uIdx + uSize > uBuffLen)
			{
				// Doubles the length until the data fits. For example, with length 128, index 120
				// and size 20, 140 > 128 doubles once to 256. Existing bytes are kept at the same
				// offsets.
				while (uIdx + uSize > uBuffLen)
					uBuffLen *= 2;

				byte[] pTemp = new byte[uBuffLen];
				abBuff.CopyTo(pTemp, 0);
				abBuff = pTemp;
			}
		}

		/// <summary>
		/// 패킷을 인코딩함
		/// </summary>
		/// <param name="pSrc">입력 버퍼 (source)</param>
		/// <param name="uSize">입력 버퍼 (size)</param>
		/// <param name="pDes">출력 버퍼 (destination)</param>
		/// <param name="uIdx">입력 버퍼 (index)</param>
		/// <returns>인코딩 하는 값.</returns>
		public static uint EncodeBuffer(ref byte[] pSrc, uint uSize, ref byte[] pDes, uint uIdx)
		{
			// Buffer.BlockCopy throws if pDes lacks room for uSize bytes after uIdx. The return
			// value is the number of bytes copied.
			Buffer.BlockCopy(pSrc, 0, pDes, (int)uIdx, (int)uSize);

			return uSize;
		}
	}
}
