/*
 * Keeps Session objects and, unlike the exact-type collections, turns on AllowBasesAndInterfaces,
 * so any object assignable to Session is accepted. All typed members forward to the inherited
 * List, so adds, inserts, indexer sets and removals still pass through the base OnValidate check.
 */
using System;

using DORRELIO.Enterprise.Core.Objects;

namespace DORRELIO.Enterprise.Core.Collections
{
	/// <summary>
	/// Strongly typed collection for Session objects.
	/// </summary>
	public class SessionCollection : StronglyTypedCollectionBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SessionCollection() : base(typeof(Session))
		{
			// Must be set here, before any item is added; without it a subclass instance would
			// throw ArgumentOfWrongTypeException.
			AllowBasesAndInterfaces = true;
		}

		/// <summary>
		/// Add an item to the collection.
		/// </summary>
		/// <param name="session">Session to add to collection.</param>
		public int Add(Session session)
		{
			// Returns the zero-based index at which the session was stored.
			return List.Add(session);
		}

		/// <summary>
		/// Gets the index of the passed Session object.
		/// </summary>
		/// <param name="session">Session object for which to retrieve the index for.</param>
		/// <returns>Index of the object passed in.</returns>
		public int IndexOf(Session session)
		{
			// Returns -1 when the session is not in the list; matching uses Equals.
			return List.IndexOf(session);
		}

		/// <summary>
		/// Insert an item at the specified index.
		/// </summary>
		/// <param name="index">Position in collection of insertion.</param>
		/// <param name="session">Session object to insert.</param>
		public void Insert(int index, Session session)
		{
			// The index must be between 0 and Count inclusive, or ArgumentOutOfRangeException is
			// thrown.
			List.Insert(index, session);
		}

		/// <summary>
		/// Removes the Session object from the collection.
		/// </summary>
		/// <param name="session">Session to remove from collection.</param>
		public void Remove(Session session)
		{
			// Throws ArgumentException from the base collection when the session is not present.
			List.Remove(session);
		}

		/// <summary>
		/// Does this collection contain the specified Session object.
		/// </summary>
		/// <param name="session">Session object to test for membership in this collection.</param>
		/// <returns>True if the Session object is in the collection, false if not.</returns>
		public bool Contains(Session session)
		{
			return List.Contains(session);
		}
		/// <summary>
		/// Strongly typed indexer.
		/// </summary>
		public Session this[int index]
		{
			// The cast also succeeds for subclasses, because the check accepts anything assignable
			// to Session.
			get { return (Session)List[index]; }
			set { List[index] = value; }
		}
	}
}
