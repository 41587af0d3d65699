/*
 * Pairs a byte count with a CRC32 hash of those bytes, either supplied directly or computed from a
 * buffer.
 */
using System.Security.Cryptography;
using CodeProject;

namespace DORRELIO.WelveNia.TM4
{
	/// <summary>
	/// ChunkProfile gives a checksum of a chunk of data as well as its size
	/// </summary>
	public class ChunkProfile
	{
		public int m_size;
		public byte[] m_hash;

		public ChunkProfile()
		{
		}

		public ChunkProfile(int size, byte[] hash)
		{
			m_size = size;
			m_hash= hash;
		}

		/// <summary>
		/// Hashes only the first size bytes, so a partly filled reusable buffer can be profiled.
		/// </summary>
		public ChunkProfile(byte[] data, int size) {
			m_size = size;
			HashAlgorithm enc = new CRC32();
			m_hash = enc.ComputeHash(data, 0, size);
		}

		public ChunkProfile(byte[] data) {
			m_size = data.Length;
			HashAlgorithm enc = new CRC32();
			m_hash = enc.ComputeHash(data);
		}
	}
}
