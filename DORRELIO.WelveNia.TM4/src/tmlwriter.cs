/*
 * Serializes a TM4Layer into one binary stream made of a fixed header with a field layout and
 * layer defaults, then optional heap and symbol blocks, INI-style property text padded to 512
 * bytes, fixed-length feature records, a sorted feature-number index, and tile blocks holding
 * geometry and label entities. Each section method appends at the current position and then seeks
 * back to a fixed header slot to store the section's offset and length. Because of that, write()
 * must run the header first and the sections in its order. calculateEntityOffsets gives every
 * entity its byte offset inside its tile before features are written, because feature records and
 * sibling links refer to those offsets. writeEntities then checks each tile's written size against
 * that plan.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;

namespace DORRELIO.WelveNia.TM4
{
      /// <summary>
      /// Holds a writer and a layer only for one write call; each public method replaces both
      /// before writing, so an instance can be reused.
      /// </summary>
      public class TMLWriter
      {
 
		//
		//
		//   Private Data
		//
		//

		private const int MAXENTSIZE = 513000;
        /// <summary>
        /// Shared by every section method. Its stream must be seekable, because header slots are
        /// filled in after each section is written.
        /// </summary>
        private BinaryWriter writer;
		private TM4Layer m_layer;
		/// <summary>
		/// Zero to three bytes appended after each feature record so records reach the four-byte
		/// multiple set in writeRecordLayout; writeFeatures reads it.
		/// </summary>
		private int m_recordPadLength;
		/// <summary>
		/// Number of fields actually written into the layout table, at most 200; writeFeatures
		/// visits m_flds only up to this count.
		/// </summary>
		private int m_fldCount;


		//
		//
		//   Public Methods
		//
		//

		public TMLWriter()
		{
			
		}

		/// <summary>
		/// Truncates the stream and writes from position zero, so the stream must support SetLength
		/// and seeking. The writer is neither flushed nor closed, and the stream stays open for the
		/// caller.
		/// </summary>
		public void WriteToStream(TM4Layer layer, System.IO.Stream stream)
		{
   		    stream.SetLength(0);

            m_layer = layer;
			stream.Position = 0;
			writer = new BinaryWriter(stream);

			write();
		}

		/// <summary>
		/// Creates or overwrites the file, writes the layer, then flushes and closes the underlying
		/// file stream.
		/// </summary>
		public void WriteToFile(TM4Layer layer, string fileName)
		{
            m_layer = layer;
            writer = new BinaryWriter(File.Create(fileName));
            try
            {
                write();
                writer.BaseStream.Flush();
            }
            finally
            {
                writer.BaseStream.Close() ;
            }
		}

		/// <summary>
		/// The order is required. Sections seek back into the header, so it must exist first.
		/// writeRecordLayout, called from the header, sets m_fldCount and m_recordPadLength for
		/// writeFeatures. calculateEntityOffsets must come before writeFeatures and writeEntities
		/// because both read the offsets and tile sizes it assigns.
		/// </summary>
		private void write()
		{

            writeHeader();
            writeHeap();
            writeSymbolBlock();
			writeALS();
            calculateEntityOffsets();
			writeFeatures();
			writeIndex();
			writeEntities();

		}


  
		//
		//
		//   Section Write Methods
		//
		//

		private void writeHeader()
		{
			int filler = 0;
			int blockCount = 0;
			byte[] bytearray;

			// Write raveLib- compatible file header info
			TMLIO.writeNTS(writer,"tml", 4);
			// These zero ints, from offset 4 to 27, are overwritten later: writeFeatures stores
			// its offset and length at 4, writeIndex at 12 and writeEntities at 20.
			writer.Write(blockCount);
			writer.Write(filler);
			writer.Write(filler);
			writer.Write(filler);
			writer.Write(filler);

			// leave space for fileTime()
			writer.Write(filler);

			TMLIO.writeNTS(writer, m_layer.m_password, 16);
			writer.Write((int)0);

			TMLIO.writeNTS(writer, m_layer.m_shortLabelFormat, 100);
			TMLIO.writeNTS(writer, m_layer.m_longLabelFormat, 100);

			int i;
			uint lFlags = 0;
			// Bit 0 of the layer flags marks a layer that needs the password to be viewed; no
			// other bit is ever set here.
			if (m_layer.m_passwordRequiredToViewLayer)
				lFlags |= 1;
			writer.Write(lFlags);
			for(i = 0; i < 8; i++)
				writer.Write(filler);
			bytearray = new byte[251];
			writer.Write(bytearray);
			writer.Write(m_layer.m_featureCodingFlags);

			TMLIO.writeProjection(writer,m_layer.m_projection);

            writer.Write(m_layer.m_tileWidth);

			writer.Write(filler);
			writer.Write(filler);
			writer.Write(filler);
			writer.Write(filler);
			writer.Write(filler);
			writer.Write(filler);

            bytearray = new byte[24];
			writer.Write(bytearray);  // reserved[4]

			writer.Write((short)0);     // LHeaderStruct
            writer.Write((short)2);     // LHeaderStruct

            bytearray = new byte[52];
			writer.Write(bytearray);   // reserved2


			writer.Write((int)0);		//  referenceStats

			// The count includes deleted features, since writeFeatures writes a record for every
			// table entry.
			writer.Write((int)m_layer.m_ftrTable.Count);

			// Write TM5 specific info

			writeRecordLayout();
			// The record layout and layer attributes follow directly in the header, so their sizes
			// fix where the later sections begin.
			writeLayerAttributes();

			
			return;
		}

		/// <summary>
		/// Writes a fixed-size block of layer defaults. Apart from the layer name every value is a
		/// constant, so this block does not carry the layer's own colors or label settings.
		/// </summary>
		private void writeLayerAttributes()
		{
			byte[] bytearray;
			sbyte[] sbytearray;
			int filler = 0;


			TMLIO.writeNTS(writer,"",128);                       // name
			string layerName = m_layer.GetProperty("DefaultAttributes.LayerName");
			// An empty DefaultAttributes.LayerName property falls back to Layer1.
			if (layerName == "")
                layerName = "Layer1";
            TMLIO.writeNTS(writer, layerName, 32);
            bytearray = new byte[988];
			writer.Write(bytearray);      // reserved

			bytearray = new byte[64];
			writer.Write(bytearray);			// credit[64];

			TMLIO.writeColor(writer, System.Drawing.Color.Blue);                 // plineColor
			TMLIO.writeColor(writer, System.Drawing.Color.Blue);                 // areaColor
			TMLIO.writeColor(writer, System.Drawing.Color.Red);                  // labelColor

			// Uncast literals like these are written as 32-bit ints, while markerCode and
			// imagePixelsPerMeter below are cast to 16 bits.
			writer.Write(12);			// labelHeight;
			writer.Write(1);			// labelStyle;

			writer.Write(0);			// labelMinEditScale;
			writer.Write(250);			// labelMaxEditScale;

			writer.Write(2);			// labelSource;  text

			writer.Write(0);			// defLinkDataHandle
			writer.Write(50);			// markerScale;
			writer.Write(14);			// attributeFormat;
			writer.Write(filler);		// extendedFormatFlags;  
			writer.Write((short)999);	// markerCode;
			writer.Write((short)2);		// imagePixelsPerMeter;
			bytearray = new byte[260];
			writer.Write(bytearray);	// reserved[260];

			sbytearray = new sbyte[6];
			sbytearray[0] = 4;			// lStdPriority;
			sbytearray[1] = 6;			// rStdPriority;
			sbytearray[2] = -3;			// aLeftOffset;
			sbytearray[3] = -3;			// pLeftOffset;
			sbytearray[4] = 3;			// aRightPriority;
			sbytearray[5] = 3;			// pRightPriority;

			// Each sbyte is written as one byte, so negative offsets are kept in two's complement.
			foreach(sbyte sbyt in sbytearray)
    			writer.Write(sbyt);

			bytearray = new byte[502];      // reserved[502];
			writer.Write(bytearray);	

			bytearray = new byte[16];      // tArrived[16];  // added in tml 2.02
			writer.Write(bytearray);
				
			return;
		}

		/// <summary>
		/// Writes the 8-byte layout header as placeholders, then one 48-byte entry per stored
		/// field: a 20-byte name, five shorts, two bytes and 16 bytes of type-specific data. Blank
		/// entries follow up to 200, and then the method seeks back to fill in the header. Field
		/// offsets begin at 16 because writeFeatures puts a 16-byte prefix in front of each
		/// record's field values.
		/// </summary>
		private void writeRecordLayout()
		{
			int count;
			int recordLength;
            // Remembered so the four placeholder shorts can be overwritten once the record length
            // and field count are known.
            int recordOffset = (int)writer.BaseStream.Position;
            int endPosition;
            int len;
			fldLayout fld;
			int fMax;

            writer.Write((short)0);   // recordLength - overwritten later

			writer.Write((short)0);   // field count - overwritten later


			writer.Write((short)0);   // storageFormat

			writer.Write((short)0);   // eofTileThreshold - overwritten w/ sortfldcount

			m_fldCount = 0;

			recordLength = 16;

			// go through fields writing layout
			fMax = m_layer.m_flds.Length;
			// The layout table has room for exactly 200 entries, so any further fields are
			// ignored.
			if (fMax > 200)
				fMax = 200;
			for (count = 0;count < fMax; count++)
			{
					fld = m_layer.m_flds[count];

					switch(fld.type)
					{
						// Virtual fields get no entry and are not counted in m_fldCount.
						case fldTypes.VIRTUALFTRN : continue;
						case fldTypes.CALCLENGTHTYPE:
						case fldTypes.CALCAREATYPE:
						case fldTypes.AREASEARCHTYPE:
						// Computed and linked fields take no bytes in a record; they only take a
						// layout entry.
						case fldTypes.LINKTYPE:	len = 0; break;
						case fldTypes.DOUBLETYPE: len = 8; break;
						case fldTypes.INTTYPE:		//these types use a long internally
						case fldTypes.FLOATTYPE:
						case fldTypes.DATETYPE :
						case fldTypes.TIMETYPE :
						case fldTypes.AUTONUMTYPE  : len = 4; break;
						case fldTypes.YESNOTYPE	 : len = 1; break;
						case fldTypes.CHARTYPE	 : len = fld.maxLen + 1; break;
						// Unknown types keep their storageLen, and writeFeatures relies on that
						// length when it writes their raw bytes.
						default : len = fld.storageLen; break;		// fall back in case of unknown types
					}

					// A field that would bring the record to 4096 bytes or more ends the layout,
					// and every later field is dropped with it. For example, at recordLength 4000
					// a CHARTYPE with maxLen 99 needs 100 bytes and stops the loop.
					if (recordLength + len >= 4096)
						break;

					// write iNFO
					TMLIO.writeNTS(writer,fld.name,20);
					writer.Write((short)fld.type);
					// The field's byte offset within a record is the running record length.
					writer.Write((short)recordLength);
					writer.Write((short)len);
					writer.Write((short)fld.flags);
					writer.Write((short)fld.increment);
					writer.Write((byte)fld.dupfldnum);
					writer.Write((byte)fld.inputmethod);

					// write unionData

					if (fld.unionDataForUnknownTypes == null)
						fld.unionDataForUnknownTypes = new byte[16];
					// A null union array was replaced above by 16 zero bytes, so the slices always
					// have data. Link, autonumber and calculated fields write their own leading
					// value followed by bytes 4 to 15 of the stored union, and area-search fields
					// write a 16-byte layer name.
					switch(fld.type)
					{
						case fldTypes.LINKTYPE :
							writer.Write(fld.linkDataHandle);
							writer.Write(fld.unionDataForUnknownTypes,4,12);
							break;
						case fldTypes.AUTONUMTYPE :
							writer.Write(fld.autonumnextvalue);
							writer.Write(fld.unionDataForUnknownTypes,4,12);
							break;
						case fldTypes.AREASEARCHTYPE :
							TMLIO.writeNTS(writer,fld.autoAreaSearchLayerName,16);
							break;
						case fldTypes.CALCLENGTHTYPE :
						case fldTypes.CALCAREATYPE :
							writer.Write(fld.autocalcunits);
							writer.Write(fld.unionDataForUnknownTypes,4,12);
							break;

						default :
							writer.Write(fld.unionDataForUnknownTypes);

							break;
					}
					

					recordLength += len;

					m_fldCount++;
			}

			// fill out remainder of layout;
			byte[] layoutBlank = new byte[48];
			// Pads the table to 200 entries of 48 bytes, so the data after it always begins at the
			// same distance from the layout start.
			for(count = m_fldCount; count < 200;count++)
				writer.Write(layoutBlank);

			// go back and write out recordLength
            endPosition = (int)writer.BaseStream.Position;
            writer.BaseStream.Position = recordOffset;

			// make recordLength a multiple of four bytes

			count = recordLength % 4;
			// Rounds up to a multiple of four and remembers the padding. For example, 42 bytes
			// gives 42 % 4 = 2, so the record becomes 44 bytes and each feature gets 2 pad bytes.
			if (count > 0)
			{
				recordLength += 4 - count;
				m_recordPadLength = 4 - count;
			}
			else
				m_recordPadLength = 0;

			// Overwrites the placeholders with the record length, the field count, a zero storage
			// format and the sort field count. The sort field count is clamped so it never exceeds
			// the fields written.
			writer.Write((short)recordLength);
			writer.Write((short)m_fldCount);
			writer.Write((short)0);
			count = m_layer.m_sortFieldCount;
			if (count > m_fldCount)
				count = m_fldCount;
			writer.Write((short)count);
			// Returns to the end of the table so the caller keeps appending.
			writer.BaseStream.Position = endPosition;
			return;
		}

		/// <summary>
		/// Writes the layer properties as INI-style text: first a [General] section holding every
		/// entry that does not start with '[', then one section for each entry that does.
		/// </summary>
		private void writeALS()
		{

            // Start of the text; it is both the base for the 512-byte padding and the offset
            // stored in the header.
            int offset = (int)writer.BaseStream.Position;
            int index;
            int diff;
            int siz;

			// beginning oF ALS data

			if (m_layer.m_layerProperties == null)
				m_layer.m_layerProperties = new ArrayList();
 
			// The General header is written even when the list is empty. A null list has already
			// been replaced on the layer by an empty one.
			TMLIO.writeNTS(writer,"[General]\r\n");
			// Empty strings are skipped in both passes.
			foreach(string data in m_layer.m_layerProperties)
			{
				if ((data.Length >= 1) && (data[0] != 91))	// it isn't a sufficient check for the header
				{										// we need to also make sure that there is a sufficient length
					TMLIO.writeNTS(writer,data + "\r\n");
				}
			}

			foreach(string data in m_layer.m_layerProperties)
			{
				if ((data.Length >= 1) && (data[0] == 91))	// it isn't a sufficient check for the header
				{										// we need to also make sure that there is a sufficient length
					// An entry such as [Colors]=Red=1 splits at its first '=' into a [Colors]
					// header line and a Red=1 line followed by a blank line. An entry without '='
					// is dropped.
					index = data.IndexOf("=");
					if (index > 0)
						{
							TMLIO.writeNTS(writer,data.Substring(0,index) + "\r\n");
							TMLIO.writeNTS(writer,data.Substring(index + 1) + "\r\n\r\n");
					}
				}
			}

			// finish w/ padding to a sector boundary
            index = (int)writer.BaseStream.Position;
			// Padding is measured from the section start: 700 bytes of text leaves 188 over 512,
			// so 324 zero bytes bring the section to 1024.
			diff = index - offset;
			siz = diff % 512;
			if (siz > 0)
				writer.Write(new byte[512 - siz]);

            index = (int)writer.BaseStream.Position;
			// update pointer to ALS data w/ space used for ALS data
			writer.BaseStream.Seek(620, 0);
			writer.Write(offset);
			writer.Write(index - offset);
			writer.BaseStream.Position = index;

		}

		/// <summary>
		/// Plans each tile: every entity gets its byte offset within the tile, starting after the
		/// tile header, and the tile's total size is kept in sizeUsed. The size used for each type
		/// must match exactly what writeEntities emits, or its size check throws.
		/// </summary>
		private void calculateEntityOffsets()
		{
			int count2;
			int count3;
			TRecord tRec;
			int curOffset;
			ERecord eCur;
			ERecord eNew;

			for (int i=0; i<m_layer.m_tileTable.Count; i++)
			{
				// pack features into tile to make as large as possible
				tRec = (TRecord)m_layer.m_tileTable[i];
				// 76 is the size of the header that writeTile writes.
				curOffset = 76;
				// ecount is read on every pass, so entities appended by a split below are also
				// sized in this loop.
				for (count3 = 0;count3 < tRec.ecount;count3++)
				{
					eCur = tRec.ents[count3];
					eCur.offset = curOffset;
					// 28 bytes is an empty entity, which writeEntities emits whenever the
					// type-specific checks fail.
					int localEntSize = 28;

					switch(eCur.etype)
					{
						case TMEnt.GEOM :
						case TMEnt.POLYGON :

							if (eCur.geom == null)
								break;

							// determine if ent will fit into allocated space
							count2 = eCur.geom.Length / 2;				// (type, data)
							if (count2 < 1)
								break;								// don't allocate the invalid calculation.


							bool split = true;
							while(split)
							{
								split = false;
								localEntSize = 0;
								for (count2 = 0;count2 < eCur.geom.Length; count2 += 2)
								{
									HPoint[] parcelOfPoints = (HPoint[])eCur.geom[count2+1];
									// Each part costs 40 bytes plus 4 per point. The first part
									// shares the 28-byte entity header and adds 12 bytes of origin
									// and count. Every later part also carries 28 blank bytes
									// before the same 12.
									localEntSize += 40 + 4*parcelOfPoints.Length;
									// With parts of 100000 points each, the running size is 400040
									// after the first part and 800080 after the second, over the
									// limit at count2 = 2. Parts from there on move to a new
									// entity, and the shortened one is sized again.
									if (localEntSize > MAXENTSIZE)
									{
										// we have to break this ent into two
										if (count2 > 0)
										{
											object[] eGeomKeep = new object[count2];
											for(int ig = 0; ig < count2;ig++)
												eGeomKeep[ig] = eCur.geom[ig] ;

											// create a new ent copy
											eNew = new ERecord();
											eNew.etype = eCur.etype;
											eNew.parent = eCur.parent;
											eNew.geom = new object[eCur.geom.Length - count2];
											for(int ig = 0;ig < eCur.geom.Length - count2;ig++)
												eNew.geom[ig] = eCur.geom[count2 + ig];

											// fix up current tile 
											eCur.geom = eGeomKeep;

											// link the new ent in
											eNew.nextSibling = eCur.nextSibling;
											// The new entity is added at the end of this tile's
											// list and inserted in the sibling chain right after
											// the current one, so following nextSibling reaches
											// both halves in order.
											entid eeid = new entid();
											eeid.tile = i;
											eeid.ent = tRec.ecount;
											eCur.nextSibling = eeid;

											// add the ent to the list
											if (tRec.ecount >= tRec.edim)
												tRec.edim += 32;
											tRec.ents[tRec.ecount] = eNew;
											tRec.ecount++;

											// now calculate the shortened ent again
											split = true;
											break;
										}
										else
										{
											// A first part that alone exceeds the limit cannot be
											// split, so the entity becomes an empty 28-byte entity
											// and its geometry is discarded.
											eCur.etype = '*';
											localEntSize = 28;
											eCur.geom = null;
											break;
										}
									}
								}
							}

							break;
                        // Text, symbol, field and K entities have fixed sizes of 76, 60, 44 and
                        // 256 bytes, matching the size values written in writeEntities. Without
                        // enough geometry they stay at 28.
                        case TMEnt.ITEXT :
							if (eCur.geom == null)
								break;
							localEntSize = 28 + 48;									// everything but "E" record
						break;

                        case TMEnt.SYMBOL :
							if (eCur.geom == null || eCur.geom.Length < 2)
								break;
							localEntSize = 28 + 32;								// everything but "E" record
							break;

                        case TMEnt.CFIELD :
							if (eCur.geom == null || eCur.geom.Length < 4)
								break;
							localEntSize = 28 + 16;								// everything but "E" record
							break;

						case 'K' :
							if (eCur.geom == null || eCur.geom.Length < 3)
								break;
							localEntSize = 28 + 4 + 32 + 192;								// everything but "E" record
							break;

					}

					curOffset += localEntSize;
				}

				// sizeUsed includes the tile header, so a tile with no entities is 76 bytes.
				tRec.sizeUsed = curOffset;
			}
		}

		/// <summary>
		/// Appends the layer's raw heap bytes and records their offset and length at header offset
		/// 636. With no heap nothing is written and that slot is left as it was.
		/// </summary>
		private void writeHeap()
		{
			
            int position;
			if (m_layer.m_heap == null || m_layer.m_heap.Length < 1)
				return;
			
            position = (int)writer.BaseStream.Position;
			writer.Write(m_layer.m_heap);
            int endPosition = (int)writer.BaseStream.Position;
			writer.BaseStream.Position = 636;
			writer.Write(position);
			writer.Write(endPosition - position);
			writer.BaseStream.Position = endPosition;

		}

		/// <summary>
		/// Same scheme as writeHeap, using header offset 628 for the symbol block.
		/// </summary>
		private void writeSymbolBlock()
		{
			

            int position;
			if (m_layer.m_symbolBlock == null || m_layer.m_symbolBlock.Length < 1)
				return;
			
            position = (int)writer.BaseStream.Position;
			writer.Write(m_layer.m_symbolBlock);
            int endPosition = (int)writer.BaseStream.Position;
			writer.BaseStream.Position = 628;
			writer.Write(position);
			writer.Write(endPosition - position);
			writer.BaseStream.Position = endPosition;
		}

		/// <summary>
		/// Writes one fixed-length record per feature-table entry, in table order and including
		/// deleted ones. Each record is a 16-byte prefix, then the field values at the offsets laid
		/// out by writeRecordLayout, then the padding bytes.
		/// </summary>
		private void writeFeatures()
		{
            int position = (int)writer.BaseStream.Position;
            int count;
			int j;
			int stored;
            int fInt;

			for (count = 0;count < m_layer.m_ftrTable.Count;count++)
			{
				FRecord f = (FRecord)m_layer.m_ftrTable[count];

				// Deleted records begin with '*' written as a single byte; live ones begin with
				// zero.
				if (f.deleted)
					writer.Write('*'); 
				else
					writer.Write((byte)0);
				writer.Write((byte)f.symbolIndex);
				writer.Write(new byte[2]);
			
				// The record stores its own table position as the feature number, then the tile
				// and in-tile offset of its first entity; the offset is -1 when the tile is
				// negative.
				writer.Write(count);
				writer.Write(f.firstChild.tile);
				writer.Write(getEntOffset(f.firstChild));
			
				// the rest of this is field specific
				for(j = 0, stored = 0; j < m_layer.m_flds.Length && stored < m_fldCount; j++)
				{
					fldLayout fld = m_layer.m_flds[j];
					if (fld.type != fldTypes.VIRTUALFTRN)
						stored++;
					switch(fld.type)
						{
							// These types take no bytes in a record, matching the zero length they
							// got in the layout.
							case fldTypes.VIRTUALFTRN : continue;
							case fldTypes.CALCLENGTHTYPE:continue;
							case fldTypes.CALCAREATYPE : continue;
							case fldTypes.AREASEARCHTYPE : continue;
							case fldTypes.LINKTYPE: continue;
							case fldTypes.DATETYPE : 
								DateTime dt = (DateTime)f.fields[j];
								// Dates are packed as decimal digits YYYYMMDD into one int.
								fInt = dt.Day + dt.Month * 100 + dt.Year * 10000;
								writer.Write(fInt);
								break;
							case fldTypes.FLOATTYPE:
								double dbl = (double)f.fields[j];
								// Float fields are held as doubles but stored as 4-byte singles,
								// so precision is lost.
								writer.Write(Convert.ToSingle(dbl));
								break;
							case fldTypes.INTTYPE : 
							case fldTypes.AUTONUMTYPE :
								writer.Write((int)f.fields[j]);
								break;
							case fldTypes.TIMETYPE : 
								TimeSpan ts = (TimeSpan)f.fields[j];
								// Times are packed as HHMMSS, so 13:05:09 becomes 9 + 500 + 130000
								// = 130509; days and fractions of a second are dropped.
								fInt = ts.Seconds + ts.Minutes * 100 + ts.Hours * 10000;
								writer.Write(fInt);
								break;
							case fldTypes.YESNOTYPE	 : 
								bool bt = (bool)f.fields[j];
								if (bt)
									writer.Write((byte)1);
								else
									writer.Write((byte)0);
								break;
							case fldTypes.CHARTYPE	 : 
								// Text takes maxLen + 1 bytes, the length given to it in the
								// layout.
								TMLIO.writeNTS(writer, (string)f.fields[j], fld.maxLen + 1 );
								break;
							default :
								// different layout based upon original layout and file
								byte[] tempBytes = (byte[])f.fields[j];

								// A raw value whose length differs from the layout is replaced by
								// zeros, so the record keeps its size.
								if(tempBytes.Length == fld.storageLen)
								{
									writer.Write(tempBytes);
								}
								else 
								{		
									// stored data doesn't match the layout length, so write empty bytes of the layout length
									tempBytes = new byte[fld.storageLen];
									writer.Write(tempBytes);
								}
								break;
						}
				}
				if (m_recordPadLength > 0)
					writer.Write(new byte[m_recordPadLength]);
			}

			// update directory
            int endPosition = (int)writer.BaseStream.Position;
			writer.BaseStream.Position = 4;
			writer.Write(position);
			writer.Write(endPosition - position);
			writer.BaseStream.Position = endPosition;

		}

		/// <summary>
		/// Returns the offset assigned by calculateEntityOffsets, so it is only meaningful after
		/// that method has run. A negative tile means no entity and yields -1.
		/// </summary>
		private int getEntOffset(entid en)
		{
			if (en.tile < 0)
				return -1;
			TRecord T = (TRecord)m_layer.m_tileTable[en.tile];
			return T.ents[en.ent].offset;
		}

		/// <summary>
		/// Writes every feature number as an int in the order produced by SortBy(-1). It then
		/// records the block's offset and length at header offset 12 and the entry count at 724.
		/// </summary>
		private void writeIndex()
		{
			TMFtrSet fSet;
			int position = (int)writer.BaseStream.Position;
			int index;

			fSet = m_layer.SelectAllFtrs();
			fSet.SortBy(-1);
			foreach(int i in fSet.FtrNums)
			{
				writer.Write(i);
			}

            index = (int)writer.BaseStream.Position;

			// update directory for sort order
			writer.BaseStream.Position = 12;
			writer.Write(position);
			writer.Write(index - position);

			writer.BaseStream.Position = 724;
			writer.Write(fSet.FtrNums.Count);
			writer.BaseStream.Position = index;
		}

		/// <summary>
		/// Writes each tile as its 76-byte header followed by its entities in array order. Each
		/// entity starts with a one-byte type, 3 pad bytes, its size, the sibling's tile and offset
		/// and its parent. A missing or too-short geometry is written as a 28-byte empty entity
		/// instead. After each tile, the bytes written are compared with the planned sizeUsed.
		/// </summary>
		private void writeEntities()
		{
            int position = (int)writer.BaseStream.Position;
            int count1;
			int count2;
			int count3;
            int endPosition;

			TRecord T;

			LRect lr;
			LPoint lp;
			int i;
			short sh;
			TMEnt.TextAlignment ta;
			string stv;

			// write out all the ents
			for(count1 = 0; count1 < m_layer.m_tileTable.Count; count1++)
			{
				T = (TRecord) m_layer.m_tileTable[count1];
				
                // remember where the tile starts
                int startingPoint = (int)writer.BaseStream.Position;

				writeTile(T);

				// write ents
				for(count2 = 0;count2 < T.ecount; count2++)
				{
					ERecord e = T.ents[count2];

					switch(e.etype)
					{
						case TMEnt.GEOM :
						case TMEnt.POLYGON :

							if (e.geom == null || e.geom.Length < 2)
								goto default;

							// preliminary error checking should be done at calculateOffsets, but we don't know what the file sizes should be until then


							// write out ent data
							writer.Write(e.etype);
							writer.Write(new byte[3]);

							endPosition = 0;
							for (count3 = 0;count3 < e.geom.Length; count3 += 2)
							{
								HPoint[] parcelOfPoints = (HPoint[])e.geom[count3+1];
								// Adds up the same 40 bytes plus 4 per point that
								// calculateEntityOffsets used, and stores the total as the entity
								// size.
								endPosition += 40 + 2*2*parcelOfPoints.Length;
							}

							writer.Write(endPosition);
							writer.Write(count1);
							writer.Write(e.offset);
							writer.Write(e.nextSibling.tile);
							writer.Write(getEntOffset(e.nextSibling));
							writer.Write(e.parent);

							for (count3 = 0; count3 < e.geom.Length; count3 += 2)
							{
								// Parts after the first are preceded by 28 zero bytes, because the
								// first part shares the entity header.
								if (count3 > 0)
									writer.Write(new byte[28]);

								lp = (LPoint)e.geom[count3];
								HPoint[] pnts = (HPoint[])e.geom[count3 + 1];

								writer.Write(lp.x);
								// Every y coordinate is stored with its sign flipped, here, in the
								// other entities and in the tile extents.
								writer.Write(((-1) * lp.y));
								writer.Write(pnts.Length);

								foreach(HPoint pp in pnts)
								{
									writer.Write(pp.x);
									writer.Write(((short)(-1 * pp.y)));
								}
							}

							break;

						case '*' :
							goto default;

						case TMEnt.ITEXT :
							if (e.geom == null || e.geom.Length < 1)
								goto default;

							writer.Write(TMEnt.ITEXT);
							writer.Write(new byte[3]);
							writer.Write(0x4c); //76
							writer.Write(new byte[8]);
							writer.Write(e.nextSibling.tile);
							writer.Write(getEntOffset(e.nextSibling));
							writer.Write(e.parent);

							lr = (LRect) e.geom[0];
							writer.Write(lr.left);
							writer.Write((-1) * lr.top);
							writer.Write(lr.right);
							writer.Write((-1) * lr.bottom);

							writer.Write(new byte[32]);

							break;

						case TMEnt.CFIELD :
							if (e.geom == null || e.geom.Length < 4)
								goto default;
							//	size = 0x2C 

							writer.Write(TMEnt.CFIELD);
							writer.Write(new byte[3]);
							writer.Write(0x2C); //44
							writer.Write(new byte[8]); //8
							writer.Write(e.nextSibling.tile);
							writer.Write(getEntOffset(e.nextSibling));
							writer.Write(e.parent);

							lp = (LPoint)e.geom[0];
							writer.Write(lp.x);
							writer.Write((-1) * lp.y);
							i = (int)e.geom[1];
							writer.Write(i);
							sh = (short)e.geom[2];
							writer.Write(sh);
							ta = (TMEnt.TextAlignment)e.geom[3];
							writer.Write((short) ta);

							break;

						case 'K' :

							if (e.geom == null || e.geom.Length < 3)
								goto default;
							//	size = 0x100 = 256

							writer.Write('K');
							writer.Write(new byte[3]);
							writer.Write(0x100); //256
							writer.Write(new byte[8]); 
							writer.Write(e.nextSibling.tile);
							writer.Write(getEntOffset(e.nextSibling));
							writer.Write(e.parent);

							i = (int)e.geom[0];
							writer.Write(i);
							stv = (string)e.geom[1];
							TMLIO.writeNTS(writer,stv,32);
							stv = (string)e.geom[2];
							TMLIO.writeNTS(writer,stv,192);

							break;
						
						case TMEnt.SYMBOL :

							if (e.geom == null || e.geom.Length < 2)
								goto default;
							//	size = 0x3C = 60

							writer.Write(TMEnt.SYMBOL);
							writer.Write(new byte[3]);
							writer.Write(0x3C); //60
							writer.Write(new byte[8]);
							writer.Write(e.nextSibling.tile);
							writer.Write(getEntOffset(e.nextSibling));
							writer.Write(e.parent);

							lp = (LPoint)e.geom[0];
							writer.Write(lp.x);
							writer.Write((-1) * lp.y);
							i = (int)e.geom[1];
							writer.Write(i);
							writer.Write(new byte[20]);

							break;

						default :
							// write out NULLENT
							writer.Write('*');
							writer.Write(new byte[3]);
							// The empty entity writes -1 for the sibling tile, 0 for its offset
							// and -1 for the parent.
							writer.Write(0x1C); //28
							writer.Write(new byte[8]);
							writer.Write(-1);
							writer.Write((int)0);
							writer.Write(-1);
							break;
					}
				}

				// make sure our writing agrees with our calculation
				int j = (int)writer.BaseStream.Position - startingPoint;
				// Any difference between the bytes written and the size calculateEntityOffsets
				// planned stops the write with an exception.
				if ((j) != (int)T.sizeUsed)
				{
					throw new Exception("Tile Size Check failed writing TML file");
				}

			}

			// update directory
			endPosition = (int)writer.BaseStream.Position;
			// The entity block's offset and length go to header offset 20.
			writer.BaseStream.Position = 20;
			writer.Write(position);
			writer.Write(endPosition - position);
			writer.BaseStream.Position = endPosition;

		}

		/// <summary>
		/// Writes the 76-byte tile header that calculateEntityOffsets reserves: the type, padding,
		/// the header size, sizeUsed twice, and the extents with top and bottom negated.
		/// </summary>
		private void writeTile(TRecord T)
		{
			int tSize = 76;
			writer.Write(TMEnt.TILE);
			writer.Write(new byte[3]);
			writer.Write(tSize);
			writer.Write(new byte[20]);
			writer.Write(T.sizeUsed);
			writer.Write(T.sizeUsed);
			writer.Write(T.extents.left);
			writer.Write((T.extents.top * (-1)));
			writer.Write(T.extents.right);
			writer.Write(-T.extents.bottom);
			writer.Write(new byte[24]);
		}




      }
}
