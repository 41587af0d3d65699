/*
 * Read-only list view over entity ids drawn from one layer. TM4EntSet stores entid values in
 * m_entids and turns each one into a TMEnt through the parent layer whenever it is indexed or
 * enumerated, so drawing and extents use the layer's current records. Extents are built from the
 * stored ERecord geometry in integer coordinates and converted to map coordinates at the end.
 * TMESEnum walks the set by position through the indexer.
 */
using System;
using System.Collections;
using System.Drawing;

namespace DORRELIO.WelveNia.TM4
{

	// ------------------------------------------------------------
	// ------------------------------------------------------------
	// TM4EntSet
	// ------------------------------------------------------------
	// ------------------------------------------------------------
	#region TM4EntSet
	/// <summary>
	/// A group of <code>TMEnt</code>s from a single <code>TMLayer</code>
	///   that has been designed to be accessed similar to an <code>IList</code>
	///   for those who wish to program in a manner similar to a db cursor.
	/// </summary>
	public class TM4EntSet : TMEntSet, IList, IDrawable
	{

		/// <summary>
		/// ArrayList of entids for this set
		/// </summary>
		internal ArrayList m_entids;

		/// <summary>
		/// The parent database for this set.
		/// </summary>
		private TM4Layer m_db;

		/// <summary>
		/// The parent layer for this set, or null if no parent.
		/// </summary>
		public TMLayer ParentLayer { get { return m_db; } }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="db">Entity set's parent layer</param>
		internal TM4EntSet( TM4Layer db )
		{
			// Starts empty; internal callers fill m_entids with entid values.
			m_entids = new ArrayList();
			m_db = db;
		}// EntSet

		/// <summary>
		/// Determines whether the specified <CODE>TMDb</CODE> is in fact the
		/// parent database of this <CODE>TMEntSet</CODE>.
		/// </summary>
		/// <param name="db">The <CODE>TMDb</CODE> in question</param>
		/// <returns><CODE>true</CODE> if <CODE>db</CODE> is the parent type
		///     of this <CODE>TMEntSet</CODE>; <CODE>false</CODE> otherwise.</returns>
		internal bool IsMine( TM4Layer db )
		{
			// Ownership is by reference identity of the layer object, not by its contents.
			if( db == m_db )
				return true;
			else
				return false;
		}//IsMine

		/// <summary>
		/// Draws the features contained in this set onto the given
		/// <code>Graphics</code> object.
		/// </summary>
		/// <param name="graph">The <c>Graphics</c> object to recieve the drawing</param>
		/// <param name="view">A <c>TMView</c> object describing the view</param>
		/// <param name="atts">A <c>TMLayerAttributes</c> object to use in drawing</param>
		public void Draw( Graphics graph, TMView view, TMLayerAttributes atts )
		{
			// go through all entities
			foreach( TMEnt e in this )
				e.Draw( graph, view, atts );
		}//Draw

		/// <summary>
		/// Closes the set
		/// </summary>
		public void Close() { }// Close


		/// <summary>
		/// Returns the rectangle containing the entities in the set.
		/// </summary>
		/// <returns>The rectangle containing the entities in the set.</returns>
		public MRect GetExtents()
		{
			// Begins with an empty rectangle so that only this set's entities contribute.
			MRect r = new MRect();
			ExtExtents( ref r );
			return r;
		}// GetExtents

		/// <summary>
		/// Updates the given rectangle to include the mapping extents of 
		/// all the features in this set. The updated extents are in the
		/// source data map coordinate system, and the parent class
		/// TMFtrSet does not consider labels.
		/// </summary>
		/// <param name="rect"><CODE>MRect</CODE> to extend.</param>
		public void ExtExtents( ref MRect rect )
		{
			// Gathers the geometry of all entities into one LRect, then converts its two corners
			// with l2m.
			if( m_entids.Count == 0 )
				return;
			LRect l = new LRect();
			ERecord e;
			foreach( entid id in m_entids )
			{
				// If any stored id has no record, the whole calculation stops with an exception
				// instead of skipping that entity.
				e = m_db.GetERecordPtr( id );
				if( e == null )
					throw new Exception( "Invalid EntNum in TM4EntSet:ExtExtents()" );
				e.ExtExtents( ref l ); // l returned in video coordinates
			}
			// l is now in video coords
			rect.Include( m_db.l2m( l.bottomLeft ) );
			rect.Include( m_db.l2m( l.topRight ) );
		}//ExtExtents


		#region IList Members

		/// <summary>
		/// <code>true</code> if this <code>TMEntSet</code> cannot be updated.
		/// All <code>TMEntSet</code>s (and <code>TMFtrSet</code>s) are read-only.
		/// </summary>
		public bool IsReadOnly
		{
			// Add, Insert, Remove, RemoveAt and the indexer setter throw; only Clear changes the
			// list.
			get { return true; }
		}

		/// <summary>
		/// Returns the entity found at the specified
		/// index.
		/// </summary>
		/// <param name="index">Index of entity</param>
		/// <returns>Selected entity</returns>
		/// <value>Same as the return value</value>
		public object this[ int index ]
		{
			get
			{
				if( index < 0 || index >= m_entids.Count )
					throw new ArgumentOutOfRangeException();

				// The stored entid at that position is passed to the layer, which builds the TMEnt
				// returned.
				return m_db.GetEnt( (entid)m_entids[ index ] );
			}
			set
			{
				throw new NotSupportedException();
			}// this[]
		}

		/// <summary>
		/// Throws exception. <see cref="TMEntSet.IsReadOnly"/>
		/// </summary>
		public void RemoveAt( int index )
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Throws exception. <see cref="TMEntSet.IsReadOnly"/>
		/// </summary>
		public void Insert( int index, object value )
		{
			throw new NotSupportedException();
		}// Insert

		/// <summary>
		/// Throws exception. <see cref="TMEntSet.IsReadOnly"/>
		/// </summary>
		public void Remove( object value )
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// <code>true</code> if the given entity exists in this set
		/// </summary>
		public bool Contains( object value )
		{
			if( IndexOf( value ) >= 0 )
				return true;
			return false;
		}

		/// <summary>
		/// Removes all entities from this set.
		/// </summary>
		public void Clear()
		{
			// Only the set's id list is emptied; the entities stay in the layer.
			m_entids.Clear();
		}// Clear

		/// <summary>
		/// <see cref="IList.IndexOf"></see>
		/// </summary>
		public int IndexOf( object value )
		{
			// Builds an entid from the entity's EntNum through entn, which splits the number into
			// tile and ent, then compares it by struct equality with each stored id.
			if( value is TMEnt )
			{
				entid id = new entid();
				TMEnt e = (TMEnt)value;
				id.entn = e.EntNum;
				for( int i = 0; i < m_entids.Count; i++ )
					if( id.Equals( (entid)m_entids[ i ] ) )
						return i;
			}// value is TMEnt
			// Reached for anything that is not a TMEnt, null included, and for entities not in the
			// set.
			return -1;
		}// IndexOf

		/// <summary>
		/// Throws exception. <see cref="TMEntSet.IsReadOnly"/>
		/// </summary>
		public int Add( object value )
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// <code>true</code> if no entities may be added to or removed from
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
			get { return m_entids.Count; }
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
			// The target needs room for Count entities starting at index: index 1 with 4 entities
			// needs a length of at least 5.
			if( array.Length < index + Count )
				throw new ArgumentException();

			// Enumerating through TMESEnum gives each slot the TMEnt returned by the layer.
			foreach( TMEnt E in this )
			{
				array.SetValue( E, index );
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
			// Every call returns a new enumerator positioned before the first entity.
			return new TMESEnum( this );
		}
		#endregion
	}// class EntSet
	#endregion

	// ------------------------------------------------------------
	// TMESEnum
	// ------------------------------------------------------------
	#region TMESEnum
	/// <summary>
	/// Enumerates the entities of a <code>TM4EntSet</code>.
	/// </summary>
	public class TMESEnum : IEnumerator
	{
		/// <summary>
		/// -1 means before the first item, so Current throws until MoveNext has been called.
		/// </summary>
		private int m_index;
		private TM4EntSet m_eset;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="eset">The entity set to enumerate</param>
		public TMESEnum( TM4EntSet eset )
		{
			m_index = -1;
			m_eset = eset;
		}// TMESEnum

		/// <summary>
		/// Moves the enumerator back to its starting position.
		/// </summary>
		public void Reset()
		{
			m_index = -1;
		}// Reset

		/// <summary>
		/// The entity at the current position.
		/// </summary>
		public object Current
		{
			get
			{
				if( m_index < 0 || m_index >= m_eset.Count )
					throw new InvalidOperationException();

				// Goes through the set's indexer, so each read of Current asks the layer for the
				// entity again.
				return m_eset[ m_index ];
			}
		}// Current

		/// <summary>
		/// Advances to the next entity of the set.
		/// </summary>
		/// <returns><code>false</code> if the end of the set was passed.</returns>
		public bool MoveNext()
		{
			// Past the end the index keeps growing on each further call, and MoveNext keeps
			// returning false.
			m_index++;
			if( m_index >= m_eset.Count )
				return false;
			return true;
		}// MoveNext
	}// class TMESEnum
	#endregion
}// namespace DORRELIO.WelveNia.TM4
