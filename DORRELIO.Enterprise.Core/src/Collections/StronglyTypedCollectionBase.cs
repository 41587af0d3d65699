/*
 * Provides a base collection that accepts an item only if its runtime type fits a type fixed at
 * construction. Derived collections pass their element type to the constructor and expose typed
 * members over the inherited List. System.Collections.CollectionBase sends every add, insert,
 * indexer set and removal through OnValidate, which throws ArgumentOfWrongTypeException on a
 * mismatch. By default only the exact type is accepted. A subclass can widen the check to derived
 * types and interface implementers by setting AllowBasesAndInterfaces in its constructor.
 */
using System;
using System.Collections;

using DORRELIO.Enterprise.Core.Exceptions;

namespace DORRELIO.Enterprise.Core.Collections
{
	/// <summary>
	/// This class is used as a base to provide strongly typed collections.  Inherit
	/// from this class to provide a strongly typed collection of a specific object.  See
	/// LogEntryCollection in this same namespace for an sample usage.
	/// </summary>
	[Serializable]
	public abstract class StronglyTypedCollectionBase : System.Collections.CollectionBase
	{
		/// <summary>
		/// Element type checked by OnValidate; it is set once in the constructor and never changed
		/// afterwards.
		/// </summary>
		private Type m_type;
		/// <summary>
		/// Starts false, so the check is exact-type unless a subclass turns it on.
		/// </summary>
		private bool m_allowBasesAndInterfaces;

		protected StronglyTypedCollectionBase(Type type)
		{
			m_type = type;
			m_allowBasesAndInterfaces = false;
		}

		/// <summary>
		/// We validate the objects before they are allowed into our collection.
		/// </summary>
		/// <param name="objectAdded">Object type of object that is being added to our collection.</param>
		protected override void OnValidate(Object objectAdded)
		{
			// No null check runs before GetType, so passing null throws NullReferenceException
			// instead of being stored.
			if (m_allowBasesAndInterfaces)
			{
				// IsAssignableFrom also accepts subclasses of Type and, when Type is an interface,
				// any class that implements it.
				if (!Type.IsAssignableFrom(objectAdded.GetType()))
				{
					throw new ArgumentOfWrongTypeException("objectAdded", objectAdded.GetType(), Type);
				}
			}
			else
			{
				// This is an exact match, so an instance of a subclass of Type is rejected here
				// even though it could be assigned.
				if (objectAdded.GetType() != Type)
				{
					throw new ArgumentOfWrongTypeException("objectAdded", objectAdded.GetType(), Type);
				}
			}
		}

		/// <summary>
		/// Type of classes that can be put in this collection.
		/// </summary>
		protected Type Type
		{
			get { return m_type; }
		}

		/// <summary>
		/// Gets/sets whether or not the collection should allow objects that assign from the valid object type, i.e. inherited objects and implemented interfaces.
		/// </summary>
		protected bool AllowBasesAndInterfaces
		{
			// The property is write-only and is meant to be set before items are added, because
			// items already in the list are not checked again.
			set { m_allowBasesAndInterfaces = value; }
		}
	}

	/// <summary>
	/// OBSOLETE - This class is retained for backwards compatibility, but should no longer be used.
	/// Objects should inherit from StronglyTypedCollectionBase directly.
	/// </summary>
	[Obsolete("Code is redundant.  Objects should inherit from StronglyTypedCollectionBase instead.")]
	public abstract class CollectionBase : StronglyTypedCollectionBase
	{
		/// <summary>
		/// Only passes the element type to the base class and adds no behaviour of its own.
		/// </summary>
		protected CollectionBase(Type type) : base(type) {}
	}
}
