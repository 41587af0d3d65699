/*
 * Writes one feature per shapefile record and keeps each record's SHP geometry, SHX index entry
 * and DBF row in step. createFiles opens all three files with placeholder headers. Write then
 * walks every feature; each write method emits the geometry and calls writeDbf for the matching
 * row, which advances m_nrecs. It then adds an index entry at the current m_wordCount before
 * advancing that count. After all features are written, rewriteHeaders goes back to fill in sizes,
 * extents and the row count, and only then are the files closed and the PRJ written. Annotation
 * layers are stored as points, with text, angle, height and alignment columns.
 */
using System;
using System.Data;
using System.Text;
using System.IO;
using System.Collections;
using System.Globalization;

namespace DORRELIO.WelveNia.TM4
{
	/// <summary>
	/// Class implementing the functions that write ESRI Shapefiles
	/// </summary>
	public class ShapeWriter
	{
		const int POLYSTRUCTSIZE = 44;  // sizeof shapeType:int + MinBounds:double[2] + MaxBounds:double[2] + numParts:int + numPoints:int
		TM4Layer m_layer;
		/// <summary>
		/// Chosen by the caller; it decides which write method runs and which type the headers
		/// declare.
		/// </summary>
		ShapeTypes m_shapeType;

		BinaryWriter shp;
		BinaryWriter dbf;
		BinaryWriter shx;

		/// <summary>
		/// Records written so far; the next record number is m_nrecs + 1. Only writeDbf increments
		/// it, so each write method must build its record header before calling writeDbf.
		/// </summary>
		int m_nrecs;
		/// <summary>
		/// Current SHP length in 16-bit words, starting at 50 for the 100-byte header. Before it is
		/// advanced it is the offset of the record just written, which goes into the SHX entry.
		/// After a first point record it becomes 50 + 4 + 10 = 64.
		/// </summary>
		int m_wordCount;

		/// <summary>
		/// Feature being written; writeDbf reads its attribute values, label text and extent
		/// centroid from it.
		/// </summary>
		TMFtr m_F;

		/// <summary>
		/// Fixed at construction: upper-case field names in the DBF header, and two extra X and Y
		/// columns filled from each feature's centroid.
		/// </summary>
		bool m_forceUpperCaseFieldNames = false;
		bool m_appendXYFields = false;

		public ShapeWriter( bool forceUpperCaseFieldNames, bool appendXYFields)
		{
			m_forceUpperCaseFieldNames = forceUpperCaseFieldNames;
			m_appendXYFields = appendXYFields;
		}

		public ShapeWriter()
		{
			m_forceUpperCaseFieldNames = false;
			m_appendXYFields = false;
		}

		/// <summary>
		/// The base name is cut at the first .shp found without regard to case, unless it sits at
		/// position 0, and the .dbf, .shx and .prj names are built from it. Features with a null
		/// entity set get no record. A write method that finds no matching entity writes nothing,
		/// so rows and records stay paired. Arc and Region types create the files but write no
		/// records. Always returns true.
		/// </summary>
		public bool Write(TM4Layer layer, ShapeTypes shapeType, string shpFileName)
		{
			m_layer = layer;
			m_shapeType = shapeType;

			int ix = shpFileName.ToLower().IndexOf(".shp");
			string baseFileName;

			if (ix > 0)
				baseFileName = shpFileName.Substring(0, ix);
			else
				baseFileName = shpFileName;

			try
			{
			createFiles(baseFileName);


			TMFtrSet FS = m_layer.SelectAllFtrs();

			TMEntSet ES;

			foreach (TMFtr F in FS)
			{
				m_F = F;
				ES = m_layer.SelectEnts(F);
				if (ES == null) continue;

				switch (m_shapeType)
				{
					case ShapeTypes.Arc:
					case ShapeTypes.Region:
						break;
					case ShapeTypes.MultiPoint:
						writePoints(ES);
						break;
					case ShapeTypes.Annotation:
						writeAnno(ES);
						break;
					case ShapeTypes.Point:
						writePoint(ES);
						break;
					case ShapeTypes.Polyline:
						writePolylines(ES, EntTypes.Polyline);
						break;
					case ShapeTypes.Polygon:
						writePolylines(ES, EntTypes.Area);
						break;
				}
			}

			// Headers are filled in while the writers are still open; closing first would leave
			// the placeholder headers in the files.
			rewriteHeaders(m_layer.GetExtents());
			}
			finally
			{
				closeFiles();
			}

			writeProjectionFile(baseFileName);
			return true;
		}

		/// <summary>
		/// Fills the real SHP header from the word count and the layer extents, writes the same
		/// header to the SHX with its own size, and stores the row count in the DBF header.
		/// Annotation files declare the point type because writeAnno writes point records.
		/// </summary>
		private bool rewriteHeaders(MRect ext)
		{
			shapeheader sh = new shapeheader();
			sh.filecode = 9994;
			sh.filesize = m_wordCount;
			sh.version =1000;
			if (m_shapeType == ShapeTypes.Annotation)
			{
				sh.shapetype = (int)ShapeTypes.Point;
			}
			else
			{
				sh.shapetype = (int)m_shapeType;
			}
			MPoint p = ext.bottomLeft;
			sh.xmin = p.x;
			sh.ymin = p.y;
			p = ext.topRight;
			sh.xmax = p.x;
			sh.ymax = p.y;

			shp.BaseStream.Seek(0, SeekOrigin.Begin);
			sh.write(shp);


			// With 3 records this gives 62 words, a 124-byte index.
			sh.filesize = 50 + 4 * m_nrecs;	// equal to 50 + 2 * (4 * nrecs) / 2
			shx.BaseStream.Seek(0, SeekOrigin.Begin);
			sh.write(shx);

			// Bytes 4 to 7 of the DBF header hold the row count as a little-endian int, replacing
			// the 0 that createDbf wrote.
			dbf.BaseStream.Seek(4, SeekOrigin.Begin);
			dbf.Write(m_nrecs);


			return true;
		}

		#region methods that write the Shape layer to SHP, DB and SHX formats

		/// <summary>
		/// Each file gets a placeholder header. The DBF column layout depends on whether annotation
		/// columns or the layer's own fields are written.
		/// </summary>
		private bool createFiles(string baseFileName)
		{
			if (!createDbf(baseFileName + ".dbf", (m_shapeType==ShapeTypes.Annotation))) return false;
			if (!createShp(baseFileName + ".shp")) return false;
			if (!createShx(baseFileName + ".shx")) return false;
			return true;
		}

		/// <summary>
		/// Writes the 32-byte table header with placeholder size fields, one 32-byte descriptor per
		/// column and the terminator, keeping hdrsize and reclen as running totals. It then fills
		/// both in at byte 8 and leaves the stream at the first row. An annotation file comes to 32
		/// + 4 * 32 + 1 = 161 header bytes and 1 + 80 + 12 + 12 + 1 = 106 bytes per row. The widths
		/// declared here must equal the widths that writeDbf and writeRegularFieldsToDbf write.
		/// </summary>
		private bool createDbf(string fileName, bool annotations)
		{
			byte b;
			byte[] fill;
			DateTime datetime = System.DateTime.Now;
			int fieldLength;
			int decimalPlaces;
			short hdrsize = 32;	// space for ending null
			short reclen = 1;	// start by accounting for the space before each record

			// Windows-1252 writes one byte per char, as ASCII does, and keeps accented letters.
			dbf = new BinaryWriter(File.Open(fileName, FileMode.Create), System.Text.Encoding.GetEncoding(1252));

			// write the header
			b = 3;	// file type code
			dbf.Write(b);
			// Year, month and day bytes record the last-update date from the local clock.
			b = (byte)(datetime.Year % 100); // year % 100
			dbf.Write(b);
			b = (byte)datetime.Month;
			dbf.Write(b);
			b = (byte)datetime.Day;
			dbf.Write(b);
			// Row count placeholder; rewriteHeaders writes the real count after all rows are
			// written.
			dbf.Write(0);	// number of records
			dbf.Write(hdrsize);
			dbf.Write(reclen);
			fill = new byte[20];
			dbf.Write(fill);
			
			// the header has been written, now write the fields
			if (annotations)
			{
				// write annotation field definitions

				// text

				tools.writeNTS(dbf, "Text", 11);
				// With a single-byte encoding a char is written as one byte, the type letter.
				dbf.Write('C');
				// Four descriptor bytes stay zero; readers compute field offsets from the widths.
				dbf.Write((short)0);
				dbf.Write((short)0);
				// 80 matches the width that writeDbf pads or cuts the label text to.
				fieldLength = 80;
				dbf.Write((byte)fieldLength);
				dbf.Write((byte)0);
				fill = new byte[14];
				dbf.Write(fill);

				reclen += (short)fieldLength;
				hdrsize += 32;

				// text angle

				tools.writeNTS(dbf, "TextAngle", 11);
				dbf.Write('C');
				dbf.Write((short)0);
				dbf.Write((short)0);
				fieldLength = 12;
				dbf.Write((byte)fieldLength);
				dbf.Write((byte)0);
				fill = new byte[14];
				dbf.Write(fill);

				reclen += (short)fieldLength;
				hdrsize += 32;

				// text height

				tools.writeNTS(dbf, "TextHeight", 11);
				dbf.Write('C');
				dbf.Write((short)0);
				dbf.Write((short)0);
				fieldLength = 12;
				dbf.Write((byte)fieldLength);
				dbf.Write((byte)0);
				fill = new byte[14];
				dbf.Write(fill);

				reclen += (short)fieldLength;
				hdrsize += 32;

				// align

				tools.writeNTS(dbf, "TextAlign", 11);
				dbf.Write('C');
				dbf.Write((short)0);
				dbf.Write((short)0);
				fieldLength = 1;
				dbf.Write((byte)fieldLength);
				dbf.Write((byte)0);
				fill = new byte[14];
				dbf.Write(fill);

				reclen += (short)fieldLength;
				hdrsize += 32;
			}
			else
			{
				// not an annotation, but a regular field

				string fldName;

				foreach (fldLayout fld in m_layer.m_flds)
				{
					#region Write the regular field definitions
					// Spaces become underscores, and the name is written into the 11-byte name
					// slot.
					fldName = fld.name.Replace(" ", "_");
					if (m_forceUpperCaseFieldNames)
						fldName = fldName.ToUpper();

					tools.writeNTS(dbf, (fldName), 11);
				
					fieldLength = fld.maxLen;
					decimalPlaces = fld.decimalPlaces;
				
					switch (fld.type)
					{
						// Yes/no values are stored in a one-character column holding Y or N.
						case fldTypes.YESNOTYPE:
							dbf.Write('C');  // indicate a boolean (Logical) field
							fieldLength = 1;
							decimalPlaces = 0;
							break;
						case fldTypes.CHARTYPE:
							dbf.Write('C');
							if (fieldLength == 0)
							{
								// give him a good default length of 16
								fieldLength = 16;
							}
							break;
						case fldTypes.FLOATTYPE:
							dbf.Write('N');
							if (fieldLength == 0)
							{
								// give him a good default length of 16
								fieldLength = 16;
								decimalPlaces = 4;
							}
							break;
						case fldTypes.INTTYPE:
							dbf.Write('N');
							if (fieldLength == 0)
							{
								// give him a good default length of 10
								fieldLength = 10;
								decimalPlaces = 0;
							}
							break;
						// Date columns are always 8 wide, the length of yyyyMMdd.
						case fldTypes.DATETYPE:
							fieldLength = 8;
							dbf.Write('D');
							break;
						default:
							dbf.Write('C');
							if (fieldLength == 0)
							{
								// give him a good default length of 16
								fieldLength = 16;
							}
							break;
					}

					// The descriptor stores the width in a single byte, so the width is kept
					// between 1 and 255.
					if (fieldLength > 255)
						fieldLength = 255;
					if (fieldLength < 1)	// prevent zero length fields as MI doesn't like them
						fieldLength = 1;

					dbf.Write((short)(0));	// placeholders - these bytes aren't used
					dbf.Write((short)(0));


					dbf.Write((byte)fieldLength);
					dbf.Write((byte)decimalPlaces);

					// reserved
					dbf.Write(new byte[14]);

					reclen += (short)fieldLength;
					hdrsize += 32;
					#endregion
				}
			}

			// X and Y are numeric columns 18 wide with 7 decimals, matching the F7 values padded
			// to 18 that writeDbf writes from the centroid.
			if (m_appendXYFields)
			{
				#region Append X and Y fields at the end
				string nm = "X";
				nm = nm.PadRight(11, '\0');   // make sure its padded right with '\0'
				dbf.Write(nm.ToCharArray(0,11));
				dbf.Write('N');  
				fieldLength = 18;
				decimalPlaces = 7;
				dbf.Write((short)(0));	// placeholders - these bytes aren't used
				dbf.Write((short)(0));
				dbf.Write((byte)fieldLength);
				dbf.Write((byte)decimalPlaces);

				// reserved
				dbf.Write(new byte[14]);

				reclen += (short)fieldLength;
				hdrsize += 32;

				// Y
				nm = "Y";
				nm = nm.PadRight(11, '\0');   // make sure its padded right with '\0'
				dbf.Write(nm.ToCharArray(0,11));
				dbf.Write('N');  
				fieldLength = 18;
				decimalPlaces = 7;
				dbf.Write((short)(0));	// placeholders - these bytes aren't used
				dbf.Write((short)(0));
				dbf.Write((byte)fieldLength);
				dbf.Write((byte)decimalPlaces);

				// reserved
				dbf.Write(new byte[14]);

				reclen += (short)fieldLength;
				hdrsize += 32;
				#endregion
			}

			// The terminator closes the descriptor list and counts as one header byte.
			dbf.Write(13);	// terminator
			hdrsize += 1;

			// end of header, patch in the length fields and go to the EOF
			dbf.BaseStream.Seek(8, SeekOrigin.Begin);
			dbf.Write(hdrsize);
			dbf.Write(reclen);

			// Rows are written from hdrsize onward.
			dbf.BaseStream.Seek(hdrsize, SeekOrigin.Begin);


			return true;
		}




		/// <summary>
		/// The placeholder header reserves the 100 bytes that rewriteHeaders later overwrites, and
		/// the word count starts just past them.
		/// </summary>
		private bool createShp(string fileName)
		{

			shp = new BinaryWriter(File.Open(fileName, FileMode.Create), System.Text.Encoding.ASCII);

			// write a dummy header to start with.
			shapeheader sh = new shapeheader();
			sh.write(shp);

			m_wordCount = 100/2;

			return true;
		}


		/// <summary>
		/// Reserves the same 100-byte header; index entries follow it.
		/// </summary>
		private bool createShx(string fileName)
		{
			shx = new BinaryWriter(File.Open(fileName, FileMode.Create), System.Text.Encoding.ASCII);

			// write a dummy header to start with
			shapeheader sh = new shapeheader();
			sh.write(shx);

			return true;
		}

		private bool closeFiles()
		{
			if (dbf != null)
				dbf.Close();
			if (shp != null)
				shp.Close();
			if (shx != null)
				shx.Close();
			
			dbf = null;
			shp = null;
			shx = null;
			return true;
		}

		/// <summary>
		/// The WKT text from the layer's projection is written as a single line.
		/// </summary>
		private bool writeProjectionFile(string baseFileName)
		{
			string wkt;

			wkt = m_layer.m_projection.ToPrjString();

			StreamWriter wktfile = new StreamWriter(File.Create(baseFileName + ".prj"));
			wktfile.WriteLine(wkt);
			wktfile.Close();

			return true;
		}


		/// <summary>
		/// Writes one point record for the feature from its first Symbol entity; further
		/// entities of that type are not written. The record is 10 words: the shape type plus two
		/// doubles. Returns false, with nothing written, when there is no such entity or its
		/// geometry is null.
		/// </summary>
		private bool writePoint(TMEntSet eset)
		{
			MPoint P;
			TMEnt E = null;
			int ii;

			for (ii = 0; ii < ((ICollection)eset).Count; ii++)
			{
				E = (TMEnt)((IList)eset)[ii];
				if (E.EntType == EntTypes.Symbol)
					break;
			}
			if (ii == ((ICollection)eset).Count)
				return false;

			if (E.Geometry == null) return false;

			recheader rh = new recheader();
			if (E.EntType != EntTypes.Symbol) return false;

			rh.shapetype = (int)ShapeTypes.Point;
			rh.recnum = m_nrecs+1;
			rh.reclen = (4+2*8)/2;

			rh.write(shp);
			// Element 0 of the entity's geometry array is its point.
			P = (MPoint)((object[])E.Geometry)[0];
			shp.Write(P.x);
			shp.Write(P.y);

			writeDbf();

			indexrec ir = new indexrec();
			ir.reclen = rh.reclen;
			// The offset is taken before m_wordCount advances, so it points at this record's
			// header.
			ir.offset = m_wordCount;
			ir.write(shx);

			// The 4 words are the 8-byte record number and length; the shape type is already
			// counted in reclen.
			m_wordCount += 4 + rh.reclen; // count bytes in units of 16 bit words
			return true;
		}

		/// <summary>
		/// Writes a separate point record and DBF row for every Annotation entity of the feature,
		/// each carrying the same label text built from the layer's ShortLabelFormat property. The
		/// entity geometry holds the point at element 0, an int at element 1 that goes to
		/// TextHeight, a double at element 2 that goes to TextAngle, and the alignment at element
		/// 3.
		/// </summary>
		private bool writeAnno(TMEntSet eset)
		{
			MPoint P;

			for (int ii = 0; ii < ((ICollection)eset).Count; ii++)
			{
				TMEnt E = (TMEnt)((IList)eset)[ii];
				if (E.EntType != EntTypes.Label) continue;

				recheader rh = new recheader();

				rh.shapetype = (int)ShapeTypes.Point;
				rh.recnum = m_nrecs+1;
				rh.reclen = (4+2*8)/2;

				rh.write(shp);
				P = (MPoint)((object[])E.Geometry)[0];
				shp.Write(P.x);
				shp.Write(P.y);


				string s = m_F.GetLabelText(m_layer.GetProperty("ShortLabelFormat"));
				double d1 = (int)((Array)E.Geometry).GetValue(1);
				double d2 = (double)((Array)E.Geometry).GetValue(2);
				TMEnt.TextAlignment tx = (TMEnt.TextAlignment) ((Array)E.Geometry).GetValue(3);

				writeDbf(s, d1, d2, tx);

				indexrec ir = new indexrec();
				ir.reclen = rh.reclen;
				ir.offset = m_wordCount;
				ir.write(shx);

				m_wordCount += 4 + rh.reclen; // count bytes in units of 16 bit words
			}

			return true;
		}






		/// <summary>
		/// Gathers the point of every Symbol entity with non-empty geometry into one multipoint
		/// record, growing the bounding box with each point. The content is 40 bytes of type, box
		/// and count plus 16 per point, so 3 points give 44 words. With no usable point there is no
		/// record and no row.
		/// </summary>
		private bool writePoints(TMEntSet eset) 
		{
			MPoint P;
			MRect Q;

			Q = new MRect();
			TMEnt E;
			ArrayList arrP = new ArrayList();

			for (int ii = 0; ii < ((ICollection)eset).Count; ii++)
			{
				E = (TMEnt)((IList)eset)[ii];
				if ((E.EntType != EntTypes.Symbol) ||
					(E.Geometry == null) ||
					(((Array)E.Geometry).Length == 0))
				{
					continue;
				}

				P = (MPoint)((object[])E.Geometry)[0];
				Q.Include(P);
				arrP.Add(P);


			}
			if (arrP.Count == 0) return false;

			recheader rh = new recheader();

			rh.shapetype = (int)ShapeTypes.MultiPoint;
			rh.recnum = m_nrecs+1;
			rh.reclen = (40 + arrP.Count * 16)/2;

			rh.write(shp);
			// The box is written in the order xmin, ymin, xmax, ymax.
			shp.Write(Q.left);
			shp.Write(Q.bottom);
			shp.Write(Q.right);
			shp.Write(Q.top);
			shp.Write(arrP.Count); 

			foreach (MPoint P2 in arrP)
			{
				shp.Write(P2.x);
				shp.Write(P2.y);
			}

			writeDbf();

			indexrec ir = new indexrec();
			ir.reclen = rh.reclen;
			ir.offset = m_wordCount;
			ir.write(shx);

			m_wordCount += 4 + rh.reclen; // count bytes in units of 16 bit words
			return true;
		}







		/// <summary>
		/// Puts every part of every entity of the requested type into one record; each entity's
		/// geometry is an array of point arrays, one per part. Part starts are running point
		/// totals, so parts of 4 and 6 points start at 0 and 4. The content is then 44 + 2 * 4 + 10
		/// * 16 = 212 bytes, or 106 words. The box comes from the extents of the whole entity set.
		/// etype Region writes a polygon record; any other type writes a polyline.
		/// </summary>
		private bool writePolylines(TMEntSet eset, EntTypes etype)
		{
			MRect Q;
			int totalpts = 0;

			ArrayList alpolys = new ArrayList();
			foreach (TMEnt E in eset)
			{
				if ((E.EntType != etype) || (E.Geometry == null)) 
				{
					continue;
				}
				foreach (MPoint[] plist in (object[])E.Geometry)
				{
					totalpts += plist.Length;
					alpolys.Add(plist);
				}
			}

			if (alpolys.Count < 1)
			{
				return false;
			}

			// now alpolys is an array of polylines
			Q = eset.GetExtents();

			recheader rh = new recheader();
			rh.shapetype = (etype == EntTypes.Area) ? (int)ShapeTypes.Polygon : (int)ShapeTypes.Polyline;
			rh.recnum = m_nrecs+1;
			rh.reclen = (POLYSTRUCTSIZE + alpolys.Count * 4 + totalpts * 16)/2;

			rh.write(shp);
			shp.Write(Q.left);
			shp.Write(Q.bottom);
			shp.Write(Q.right);
			shp.Write(Q.top);

			shp.Write(alpolys.Count);

			shp.Write(totalpts);

			int ix = 0;
			foreach (MPoint[] plist in alpolys)
			{
				shp.Write(ix);
				ix += plist.Length;
			}

			foreach (MPoint[] plist in alpolys)
			{
				foreach (MPoint P in plist)
				{
					shp.Write(P.x);
					shp.Write(P.y);
				}
			}
				
			writeDbf();

			indexrec ir = new indexrec();
			ir.reclen = rh.reclen;
			ir.offset = m_wordCount;
			ir.write(shx);

			m_wordCount += 4 + rh.reclen; // count bytes in units of 16 bit words

			return true;
		}

		// write the annotation fields
		private bool writeDbf(string text, double textHeight, double textAngle, TMEnt.TextAlignment textAlignment)
		{
			dbf.Write(' ');	// deletion flag - we aren't deleted yet
			
			int strlen;
			strlen = 80;
			dbf.Write((text.PadRight(strlen)).ToCharArray(0, strlen));

			strlen = 12;
			dbf.Write((textAngle.ToString("F1").PadLeft(strlen)).ToCharArray(0, strlen));

			strlen = 12;
			dbf.Write((textHeight.ToString("F1").PadLeft(strlen)).ToCharArray(0, strlen));
			switch (textAlignment)
			{
				case TMEnt.TextAlignment.MidCentered:
					dbf.Write('C');
					break;
				case TMEnt.TextAlignment.MidLeft:
					dbf.Write('L');
					break;
				case TMEnt.TextAlignment.MidRight:
					dbf.Write('R');
					break;
				default:
					dbf.Write(' ');
					break;
			}

            if (m_appendXYFields)
            {
                // The XY columns hold the centroid of the whole feature's extent, not of the
                // entity being written.
                MPoint pp = m_F.GetExtents().centroid;
                dbf.Write(pp.x.ToString("F7", CultureInfo.InvariantCulture).PadLeft(18, ' ').ToCharArray(0, 18));
                dbf.Write(pp.y.ToString("F7", CultureInfo.InvariantCulture).PadLeft(18, ' ').ToCharArray(0, 18));
            }

			// Counting the row here is what advances the record number for the next shape.
			m_nrecs += 1;

			return true;
		}

		// write regular DBF field data to the DBF file
		private bool writeDbf()
		{
			dbf.Write(' ');	// deletion flag - we aren't deleted yet
            writeRegularFieldsToDbf();

            if (m_appendXYFields)
            {
                MPoint pp = m_F.GetExtents().centroid;
                dbf.Write(pp.x.ToString("F7", CultureInfo.InvariantCulture).PadLeft(18, ' ').ToCharArray(0, 18));
                dbf.Write(pp.y.ToString("F7", CultureInfo.InvariantCulture).PadLeft(18, ' ').ToCharArray(0, 18));
            }

			m_nrecs += 1;

			return true;
		}

        /// <summary>
        /// Writes each field's value from the current feature, using the same default widths and
        /// decimals as createDbf so every row matches the declared layout. Each value is padded to
        /// the width and then cut to exactly that many characters, so only the leftmost characters
        /// of an over-long value are kept. Numbers are right-aligned and text left-aligned. The
        /// casts expect bool, string, int, double or DateTime according to the field type.
        /// </summary>
        private bool writeRegularFieldsToDbf()
        {
            for (int i = 0; i < m_layer.FieldCount; i++)
            {
                int fieldLength;
                int decimalPlaces;
                string strvalue;
                fldLayout fl;

                fl = m_layer.m_flds[i];
                fieldLength = fl.maxLen;
                decimalPlaces = fl.decimalPlaces;
                switch (fl.type)
                {
                    case fldTypes.YESNOTYPE:

                        if ((bool)(m_F[i]) == true)
                            dbf.Write('Y');
                        else
                            dbf.Write('N');
                        break;

                    case fldTypes.CHARTYPE:
                    default:
                        if (fieldLength == 0)
                        {
                            // give him a good default length of 16
                            fieldLength = 16;
                        }
                        if (fieldLength > 255)
                            fieldLength = 255;
                        dbf.Write(((string)(m_F[i])).PadRight(fieldLength).ToCharArray(0, fieldLength));
                        break;
                    case fldTypes.INTTYPE:
                        if (fieldLength == 0)
                        {
                            // give him a good default length of 10
                            fieldLength = 10;
                            decimalPlaces = 0;
                        }
                        int intvalue = (int)(m_F[i]);
                        dbf.Write(intvalue.ToString("F0").PadLeft(fieldLength).ToCharArray(0, fieldLength));
                        break;
                    case fldTypes.FLOATTYPE:
                        if (fieldLength == 0)
                        {
                            // give him a good default length of 16
                            fieldLength = 16;
                            decimalPlaces = 4;
                        }
                        double dblvalue = (double)(m_F[i]);
                        // The decimal count sets the format, so with 4 places 3.14159 becomes
                        // "3.1416".
                        strvalue = "F" + decimalPlaces;

                        dbf.Write(dblvalue.ToString(strvalue, CultureInfo.InvariantCulture).PadLeft(fieldLength).ToCharArray(0, fieldLength));
                        break;
                    case fldTypes.DATETYPE:
                        DateTime udt = (DateTime)(m_F[i]);
                        // MinValue and dates outside the compared bounds are written as eight
                        // blanks, an empty date.
                        if (udt == DateTime.MinValue || udt < new DateTime(0x48, 1, 1) || udt > new DateTime(0x9ca, 1, 1))
                        {
                            strvalue = "        ";
                        }
                        else
                        {
                            strvalue = udt.ToString("yyyyMMdd");
                        }
                        dbf.Write(strvalue.ToCharArray());
                        break;
                }
            }
            return true;
        }
		#endregion



	}

	#region helper classes to write the SHP, DBF and SHX files

	/// <summary>
	/// The 100-byte main header shared by the SHP and SHX files. File code and size are big-endian,
	/// and the rest is little-endian as BinaryWriter writes it. Size is in 16-bit words, and the Z
	/// and M ranges are left at zero.
	/// </summary>
	internal class shapeheader
	{
		public int filecode;
		public int filesize;
		public int version;
		public int shapetype;

		public double xmin;
		public double ymin;
		public double xmax;
		public double ymax;
		public double zmin;
		public double zmax;
		public double mmin;
		public double mmax;

		public void write(BinaryWriter f)
		{
			byte[] fill = new byte[20];
			tools.writeBigEndian(f, filecode);
			f.Write(fill);
			tools.writeBigEndian(f, filesize);
			f.Write(version);
			f.Write(shapetype);
			f.Write(xmin);
			f.Write(ymin);
			f.Write(xmax);
			f.Write(ymax);
			f.Write(zmin);
			f.Write(zmax);
			f.Write(mmin);
			f.Write(mmax);
		}
	}

	/// <summary>
	/// Writes the 8-byte record header (number and content length in words, both big-endian), then
	/// the little-endian shape type, which is the first field of the content and is already counted
	/// in reclen.
	/// </summary>
	internal class recheader
	{
		public int recnum;
		public int reclen;
		public int shapetype;

		public void write(BinaryWriter f)
		{
			tools.writeBigEndian(f, recnum);
			tools.writeBigEndian(f, reclen);
			f.Write(shapetype);
		}
	}

	/// <summary>
	/// One 8-byte SHX entry: the record's offset and content length, both in 16-bit words and
	/// big-endian.
	/// </summary>
	internal class indexrec
	{
		public int offset;
		public int reclen;

		public void write(BinaryWriter f)
		{
			tools.writeBigEndian(f, offset);
			tools.writeBigEndian(f, reclen);
		}
	}
	#endregion
}
