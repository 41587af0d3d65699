/*
 * Declares plain enums and structs with no logic: header offsets, label placement, filter
 * conditions, version numbers, field types, packed points and shape types. Their numeric values
 * are fixed by explicit assignment or by member order, so reordering or renumbering changes any
 * value code relies on.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Data.SqlClient;

namespace DORRELIO.WelveNia.TM4 {
internal enum headerOffsets { FtrBlockOffset = 4, IndexBlockOffset = 12, EntBlockOffset = 20,
		ShortLabelFormat = 48, Projection = 536, TileWidth = 616, IniBlockOffset = 620,
		SymbolBlockOffset = 628, HeapBlockOffset = 636, OldLabelFormat = 672, IndexCount = 724,
		FtrCount = 728, FieldDefs = 740, Attributes = 10340
};
internal struct labelAttributes {
	public int ftrn, vx, vy, pheight;
	public short angle;
	public TMEnt.TextAlignment alignment;
}

/// <summary>
/// Tells what each operand of a FilterCondition holds.
/// </summary>
internal enum ConditionObjectTypes {NULL, NestedCondition, FieldIndex, Value};
/// <summary>
/// Two operands, each tagged with a ConditionObjectTypes value, joined by the op string.
/// </summary>
internal struct FilterCondition {
	public ConditionObjectTypes typ1;
	public ConditionObjectTypes typ2;
	public object obj1;
	public string op;
	public object obj2;
}
internal enum majorVersions {OriginalVersion};
internal enum minorVersions { PreHistoric, NewLabelFormat, DatumVersion };
/// <summary>
/// VIRTUALFTRN is -1, and the members after it count up from 0: CHARTYPE is 0, INTTYPE 1, FLOATTYPE
/// 2 and so on, so inserting a member shifts all later values.
/// </summary>
public enum fldTypes {
	VIRTUALFTRN = -1,CHARTYPE,INTTYPE,FLOATTYPE,DATETYPE,YESNOTYPE,
	CALCLENGTHTYPE,CALCAREATYPE,TIMETYPE,AUTONUMTYPE,AREASEARCHTYPE,
	LINKTYPE,CALCCOORDSTYPE,CALCTYPE,DOUBLETYPE,NEARESTFTRTYPE,
	FUTURETYPE1,FUTURETYPE2,FUTURETYPE3,FUTURETYPE4,FUTURETYPE5,
	FUTURETYPE6,FUTURETYPE7,FUTURETYPE8
};

/// <summary>
/// Explicit layout packs two 16-bit values into exactly 4 bytes, with x at byte 0 and y at byte 2.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 4)]
internal struct HPoint {
	[FieldOffset(0)]
	public Int16 x;
	[FieldOffset(2)]
	public Int16 y;
}

public struct LPoint {
	public int x;
	public int y;
}

/// <summary>
/// Values are set explicitly and leave gaps, so they must not be renumbered.
/// </summary>
public enum ShapeTypes {Null = 0,Point = 1,Polyline = 3,Polygon = 5,
		MultiPoint = 8,PointZ = 11,PolylineZ = 13,PolygonZ = 15,MultiPointZ = 18,
		PointM = 21,PolylineM = 23,PolygonM = 25,MultiPointM = 28,MultiPatch = 31,
		Annotation = 99,Arc = 100,Region = 101
};
} // namespace
