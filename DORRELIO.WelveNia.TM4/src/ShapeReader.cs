/*
 * Loads one shapefile set into a ShpLayer in a fixed order: the DBF attribute table first, then
 * the optional PRJ projection, then the SHP geometry. The DBF pass fills the layer's field layouts
 * and one FRecord per row in m_ftrTable, and leaves m_dbfRecCount at the number of rows actually
 * read. The SHP pass then reads that many records and attaches the geometry of record j to row j.
 * All geometry entities go into one list that becomes the layer's only tile. One BinaryReader
 * field serves both files, so each pass opens, reads and closes its own stream.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Globalization;

namespace DORRELIO.WelveNia.TM4
{
    /// <summary>
    /// Class implementing the functions that read ESRI Shapefiles
    /// </summary>
    public class ShapeReader
    {
        private ShpLayer m_layer;
        private BinaryReader m_reader;
        /// <summary>
        /// Row count from the DBF header. readDbfRecords lowers it if the file ends early, and
        /// readShpRecords reads this many SHP records.
        /// </summary>
        private int m_dbfRecCount;
        /// <summary>
        /// Bytes per DBF row, including the leading deletion-flag byte.
        /// </summary>
        private short m_dbfRecLen;
        /// <summary>
        /// DBF header length in bytes, which is also where the first row starts.
        /// </summary>
        private short m_dbfHeadLen;
        /// <summary>
        /// Start of each field within a row, counted from 1 because byte 0 of every row is the
        /// deletion flag.
        /// </summary>
        private short[] m_fieldOffsets;
        /// <summary>
        /// Width of each field in bytes. scanAndTrimFieldsPerUsage may shrink character widths but
        /// leaves the offsets as read, so a trimmed field is read from the same start for fewer
        /// characters.
        /// </summary>
        private byte[] m_fieldLengths;
        /// <summary>
        /// DBF type letter per field; readDbfHeader rewrites a numeric field with decimals from N
        /// to F so rows parse it as a double.
        /// </summary>
        private char[] m_dbfFieldTypes;

        public ShapeReader()
        {
        }

        /// <summary>
        /// The .dbf and .prj names come from replacing .shp in the path with its extension
        /// lowercased, so an upper-case extension also matches (the folders keep their case). The
        /// DBF must be read before the SHP because
        /// readShpRecords indexes m_ftrTable by record number and loops m_dbfRecCount times. With
        /// trimFields set, character widths are shrunk before any rows are read, so stored values
        /// and maxLen follow the longest value in use. Text is read as Windows-1252, one char per
        /// byte, so accented letters come through as ShapeWriter writes them.
        /// </summary>
        public void Read(ShpLayer layer, string fileName, bool trimFields)
        {
            m_layer = layer;

            fileName = fileName.Substring(0, fileName.Length - 4) + fileName.Substring(fileName.Length - 4).ToLower();
            m_reader = new BinaryReader(File.OpenRead(fileName.Replace(".shp", ".dbf")), Encoding.GetEncoding(1252));
            readDbfHeader();
            if (trimFields)
                this.scanAndTrimFieldsPerUsage();
            readDbfRecords();
            m_reader.Close();

            // The projection file is optional; without it the layer's m_projection is left as it
            // was.
            if (File.Exists(fileName.Replace(".shp", ".prj")))
            {
                layer.m_projection = TMProjection.FromPrjFile(fileName.Replace(".shp", ".prj"));
            }

            m_reader = new BinaryReader(File.OpenRead(fileName));
            readShpHeader();
            readShpRecords();
            m_reader.Close();

        }

        /// <summary>
        /// Shapefile header and record-header integers are big-endian, while BinaryReader reads
        /// little-endian, so the four bytes are reversed before conversion; bytes 00 00 27 0A give
        /// 9994.
        /// </summary>
        private int readBigEndian()
        {
            byte[] b1;
            byte[] b2 = new byte[4];

            b1 = m_reader.ReadBytes(4);

            b2[0] = b1[3];
            b2[1] = b1[2];
            b2[2] = b1[1];
            b2[3] = b1[0];

            return BitConverter.ToInt32(b2, 0);
        }

        /// <summary>
        /// Checks that the counts read from a record fit in its recLen bytes before any array is
        /// sized from them. fixedSize covers the type, box and count fields; each part index takes
        /// 4 bytes and each point 16. The sum is done in long so large counts cannot wrap around.
        /// With fixedSize 44, 2 parts and 10 points it needs 44 + 8 + 160 = 212 bytes. Negative
        /// counts always fail.
        /// </summary>
        private static bool countsFitRecord(int recLen, int fixedSize, int partCount, int pointCount)
        {
            if (partCount < 0 || pointCount < 0)
                return false;
            long needed = (long)fixedSize + 4L * partCount + 16L * pointCount;
            return needed <= recLen;
        }

        /// <summary>
        /// Requires every start to be non-negative and no greater than the next one. Because the
        /// caller puts pointCount in the last slot, no part then has a negative size or runs past
        /// the point count. Starts 0, 5, 5 with 12 appended give parts of 5, 0 and 7 points.
        /// </summary>
        private static bool partStartsInRange(int[] partStart)
        {
            for (int k = 0; k < partStart.Length - 1; k++)
            {
                if (partStart[k] < 0 || partStart[k] > partStart[k + 1])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads m_dbfRecCount records in order and takes SHP record j to belong to DBF row j. Each
        /// record becomes ERecord entities whose geom holds LPoint values converted by m_layer.m2l:
        /// one S entity per point, or one H (polygon) or Q (polyline) entity with one LPoint array
        /// per part. Any exception ends the loop, and the entities read up to then are still stored
        /// in the tile table.
        /// </summary>
        private void readShpRecords()
        {
            int x, y;
            int cur, pointCount, partCount, j, k, geomSize;
            int[] partStart;
            int recLen, recNum, recType;
            ERecord erec;
            MPoint P;
            LPoint L;
            LPoint[] plist;
            ArrayList geomlist = new ArrayList();
            FRecord fr;
            TRecord tr;

            try
            {
                for (j = 0; j < m_dbfRecCount; j++)
                {
                    recNum = readBigEndian();
                    // The header gives the content length in 16-bit words, so it is doubled to get
                    // bytes; a 10-word point record is 20 bytes, the type plus two doubles.
                    // Zero-length records have no content, and their row gets no geometry.
                    recLen = readBigEndian() * 2;
                    if (recLen == 0) continue;
                    // Position just before the shape type. recLen counts from here, which lets the
                    // end of the loop skip whatever a case did not read.
                    cur = (int)m_reader.BaseStream.Position;
                    recType = m_reader.ReadInt32();
                    // Comparing modulo 10 lets Z and M records, whose format codes are the base
                    // code plus 10 or 20, match the base type stored by readShpHeader. Records of
                    // any other type, including null shapes, are skipped whole.
                    if (recType % 10 != (int)(m_layer.m_shapeType) % 10)
                    {
                        m_reader.ReadBytes(recLen - 4);
                    }
                    else
                    {
                        // Entities are chained to row j of the attribute table, so readDbfRecords
                        // must have filled m_ftrTable first.
                        fr = (FRecord)(m_layer.m_ftrTable[j]);
                        switch (m_layer.m_shapeType)
                        {
                            case ShapeTypes.Point:
                                P.x = m_reader.ReadDouble();
                                P.y = m_reader.ReadDouble();
                                L = m_layer.m2l(P);
                                erec = new ERecord();
                                erec.parent = j;
                                erec.etype = 'S';
                                erec.geom = new object[2];  // S nodes have x projection, level
                                erec.geom[0] = L;
                                erec.geom[1] = 0;
                                // The new entity is linked in front of the row's previous first
                                // child. firstChild then points at tile 0 and at the entity's
                                // index in geomlist, which becomes its index in the single tile.
                                erec.nextSibling = fr.firstChild;
                                fr.firstChild.tile = 0;
                                fr.firstChild.ent = geomlist.Count;
                                geomlist.Add(erec);
                                break;
                            case ShapeTypes.MultiPoint:
                                // get the bounding box
                                m_reader.ReadBytes(32);
                                pointCount = m_reader.ReadInt32();
                                // 40 bytes cover the type, box and count. A count that cannot fit
                                // adds no entities and leaves the record to the skip at the end of
                                // the loop.
                                if (!countsFitRecord(recLen, 40, 0, pointCount))
                                    break;
                                // Each point of a multipoint becomes its own S entity chained to
                                // the same row, so the row's first child ends up being the last
                                // point read.
                                for (k = 0; k < pointCount; k++)
                                {
                                    P.x = m_reader.ReadDouble();
                                    P.y = m_reader.ReadDouble();
                                    L = m_layer.m2l(P);
                                    erec = new ERecord();
                                    erec.parent = j;
                                    erec.etype = 'S';
                                    erec.geom = new object[2];  // S nodes have x projection, level
                                    erec.geom[0] = L;
                                    erec.geom[1] = 0;
                                    erec.nextSibling = fr.firstChild;
                                    fr.firstChild.tile = 0;
                                    fr.firstChild.ent = geomlist.Count;
                                    geomlist.Add(erec);
                                }
                                break;
                            case ShapeTypes.Polygon:
                                // get the bounding box
                                m_reader.ReadBytes(32);
                                partCount = m_reader.ReadInt32();
                                pointCount = m_reader.ReadInt32();
                                // 44 bytes cover the type, box and both counts; counts that cannot
                                // fit add no entity.
                                if (!countsFitRecord(recLen, 44, partCount, pointCount))
                                    break;
                                // One extra slot holds pointCount as an end marker, so part k has
                                // partStart[k + 1] - partStart[k] points. A record with 0 parts
                                // gets an entity with an empty geom.
                                partStart = new int[partCount + 1];
                                for (k = 0; k < partCount; k++)
                                {
                                    partStart[k] = m_reader.ReadInt32();
                                }
                                partStart[partCount] = pointCount;
                                // If the part starts are bad, nothing more is read here; the
                                // trailing skip keeps the stream aligned.
                                if (!partStartsInRange(partStart))
                                    break;
                                erec = new ERecord();
                                erec.geom = new object[partCount];
                                for (k = 0; k < partCount; k++)
                                {
                                    geomSize = partStart[k + 1] - partStart[k];
                                    plist = new LPoint[geomSize];
                                    // Points are read in file order, so each part is taken as the
                                    // next consecutive run of points.
                                    for (y = 0; y < geomSize; y++)
                                    {
                                        P.x = m_reader.ReadDouble();
                                        P.y = m_reader.ReadDouble();
                                        plist[y] = m_layer.m2l(P);
                                    }
                                    erec.geom[k] = plist;
                                }
                                erec.parent = j;
                                erec.etype = 'Q';
                                erec.nextSibling = fr.firstChild;
                                fr.firstChild.tile = 0;
                                fr.firstChild.ent = geomlist.Count;
                                geomlist.Add(erec);
                                break;
                            case ShapeTypes.Polyline:
                                // get the bounding box
                                m_reader.ReadBytes(32);
                                partCount = m_reader.ReadInt32();
                                pointCount = m_reader.ReadInt32();
                                // Same layout and checks as the polygon case; only the entity type
                                // letter differs.
                                if (!countsFitRecord(recLen, 44, partCount, pointCount))
                                    break;
                                partStart = new int[partCount + 1];
                                for (k = 0; k < partCount; k++)
                                {
                                    partStart[k] = m_reader.ReadInt32();
                                }
                                partStart[partCount] = pointCount;
                                if (!partStartsInRange(partStart))
                                    break;
                                erec = new ERecord();
                                erec.geom = new object[partCount];
                                for (k = 0; k < partCount; k++)
                                {
                                    geomSize = partStart[k + 1] - partStart[k];
                                    plist = new LPoint[geomSize];
                                    for (y = 0; y < geomSize; y++)
                                    {
                                        P.x = m_reader.ReadDouble();
                                        P.y = m_reader.ReadDouble();
                                        plist[y] = m_layer.m2l(P);
                                    }
                                    erec.geom[k] = plist;
                                }
                                erec.parent = j;
                                erec.etype = 'H';
                                erec.nextSibling = fr.firstChild;
                                fr.firstChild.tile = 0;
                                fr.firstChild.ent = geomlist.Count;
                                geomlist.Add(erec);
                                break;
                            // Arc and Region records are read only by the trailing skip.
                            case ShapeTypes.Arc:
                                break;
                            case ShapeTypes.Region:
                                break;
                        }
                        // The bytes read since cur are subtracted from recLen and the rest is
                        // skipped. This drops Z and M data after the XY values and any record cut
                        // short by a failed check. For a 36-byte PointZ record, 20 bytes are read
                        // and 16 skipped.
                        y = (int)m_reader.BaseStream.Position - cur;
                        y = recLen - y;
                        if (y > 0)
                            m_reader.ReadBytes(y);
                    }
                }
            }
            catch (System.Exception)
            {
            }

            // All entities go into one tile whose rectangle covers the whole int range, which is
            // why every firstChild above uses tile 0.
            m_layer.m_tileTable = new ArrayList();
            tr = new TRecord(new LRect { left = int.MinValue, right = int.MaxValue, bottom = int.MinValue, top = int.MaxValue });
            m_layer.m_tileTable.Add(tr);
            tr.edim = geomlist.Count;
            geomlist.CopyTo(tr.ents);
            tr.ecount = geomlist.Count;
            geomlist = null;
        }

        /// <summary>
        /// Skips the 32 bytes before the shape type (file code, unused words, file length and
        /// version). It then collapses Z and M variants to their base type so readShpRecords needs
        /// only the base cases; types not listed are stored unchanged. The final 64 bytes are the
        /// eight range doubles, which leaves the stream at the first record, at byte 100.
        /// </summary>
        private void readShpHeader()
        {
            m_reader.ReadBytes(32);
            m_layer.m_shapeType = (ShapeTypes)m_reader.ReadInt32();
            switch (m_layer.m_shapeType)
            {
                case ShapeTypes.Point:
                case ShapeTypes.PointZ:
                case ShapeTypes.PointM:
                    m_layer.m_shapeType = ShapeTypes.Point;
                    break;
                case ShapeTypes.MultiPoint:
                case ShapeTypes.MultiPointZ:
                case ShapeTypes.MultiPointM:
                    m_layer.m_shapeType = ShapeTypes.MultiPoint;
                    break;
                case ShapeTypes.Polygon:
                case ShapeTypes.PolygonZ:
                case ShapeTypes.PolygonM:
                    m_layer.m_shapeType = ShapeTypes.Polygon;
                    break;
                case ShapeTypes.Polyline:
                case ShapeTypes.PolylineZ:
                case ShapeTypes.PolylineM:
                    m_layer.m_shapeType = ShapeTypes.Polyline;
                    break;
            }

            m_reader.ReadBytes(64);
        }


        /// <summary>
        /// Makes a full pass over the DBF rows before readDbfRecords and finds the longest trimmed
        /// value of each character field, never below 8. A declared width larger than that is cut
        /// to it, both in m_fieldLengths and in the layer's maxLen. A 254-wide field whose longest
        /// value has 20 characters becomes 20 wide.
        /// </summary>
        private void scanAndTrimFieldsPerUsage()
        {
            char[] b;
            int[] fR = new int[this.m_layer.m_flds.Length];
            string s;
            int len, i;

            // Assume minimum length of 8.
            // Welvenia doesn't like names of length '0'
            for (i = 0; i < this.m_layer.m_flds.Length; i++)
                fR[i] = 8;

            // Rewinding to the first row lets this pass run right after readDbfHeader;
            // readDbfRecords seeks back here itself.
            m_reader.BaseStream.Position = m_dbfHeadLen;
            for (int j = 0; j < m_dbfRecCount; j++)
            {
                b = m_reader.ReadChars(m_dbfRecLen);
                // A short read means the file ended early, and the scan keeps the widths found so
                // far.
                if (b.Length < m_dbfRecLen) break;
                for (int g = 0; g < this.m_layer.m_flds.Length; g++)
                {
                    switch (m_dbfFieldTypes[g])
                    {
                        default:
                        case 'E':
                            break;

                        case 'C':
                            s = new string(b, m_fieldOffsets[g], m_fieldLengths[g]);
                            s = s.Trim();
                            len = s.Length;
                            if (len > 0 && fR[g] < len)
                                fR[g] = len;
                            break;
                    }
                }
            }
            char ch;
            for (i = 0; i < this.m_layer.m_flds.Length; i++)
            {
                ch = m_dbfFieldTypes[i];
                // Widths only shrink, never grow, and non-character fields keep their declared
                // widths.
                if ('C' == ch && fR[i] < m_fieldLengths[i])
                {
                    m_fieldLengths[i] = (byte)fR[i];
                    this.m_layer.m_flds[i].maxLen = (int)fR[i];
                }
            }
        }

        /// <summary>
        /// Builds one FRecord per row and converts each field by its type letter: C to a trimmed
        /// string, N to int, F to a fixed-point string and D to DateTime. Values that fail to parse
        /// become 0, 0.0 or DateTime.MinValue. E fields and unknown letters stay null.
        /// </summary>
        private void readDbfRecords()
        {
            FRecord fr;
            int i;
            char[] b;
            string s;
            double f;

            // A new NumberFormatInfo uses a period as its decimal separator; only its digit count
            // is changed, once per F field.
            NumberFormatInfo numfmt = new NumberFormatInfo();

            m_reader.BaseStream.Position = m_dbfHeadLen;
            m_layer.m_ftrTable = new ArrayList(m_dbfRecCount + 100); // leave some extra space for the ftrTable
            for (int j = 0; j < m_dbfRecCount; j++)
            {
                fr = new FRecord();
                fr.fields = new object[m_layer.m_flds.Length];
                b = m_reader.ReadChars(m_dbfRecLen);
                // If the file holds fewer rows than its header claims, the count is lowered to the
                // rows read, which also limits readShpRecords to rows that exist.
                if (b.Length < m_dbfRecLen)
                {
                    m_dbfRecCount = j;
                    return;
                }
                for (i = 0; i < m_layer.m_flds.Length; i++)
                {
                    switch (m_dbfFieldTypes[i])
                    {
                        case 'E':
                            break;
                        case 'C':
                            s = new string(b, m_fieldOffsets[i], m_fieldLengths[i]);
                            fr.fields[i] = s.Trim();
                            break;
                        case 'N':
                            s = new string(b, m_fieldOffsets[i], m_fieldLengths[i]);
                            try
                            {
                                // Convert.ToInt32 accepts the leading blanks of right-aligned
                                // numbers; a blank field throws and is stored as 0.
                                fr.fields[i] = Convert.ToInt32(s);
                            }
                            catch
                            {
                                fr.fields[i] = 0;
                            }
                            break;
                        case 'F':
                            s = new string(b, m_fieldOffsets[i], m_fieldLengths[i]);
                            try
                            {
                                f = Convert.ToDouble(s, CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                                f = 0.0;
                            }

                            // The F format with no precision uses NumberDecimalDigits, so the
                            // field's decimal places set the digits: "  12.5" with 2 places
                            // becomes "12.50", which is then padded on the left to the field
                            // width.
                            numfmt.NumberDecimalDigits = m_layer.m_flds[i].decimalPlaces;
                            s = f.ToString("F", numfmt);
                            fr.fields[i] = s.PadLeft(m_fieldLengths[i]);
                            break;
                        case 'D':
                            s = new string(b, m_fieldOffsets[i], m_fieldLengths[i]);
                            try
                            {
                                // Dates are stored as eight digits, year then month then day;
                                // blank dates fail to parse and become DateTime.MinValue.
                                fr.fields[i] = DateTime.ParseExact(s, "yyyyMMdd", null);
                            }
                            catch
                            {
                                fr.fields[i] = DateTime.MinValue;
                            }
                            break;
                    }
                }
                m_layer.m_ftrTable.Add(fr);
            }
        }

        /// <summary>
        /// Reads the 32-byte table header and one 32-byte descriptor per field. It fills the
        /// layer's field layouts and the offset, width and type arrays that the row readers use.
        /// </summary>
        private void readDbfHeader()
        {
            char[] c;
            fldLayout fl;
            int i, j;
            short offset = 1;

            // Skips the version byte and the three last-update date bytes.
            m_reader.ReadBytes(4);
            m_dbfRecCount = m_reader.ReadInt32();
            m_dbfHeadLen = m_reader.ReadInt16();
            m_dbfRecLen = m_reader.ReadInt16();
            m_reader.ReadBytes(20);
            // Header length is 32 bytes, plus 32 per field, plus a one-byte terminator. Integer
            // division drops the terminator, so a 97-byte header gives 2 fields.
            i = (m_dbfHeadLen - 32) / 32;
            m_layer.m_flds = new fldLayout[i];
            m_fieldOffsets = new short[i];
            m_fieldLengths = new byte[i];
            m_dbfFieldTypes = new char[i];
            for (j = 0; j < i; j++)
            {
                c = m_reader.ReadChars(11);
                // Names are null-terminated within 11 bytes; z stops at the first null, or at 11
                // if there is none.
                int z = 0;
                for (z = 0; z < 11; z++)
                    if (c[z] == 0) break;
                fl = new fldLayout();
                fl.name = new string(c, 0, z);
                m_dbfFieldTypes[j] = m_reader.ReadChar();
                // Offsets add up the widths starting from 1, so widths 10 and 4 give offsets 1 and
                // 11.
                m_fieldOffsets[j] = offset;
                // The four bytes after the type letter are skipped because offsets are computed
                // instead.
                m_reader.ReadInt16();
                m_reader.ReadInt16();
                m_fieldLengths[j] = m_reader.ReadByte();
                offset += m_fieldLengths[j];
                fl.decimalPlaces = m_reader.ReadByte();
                // Skips the 14 reserved bytes that complete the 32-byte descriptor.
                m_reader.ReadBytes(14);
                switch (m_dbfFieldTypes[j])
                {
                    case 'C':
                    // F fields are exposed as strings, matching the formatted text that
                    // readDbfRecords stores.
                    case 'F':
                        fl.maxLen = m_fieldLengths[j];
                        fl.returntype = typeof(string);
                        fl.type = fldTypes.CHARTYPE;
                        break;
                    case 'N':
                        fl.maxLen = m_fieldLengths[j];
                        if (fl.decimalPlaces > 0)
                        {
                            // set to float and handle it appropriately
                            m_dbfFieldTypes[j] = 'F';
                            fl.returntype = typeof(string);
                            fl.type = fldTypes.CHARTYPE;
                        }
                        else
                        {
                            fl.returntype = typeof(int);
                            fl.type = fldTypes.INTTYPE;
                        }
                        break;
                    case 'D':
                        fl.maxLen = m_fieldLengths[j];
                        fl.returntype = typeof(DateTime);
                        fl.type = fldTypes.DATETYPE;
                        fl.flags = 64; 
                        break;
                    // Other letters leave the layout's type fields at their defaults, and
                    // readDbfRecords stores null for them.
                    default:
                        break;

                }
                m_layer.m_flds[j] = fl;
            }
        }
    }

}
