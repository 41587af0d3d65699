/*
 * Reads a binary map layer, from a stream or a file, into a TM4Layer object, and supplies static
 * helpers for the format's fixed-width strings, colors, projection records and packed symbol
 * definitions. TM4Reader.LoadAll drives the load: readHeader parses the fixed header at set
 * offsets and records block offsets, field layouts and layer settings, and each later step seeks
 * to a block it recorded. Feature records and tiles of entities are then read into the layer's
 * tables. convertOffsets last rewrites their byte-offset links into entity indices, so it needs
 * both tables filled first. Malformed layer data mostly surfaces as exceptions, while loadSymbol
 * returns null instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace DORRELIO.WelveNia.TM4 {
	/// <summary>
	/// Stateless static helpers for the layer format, used by TM4Reader for strings and the
	/// projection record.
	/// </summary>
	public class TMLIO {
		public const int MAXSEGS = 128000;

		public const double YMETER = 44.95233791620995;
		public const double YFOOT = 13.7015;

		//-------------------------------------------------------------------------
		// writeProjection
		//-------------------------------------------------------------------------
		public static void writeProjection(BinaryWriter writer,TMProjection prj) {
			// The record written here is 20 description bytes, four single bytes (units, method,
			// datum, zone) and seven doubles, the same order readProjection consumes.
			writeNTS(writer,prj.Description,20);

			byte units,projmethod,reserved;
			switch(prj.ProjectionType){
			case ProjectionTypes.LatLon:
				units=0;
				projmethod=0;
				break;
			case ProjectionTypes.Lamberts:
				units=1; // Create layers in Survey Feet
				projmethod=1;
				break;
			case ProjectionTypes.TransMerc:
				units=1; // Create layers in Survey Feet
				projmethod=2;
				break;
			// Any other projection type is written as method 1, so readProjection hands it back as
			// Lamberts.
			default: // Must be custom Unit Types
				units=1;
				projmethod=1;
				break;
			}

			// Identify when falsing units are in meters so that we can set flag appropriately
			if(Math.Abs(prj.Units.UnitFractionOfMeter-1)<0.01){
				units=2;
			}

			writer.Write(units);
			writer.Write(projmethod);

			// readProjection accepts only 0 and 27 here, and every datum other than NAD27 is
			// written as 0, so all other datums read back as WGS84.
			switch(prj.Datum){
			case Datums.WGS84:
				reserved=0;
				break;
			case Datums.NAD27:
				reserved=27;
				break;
			default:
				reserved=0;
				break;
			}
			writer.Write(reserved);

			reserved=0;
			writer.Write(reserved);		// UTM zone number
			writer.Write(prj.Lat0);
			writer.Write(prj.Lon0);
			writer.Write(prj.falseeasting);
			writer.Write(prj.falsenorthing);
			writer.Write(prj.scalefactor);
			writer.Write(prj.Lat1);
			writer.Write(prj.Lat2);
		}

		//-------------------------------------------------------------------------
		// readProjection
		//-------------------------------------------------------------------------
		public static TMProjection readProjection(BinaryReader rdr) {
			byte[] b;
			TMProjection prj=new TMProjection();
			prj.Description=readNTS(rdr,20);

			// Unit codes map back as 0 to degrees, 2 to meters and any other value to survey feet.
			// The switch in writeProjection only produces 0 or 1, and the meters override only
			// produces 2.
			b=rdr.ReadBytes(1);
			switch(b[0]){
			case 0:
				prj.Units.Name="Decimal Degrees";
				prj.Units.UnitFractionOfMeter=0;
				break;
			case 2:
				prj.Units.Name="Meters";
				prj.Units.UnitFractionOfMeter=1;
				break;
			default:
				prj.Units.Name="Survey Feet";
				prj.Units.UnitFractionOfMeter=0.3048006096;
				break;
			}
			b=rdr.ReadBytes(1);
			switch(b[0]){
			case 0:
				prj.ProjectionType=ProjectionTypes.LatLon;
				break;
			case 1:
				prj.ProjectionType=ProjectionTypes.Lamberts;
				break;
			case 2:
				prj.ProjectionType=ProjectionTypes.TransMerc;
				break;
			default:
				throw new Exception("Map has unrecognized projection type");
			}

			b=rdr.ReadBytes(1);
			switch(b[0]){
			case 0:
				prj.Datum=Datums.WGS84;
				break;
			case 27:
				prj.Datum=Datums.NAD27;
				break;
			default:
				throw new Exception("Map has unrecognized datum");
			}

			// The zone byte is consumed only to keep the seven doubles aligned; writeProjection
			// always writes 0 here.
			rdr.ReadBytes(1);		// UTM zone number

			prj.Lat0=rdr.ReadDouble();
			prj.Lon0=rdr.ReadDouble();
			prj.falseeasting=rdr.ReadDouble();
			prj.falsenorthing=rdr.ReadDouble();
			prj.scalefactor=rdr.ReadDouble();
			prj.Lat1=rdr.ReadDouble();
			prj.Lat2=rdr.ReadDouble();
			return prj;
		}

		//-------------------------------------------------------------------------
		// readColor
		//-------------------------------------------------------------------------
		public static Color readColor(BinaryReader rdr){
			// The int is read little-endian, so its low byte is red, the next byte green and the
			// next blue, the same bytes writeColor emits in R, G, B, 0 order. A negative value
			// gives opaque black.
			int rgb=rdr.ReadInt32();
			if(rgb<0) rgb=0;

			// Example: 0x00FF8040 gives red 0x40, green 0x80 and blue 0xFF. The top byte is
			// dropped and alpha is always 255.
			Color c=Color.FromArgb(255,rgb%256,(rgb>>8)%256,(rgb>>16)%256);
			return c;
		}

		//-------------------------------------------------------------------------
		// writeColor
		//-------------------------------------------------------------------------
		public static void writeColor(BinaryWriter writer,Color color){
			writer.Write((byte)color.R);
			writer.Write((byte)color.G);
			writer.Write((byte)color.B);
			writer.Write((byte)0x00);
		}

		//-------------------------------------------------------------------------
		// readNTS
		//-------------------------------------------------------------------------
		public static string readNTS(BinaryReader rdr,int count){
			// Always consumes exactly count bytes, keeping the stream aligned with fixed-width
			// fields. It returns the characters before the first NUL, and at most count-1 of them,
			// since the last slot is treated as the terminator. Example: count 3 over bytes "ABC"
			// returns "AB".
			byte[] b=rdr.ReadBytes(count);
			char[] r=new char[count];
			int i;
			for(i=0;i<count;i++){
				if(b[i]==0 || i==count-1) break;
				// Each byte becomes the char with that code, so bytes above 127 map straight to
				// the Latin-1 range.
				r[i]=Convert.ToChar(b[i]);
			}
			return new string(r,0,i);
		}

		//-------------------------------------------------------------------------
		// writeNTS (for V8 or later files)
		//-------------------------------------------------------------------------
		public static void writeNTS(BinaryWriter writer,string s){
			// Writes the characters in the writer's own encoding with no terminator and no length
			// prefix, so a reader must know the length from elsewhere.
			if(s==null) s="";
			writer.Write(s.ToCharArray());
		}
		public static void writeNTS(BinaryWriter writer,string s,int count){
			// With count below 1 nothing is written at all, not even a terminator.
			if(count<1)return;
			if(s==null) s="";
			// Padding with NULs and then forcing the last slot to NUL always leaves a terminator.
			// A longer string is cut to count-1 characters, because only the first count encoded
			// bytes are written. Example: "ABCDE" with count 4 writes "ABC" and a NUL.
			char[] chars=s.PadRight(count,'\0').ToCharArray();
			chars[count-1]='\0';

			// ASCII encoding turns each non-ASCII character into a single '?', so the byte count
			// still matches the char count.
			byte[] b=System.Text.Encoding.ASCII.GetBytes(chars);
			writer.Write(b,0,count);
		}

		//-------------------------------------------------------------------------
		// signedValue
		//-------------------------------------------------------------------------
		public static int signedValue(byte b) {
			// Reinterprets the byte as two's complement, e.g. 200 becomes -56 and 127 stays 127.
			int i=(int)b;
			if(i>127) i-=256;
			return i;
		}

		//-------------------------------------------------------------------------
		// loadSymbol
		//-------------------------------------------------------------------------
		public static TMSymbol loadSymbol(byte[] b) {
			// Any exception, such as an index past the end of a short buffer, makes the method
			// return null instead of throwing.
			try {
				TMSymbol sym=new TMSymbol();
				// Entries are added in pairs: an int array whose first element is the element type
				// code, then that element's data (bitmap, point array or centre point).
				ArrayList group=new ArrayList();

				int i,c,units,temp1,temp2,temp3,temp4;
				SPoint pt;
				SPoint[] pts;

				int curPos;
				// The low three bits of the first byte pick the format. Code 5 is a whole-symbol
				// bitmap; anything else starts the element list read below.
				if((b[0]&7)==5) { // Background Bitmap
					if(b[3]!=0) return null; // Check for version number

					// Header bytes: 3 is a version that must be 0, 4 and 5 are width and height
					// (so each is at most 255), and 6 must be 16, matching the 16 palette entries
					// read next.
					int width=b[4];
					int height=b[5];
					int bpp=b[6];
					if(bpp!=16) return null;

					Bitmap bmp=new Bitmap(width,height,System.Drawing.Imaging.PixelFormat.Format4bppIndexed);
					System.Drawing.Imaging.ColorPalette palette=bmp.Palette;
					Color[] pal=palette.Entries;
					// The palette is 16 RGB triples starting at offset 10, 48 bytes, so pixel data
					// begins at offset 58.
					for(i=0;i<16;i++) pal[i]=Color.FromArgb(255,b[10+i*3],b[10+i*3+1],b[10+i*3+2]);
					bmp.Palette=palette;
					System.Drawing.Imaging.BitmapData bitmapData;
					Rectangle bounds=new Rectangle(0,0,width,height);
					bitmapData=bmp.LockBits(bounds,System.Drawing.Imaging.ImageLockMode.ReadWrite,System.Drawing.Imaging.PixelFormat.Format4bppIndexed);
					// The buffer is sized by the locked stride rather than by width, so the source
					// must already hold rows padded to that stride.
					byte[] pixelValues=new byte[Math.Abs(bitmapData.Stride)*bitmapData.Height];
					Array.Copy(b,58,pixelValues,0,pixelValues.Length);
                        
					System.Runtime.InteropServices.Marshal.Copy(pixelValues,0,bitmapData.Scan0,pixelValues.Length);
                        
					bmp.UnlockBits(bitmapData);
					// Rows are stored bottom-up, and flipping vertically puts the first stored row
					// at the bottom of the image.
					bmp.RotateFlip(RotateFlipType.RotateNoneFlipY);

					int[] a1=new int[2];
					a1[0]=5;
					// A little-endian 16-bit count at offsets 8 and 9. Zero makes the bitmap
					// pixel-sized; any other value makes the symbol use tenths of a foot.
					int bmppix_per_map_unit=b[8] + b[9]*256;
					a1[1]=bmppix_per_map_unit;
					group.Add(a1);
					group.Add(bmp);

					if(bmppix_per_map_unit>0) sym.Units=TMSymbol.SymbolUnits.TenthsOfFoot;
					else sym.Units=TMSymbol.SymbolUnits.Pixels;
				} else { // Normal Symbol
					// Scale factor for the point lists, 1 to 8, from bits 4 to 6. Bit 3 separately
					// picks the units.
					units=((b[0]>>4)&7)+1;
					if((b[0]&8)!=0) sym.Units=TMSymbol.SymbolUnits.TenthsOfFoot;
					else sym.Units=TMSymbol.SymbolUnits.Pixels;

					// Each element is a type byte and a total length byte followed by its data,
					// and the list ends at a zero type byte. The first element starts at byte 0,
					// so the header bits above share that element's type byte.
					for(curPos=0;b[curPos]!=0;curPos+=b[curPos+1]) {
						switch(b[curPos]&0x07) {
						case 0x05:
							break;
						case 0x06: // Operator
							break;
						case 0x01:
							// The length includes the two header bytes, and each point is two
							// signed bytes, so a length of 10 gives 4 points. Each coordinate is
							// multiplied by the scale factor.
							c=(b[curPos+1]-2)/2;
							pts=new SPoint[c];
							for(i=0;i<c;i++) {
								pts[i].x=(int)(signedValue(b[curPos+2+i*2])*units);
								pts[i].y=(int)(signedValue(b[curPos+2+i*2+1])*units);
							}
							group.Add(new int[]{1});
							group.Add(pts);
							break;
						case 0x02:
							group.Add(new int[]{2});
							c=(b[curPos+1]-2)/2;
							pts=new SPoint[c];
							for(i=0;i<c;i++) {
								pts[i].x=(int)(signedValue(b[curPos+2+i*2])*units);
								pts[i].y=(int)(signedValue(b[curPos+2+i*2+1])*units);
							}
							group.Add(pts);
							break;
						// A circle stored as two corner points. Example: corners (-4,-4) and (4,4)
						// give radius 4 centred at (0,0). These values are not scaled.
						case 0x03:
							temp1=signedValue(b[curPos+2]);
							temp2=signedValue(b[curPos+3]);
							temp3=signedValue(b[curPos+4]);
							temp4=signedValue(b[curPos+5]);
							group.Add(new int[]{3,Math.Abs(temp1-temp3)/2});
							pt=new SPoint();
							pt.x=(temp1+temp3)/2;
							pt.y=(temp2+temp4)/2;
							group.Add(pt);
							break;
						// Two raw end points, unscaled like the circle.
						case 0x04:
							group.Add(new int[]{4});
							pts=new SPoint[2];
							pts[0].x=signedValue(b[curPos+2]);
							pts[0].y=signedValue(b[curPos+3]);
							pts[1].x=signedValue(b[curPos+4]);
							pts[1].y=signedValue(b[curPos+5]);
							group.Add(pts);
							break;
						}
					}
				}

				// The group list is copied into a plain object array, so callers index entries in
				// the pair order described above.
				sym.Data=new object[group.Count];
				group.CopyTo((object[])sym.Data);
				return sym;
			} catch {
				return null;
			}
		}
	}

	//=========================================================================
	// class TM4Reader
	//=========================================================================
	public class TM4Reader {
		/// <summary>
		/// Byte offsets and lengths of the file's blocks, read by readHeader and used by each later
		/// read step to seek to its block.
		/// </summary>
		int ftrblockoffset;
		int ftrblocksize;
		int entblockoffset;
		int entblocksize;
		int iniblockoffset;
		int iniblocksize;
		int heapblockoffset;
		int heapblocksize;
		int symblockoffset;
		int symblocksize;
		/// <summary>
		/// Byte length of one feature record; readFeatures checks the summed field widths against
		/// it.
		/// </summary>
		int m_reclen;

		System.IO.BinaryReader reader;
		TM4Layer m_tml;
		string m_fileName;

		int fcount;
		/// <summary>
		/// Width in bytes of each column's slot in a feature record, indexed like m_tml.m_flds.
		/// </summary>
		int[] m_storeLens;
		/// <summary>
		/// Set only when this reader opened the file itself, so Close leaves a caller's stream
		/// open.
		/// </summary>
		bool m_autoClose;

		//---------------------------------------------------------------------
		// Constructor
		//---------------------------------------------------------------------
		internal TM4Reader(Stream rawLayerContents,TM4Layer tml){
			m_tml=tml;
			m_fileName="Stream";
			// The stream must be seekable, since the header and every block are reached by
			// seeking.
			rawLayerContents.Seek(0,SeekOrigin.Begin);
			reader=new BinaryReader(rawLayerContents);
			m_autoClose=false;
		}
		internal TM4Reader(string fileName,TM4Layer tml) {
			m_tml=tml;
			m_fileName=fileName;
			// FileShare.ReadWrite lets the file stay open for writing elsewhere while it is read.
			reader=new BinaryReader(File.Open(fileName,FileMode.Open,FileAccess.Read,FileShare.ReadWrite));
			m_autoClose=true;
		}

		//---------------------------------------------------------------------
		// Close
		//---------------------------------------------------------------------
		internal void Close() {
			if(m_autoClose) reader.Close();
		}

		//---------------------------------------------------------------------
		// LoadAll
		//---------------------------------------------------------------------
		internal void LoadAll() {
			// The header must come first: it fills the offsets, field layout and feature count
			// that every later step uses.
			readHeader();

			// The old label conversion needs the field names from the header, and it replaces the
			// label formats the header just read.
			if(m_tml.m_minorVersion<1) {
				convert_old_label_format();
			}
			readHeap();
			readSymbolBlock();
			readALS();
			readFeatures();
			readEntities();
			// Must run last, after the feature and tile tables exist, because it resolves links in
			// features against the entities in tiles.
			convertOffsets();
		}

		//---------------------------------------------------------------------
		private bool readSymbolBlock() {
			// When the block size is 0 the layer's existing symbol data is left untouched;
			// readHeap below does the same.
			if(symblocksize>0) {
				reader.BaseStream.Position=symblockoffset;
				m_tml.m_symbolBlock=reader.ReadBytes(symblocksize);
			}
			return true;
		}

		//---------------------------------------------------------------------
		private bool readHeap() {
			if(heapblocksize>0) {
				reader.BaseStream.Position=heapblockoffset;
				m_tml.m_heap=reader.ReadBytes(heapblocksize);
			}
			return true;
		}

		//---------------------------------------------------------------------
		private bool readALS() {
			string rem=null;
			string remval="";

			if(iniblocksize<=0) return false;

			reader.BaseStream.Seek(iniblockoffset,SeekOrigin.Begin);
			
			// readNTS stops at the first NUL, so text after an embedded terminator is ignored.
			string temp2=TMLIO.readNTS(reader,iniblocksize);

			temp2=temp2.Replace("\r","");
			string[] v=temp2.Split("\n".ToCharArray());
			foreach(string s in v) {
				// Lines before any section header and lines under [General] are stored one per
				// property. Every other section becomes one property, "[Name]=" followed by its
				// lines, each ending in CRLF. Example: "[A]", "x", "y" gives "[A]=x\r\ny\r\n".
				if(s.Length>0 && s[0]=='[') {
					// The section being collected is flushed before the next header starts a new
					// one. A section header with no lines still yields "[Name]=".
					if(rem!=null){
						m_tml.m_layerProperties.Add(rem+"="+remval);
					}
					if(string.Compare(s,"[General]",true)==0) {
						rem=null;
						remval="";
					} else {
						rem=s;
						remval="";
					}
					continue;
				}
				if(rem==null) {
					if(s.Length>0){
						m_tml.m_layerProperties.Add(s);
					}
				} else {
					// Blank lines inside a section are kept, since only the general section skips
					// empty lines.
					remval+=(s+"\r\n");
				}
			}
			if(rem!=null){
				m_tml.m_layerProperties.Add(rem+"="+remval);
			}

			return true;
		}

		//---------------------------------------------------------------------
		// readHeader
		//---------------------------------------------------------------------
		private bool readHeader() {
			int i;

			reader.BaseStream.Seek(0,SeekOrigin.Begin);
			byte[] b=reader.ReadBytes(4);
			// Only the first three magic bytes are checked; the fourth is read and ignored.
			if(b[0]!='t' || b[1]!='m' || b[2]!='l') throw new Exception("Not a TML file");

			// The fixed header: six int32s from offset 4, a 16-byte password, 4 skipped bytes, two
			// 100-byte label formats, a flags word, eight db handles and 251 skipped bytes. That
			// puts the feature-coding byte at 535, right before the 536 seek.
			ftrblockoffset=reader.ReadInt32();
			ftrblocksize=reader.ReadInt32();
			// These two values are read only to advance the stream; they are not stored.
			int rpoff=reader.ReadInt32();
			int rpcnt=reader.ReadInt32();
			entblockoffset=reader.ReadInt32();
			entblocksize=reader.ReadInt32();
			m_tml.m_password=TMLIO.readNTS(reader,16);
			reader.ReadBytes(4);
			m_tml.m_shortLabelFormat=TMLIO.readNTS(reader,100);
			m_tml.m_longLabelFormat=TMLIO.readNTS(reader,100);
			uint flags=reader.ReadUInt32();
			if((flags&1)==1)
				m_tml.m_passwordRequiredToViewLayer=true;

			m_tml.m_dbHandles=new int[8];
			for(i=0;i<8;i++) {
				m_tml.m_dbHandles[i]=reader.ReadInt32();
			}
			reader.ReadBytes(251);
			m_tml.m_featureCodingFlags=reader.ReadByte();
			reader.BaseStream.Seek(536,SeekOrigin.Begin);
			// The projection record is 80 bytes, so the tile width starts at offset 616.
			m_tml.m_projection=TMLIO.readProjection(reader);

			m_tml.m_tileWidth=reader.ReadInt32();
			iniblockoffset=reader.ReadInt32();
			iniblocksize=reader.ReadInt32();
			symblockoffset=reader.ReadInt32();
			symblocksize=reader.ReadInt32();
			heapblockoffset=reader.ReadInt32();
			heapblocksize=reader.ReadInt32();
			reader.ReadBytes(24);
			int majorVer=reader.ReadInt16();
			m_tml.m_minorVersion=reader.ReadInt16();
			// Only major version 0 with minor version 0 to 2 is accepted; any positive major
			// version is rejected.
			if(majorVer>0 || (majorVer==0 && m_tml.m_minorVersion>2)){ // current version is 0.2
				throw new Exception("This software is not compatible with the newer layer file you are attempting to read.  TML Version "+majorVer.ToString()+"."+m_tml.m_minorVersion.ToString());
			}

			reader.BaseStream.Seek(724,SeekOrigin.Begin);
			i=reader.ReadInt32();
			int colCount;
			fcount=reader.ReadInt32();
			// From offset 724: an ignored int32, the feature count, record length, column count,
			// an ignored int16 and the sort field count, ending at 740 where the column table
			// starts.
			m_reclen=reader.ReadInt16();
			colCount=reader.ReadInt16();
			reader.ReadInt16();
			m_tml.m_sortFieldCount=reader.ReadInt16();

			reader.BaseStream.Seek(740,SeekOrigin.Begin);
			m_storeLens=new int[colCount];
			m_tml.m_flds=new fldLayout[colCount];
			// Each column entry is 48 bytes: name 20, five int16s, two bytes, then a 16-byte
			// union. The raw union is kept for every type.
			for(i=0;i<colCount;i++) {
				m_tml.m_flds[i].name=TMLIO.readNTS(reader,20);
				m_tml.m_flds[i].type=(fldTypes)reader.ReadInt16();
				reader.ReadInt16(); // ndestoff - no longer used
				m_storeLens[i]=reader.ReadInt16();
				m_tml.m_flds[i].storageLen=(short)m_storeLens[i];
				m_tml.m_flds[i].flags=reader.ReadInt16();
				m_tml.m_flds[i].increment=reader.ReadInt16();
				m_tml.m_flds[i].dupfldnum=reader.ReadByte();
				m_tml.m_flds[i].inputmethod=reader.ReadByte();
				m_tml.m_flds[i].unionDataForUnknownTypes=reader.ReadBytes(16);
				switch(m_tml.m_flds[i].type) {
				case fldTypes.LINKTYPE:
					// For known types the union is read again after stepping back 16 bytes. Each
					// case consumes exactly 16, so the next column entry stays aligned.
					reader.BaseStream.Position-=16;
					m_tml.m_flds[i].linkDataHandle=reader.ReadInt32();
					reader.ReadBytes(12);
					break;
				case fldTypes.AUTONUMTYPE:
					reader.BaseStream.Position-=16;
					m_tml.m_flds[i].autonumnextvalue=reader.ReadInt32();
					reader.ReadBytes(12);
					break;

				case fldTypes.AREASEARCHTYPE:
					reader.BaseStream.Position-=16;
					m_tml.m_flds[i].autoAreaSearchLayerName=TMLIO.readNTS(reader,16);
					break;

				case fldTypes.CALCLENGTHTYPE:
				case fldTypes.CALCAREATYPE:
					reader.BaseStream.Position-=16;
					m_tml.m_flds[i].autocalcunits=reader.ReadInt32();
					reader.ReadBytes(12);
					break;
				}
				switch(m_tml.m_flds[i].type) {
				case fldTypes.CHARTYPE:
					m_tml.m_flds[i].returntype=typeof(System.String);
					// One byte of the slot is kept for the NUL terminator that readNTS expects.
					m_tml.m_flds[i].maxLen=m_storeLens[i]-1;
					break;
				case fldTypes.INTTYPE:
				case fldTypes.AUTONUMTYPE:
					m_tml.m_flds[i].returntype=typeof(Int32);
					break;
				case fldTypes.FLOATTYPE:
				case fldTypes.CALCLENGTHTYPE:
				case fldTypes.CALCAREATYPE:
				case fldTypes.DOUBLETYPE:
					m_tml.m_flds[i].returntype=typeof(double);
					break;
				case fldTypes.DATETYPE:
					m_tml.m_flds[i].returntype=typeof(DateTime);
					break;
				case fldTypes.TIMETYPE:
					m_tml.m_flds[i].returntype=typeof(TimeSpan);
					break;
				case fldTypes.YESNOTYPE:
					m_tml.m_flds[i].returntype=typeof(bool);
					break;
				default:
					m_tml.m_flds[i].returntype=typeof(byte[]);
					break;
				}
			}

			// Skips 128 bytes past this fixed offset and reads a 32-byte name, stored as a layer
			// property rather than a field.
			reader.BaseStream.Position=0x2864;
			reader.ReadBytes(128);
			m_tml.SetProperty("DefaultAttributes.LayerName",TMLIO.readNTS(reader,32));
			return true;
		}

		//-------------------------------------------------------------------------
		// convert_old_label_format
		//-------------------------------------------------------------------------
		internal bool convert_old_label_format() {
			int i;
			string label_str;

			// first get the pointers to the fields (if any)
			reader.BaseStream.Seek(0x02a0,SeekOrigin.Begin);
			byte[] lineLink=reader.ReadBytes(10);
			string[] lineStrs=new string[10];
			for(i=0;i<10;i++) {
				lineStrs[i]=TMLIO.readNTS(reader,0x03);
			}
			byte[] cptrs=reader.ReadBytes(3);
			string[] cstrs=new string[3];
			for(i=0;i<3;i++) cstrs[i]=TMLIO.readNTS(reader,0x03);

			label_str="";
			for(i=0;i<3;i++) {
				cstrs[i]=cstrs[i].Replace(";","\r");
				label_str+=cstrs[i];
				// A link byte of 0xFF, or an index past the column count, adds no field reference;
				// otherwise "[fieldname]" follows that piece's text. Each 3-byte string gives at
				// most 2 characters.
				if(cptrs[i]!=0xFF && cptrs[i]<m_tml.m_flds.Length) label_str+="["+m_tml.m_flds[(int)cptrs[i]].name+"]";
			}
			m_tml.m_shortLabelFormat=label_str;

			// There are three center values and then 10 line values
			label_str="";
			for(i=0;i<10;i++) {
				label_str+=lineStrs[i];
				if(lineLink[i]!=0xFF && lineLink[i]<m_tml.m_flds.Length) label_str+="["+m_tml.m_flds[(int)lineLink[i]].name+"]";
			}
			m_tml.m_longLabelFormat=label_str;

			return true;
		}

		//---------------------------------------------------------------------
		// readFeatures
		//---------------------------------------------------------------------
		internal bool readFeatures() {
			// we will read in the header and the master record
			reader.BaseStream.Seek(ftrblockoffset,SeekOrigin.Begin);
			m_tml.m_ftrTable=new ArrayList();
			int RDI;
			int i,len;
			// Each record has a 16-byte prefix (deleted mark, symbol index, 2 skipped bytes, sheet
			// number, first child tile and offset), then one slot per column, then padding up to
			// the record length.
			for(RDI=0;RDI<fcount;RDI++) {
				FRecord f=new FRecord();
				sbyte b;
				b=reader.ReadSByte();
				// A '*' first byte marks the record as deleted; it is still added so indices match
				// record numbers.
				if(b==Convert.ToSByte('*')) f.deleted=true;
				else f.deleted=false;
				f.symbolIndex=reader.ReadSByte();
				reader.ReadBytes(2);
				int sheetNum=reader.ReadInt32();
				f.firstChild.tile=reader.ReadInt32();
				f.firstChild.ent=reader.ReadInt32();
				f.fields=new object[m_tml.m_flds.Length];

				int cl=16; // compatible length
				for(i=0;i<f.fields.Length;i++) {
					cl+=m_storeLens[i];
					int temp=(int)reader.BaseStream.Position;
					switch(m_tml.m_flds[i].type) {
					case fldTypes.VIRTUALFTRN:
						// A virtual field stores the record's own index and reads no bytes, so the
						// skip step below consumes its whole slot.
						f.fields[i]=RDI;
						break;
					case fldTypes.AREASEARCHTYPE:
						reader.ReadBytes(m_storeLens[i]);
						f.fields[i]="Unknown";
						break;
					case fldTypes.INTTYPE:
					case fldTypes.AUTONUMTYPE:
						f.fields[i]=reader.ReadInt32();
						break;
					case fldTypes.CALCLENGTHTYPE:
					case fldTypes.CALCAREATYPE:
						reader.ReadBytes(m_storeLens[i]);
						f.fields[i]=(double)0;
						break;
					case fldTypes.CHARTYPE:
						f.fields[i]=TMLIO.readNTS(reader,m_storeLens[i]);
						break;
					case fldTypes.DATETYPE:
						int t=reader.ReadInt32();
						// The date is stored as a yyyymmdd integer, split by division. A value
						// that forms no valid date becomes DateTime.MinValue.
						int year=t/10000;
						int month=(t/100)%100;
						int day=t%100;
						try {
							f.fields[i]=new DateTime(year,month,day);
						} catch {
							f.fields[i]=DateTime.MinValue;
						}
						break;
					case fldTypes.FLOATTYPE:
						f.fields[i]=(double)reader.ReadSingle();
						break;
					case fldTypes.LINKTYPE:
						reader.ReadBytes(m_storeLens[i]);
						f.fields[i]="Linked Field";
						break;
					case fldTypes.TIMETYPE:
						int time=reader.ReadInt32();
						// Time is an hhmmss integer, e.g. 134502 gives 13:45:02. A minute or
						// second over 59 is not checked, and TimeSpan carries it into the next
						// unit.
						int hour=time/10000;
						int minute=(time/100)%100;
						int second=time%100;
						f.fields[i]=new TimeSpan(0,hour,minute,second);
						break;
					case fldTypes.YESNOTYPE:
						b=reader.ReadSByte();
						// Accepts 1, 'Y' or 'y' as true; every other byte is false.
						if(b==1 || b==Convert.ToSByte('Y') || b==Convert.ToSByte('y')) f.fields[i]=true;
						else f.fields[i]=false;
						break;
					default:
						f.fields[i]=reader.ReadBytes(m_tml.m_flds[i].storageLen);
						break;
					}
					// Skips whatever part of the slot the case did not read, so the next field
					// starts at its slot boundary. Only a positive gap is skipped.
					len=m_storeLens[i]-((int)reader.BaseStream.Position-temp);
					if(len>0) reader.ReadBytes(len);
				}
				// The prefix plus all slots must fit in the record length; any excess is skipped,
				// and a shortfall throws.
				len=m_reclen-cl;
				if(len>0) reader.ReadBytes(len);
				if(len<0)
					throw new Exception("Formatting error occured while loading layer file");
				m_tml.m_ftrTable.Add(f);
			}
			return false;
		}

		//---------------------------------------------------------------------
		// readEntities
		//---------------------------------------------------------------------
		internal void readEntities() {
			int tstart,lenRead,bytesLeftOverInTile,i;
			long totalLen;

			byte[] pad;
			TRecord tr=null;
			ERecord er;
			ArrayList ats=new ArrayList();

			m_tml.m_tileTable=new ArrayList();

			totalLen=reader.BaseStream.Length;
			// The read limit is clamped to the stream length, so a size running past the end stops
			// at end of stream.
			lenRead=entblockoffset+entblocksize;
			if(lenRead>totalLen) lenRead=(int)totalLen; // bug correction
			reader.BaseStream.Seek(entblockoffset,SeekOrigin.Begin);
			while((int)reader.BaseStream.Position<lenRead) {
				tstart=(int)reader.BaseStream.Position;
				// Each tile has a 76-byte header: a 'T'-tagged 4-byte mark, 24 skipped bytes, the
				// tile's byte length, the end of its entity data, four extent int32s and 24 more
				// skipped bytes.
				pad=reader.ReadBytes(4); // TREC
				if(pad[0]!='T')
					throw new Exception("Missing or corrupt layer file (1)");
				pad=reader.ReadBytes(24);
				bytesLeftOverInTile=reader.ReadInt32();
				int tend=reader.ReadInt32();
				if(bytesLeftOverInTile==0)
					throw new Exception("Missing or corrupt layer file (2)");
				tr=new TRecord();
				tr.extents.left=reader.ReadInt32();
				// Y values are negated on read throughout this method, so stored top and bottom
				// become negated coordinates.
				tr.extents.top=-reader.ReadInt32();
				tr.extents.right=reader.ReadInt32();
				tr.extents.bottom=-reader.ReadInt32();
				pad=reader.ReadBytes(24);

				ats.Clear();
				try {
					// Entities are read until the position reaches the tile's entity end. Each one
					// starts with a 28-byte header: type tag, size, two ignored int32s, next
					// sibling tile and offset, and parent.
					while(reader.BaseStream.Position-tstart<tend) {
						er=new ERecord();
						// The offset is relative to the tile start, which is the value getEntNum
						// later matches sibling and child links against.
						er.offset=(int)reader.BaseStream.Position-tstart;
						pad=reader.ReadBytes(4);
						int entSize=reader.ReadInt32();
						int dum2=reader.ReadInt32();
						int dum3=reader.ReadInt32();
						er.nextSibling.tile=reader.ReadInt32();
						er.nextSibling.ent=reader.ReadInt32();
						er.parent=reader.ReadInt32();
						er.etype=Convert.ToChar(pad[0]);
						switch(er.etype) {
						case 'P':
							int xbase=reader.ReadInt32();
							int ybase=-reader.ReadInt32();
							int pcnt=readPointCount();
							er.geom=new object[2];
							LPoint bpt=new LPoint();
							bpt.x=xbase;
							bpt.y=ybase;
							er.geom[0]=bpt;
							HPoint[] pl=new HPoint[pcnt];
							for(i=0;i<pcnt;i++) {
								pl[i].x=(short)reader.ReadInt16();
								pl[i].y=(short)-reader.ReadInt16();
							}
							er.geom[1]=pl;
                                       
							// Header 28 plus base point 8 plus count 4 is 40 bytes, then 4 bytes
							// per point. Example: 3 points use 52, and any larger size is skipped.
							if(entSize>40+pcnt*4)
								reader.ReadBytes(entSize-40-pcnt*4);
							break;
						case 'G':
							object[] t;
							i=0;
							// A multi-part line. Each part has a base point, a count and relative
							// points, and parts after the first are preceded by 28 skipped bytes.
							// The loop ends once the bytes read since the entity start reach its
							// size.
							while(true) {
								if(er.geom==null) {
									er.geom=new object[2];
								} else {
									t=new object[er.geom.Length+2];
									er.geom.CopyTo(t,0);
									er.geom=t;
								}
								xbase=reader.ReadInt32();
								ybase=-reader.ReadInt32();
								pcnt=readPointCount();
								bpt=new LPoint();
								pl=new HPoint[pcnt];
								bpt.x=xbase;
								bpt.y=ybase;
								for(int j=0;j<pcnt;j++) {
									pl[j].x=(short)reader.ReadInt16();
									pl[j].y=(short)-reader.ReadInt16();
								}
								// A part of one step (two points) is a line too; only a part with no
								// steps is dropped.
								if(pcnt>0) {
									er.geom[i*2]=bpt;
									er.geom[i*2+1]=pl;
								} else {
									// Removing the empty part and stepping i back lets the next
									// part reuse its slot. Dropping the only part leaves geom null
									// until a later part recreates it.
									if(er.geom.Length == 2) {
										er.geom = null;
									} else {
										t=new object[er.geom.Length-2];
										for(int j=0;j<t.Length;j++) t[j]=er.geom[j];
										er.geom = t;
									}
									i--;
								}
								if(entSize<=reader.BaseStream.Position-(er.offset+tstart)) break;
								i++;
								pad=reader.ReadBytes(28);
							}
							break;
						case 'C':
							er.geom=new object[4];
							bpt=new LPoint();
							bpt.x=reader.ReadInt32();
							bpt.y=-reader.ReadInt32();
							er.geom[0]=bpt;
							er.geom[1]=reader.ReadInt32();
							er.geom[2]=reader.ReadInt16();
							er.geom[3]=(TMEnt.TextAlignment)reader.ReadUInt16();
							// Header 28 plus point 8, an int32 and two 16-bit values gives 44
							// bytes before any extra is skipped.
							if(entSize>44) {
								reader.ReadBytes(entSize-44);
							}
							break;
						case 'S':
							er.geom=new object[2];
							bpt=new LPoint();
							bpt.x=reader.ReadInt32();
							bpt.y=-reader.ReadInt32();
							er.geom[0]=bpt;
							er.geom[1]=reader.ReadInt32();
							// Header 28 plus point 8 plus an int32 gives 40 bytes.
							if(entSize>40) {
								reader.ReadBytes(entSize-40);
							}
							break;
						case 'I':
							er.geom=new object[1];
							LRect lextent=new LRect();
							lextent.left=reader.ReadInt32();
							lextent.top=-reader.ReadInt32();
							lextent.right=reader.ReadInt32();
							lextent.bottom=-reader.ReadInt32();
							er.geom[0]=lextent;
							pad=reader.ReadBytes(32);
							// Header 28 plus a 16-byte extent plus 32 skipped bytes gives 76.
							if(entSize>76) {
								reader.ReadBytes(entSize-76);
							}
							break;
						case 'K':
							er.geom=new object[3];
							er.geom[0]=reader.ReadInt32();
							er.geom[1]=TMLIO.readNTS(reader,32);
							er.geom[2]=TMLIO.readNTS(reader,192);
							// Header 28 plus an int32, a 32-byte and a 192-byte string gives 256.
							if(entSize>256) {
								reader.ReadBytes(entSize-256);
							}
							break;
						default:
							// Unknown types are skipped by size, which must at least cover the
							// 28-byte header already read.
							if(entSize<28)
								throw new Exception("Corrupt Layer File (entSize<28)");
							pad=reader.ReadBytes(entSize-28);
							break;
						}
						ats.Add(er);
					}
				} catch(Exception) {
					throw;
				}
				// Skips from the end of the last entity to the tile's stated length, so the next
				// tile header is found.
				bytesLeftOverInTile=bytesLeftOverInTile-((int)reader.BaseStream.Position-tstart);
				if(bytesLeftOverInTile>0) {
					pad=reader.ReadBytes(bytesLeftOverInTile);
				}
				tr.edim=ats.Count;
				// Entities are kept in file order, so their offsets rise and getEntNum can binary
				// search them.
				ats.CopyTo(tr.ents);
				tr.ecount=ats.Count;
				m_tml.m_tileTable.Add(tr);
			}
		}

		//---------------------------------------------------------------------
		// convertOffsets
		//---------------------------------------------------------------------
		private void convertOffsets() {
			FRecord fr;
			ERecord er;
			int j;
			foreach (FRecord o0 in m_tml.m_ftrTable) { 
				fr = (FRecord)o0;
				// The stored ent value is a byte offset within the tile; it becomes an index into
				// that tile's entities, or -1 with the tile also set to -1 when nothing matches.
				fr.firstChild.ent=getEntNum(fr.firstChild);
				if(fr.firstChild.ent==-1) fr.firstChild.tile=-1;

			}
			foreach (TRecord o1 in m_tml.m_tileTable) { 
				TRecord tr = (TRecord)o1;
				for(j=0;j<tr.ecount;j++) {
					er=tr.ents[j];
					er.nextSibling.ent=getEntNum(er.nextSibling);
					if(er.nextSibling.ent==-1) er.nextSibling.tile=-1;
				}
			}
		}

		private int readPointCount() {
			// Rejects a negative count, or one whose 4 bytes per point would run past the end of
			// the stream, before any array is allocated.
			int pcnt=reader.ReadInt32();
			long remaining=reader.BaseStream.Length-reader.BaseStream.Position;
			if(pcnt<0 || (long)pcnt*4>remaining)
				throw new Exception("Corrupt Layer File (point count)");
			return pcnt;
		}

		private int getEntNum(entid en) {
			// A tile index outside the table yields -1 rather than an exception.
			if(en.tile<0 || en.tile>=m_tml.m_tileTable.Count) return -1;
			TRecord tr=(TRecord)m_tml.m_tileTable[en.tile];
			// Binary search over the tile's ascending entity offsets, with lo and hi exclusive
			// bounds. Example: offsets 0, 40, 92 and target 40 return index 1. A target that falls
			// between entity starts returns -1.
			int lo=-1,hi=tr.ecount;
			int mid,t;
			while(hi-lo>1) {
				mid=(lo+hi)/2;
				t=tr.ents[mid].offset-en.ent;
				if(t==0) return mid;
				if(t>0) hi=mid;
				else lo=mid;
			}
			//There's an error here.  None of these should ever break out of the while loop...
			return -1;
		}
	}
}
