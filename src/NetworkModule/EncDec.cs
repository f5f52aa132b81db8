/*
 * Scrambles bytes reversibly. Encrypt swaps each adjacent pair of bits in a byte and then XORs it
 * with the low byte of a linear congruential sequence; Decrypt does the XOR first and then swaps
 * back. Both advance the key once per byte and return the advanced key, so a caller can pass that
 * key back in to continue the same stream across buffers. Source and destination may be the same
 * array because each byte is read before it is written.
 */
using System;
using System.Security.Cryptography;

namespace NetworkModule
{
	/// <summary>
	/// CEncDec 클래스
	/// 암호화/복호화 관련 class.
	/// </summary>
	public class EncDec
	{
		/// <summary>
		/// Encrypt
		/// </summary>
		/// <param name="abDes">암호화 대상 버퍼</param>
		/// <param name="uDesIdx">버퍼 Index</param>
		/// <param name="abSrc">암호화 버퍼</param>
		/// <param name="uSrcIdx">버퍼 Index</param>
		/// <param name="uLen">암호화할 버퍼 길이</param>
		/// <param name="uEncKey">암호화 Key</param>
		/// <returns>암호화에 사용한 Key</returns>
		public static uint Encrypt(ref byte[] abDes, uint uDesIdx, byte[] abSrc, uint uSrcIdx, uint uLen, uint uEncKey)
		{
			for (uint i = 0; i < uLen; ++i)
			{
				// Swaps each even bit with the odd bit next to it. For example, 0xB4 gives
				// (0xA0>>1)|(0x14<<1) = 0x50|0x28 = 0x78. Doing the swap twice restores the byte,
				// which is what Decrypt relies on.
				abDes[i + uDesIdx] = (byte)(((abSrc[i + uSrcIdx] & 0xAA) >> 1) | ((abSrc[i + uSrcIdx] & 0x55) << 1));
				abDes[i + uDesIdx] ^= (byte)CrtRand(ref uEncKey);
			}

			return uEncKey;
		}

		/// <summary>
		/// Decrypt
		/// </summary>
		/// <param name="abDes">복호화 대상 버퍼</param>
		/// <param name="uDesIdx">버퍼 Index</param>
		/// <param name="abSrc">복호화 버퍼</param>
		/// <param name="uSrcIdx">버퍼 Index</param>
		/// <param name="uLen">복호화할 버퍼 길이</param>
		/// <param name="uDecKey">암호화 Key</param>
		/// <returns>암호화에 사용한 Key</returns>
		public static uint Decrypt(ref byte[] abDes, uint uDesIdx, byte[] abSrc, uint uSrcIdx, uint uLen, uint uDecKey)
		{
			for (uint i = 0; i < uLen; ++i)
			{
				// The key must match the key Encrypt received for the same byte offset, or every
				// later byte decodes wrongly.
				abDes[i + uDesIdx] = (byte)(abSrc[i + uSrcIdx] ^ CrtRand(ref uDecKey));
				abDes[i + uDesIdx] = (byte)(((abDes[i + uDesIdx] & 0xAA) >> 1) | ((abDes[i + uDesIdx] & 0x55) << 1));
			}

			return uDecKey;
		}

		/// <summary>
		/// CrtRand
		/// 주어진 시드 값에서 난수 발생
		/// </summary>
		/// <param name="uSeed">seed 값</param>
		/// <returns>리턴 값은 원래 seed 값</returns>
		public static uint CrtRand(ref uint uSeed)
		{
			uint uTempSeed = uSeed;
			// uint arithmetic wraps modulo 2^32. The old seed is returned, so the first byte is
			// XORed with the low byte of the key as given.
			uSeed = (uSeed * 214013) + 2531011;

			return uTempSeed;
		}
	}
}
