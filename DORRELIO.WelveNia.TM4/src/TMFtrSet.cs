/*
 * Sorting, prefix search and list-style access over a chosen subset of one layer's features.
 * TM4FtrSet stores only feature numbers in m_ftrns and looks each one up in the parent layer's
 * m_ftrTable when it is read. TM4FtrComparer turns field names or a field index into field
 * positions and compares the FRecord field arrays in that order; SortBy passes it to
 * ArrayList.Sort, which reorders the numbers in place. Through IList the set refuses every edit
 * except Clear, and TMFSEnum walks it by position through the indexer.
 */
using System;
using System.Collections;
using System.Drawing;

namespace DORRELIO.WelveNia.TM4
{
	// ------------------------------------------------------------
	// TM4FtrComparer
	// ------------------------------------------------------------
	#region TM4FtrComparer
	/// <summary>
	/// Compares two features for sorting purposes.
	/// </summary>
	public class TM4FtrComparer : IComparer
	{
		/// <summary>
		/// Field positions to compare, in priority order; Compare skips any position that is
		/// negative or not below FieldCount.
		/// </summary>
		private int[] m_sortFieldNums;
		/// <summary>
		/// Parent layer whose m_flds types and m_ftrTable records Compare reads.
		/// </summary>
		private TM4Layer m_db;

		/// <summary>
		/// Creates a TM4FtrComparer that uses the given list of sort fields
		/// to make a comparison. As soon as the fields can't decide which
		/// feature comes first, the comparison stops and a numeric value is returned.
		/// </summary>
		/// <param name="db">The database owning the features.</param>
		/// <param name="fieldNames">A comma-delimited list of field names.
		///     The comparer will use the fields in the given order to figure out which
		///     feature of the pair to return first.</param>
		public TM4FtrComparer( TM4Layer db, string fieldNames )
		{
			// get the list of field names
			string[] names = fieldNames.Split( ",".ToCharArray() );
			// allocate space for index values of the given fields
			m_sortFieldNums = new int[ names.Length ];
			// convert names into indecies
			for( int i = 0; i < names.Length; i++ )
				m_sortFieldNums[ i ] = db.getFieldNum( names[ i ] );

			// store the database
			m_db = db;
		}// TM4FtrComparer

		/// <summary>
		/// Creates a TM4FtrComparer that will compare the given fields when
		/// sorting features.
		/// </summary>
		/// <param name="db">The database owning the features.</param>
		/// <param name="SortFieldNum">The index of the field to compare, or -1 to
		/// compare every field in order until a decision can be made. Users can use
		/// the TMDb.FieldCount property to discover how many fields are available.</param>
		public TM4FtrComparer( TM4Layer db, int SortFieldNum )
		{
			// A negative index means all fields. With 5 fields whose first is VIRTUALFTRN the list
			// becomes 1,2,3,4; otherwise it is 0 through 4.
			if( SortFieldNum < 0 )
			{
				// special code, sort by all fields
				// BUT exclude the first field if it's a virtual ftrn field
				// from consideration
				if( db.m_flds[ 0 ].type == fldTypes.VIRTUALFTRN )
				{
					m_sortFieldNums = new int[ db.FieldCount - 1 ];
					for( int i = 0; i < m_sortFieldNums.Length; i++ )
						m_sortFieldNums[ i ] = i + 1;
				}
				else
				{
					m_sortFieldNums = new int[ db.FieldCount ];
					for( int i = 0; i < m_sortFieldNums.Length; i++ )
						m_sortFieldNums[ i ] = i;
				}
			}
			else
			{
				// A single index is used as given; if it is out of range, Compare skips it and
				// every pair compares equal.
				m_sortFieldNums = new int[ 1 ];
				m_sortFieldNums[ 0 ] = SortFieldNum;
			}

			// store the database
			m_db = db;
		}// TM4FtrComparer
		#endregion

		#region IComparer Members

		/// <summary>
		/// If x comes before y in a sort, Compare returns a negative number.
		/// If x comes after y in a sort, Compare returns a positive number.
		/// If x and y are considered equal by this comparer, Compare returns 0.
		/// </summary>
		/// <param name="x">The object on the left side of the sort feature, can be tmftr or int32</param>
		/// <param name="y">The object on the right side of the sort feature, can be tmftr or int32</param>
		/// <returns>-1, 1, or 0 (see above)</returns>
		public int Compare( object x, object y )
		{
			// One result variable per numeric kind. The float and double paths reduce a difference
			// to -1 or 1, while the int, date and time paths return their raw result.
			int rslt;
			double dblRslt;
			float fltRslt;

			object[] xFields;
			// Each argument is either a field array, used as is, or a boxed feature number looked
			// up in the layer's feature table; SortBy passes feature numbers because m_ftrns holds
			// ints.
			if( x is object[] )
				xFields = (object[])x;
			else
			{
				FRecord f = (FRecord)m_db.m_ftrTable[ (int)x ];
				xFields = f.fields;
			}

			object[] yFields;
			if( y is object[] )
				yFields = (object[])y;
			else
			{
				FRecord f = (FRecord)m_db.m_ftrTable[ (int)y ];
				yFields = f.fields;
			}

			// look at each field in n and m compare them
			foreach( int fldnum in m_sortFieldNums )
				if( fldnum >= 0 && fldnum < m_db.FieldCount )
				{
					// A feature that stores fewer fields than fldnum sorts first. If both features
					// lack the field they are equal, and the remaining sort fields are not
					// consulted.
					if( fldnum >= xFields.Length )
					{
						if( fldnum >= yFields.Length )
							return 0;// they're both missing this field. They must be equal.
						else
							return -1;// x is less than y
					}
					else if( fldnum >= yFields.Length )
						return 1;// y is less than x

					// The field's declared return type picks the comparison, so stored values must
					// be boxed as that exact type or the unboxing cast throws.
					if( m_db.m_flds[ fldnum ].returntype == typeof( int ) )
					{
						// For ints the result of CompareTo is returned, so callers should test
						// only its sign.
						rslt = ( (int)xFields[ fldnum ] ).CompareTo( (int)yFields[ fldnum ] );
						if( rslt != 0 )
							return rslt;
					}
					else if( m_db.m_flds[ fldnum ].returntype == typeof( float ) )
					{
						// A float difference of 2.5 - 4.0 = -1.5 returns -1; a zero difference
						// moves on to the next sort field.
						fltRslt = (float)xFields[ fldnum ] - (float)yFields[ fldnum ];
						if( fltRslt > 0 )
							return 1;
						if( fltRslt != 0 )
							return -1;
					}
					else if( m_db.m_flds[ fldnum ].returntype == typeof( double ) )
					{
						dblRslt = (double)xFields[ fldnum ] - (double)yFields[ fldnum ];
						if( dblRslt > 0 )
							return 1;
						if( dblRslt != 0 )
							return -1;
					}
					else if( m_db.m_flds[ fldnum ].returntype == typeof( DateTime ) )
					{
						rslt = DateTime.Compare( (DateTime)xFields[ fldnum ], (DateTime)yFields[ fldnum ] );
						if( rslt != 0 )
							return rslt;
					}
					else if( m_db.m_flds[ fldnum ].returntype == typeof( TimeSpan ) )
					{
						rslt = TimeSpan.Compare( (TimeSpan)xFields[ fldnum ], (TimeSpan)yFields[ fldnum ] );
						if( rslt != 0 )
							return rslt;
					}
					else
					{
						// Every other type, including strings and bools, is compared by ToString
						// ignoring case, so "abc" and "ABC" tie and the next field decides; values
						// here must be non-null because ToString is called on them.
						rslt = string.Compare( xFields[ fldnum ].ToString(),
							yFields[ fldnum ].ToString(), true );// ignore case
						if( rslt != 0 )
							return rslt;
					}
				}
			// Either all sort fields tied or none was valid, so the features count as equal and
			// ArrayList.Sort may leave them in either order.
			return 0;
		}// Compare

		#endregion
	}// class TM4FtrComparer


	// ------------------------------------------------------------
	// ------------------------------------------------------------
	// TM4FtrSet
	// ------------------------------------------------------------
	// ------------------------------------------------------------
	#region TM4FtrSet
	/// <summary>
	/// A group of <code>TMFtr</code>s from a single <code>TMLayer</code>
	///   that has been designed to be accessed similar to an <code>IList</code>
	///   for those who wish to program in a manner similar to a db cursor.
	/// </summary>
	public class TM4FtrSet : TMFtrSet, IList, IDrawable
	{
		// the array used to hold FRecords
		internal ArrayList m_ftrns;

		// the database containing the features of this set.
		private TM4Layer m_db;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="db">Feature set's parent</param>
		internal TM4FtrSet( TM4Layer db )
		{
			// Starts with an empty list, which internal callers fill with feature numbers through
			// m_ftrns.
			m_db = db;
			m_ftrns = new ArrayList();// empty list
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="db">Feature set's parent layer</param>
		/// <param name="ftrns">Object containing feature record numbers</param>
		internal TM4FtrSet( TM4Layer db, ArrayList ftrns )
		{
			m_db = db;
			// The given list is used directly, not copied, so sorting or clearing this set also
			// changes the caller's list.
			m_ftrns = ftrns;
		}// FtrSet

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="db">Feature set's parent layer</param>
		/// <param name="ftrns">Object containing feature record numbers</param>
		internal TM4FtrSet( TM4Layer db, int[] ftrns )
			: this(db)
		{
			// Chains to the empty constructor and then appends the numbers, so this set owns its
			// own list.
			m_ftrns.AddRange( ftrns );
		}// FtrSet



		//
		// internal functions
		//

		/// <summary>
		/// Determines whether the specified <CODE>TMDb</CODE> is in fact the
		/// parent database of this <CODE>TMFtrSet</CODE>.
		/// </summary>
		/// <param name="db">The <CODE>TMDb</CODE> in question</param>
		/// <returns><CODE>true</CODE> if <CODE>db</CODE> is the parent type
		///     of this <CODE>TMFtrSet</CODE>; <CODE>false</CODE> otherwise.</returns>
		internal bool IsMine( TM4Layer db )
		{
			// Compares references, so a different layer object holding the same data is not the
			// owner.
			if( db == m_db )
				return true;
			else
				return false;
		}

		/// <summary>
		/// ArrayList of creation order indexes.
		/// </summary>
		public ArrayList FtrNums
		{
			// Returns the live list, so later sorting or clearing of the set shows in what callers
			// hold.
			get { return m_ftrns; }
		}





		/// <summary>
		/// Does nothing at present
		/// </summary>
		public void Close() { }


		/// <summary>
		/// Searches for the index of the first feature whose label begins
		/// with <code>scrollText</code>, using case-insensitive comparison.
		/// </summary>
		/// <param name="scrollText">Prefix to search for</param>
		/// <returns>Index of feature found. Returns <code>-1</code> if not found.</returns>
		public int Find( string scrollText )
		{
			// Both the prefix and each label are upper-cased, which makes the match
			// case-insensitive: "ma" finds a label "Main St".
			scrollText = scrollText.ToUpper();
			FRecord temp;
			for( int i = 0; i < m_ftrns.Count; i++ )
			{
				temp = (FRecord)m_db.m_ftrTable[ (int)m_ftrns[ i ] ];
				// The label is taken from field 1 of each record, so every record needs at least
				// two fields with a non-null value at index 1; the returned i is a position in the
				// set, not a feature number.
				if( temp.fields[ 1 ].ToString().ToUpper().StartsWith( scrollText ) )
					return i;
			}
			// Also returned when the set is empty.
			return -1;
		}// Find

		/// <summary>
		/// Sorts the contents of this FtrSet based on the listed fields.
		/// </summary>
		/// <param name="fieldNames">A comma-delimited list of field names
		///     on which to sort</param>
		/// <remarks>This method has no effect on the entities represented in
		/// the feature set; thus any entity set created before calling this
		/// method will be unaffected.</remarks>
		public void SortBy( string fieldNames )
		{
			// Field names are resolved to positions once, here; ArrayList.Sort then reorders the
			// feature numbers in place.
			TM4FtrComparer cmp = new TM4FtrComparer( m_db, fieldNames );
			m_ftrns.Sort( cmp );
		}

		/// <summary>
		/// Sorts the contents of this FtrSet based on the given field, or all
		/// fields if -1 is passed in. If all fields are selected by passing
		/// in -1, a virtual feature number field would be first (if there is
		/// one) because it would sort all features according to creation order.
		/// Because of this, virtual feature number fields are excluded when
		/// all fields are selected.
		/// </summary>
		/// <param name="FieldNum">Index of the field on which to sort; or -1
		/// to consider all fields (except possibly a virtual ftrn field).</param>
		/// <remarks>This method has no effect on the entities represented in
		/// the feature set; thus any entity set created before calling this
		/// method will be unaffected.</remarks>
		public void SortBy( int FieldNum )
		{
			// Same as the name-based overload, but the comparer receives the index or -1 directly.
			TM4FtrComparer cmp = new TM4FtrComparer( m_db, FieldNum );
			m_ftrns.Sort( cmp );
		}

		/// <summary>
		/// The TMLayer that produced this set, if any
		/// </summary>
		public TMLayer ParentLayer { get { return m_db; } }

		/// <summary>
		/// Draws the features contained in this set onto the given
		/// <code>Graphics</code> object.
		/// </summary>
		/// <param name="graph">The <c>Graphics</c> object to recieve the drawing</param>
		/// <param name="view">A <c>TMView</c> object describing the view</param>
		/// <param name="atts">A <c>TMLayerAttributes</c> object to use in drawing</param>
		public void Draw( Graphics graph, TMView view, TMLayerAttributes atts )
		{
			// adapted from TMDb::Draw()
			TM4EntSet eset = new TM4EntSet( m_db );
			// SelectEnts collects the entities of this set's features, and that entity set draws
			// each one.
			eset = (TM4EntSet)m_db.SelectEnts( this );
			eset.Draw( graph, view, atts );
			eset.Close();
		}// Draw


		/// <summary>
		/// Returns the rectangle containing the entities in the set.
		/// </summary>
		/// <returns>The rectangle containing the entities in the set.</returns>
		public MRect GetExtents()
		{
			// Starts from an empty rectangle so that only this set's features define the result.
			MRect r = new MRect();
			ExtExtents( ref r );
			return r;
		}// GetEntitySetrExtents

		/// <summary>
		/// Updates the given rectangle to include the entities in the set 
		/// in addition to the extents that are already there.
		/// </summary>
		/// <param name="rect"><CODE>MRect</CODE> to extend.</param>
		public void ExtExtents( ref MRect rect )
		{
			// Extents are gathered per feature in integer LRect coordinates, and only the two
			// corners are converted with l2m at the end.
			LRect extents = new LRect();
			foreach( int f in m_ftrns )
				m_db.ExtExtentsPerFtr( f, ref extents );

			// extents is now in video coords
			if( !extents.IsEmpty() )
			{
				// An empty LRect is skipped, so an empty set leaves rect unchanged.
				rect.Include( m_db.l2m( extents.bottomLeft ) );
				rect.Include( m_db.l2m( extents.topRight ) );
			}// not empty
		}// ExtExtents


		#region IList Members

		/// <summary>
		/// <code>true</code> if this <code>TMFtrSet</code> cannot be updated.
		/// All <code>TMFtrSet</code>s (and <code>TMEntSet</code>s) are read-only.
		/// </summary>
		public bool IsReadOnly
		{
			// Add, Insert, Remove, RemoveAt and the indexer setter throw NotSupportedException;
			// Clear is the only member that changes the list.
			get { return true; }
		}

		/// <summary>
		/// Returns the feature found at the specified index.
		/// </summary>
		/// <param name="index">Index of feature</param>
		/// <returns>Selected feature</returns>
		/// <value>Same as the return value</value>
		public object this[ int index ]
		{
			get
			{
				// The index is a position in the set; GetFtr then fetches the feature whose number
				// is stored at that position.
				if( index < 0 || index >= m_ftrns.Count )
					throw new ArgumentOutOfRangeException();

				return m_db.GetFtr( (int)m_ftrns[ index ] );
			}
			set
			{
				// Assignment is refused like every other edit.
				throw new NotSupportedException();
			}// this[]
		}

		/// <summary>
		/// Throws exception. <see cref="TMFtrSet.IsReadOnly"/>
		/// </summary>
		public void RemoveAt( int index )
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Throws exception. <see cref="TMFtrSet.IsReadOnly"/>
		/// </summary>
		public void Insert( int index, object value )
		{
			throw new NotSupportedException();
		}// Insert

		/// <summary>
		/// Throws exception. <see cref="TMFtrSet.IsReadOnly"/>
		/// </summary>
		public void Remove( object value )
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// <code>true</code> if the given feature exists in this set
		/// </summary>
		public bool Contains( object value )
		{
			// A linear search through IndexOf, so the cost grows with the size of the set.
			if( IndexOf( value ) >= 0 )
				return true;
			return false;
		}

		/// <summary>
		/// Removes all features from this set.
		/// </summary>
		public void Clear()
		{
			// Only the list of numbers is emptied and the layer's features are untouched; if the
			// list came through the ArrayList constructor, the caller's list is emptied too.
			m_ftrns.Clear();
		}// Clear

		/// <summary>
		/// <see cref="IList.IndexOf"></see>
		/// </summary>
		public int IndexOf( object value )
		{
			// Anything that is not a TMFtr, null included, is never found.
			if( !( value is TMFtr ) )
				// it cannot be a match
				return -1;

			TMFtr f = (TMFtr)value;
			// Matches on feature number alone and returns the first position holding it.
			for( int i = 0; i < m_ftrns.Count; i++ )
				if( f.FtrNum == (int)m_ftrns[ i ] )
					return i;

			return -1;
		}// IndexOf

		/// <summary>
		/// Throws exception. <see cref="TMFtrSet.IsReadOnly"/>
		/// </summary>
		public int Add( object value )
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// <code>true</code> if no features may be added to or removed from
		/// this set after it has been created.
		/// </summary>
		public bool IsFixedSize
		{
			get { return true; }
		}
		#endregion


		#region ICollection Members

		/// <summary>
		/// <code>false</code> if this set is only accessed by a single thread
		/// at a time.
		/// </summary>
		public bool IsSynchronized
		{
			get { return false; }
		}

		/// <summary>
		/// The number of objects in this set.
		/// </summary>
		public int Count
		{
			get { return m_ftrns.Count; }
		}

		/// <summary>
		/// Copies the contents of the set to the given array starting at
		/// index position <code>index</code>.
		/// </summary>
		public void CopyTo( Array array, int index )
		{
			if( array == null )
				throw new ArgumentNullException();
			if( index < 0 )
				throw new ArgumentOutOfRangeException();
			// The target needs room for Count items starting at index: index 2 with 3 features
			// needs a length of at least 5.
			if( array.Length < index + Count )
				throw new ArgumentException();

			// Enumerating through TMFSEnum gives each slot the TMFtr returned by GetFtr.
			foreach( TMFtr F in this )
			{
				array.SetValue( F, index );
				index++;
			}// for
		}

		/// <summary>
		/// The current set
		/// </summary>
		public object SyncRoot
		{
			get { return this; }
		}
		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Returns an object that can enumerate the members of the set.
		/// </summary>
		/// <returns>An enumerator for this set, which is an <code>IEnumerator</code>.</returns>
		public IEnumerator GetEnumerator()
		{
			// Every call returns a new enumerator positioned before the first feature.
			return new TMFSEnum( this );
		}
		#endregion
	}// class FtrSet
	#endregion

	// ------------------------------------------------------------
	// TMFSEnum
	// ------------------------------------------------------------
	#region TMFSEnum
	/// <summary>
	/// Enumerates the features of a <code>TM4FtrSet</code>.
	/// </summary>
	public class TMFSEnum : IEnumerator
	{
		/// <summary>
		/// -1 means before the first item, so Current throws until MoveNext has been called.
		/// </summary>
		private int m_index;
		private TM4FtrSet m_fset;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fset">The feature set to enumerate</param>
		public TMFSEnum( TM4FtrSet fset )
		{
			m_index = -1;
			m_fset = fset;
		}// TMFSEnum

		/// <summary>
		/// Moves the enumerator back to its starting position.
		/// </summary>
		public void Reset()
		{
			m_index = -1;
		}// Reset

		/// <summary>
		/// The feature at the current position.
		/// </summary>
		public object Current
		{
			get
			{
				if( m_index < 0 || m_index >= m_fset.Count )
					throw new InvalidOperationException();

				// Goes through the set's indexer, so each read of Current looks the feature up in
				// the layer again.
				return m_fset[ m_index ];
			}
		}// Current

		/// <summary>
		/// Advances to the next feature of the set.
		/// </summary>
		/// <returns><code>false</code> if the end of the set was passed.</returns>
		public bool MoveNext()
		{
			// Past the end the index keeps growing on each further call, and MoveNext keeps
			// returning false.
			m_index++;
			if( m_index >= m_fset.Count )
				return false;
			return true;
		}// MoveNext
	}// class TMFSEnum
	#endregion
}// namespace DORRELIO.WelveNia.TM4
