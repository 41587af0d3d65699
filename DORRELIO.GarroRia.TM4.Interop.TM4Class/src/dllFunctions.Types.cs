/*
 * Defines the managed shapes for exchanging data with the native map library: fixed-layout records
 * marshalled by value, two small helper classes for map positions and entity details, an item
 * interface, and integer option codes. Each record uses sequential layout with 4-byte packing and
 * Ansi fixed-length string buffers. Because of this, field order, field types and SizeConst values
 * together fix the byte layout the native side reads and writes. The record Clone methods build a
 * field-by-field copy and return it boxed. The enums carry explicit or implicit numbers, and those
 * numbers, not the member names, are what cross the boundary.
 */
namespace DORRELIO.GarroRia.TM4.Interop.TM4Class
{
    using System;
    using System.Runtime.InteropServices;

    public partial class dllFunctions
    {
        /// <summary>
        /// Sequential layout with Pack=4 keeps fields in declaration order and aligns none beyond 4
        /// bytes. With the default Ansi character set each ByValTStr slot is SizeConst bytes, so
        /// this record is 20 + 4 + 8 = 32 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct udtColorCoding : ICloneable
        {
            /// <summary>
            /// A ByValTStr buffer holds at most SizeConst minus one characters plus a terminator,
            /// and a longer string is cut when marshalled, so only 19 characters of valueOrRange
            /// get through.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string valueOrRange;
            public int colorValue;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=8)]
            public string unused;
            /// <summary>
            /// Strings are immutable, so sharing them between the original and the boxed copy is
            /// harmless.
            /// </summary>
            public object Clone()
            {
                return new dllFunctions.udtColorCoding { colorValue = this.colorValue, unused = this.unused, valueOrRange = this.valueOrRange };
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack=4)]
        private struct udtAdvancedLayerSettings
        {
            public int action;
            public int layerNumber;
            public int size;
            public int locked;
            public int partial;
            /// <summary>
            /// 0xfec is 4076, so with the five 4-byte ints ahead of it the record occupies 4096
            /// bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0xfec)]
            public string contents;
        }

        /// <summary>
        /// Offsets under Pack=4 are: layerNumber 0, entityType 4, unused1 5 to 7, entitySize 8,
        /// entityNumber 12, nextEntityNumber 20 and featureNumber 28. Then come x, y and height at
        /// 32, 36 and 40, angle at 44 and alignment at 46, for 48 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        private struct udtAppendLabel
        {
            public int layerNumber;
            public byte entityType;
            /// <summary>
            /// These three filler bytes after the one-byte entityType place entitySize at offset 8
            /// explicitly, the same spot the marshaler's own padding would give it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=3)]
            public string unused1;
            public int entitySize;
            /// <summary>
            /// With Pack=4 this double starts at offset 12 rather than 16; raising the pack value
            /// would move it and every field after it.
            /// </summary>
            public double entityNumber;
            public double nextEntityNumber;
            public int featureNumber;
            public int x;
            public int y;
            public int height;
            public short angle;
            public short alignment;
        }

        /// <summary>
        /// The embedded entityHeader comes first, so linkFlags and both strings start after however
        /// many bytes the udtENT layout takes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct udtLink : ICloneable
        {
            public dllFunctions.udtENT entityHeader;
            public int linkFlags;
            /// <summary>
            /// 0x20 is 32 bytes, room for 31 characters; linkCommand's 0xc0 is 192 bytes, room for
            /// 191.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x20)]
            public string linkName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0xc0)]
            public string linkCommand;
            public object Clone()
            {
                return new dllFunctions.udtLink { entityHeader = this.entityHeader, linkCommand = this.linkCommand, linkFlags = this.linkFlags, linkName = this.linkName };
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack=4)]
        private struct udtFirstEntity : ICloneable
        {
            /// <summary>
            /// 图层序号
            /// </summary>
            public int layerNumber;
            /// <summary>
            /// 特征序号
            /// </summary>
            public int featureNumber;
            /// <summary>
            /// 元素信息
            /// </summary>
            public dllFunctions.udtENT entityInfo;
            /// <summary>
            /// 返回一个包含当前实例的拷贝信息的对象
            /// </summary>
            public object Clone()
            {
                return new dllFunctions.udtFirstEntity { entityInfo = this.entityInfo, featureNumber = this.featureNumber, layerNumber = this.layerNumber };
            }
        }

        /// <summary>
        /// Same shape as udtFirstEntity without the featureNumber field, so layerNumber is followed
        /// directly by entityInfo at offset 4.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        private struct udtNextEntity : ICloneable
        {
            public int layerNumber;
            public dllFunctions.udtENT entityInfo;
            public object Clone()
            {
                return new dllFunctions.udtNextEntity { entityInfo = this.entityInfo, layerNumber = this.layerNumber };
            }
        }

        /// <summary>
        /// Offsets are: layerNumber 0, x 4, y 8, distanceFrom 12, entityType 16, filler 17 to 19,
        /// excludedFeatureNumber 20, then entityInfo at 24.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        private struct udtNearestEntity : ICloneable
        {
            public int layerNumber;
            public int x;
            public int y;
            public int distanceFrom;
            public byte entityType;
            /// <summary>
            /// As in udtAppendLabel, this filler pads the single entityType byte out to a full
            /// 4-byte slot.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=3)]
            public string unused;
            public int excludedFeatureNumber;
            public dllFunctions.udtENT entityInfo;
            public object Clone()
            {
                return new dllFunctions.udtNearestEntity { distanceFrom = this.distanceFrom, entityInfo = this.entityInfo, entityType = this.entityType, excludedFeatureNumber = this.excludedFeatureNumber, layerNumber = this.layerNumber, x = this.x, y = this.y };
            }
        }

        /// <summary>
        /// The five address strings take 8 + 8 + 4 + 40 + 20 = 80 bytes, a multiple of 4, so
        /// layerNumber starts at offset 80 with no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        private struct udtFindAddress : ICloneable
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=8)]
            public string house;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=8)]
            public string suffix;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=4)]
            public string direction;
            /// <summary>
            /// After marshalling, street carries at most 39 characters and community at most 19.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=40)]
            public string street;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string community;
            public int layerNumber;
            public int featureNumber;
            public int x;
            public int y;
            public object Clone()
            {
                return new dllFunctions.udtFindAddress { community = this.community, direction = this.direction, featureNumber = this.featureNumber, house = this.house, layerNumber = this.layerNumber, street = this.street, suffix = this.suffix, x = this.x, y = this.y };
            }
        }

        /// <summary>
        /// Offsets are: layerNumber 0, fieldNumber 4, fieldName 8 to 27, the four shorts 28 to 35,
        /// futureUse 36 to 55, for 56 bytes total.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        private struct udtFieldDefinition : ICloneable
        {
            public int layerNumber;
            public int fieldNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName;
            public short fieldType;
            public short fieldOffset;
            public short fieldLength;
            public short fieldFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string futureUse;
            public object Clone()
            {
                return new dllFunctions.udtFieldDefinition { fieldFlags = this.fieldFlags, fieldLength = this.fieldLength, fieldName = this.fieldName, fieldNumber = this.fieldNumber, fieldOffset = this.fieldOffset, fieldType = this.fieldType, futureUse = this.futureUse, layerNumber = this.layerNumber };
            }
        }

        /// <summary>
        /// Four ints take 16 bytes, followed by the 0x80 (128-byte) instructions buffer, which
        /// holds up to 127 characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        private struct udtUserPickPoint : ICloneable
        {
            public int x;
            public int y;
            public int cursor;
            public int flags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x80)]
            public string instructions;
            public object Clone()
            {
                return new dllFunctions.udtUserPickPoint { cursor = this.cursor, flags = this.flags, instructions = this.instructions, x = this.x, y = this.y };
            }
        }

        /// <summary>
        /// entityInfo sits between layerNumber and west, so the size of udtENT shifts the offset of
        /// every field from west onward.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        private struct udtEntityStats : ICloneable
        {
            public int layerNumber;
            public dllFunctions.udtENT entityInfo;
            public int west;
            public int north;
            public int east;
            public int south;
            public int x1;
            public int y1;
            public int x2;
            public int y2;
            /// <summary>
            /// length and area are 4-byte singles; changing either to double would grow the record
            /// and shift x3, y3 and future.
            /// </summary>
            public float length;
            public float area;
            public int x3;
            public int y3;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=8)]
            public string future;
            public object Clone()
            {
                return new dllFunctions.udtEntityStats { area = this.area, east = this.east, entityInfo = this.entityInfo, future = this.future, layerNumber = this.layerNumber, length = this.length, north = this.north, south = this.south, west = this.west, x1 = this.x1, x2 = this.x2, x3 = this.x3, y1 = this.y1, y2 = this.y2, y3 = this.y3 };
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack=4)]
        private struct udtFindIntersection : ICloneable
        {
            public int firstLayerNumber;
            public int firstFeatureNumber;
            public int secondLayerNumber;
            public int secondFeatureNumber;
            public int x;
            public int y;
            public object Clone()
            {
                return new dllFunctions.udtFindIntersection { firstFeatureNumber = this.firstFeatureNumber, firstLayerNumber = this.firstLayerNumber, secondFeatureNumber = this.secondFeatureNumber, secondLayerNumber = this.secondLayerNumber, x = this.x, y = this.y };
            }
        }

        /// <summary>
        /// The four leading bytes fill one 4-byte slot, so label begins at offset 4, n1 at 36 and
        /// units at 56.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        private struct udtOverlayItem : ICloneable
        {
            public byte type;
            public byte isChecked;
            public byte persistent;
            public byte unused;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x20)]
            public string label;
            public int n1;
            public int n2;
            public int n3;
            public int n4;
            public int n5;
            /// <summary>
            /// units, lineWidth and fill take three bytes and unused2 five more, closing the record
            /// with an 8-byte tail: 4 + 32 + 20 + 8 = 64 bytes.
            /// </summary>
            public byte units;
            public byte lineWidth;
            public byte fill;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=5)]
            public string unused2;
            public object Clone()
            {
                return new dllFunctions.udtOverlayItem { fill = this.fill, isChecked = this.isChecked, label = this.label, lineWidth = this.lineWidth, n1 = this.n1, n2 = this.n2, n3 = this.n3, n4 = this.n4, n5 = this.n5, persistent = this.persistent, type = this.type, units = this.units, unused = this.unused, unused2 = this.unused2 };
            }
        }

        /// <summary>
        /// MapPoint is a reference type, so a point handed to several owners is shared, and a
        /// change to X or Y through one owner shows in all of them.
        /// </summary>
        public class MapPoint
        {
            private int m_x;
            private int m_y;

            public MapPoint()
            {
                this.Clear();
            }

            /// <summary>
            /// The constructor calls this, so every new point starts at 0, 0.
            /// </summary>
            public void Clear()
            {
                this.m_x = 0;
                this.m_y = 0;
            }

            public int X
            {
                get
                {
                    return this.m_x;
                }
                set
                {
                    this.m_x = value;
                }
            }

            public int Y
            {
                get
                {
                    return this.m_y;
                }
                set
                {
                    this.m_y = value;
                }
            }
        }

        /// <summary>
        /// Holds an entity's layer, information, end points, length and FlipPoly flag on the
        /// managed side. Nothing here computes these values; callers set them through the
        /// properties.
        /// </summary>
        public class EntityExtended
        {
            private int m_layerNumber;
            private int m_length;
            private dllFunctions.udtENT m_entityInfo;
            private dllFunctions.MapPoint m_beginPoint;
            private dllFunctions.MapPoint m_endPoint;
            private bool m_flipPoly;

            public EntityExtended()
            {
                this.Clear();
            }

            /// <summary>
            /// Layer -1 marks a cleared instance, distinct from layer 0. Both points are replaced
            /// with new objects instead of being zeroed, so a MapPoint fetched earlier from
            /// BeginPoint or EndPoint keeps its old coordinates and is no longer attached to this
            /// instance.
            /// </summary>
            public void Clear()
            {
                this.m_layerNumber = -1;
                this.m_entityInfo = new dllFunctions.udtENT();
                this.m_beginPoint = new dllFunctions.MapPoint();
                this.m_endPoint = new dllFunctions.MapPoint();
                this.m_length = 0;
                this.m_flipPoly = false;
            }

            public int LayerNumber
            {
                get
                {
                    return this.m_layerNumber;
                }
                set
                {
                    this.m_layerNumber = value;
                }
            }

            public dllFunctions.udtENT EntityInfo
            {
                get
                {
                    return this.m_entityInfo;
                }
                set
                {
                    this.m_entityInfo = value;
                }
            }

            /// <summary>
            /// The getter returns the stored object itself, so setting X on the result changes this
            /// entity's begin point; the setter stores whatever reference it is given.
            /// </summary>
            public dllFunctions.MapPoint BeginPoint
            {
                get
                {
                    return this.m_beginPoint;
                }
                set
                {
                    this.m_beginPoint = value;
                }
            }

            public dllFunctions.MapPoint EndPoint
            {
                get
                {
                    return this.m_endPoint;
                }
                set
                {
                    this.m_endPoint = value;
                }
            }

            /// <summary>
            /// Length is an int here, unlike the single-precision length in udtEntityStats.
            /// </summary>
            public int Length
            {
                get
                {
                    return this.m_length;
                }
                set
                {
                    this.m_length = value;
                }
            }

            public bool FlipPoly
            {
                get
                {
                    return this.m_flipPoly;
                }
                set
                {
                    this.m_flipPoly = value;
                }
            }
        }

        /// <summary>
        /// The numbers are not in declaration order: the offset members are 10 and 11 while the
        /// conversions are 1 to 4, so the codes must be kept exactly as written.
        /// </summary>
        public enum CoordinateConversionTypes
        {
            tmOffsetWelveNiaFeet = 11,
            tmOffsetWelveNiaMeters = 10,
            tmWelveNiaToLonLat = 1,
            tmLonLatToWelveNia = 2,
            tmWelveNiaToMapProj = 3,
            tmMapProjToWelveNia = 4
        }

        /// <summary>
        /// The values are 0, 1, 2 and 4, with tmWest at 4, not 3, so code should use the members
        /// rather than assume consecutive numbers.
        /// </summary>
        public enum Direction
        {
            tmNorth = 0,
            tmEast = 1,
            tmWest = 4,
            tmSouth = 2
        }

        /// <summary>
        /// tmLayerSettings is 0, so it is also the value of an unassigned DrawFillType.
        /// </summary>
        public enum DrawFillType
        {
            tmLayerSettings = 0,
            tmFill = 1,
            tmNoFill = 2
        }

        /// <summary>
        /// Each specific type is a distinct power of two and All is 0, so values can be combined by
        /// bitwise OR through a cast, even though the enum carries no Flags attribute.
        /// </summary>
        public enum EntityTypes
        {
            All = 0,
            PolyLine = 1,
            Label = 4,
            Link = 8,
            Image = 0x10,
            Symbol = 0x20,
            Area = 2
        }

        public enum FillType
        {
            tmHollow = 0,
            tmFilled = 1
        }

        /// <summary>
        /// tmFeatureNumber is 0 and therefore the default.
        /// </summary>
        public enum GetFeatureBy
        {
            tmFeatureNumber = 0,
            tmIndexNumber = 1
        }

        /// <summary>
        /// Longitude and Latitude are strings rather than numbers, and AgeOfUnit is a single char,
        /// so implementers supply text as is.
        /// </summary>
        public interface IAVLItem
        {
            char AgeOfUnit
            {
                get; set;
            }

            string UnitID
            {
                get; set;
            }

            string Longitude
            {
                get; set;
            }

            string Latitude
            {
                get; set;
            }

            int UnitColor
            {
                get; set;
            }

            string UnitIcon
            {
                get; set;
            }

            string Note
            {
                get; set;
            }
        }

        /// <summary>
        /// The numbering starts at 1, so default(LockAction) is 0, which matches no member.
        /// </summary>
        public enum LockAction
        {
            tmLock = 1,
            tmUnlock = 2
        }

        /// <summary>
        /// Every failure member is negative and every map state is positive, so a sign test
        /// separates the two; NoMap (9) and Unknown (10) do not follow MapOpen (1) consecutively.
        /// </summary>
        public enum MapStatus
        {
            DLLError = -1,
            TMNotRunning = -2,
            ProcessingRequest = -3,
            ParameterBlockError = -4,
            Busy = -5,
            MapOpen = 1,
            NoMap = 9,
            Unknown = 10
        }

        /// <summary>
        /// The numbering is implicit: tmAppend is 0 and tmOverwrite 1, so reordering the members
        /// would change the codes.
        /// </summary>
        public enum OverlayAppendMode
        {
            tmAppend,
            tmOverwrite
        }

        /// <summary>
        /// tmFeet is 0 and tmPixels 1 by declaration order.
        /// </summary>
        public enum UnitType
        {
            tmFeet,
            tmPixels
        }

        /// <summary>
        /// The values are 0, 1 and 2 in declaration order, with tmUpdateAnyway as the default.
        /// </summary>
        public enum UpdateAction
        {
            tmUpdateAnyway,
            tmPromptUser,
            tmNoUpdate
        }

        /// <summary>
        /// tmGet is 0 and tmSet 1; a new member must go at the end to keep these numbers.
        /// </summary>
        public enum UpdateFormAction
        {
            tmGet,
            tmSet
        }
    }
}
