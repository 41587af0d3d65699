/*
 * STAND-IN: replaces the outside CodeProject.CRC32 class (a HashAlgorithm that 002's ChunkProfile
 * creates), which can't be had. It hands the checksum to System.IO.Hashing's CRC-32 and gives
 * its four bytes as the hash.
 */
using System.Security.Cryptography;

namespace CodeProject
{
	public class CRC32 : HashAlgorithm
	{
		private System.IO.Hashing.Crc32 crc = new System.IO.Hashing.Crc32();

		public CRC32()
		{
			HashSizeValue = 32;
		}

		public override void Initialize()
		{
			crc.Reset();
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			crc.Append(new System.ReadOnlySpan<byte>(array, ibStart, cbSize));
		}

		protected override byte[] HashFinal()
		{
			return crc.GetCurrentHash();
		}
	}
}
