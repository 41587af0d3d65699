/*
 * Declares the fixed-size records that dllFunctions passes to the native mapping library, one
 * struct per operation. Every struct uses sequential layout with 4-byte packing, so field order,
 * field types and each SizeConst fix the byte offsets the native side reads. String fields are
 * inline ANSI character arrays, and unused or future strings pad each record to its full size. The
 * structs are private, so only members of this partial class can build or read them.
 */
using System;
using System.Runtime.InteropServices;

namespace DORRELIO.GarroRia.TM4.Interop.TM4Class
{
    public partial class dllFunctions
    {
        /// <summary>
        /// Offsets under Pack = 4 are layerNumber 0, entityType 4, unused1 5 to 7, entitySize 8,
        /// entityNumber 12 (a double aligned to 4, not 8), nextEntityNumber 20, featureNumber 28,
        /// the four bounds 32 to 47 and unused2 48 to 79, an 80-byte record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtAppendRaster
        {
            public int layerNumber;
            public byte entityType;
            /// <summary>
            /// With the struct's default ANSI character set this takes 3 bytes, which brings
            /// entitySize back to a 4-byte boundary at offset 8.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
            public string unused1;
            public int entitySize;
            public double entityNumber;
            public double nextEntityNumber;
            public int featureNumber;
            public int xMin;
            public int yMin;
            public int xMax;
            public int yMax;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string unused2;
        }

        /// <summary>
        /// Same header as the raster record: layerNumber 0, entityType 4, unused1 5 to 7,
        /// entitySize 8, entityNumber 12, nextEntityNumber 20, featureNumber 28, x 32, y 36 and
        /// unused2 40 to 59, giving 60 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtAppendSymbol
        {
            public int layerNumber;
            public byte entityType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
            public string unused1;
            public int entitySize;
            public double entityNumber;
            public double nextEntityNumber;
            public int featureNumber;
            public int x;
            public int y;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string unused2;
        }

        /// <summary>
        /// The integer pair x1, y1 ends at offset 12, and the double pair x2, y2 follows at 12 and
        /// 20 under 4-byte packing. The future pad fills the record out to 64 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtConvertCoordinates
        {
            public int action;
            public int x1;
            public int y1;
            public double x2;
            public double y2;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
            public string future;
        }

        /// <summary>
        /// Five ints take 20 bytes and featureRecord 4076 more, so the record is exactly 4096
        /// bytes. Feature field data longer than that buffer cannot be carried.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtCreateFeature
        {
            public int flags;
            public int layerNumber;
            public int indexNumber;
            public int featureNumber;
            public int fieldCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = RecordSize)]
            public byte[] featureRecord;
            public const int RecordSize = 4076;
        }

        /// <summary>
        /// With Pack = 4, entityNumber sits at offset 4 and the record is 12 bytes. Default packing
        /// would move it to offset 8 and make the record 16 bytes, so the Pack setting must stay.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtDeleteEntity
        {
            public int layerNumber;
            public double entityNumber;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtDeleteLayer
        {
            public int layerToDelete;
            public int futureUse;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtDrawEntity
        {
            public int layerNumber;
            /// <summary>
            /// The udtENT record is embedded by value, so its whole layout sits between layerNumber
            /// and color. Any change to its size moves color and fill.
            /// </summary>
            public dllFunctions.udtENT entityInfo;
            public int color;
            public int fill;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtFeatureForm
        {
            public int layerNumber;
            public int featureNumber;
        }

        /// <summary>
        /// fileName starts at offset 4 and layerName at 132. Every field after colorCodingCount is
        /// shifted by the size of the thirty inline color coding records.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtLayerAttributes
        {
            public int layerNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string fileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string layerName;
            public int colorCodingType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string colorCodingField;
            public int colorCodingCount;
            /// <summary>
            /// Thirty separate fields rather than an array keep the records inline in declaration
            /// order. Their count and order set the offset of every later field, so none may be
            /// added, removed or reordered.
            /// </summary>
            public dllFunctions.udtColorCoding colorCoding0;
            public dllFunctions.udtColorCoding colorCoding1;
            public dllFunctions.udtColorCoding colorCoding2;
            public dllFunctions.udtColorCoding colorCoding3;
            public dllFunctions.udtColorCoding colorCoding4;
            public dllFunctions.udtColorCoding colorCoding5;
            public dllFunctions.udtColorCoding colorCoding6;
            public dllFunctions.udtColorCoding colorCoding7;
            public dllFunctions.udtColorCoding colorCoding8;
            public dllFunctions.udtColorCoding colorCoding9;
            public dllFunctions.udtColorCoding colorCoding10;
            public dllFunctions.udtColorCoding colorCoding11;
            public dllFunctions.udtColorCoding colorCoding12;
            public dllFunctions.udtColorCoding colorCoding13;
            public dllFunctions.udtColorCoding colorCoding14;
            public dllFunctions.udtColorCoding colorCoding15;
            public dllFunctions.udtColorCoding colorCoding16;
            public dllFunctions.udtColorCoding colorCoding17;
            public dllFunctions.udtColorCoding colorCoding18;
            public dllFunctions.udtColorCoding colorCoding19;
            public dllFunctions.udtColorCoding colorCoding20;
            public dllFunctions.udtColorCoding colorCoding21;
            public dllFunctions.udtColorCoding colorCoding22;
            public dllFunctions.udtColorCoding colorCoding23;
            public dllFunctions.udtColorCoding colorCoding24;
            public dllFunctions.udtColorCoding colorCoding25;
            public dllFunctions.udtColorCoding colorCoding26;
            public dllFunctions.udtColorCoding colorCoding27;
            public dllFunctions.udtColorCoding colorCoding28;
            public dllFunctions.udtColorCoding colorCoding29;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string unused;
            public int lineColor;
            public int textColor;
            public int fillColor;
            public int flags;
            public int visibility;
            public int minimumDisplayScale;
            public int maximumDisplayScale;
            public int autoLabel;
            public int minimumAutolabelScale;
            public int maximumAutolabelScale;
            public int autolabeLSize;
            /// <summary>
            /// These four fields are 2-byte shorts and together take 8 bytes, the same space as two
            /// ints.
            /// </summary>
            public short lineWidth;
            public short lineStyle;
            public short symbolType;
            public short requiredStorageType;
            public int useGlobalLink;
            public dllFunctions.udtLink globalLink;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 524)]
            public string unused2;
        }

        /// <summary>
        /// Seven ints take 28 bytes; with the 4-byte future pad and the 128-character instructions
        /// buffer, the record is 160 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtPickRectangle
        {
            public int action;
            public int dX;
            public int dY;
            public int left;
            public int top;
            public int right;
            public int bottom;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
            public string future;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string instructions;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtPointAlongLine
        {
            public int layerNumber;
            public dllFunctions.udtENT entityInfo;
            public int distance;
            public int offset;
            public int x;
            public int y;
        }

        /// <summary>
        /// Eight ints take 32 bytes, so filename starts at offset 32 and the record is 160 bytes. A
        /// path longer than the 128-character buffer cannot be passed.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtPrintToImage
        {
            public int action;
            public int west;
            public int north;
            public int east;
            public int south;
            public int width;
            public int height;
            public int margin;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string filename;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtReversePolyline
        {
            public int layerNumber;
            public dllFunctions.udtENT EntityInfo;
        }

        /// <summary>
        /// The record totals 2052 bytes. Nine 4-byte values come first, preferedScale being a
        /// 4-byte float. Then come two 128-character paths, numberOfLayers, three more paths, five
        /// 128-character commands, five ints and the 712-character futureUse pad.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtSessionVariables
        {
            public int Action;
            public int errorLevel;
            public int snapDist;
            public float preferedScale;
            public int autoLookMode;
            public int SnapsOn;
            public int editLayerNumber;
            public int editFeatureNumber;
            public int workstationID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string mapName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string mapDirectory;
            public int numberOfLayers;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string programDirectory;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string mapsDirectory;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string miscDirectory;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string button1Command;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string button2Command;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string button3Command;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string button4Command;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string button5Command;
            public int button1Use;
            public int button2Use;
            public int button3Use;
            public int button4Use;
            public int button5Use;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 712)]
            public string futureUse;
        }

        /// <summary>
        /// Two ints, a 20-character field name and a 1024-character value make a 1052-byte record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtUpdateFeatureForm
        {
            public int actionType;
            public int fieldNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string fieldName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string fieldValue;
        }
    }
}
