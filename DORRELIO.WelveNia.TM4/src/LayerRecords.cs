/*
 * Internal record types behind a layer. TRecord holds a growable array of ERecord entities with
 * its extents, FRecord holds one feature's field values, symbol index and first child entid, and
 * ERecord holds one entity's type letter and geometry. LRect is an integer rectangle used to
 * gather extents and test containment, entid packs a tile and an entry index into one long, and
 * fldLayout describes an attribute field, with factory methods for common field types. ERecord
 * reads geom according to etype: 'H' and 'Q' as LPoint arrays per part, 'G' and 'P' as base points
 * each followed by HPoint offsets, 'I' as a text rectangle, and 'C' or 'S' as a single point.
 */
using System;
using System.IO.IsolatedStorage;
using DORRELIO.WelveNia;

namespace DORRELIO.WelveNia.TM4
{
	/// <summary>
	/// This is the container that holds entities.
	/// </summary>
	internal class TRecord
	{

		//the m_Extents points to geographical extents in map coordinates.
		public LRect extents;



		//store all the entity stuff in here
		public ERecord[] ents;

		/// <summary>
		/// entity dim is n. <code>ents</code> is an array with indecies 
		/// 0..n-1. If n is zero, <code>ents</code> is null ( unalloc'ed ).
		/// Allocates of reallocates <code>ents</code> as needed.
		/// </summary>
		public int edim
		{
			get
			{
				// While ents has not been allocated the size reads as 0.
				if( ents == null )
					return 0;
				return ents.Length;
			}

			set
			{
				if( ents == null )
				{
					// The first allocation uses the value directly, with no copying.
					ents = new ERecord[value];
					return;
				}

				// After that, zero or negative sizes are ignored, so ents cannot be set back to
				// null through this setter.
				if( value <= 0 )
					return;

				// Growing copies every old entry; shrinking keeps only the first value entries, so
				// going from 32 to 10 keeps indices 0 through 9.
				int oldsize = ents.Length;

				ERecord[] newents = new ERecord[value];
				if( oldsize <= value )
					ents.CopyTo( newents, 0 );
				else
				{
					for( int i = 0; i < value; i++ )
						newents.SetValue( ents[ i ], i );// oldsize > value
				}


				ents = newents;

				// ecount is clamped so that it never counts more entries than the new array holds.
				if( value < ecount )
					ecount = value;
			}
		}//edim

		// ecount is number of entities used in this record
		public int ecount;
		public int sizeUsed;//this is used to calculate the point at which to split

		/// <summary>
		/// Record initializes extents to given region and creates a default ERecord array
		/// </summary>
		public TRecord( LRect ext )
		{
			//set the extents
			extents = ext;
			//initialize the entities
			edim = 32;//store 32 entities... grows
			// The record begins with none of its 32 slots in use.
			ecount = 0;

		}//Constructor( rect )

		/// <summary>
		/// This form leaves ents null, so edim reads 0 until it is set.
		/// </summary>
		public TRecord() { }
	}//record

	#region FRecord struct
	/// <summary>
	/// Data stored for a single feature (commonly known as a blob in IBM lingo).
	/// </summary>
	internal class FRecord
	{
		#region Fields
		/// <summary>If true, this FRecord has been deleted from the database</summary>
		public bool deleted;

		/// <summary>
		/// Index of symbol that this feature should be rendered with; or -1
		/// if none have been assigned. We store this locally so that we don't
		/// need to read the attribute information each time the feature
		/// needs to be drawn.
		/// </summary>
		public int symbolIndex;

		/// <summary>
		/// Index describing an ERecord in the map file at which this feature's
		/// first label entity is stored. If this feature has no label,
		/// <code>firstChild.tile</code> equals <code>-1</code>.
		/// </summary>
		public entid firstChild;

		/// <summary>
		/// This was tileOffset... now it's an object containing feature's field data.
		/// </summary>
		public object[] fields;

		public FRecord()
		{
			// A tile of -1 means the feature has no label child, and a symbolIndex of -1 means no
			// symbol has been assigned.
			firstChild.tile = -1;
			symbolIndex = -1;
		}// FRecord

		#endregion

		/// <summary>
		/// Copies the flags and the entid by value and gives the clone its own fields array, though
		/// the field objects themselves are shared; fields must be non-null here.
		/// </summary>
		public FRecord Clone()
		{
			FRecord F = new FRecord();
			F.deleted = deleted;
			F.symbolIndex = symbolIndex;
			F.firstChild = firstChild;
			F.fields = new object[ fields.Length ];
			fields.CopyTo( F.fields, 0 );
			return F;
		}// Clone

	}// FRecord
	#endregion

	#region LRect struct
	/// <summary>
	/// Describes a mapping space rectangle for use at the database layer
	/// </summary>
	// new LRect structure for mapping coordinates
	internal struct LRect
	{
		public int left, right, top, bottom;
		private bool included;
		public int width { get { return right - left; } }
		/// <summary>
		/// y grows upward, so top 10 and bottom 2 give a height of 8.
		/// </summary>
		public int height { get { return top - bottom; } }
		public LPoint bottomLeft
		{
			get
			{
				LPoint p = new LPoint();
				p.x = left;
				p.y = bottom;
				return p;
			}

			set
			{
				left = value.x;
				bottom = value.y;
			}
		}// left.bottom

		public LPoint topRight
		{
			get
			{
				LPoint p = new LPoint();
				p.x = right;
				p.y = top;
				return p;
			}

			set
			{
				right = value.x;
				top = value.y;
			}
		}// right.top

		/// <summary>
		/// Includes the given point in the rectangle. If required, point becomes an outside
		/// edge of the rectangle.
		/// </summary>
		public void Include( LPoint P )
		{
			// An empty rectangle collapses to the point, so including 5,7 gives left = right = 5
			// and top = bottom = 7; otherwise each side only ever moves outward.
			if( IsEmpty() )
			{
				bottomLeft = P;
				topRight = P;
				included = true;
				return;
			}//empty
			// just leave it in place if good	
			if( P.x > right )
				right = P.x;
			if( P.y > top )
				top = P.y;
			if( P.x < left )
				left = P.x;
			if( P.y < bottom )
				bottom = P.y;
		}// Include

		/// <summary>
		/// Checks whether two rectangles overlap
		/// </summary>
		public bool Overlaps( LRect R )
		{
			// Touching edges count as overlap, because only a strict gap returns false.
			if( R.left > right || R.right < left )
				return false;
			if( R.bottom > top || R.top < bottom )
				return false;
			return true;
		}// Overlaps

		/// <summary>
		/// Checks whether a point is within this rectangle
		/// </summary>
		public bool Contains( LPoint P )
		{
			// Points that lie on the border count as inside.
			if( P.x < left )
				return false;
			if( P.x > right )
				return false;
			if( P.y < bottom )
				return false;
			if( P.y > top )
				return false;

			return true;
		}// Contains

		/// <summary>
		/// True if left, right, top, and bottom are all zero and no point has been included.
		/// </summary>
		/// <returns>True if all four sides are zero and no point has been included.</returns>
		public bool IsEmpty()
		{
			// Emptiness means all four sides are zero with no point included, which is also the
			// struct's default value.
			if( !included && left == 0 && right == 0 && top == 0 && bottom == 0 )
				return true;
			else
				return false;
		}// IsEmpty

		/// <summary>
		/// Sets left, right, top, and bottom to zero.
		/// </summary>
		public void Clear()
		{
			left = 0;
			top = 0;
			right = 0;
			bottom = 0;
			included = false;
		}// Clear

	}// LRect struct
	#endregion

	// ------------------------------------------------------------
	// ERecord
	// ------------------------------------------------------------
	#region ERecord
	/// <summary>
	/// An ERecord stores geometry and a pointer to its sibling
	/// and to its parent. It's index in its tile's record array
	///  provides its offset into the map file.
	/// </summary>
	internal class ERecord
	{

		public int offset;

		// parent is the index of the FRecord in its tile's Ftr array
		public int parent;

		/// <summary>
		/// The constructor sets tile to -1 here, marking that there is no sibling.
		/// </summary>
		public entid nextSibling;

		/// <summary>
		/// Selects how geom is laid out; IsIn and ExtExtents switch on this letter.
		/// </summary>
		public char etype;
		// becomes entities for type... such as [P]olygon [H]ole [L]ine [E]dge [S]ymbol
		public object[] geom;// geometry as appropriate... 
		// this sorta roughly supports the GML data structures... but not TIGER stuff.

		public ERecord()
		{
			// -1 marks a record not yet tied to any feature.
			parent = -1;
			nextSibling.tile = -1;
		}// Constructor

		/// <summary>
		/// Checks whether the entity lies within the given extent. Lines and
		/// panels must have all of their points contained; text must overlap it.
		/// </summary>
		/// <param name="r">The extent to check inclusion within</param>
		/// <returns>True if the entity lies within the given extent;
		/// false otherwise.</returns>
		public bool IsIn( LRect r )
		{
			// Entities always begin with a character from the set GPHIQCS. Each
			// type has a different format... 
			// G (and P) Graphic Panel: base point followed by offsets
			// I = Text Item, stored as its rectangle
			// H = Handle for "Area" or "hole" being a "container" for edges
			// Q = line for "Easy" drawing. 
			// C = Symbol displayed above text (uses font)
			if( geom == null )
				return false;

			LPoint b;
			LRect t;
			HPoint[] h;
			LPoint[] Pnts;
			int grf;
			switch( etype )
			{
				case 'H':// lines 
				case 'Q':
					// Lines and areas need every point of every part inside r; one point outside
					// makes the result false.
					for( grf = 0; grf < geom.Length; grf++ )
					{
						Pnts = (LPoint[])geom[ grf ];
						foreach( LPoint P in Pnts )
							if( !r.Contains( P ) )
								return false;
					}
					return true;
				case 'G':// panels
				case 'P':
					// Panels are stored as pairs: an LPoint base at an even index, then an HPoint
					// offset array. The offsets add up, so a base of 10,10 with offsets 2,0 and
					// 0,3 visits 10,10, then 12,10, then 12,13.
					for( grf = 0; grf < geom.Length; grf += 2 )
					{
						b = (LPoint)geom[ grf ];
						if( !r.Contains( b ) )
							return false;

						h = (HPoint[])geom[ grf + 1 ];
						for( int i = 0; i < h.Length; i++ )
						{
							b.x = b.x + h[ i ].x;
							b.y = b.y + h[ i ].y;
							if( !r.Contains( b ) )
								return false;
						}// inner loop
					}// outer loop
					return true;
				case 'I':// text
					if( geom.Length < 1 )
						return false;
					t = (LRect)geom[ 0 ];
					// Text only needs to overlap r, not lie fully inside it.
					return r.Overlaps( t );
				case 'C': case 'S':// Center perhaps label and others (symbol)
					// it's a point straight up, use the first point
					if( geom.Length < 1 )
						return false;
					b = (LPoint)geom[ 0 ];
					return r.Contains( b );
				default:
					// Type letters not handled here are never reported as inside.
					return false;

			}// else	      
		}// IsIn

		/// <summary>
		/// Updates the extents to encompass this entity. Outside edges
		/// are included.
		/// </summary>
		/// <param name="rect">The rectangle to update, in mapping coordinates</param>
		public void ExtExtents( ref LRect rect )
		{
			if( geom == null )
				return;

			LPoint b;
			LRect t;
			HPoint[] h;
			int i, grf;
			switch( etype )
			{
				case 'H':
				case 'Q':
					for( grf = 0; grf < geom.Length; grf++ )
					{
						LPoint[] Pnts = (LPoint[])geom[ grf ];
						foreach( LPoint p in Pnts )
							rect.Include( p );
					}
					break;
				case 'G':
				case 'P':
					// Walks the panel pairs with the same running offsets as IsIn, adding each
					// visited point to rect.
					for( grf = 0; grf < geom.Length; grf += 2 )
					{
						b = (LPoint)geom[ grf ];
						rect.Include( b );
						h = (HPoint[])geom[ grf + 1 ];
						for( i = 0; i < h.Length; i++ )
						{
							b.x = b.x + h[ i ].x;
							b.y = b.y + h[ i ].y;
							rect.Include( b );
						}//for
					}//graphic
					break;
				case 'I':
					if( geom.Length < 1 )
						return;
					t = (LRect)geom[ 0 ];
					// Both corners of the text rectangle are included, so the whole box counts
					// toward the extents.
					rect.Include( t.bottomLeft );
					rect.Include( t.topRight );
					break;
				case 'C': case 'S':
					if( geom.Length < 1 )
						return;
					b = (LPoint)geom[ 0 ];
					rect.Include( b );
					break;
				default:
					break;
			}//switch
		}// ExtExtents

	}//Record
	#endregion

	// ------------------------------------------------------------
	// entid
	// ------------------------------------------------------------
	#region entid

	/// <summary>
	/// Stores an index describing an ERecord that is stored in a map file.
	/// This index corresponds to the ERecord that ent indexes in
	/// tile. The properties of this struct help me manage the ugliness
	/// of order-dependence for reading and writing fields in the struct.
	/// </summary>
	internal struct entid
	{
		/// <summary>
		/// The number of the map tile that contains the entity.
		/// </summary>
		public int tile;

		/// <summary>
		/// The index of the entity inside the given tile's saved file.
		/// </summary>
		public int ent;

		/// <summary>
		/// The properties of this struct help me manage the ugliness
		/// of order-dependence for reading and writing fields in the struct.
		/// This property describes tile and ent's values as a single integer.
		/// </summary>
		public long entn
		{
			// tile goes in the high 32 bits and ent in the low ones: tile 2 with ent 5 gives 5 +
			// (2 << 32) = 8589934597, and the setter splits that back into 2 and 5.
			get { return this.ent + ( ( (long)this.tile ) << 32 ); }
			set
			{
				// Masking keeps the low 32 bits for ent; the shift and mask below take the high 32
				// bits for tile.
				this.ent = (int)( value & 0x00000000FFFFFFFF );
				this.tile = (int)( ( value >> 32 ) & 0x00000000FFFFFFFF );
			}
		}// tile+ent
	}//entnum
	#endregion

	// ------------------------------------------------------------
	// fldLayout
	// ------------------------------------------------------------
	#region fldLayout struct
	/// <summary>
	/// Describes the layout of a single attribute field of a layer.
	/// </summary>
	public struct fldLayout
	{
		public string name;
		public fldTypes type;
		/// <summary>
		/// TM4FtrComparer picks its comparison from this type, so it must match the boxed type of
		/// the values stored in FRecord fields.
		/// </summary>
		public Type returntype;
		public int maxLen;
		public int flags;
		public int increment;
		public int dupfldnum;
		public int inputmethod;
		public int autonumnextvalue;
		public int autocalcunits;
		public int linkDataHandle;
		public string autoAreaSearchLayerName;
		public int decimalPlaces;
		public byte[] unionDataForUnknownTypes;
		public short storageLen;

		/// <summary>
		/// Creates a text field holding strings of up to <code>maxStringLength</code> characters.
		/// </summary>
		public static fldLayout TextField( string fldName, int maxStringLength )
		{
			// Starts from the 30-character text defaults, then overrides the type, the length and
			// the return type.
			fldLayout f = new fldLayout( fldName );
			f.type = fldTypes.CHARTYPE;
			f.maxLen = maxStringLength;
			f.returntype = typeof( string );
			return f;
		}// TextField

		/// <summary>
		/// Creates an integer field.
		/// </summary>
		public static fldLayout IntegerField( string fldName )
		{
			// maxLen keeps the default of 30 from the base constructor even though this is not a
			// text field.
			fldLayout f = new fldLayout( fldName );
			f.type = fldTypes.INTTYPE;
			f.returntype = typeof( int );
			return f;
		}// IntegerField

		/// <summary>
		/// Creates a date field.
		/// </summary>
		public static fldLayout DateField( string fldName )
		{
			fldLayout f = new fldLayout( fldName );
			f.type = fldTypes.DATETYPE;
			f.returntype = typeof( DateTime );
			return f;
		}// DateField

		/// <summary>
		/// Creates a time field.
		/// </summary>
		public static fldLayout TimeField( string fldName )
		{
			fldLayout f = new fldLayout( fldName );
			f.type = fldTypes.TIMETYPE;
			f.returntype = typeof( TimeSpan );
			return f;
		}// TimeField

		/// <summary>
		/// Creates a yes/no field.
		/// </summary>
		public static fldLayout YesNoField( string fldName )
		{
			fldLayout f = new fldLayout( fldName );
			f.type = fldTypes.YESNOTYPE;
			f.returntype = typeof( bool );
			return f;
		}// YesNoField

		/// <summary>
		/// Creates a text field of 30 characters with the given name.
		/// </summary>
		/// <param name="fldName">Name of the field</param>
		public fldLayout( string fldName )
		{
			// A struct constructor has to assign every field, which is why each one is set here,
			// even to zero or null.
			name = fldName;
			type = fldTypes.CHARTYPE;
			returntype = typeof( string );
			maxLen = 30;
			flags = 0;
			increment = 0;
			dupfldnum = 0;
			inputmethod = 0;
			autonumnextvalue = 0;
			autocalcunits = 0;
			linkDataHandle = 0;
			autoAreaSearchLayerName = "";
			decimalPlaces = 0;
			unionDataForUnknownTypes = null;
			storageLen = 0;
		}// fldLayout
	}// fldLayout struct
	#endregion
}// namespace DORRELIO.WelveNia.TM4
