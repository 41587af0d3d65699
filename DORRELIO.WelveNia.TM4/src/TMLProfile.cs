/*
 * Profiles a tml file as a list of ChunkProfile entries, one per contiguous run of bytes, so two
 * profiles can be compared chunk by chunk. The stream constructor checks the header and cuts
 * everything before the layout offset into pieces of at most 4096 bytes, breaking at the entity
 * and attribute offsets. It then packs the variable-size objects that follow into 4096-byte
 * buffers. Because chunks cover the file in order without gaps, GetFileOffset works from sizes
 * alone and IndexOf finds a chunk by its hash.
 */
using System;
using System.Collections;
using System.IO;

namespace DORRELIO.WelveNia.TM4
{
	/// <summary>
	/// Stores the checksums and sizes of each chunk of the TML
	///  There are variable size chunks but the sizes are stored in the profile
	/// </summary>
	public class TMLProfile
	{
		public ArrayList m_parts;		// list of ChunkProfile

		public ChunkProfile this[int index] {
			get { return (ChunkProfile)m_parts[index]; }
		}

		/// <summary>
		/// Sums the sizes of all earlier parts; with sizes 4096, 4096 and 100, part 2 starts at
		/// 8192.
		/// </summary>
		public int GetFileOffset(int partIndex) {
			// parts are contiguous so calculating location is easy
			int offset = 0;
			for (int index=0;  index<partIndex;  index++) {
				ChunkProfile prof = (ChunkProfile)m_parts[index];
				offset += prof.m_size;
			}
			return offset;
		}

		/// <summary>
		/// Returns the first part at or after startingIndex whose first four hash bytes equal those
		/// of profile, or -1; sizes are not compared.
		/// </summary>
		public int IndexOf(ChunkProfile profile, int startingIndex) {
			// search through parts for a matching checksum
			for (int i=startingIndex;  i<m_parts.Count;  i++) {
				ChunkProfile cp = (ChunkProfile)m_parts[i];
				for (int j=0;  j<4;  j++) {
					if (cp.m_hash[j] != profile.m_hash[j]) {
						break;
					}
					else if (j == 3) {
						return i;
					}
				}
			}
			return -1;
		}



		public TMLProfile()
		{
			m_parts = new ArrayList();
		}

		public void Add(ChunkProfile chunk) {
			m_parts.Add(chunk);
		}


		public TMLProfile (BinaryReader reader)
			// this attempts to profile a tml file by chopping it
			// into chunks, generating a checksum for each and
			// tracking those checksums and the chunk size
		{
			m_parts = new ArrayList();

			reader.BaseStream.Position = 0;
			// The file must begin with the bytes t, m and l; otherwise, or when the layout section
			// ends past the stream, the profile is left empty.
			byte[] bytes = reader.ReadBytes(4);
			if (bytes[0] != (byte)'t' || bytes[1] != (byte)'m' || bytes[2] != (byte)'l') {
				return;
			}
			int entityOffset = reader.ReadInt32();
			reader.ReadInt32();					// context
			int attributeOffset = reader.ReadInt32();
			reader.ReadInt32();					// name
			int layoutOffset = reader.ReadInt32();
			int layoutSize = reader.ReadInt32();
			int endOffset = layoutOffset + layoutSize;
			if (endOffset > reader.BaseStream.Length) {
				return;
			}
			reader.BaseStream.Position = 0;

			int end = entityOffset;
			// Cuts the bytes before entityOffset into 4096-byte pieces plus a remainder, e.g.
			// 4096, 4096 and 1808 for an offset of 10000; the next two loops continue from the
			// current position, so the offsets must increase.
			while (reader.BaseStream.Position < end) {
				int read = end - (int)reader.BaseStream.Position;		// read in 4k chunks
				if (read > 4096)
					read = 4096;

				bytes = reader.ReadBytes(read);
				if (bytes == null || bytes.Length == 0)
					break;
				ChunkProfile prof = new ChunkProfile(bytes);
				m_parts.Add(prof);
			}

			end = attributeOffset;
			while (reader.BaseStream.Position < end) {
				int read = end - (int)reader.BaseStream.Position;
				if (read > 4096)
					read = 4096;

				bytes = reader.ReadBytes(read);
				if (bytes == null || bytes.Length == 0)
					break;
				ChunkProfile prof = new ChunkProfile(bytes);
				m_parts.Add(prof);
			}

			end = layoutOffset;
			while (reader.BaseStream.Position < end) {
				int read = end - (int)reader.BaseStream.Position;
				if (read > 4096)
					read = 4096;
				bytes = reader.ReadBytes(read);
				if (bytes == null || bytes.Length == 0)
					break;
				ChunkProfile prof = new ChunkProfile(bytes);
				m_parts.Add(prof);
			}

			// profile entity sections
			// these sections are variable size and should be chopped up
			// into 4k chunks but could attempt to be aligned with the hashtable sections
			int hashSectionCount = 0;
			ChunkProfile profile = null;
			byte[] allBytes = new byte[4096];
			int allBytesSize = 0;
			while (reader.BaseStream.Position < endOffset) {	
				int pos = (int)reader.BaseStream.Position;
				
				// peek at data for extended object
				bytes = reader.ReadBytes(4);
				// Each object must start with T and hold its length in the four bytes after 28
				// header bytes; the position is reset so that length is read from the object's
				// start.
				if (bytes[0] != (byte)'T') {
					throw new Exception("Error profiling Entity section of tml");
				}
				reader.ReadBytes(24);
				int len = reader.ReadInt32();
				reader.BaseStream.Position = pos;

				// expand object into allBytes in 4k chunks
				for (int i=0;  i<len;  i += 4096) {
					int read = len - i;
					if (read > 4096)
						read = 4096;

					// ChunkProfile out current allBytes
					if (allBytesSize + read > 4096 || hashSectionCount % 8 == 0) {
						if (allBytesSize > 0) {
							// make a new profile when the buffer is full or every 8 objects
							profile = new ChunkProfile(allBytes, allBytesSize);
							m_parts.Add(profile);
							allBytesSize = 0;
						}
					}

					// add a section to allBytes
					bytes = reader.ReadBytes(read);
					// A short read returns at once, leaving any buffered bytes unprofiled.
					if (bytes == null || bytes.Length == 0) 
						return;
					Array.Copy(bytes, 0, allBytes, allBytesSize, bytes.Length);
					allBytesSize += bytes.Length;
				}

				hashSectionCount++;
			}
			
			// Profiles whatever is still buffered after the last object.
			if (allBytesSize > 0) {
				// add remnand of object data
				profile = new ChunkProfile(allBytes, allBytesSize);
				m_parts.Add(profile);
				allBytesSize = 0;
			}
		}
	}

}
