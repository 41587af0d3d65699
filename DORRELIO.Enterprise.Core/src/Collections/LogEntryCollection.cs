/*
 * Keeps LogEntry objects in a list that accepts only objects whose runtime type is exactly
 * LogEntry, because this class leaves the base check at its exact-type default. Each typed member
 * forwards to the inherited List, so the base OnValidate check also runs for adds, inserts,
 * indexer sets and removals. A subclass of LogEntry is therefore rejected at run time even though
 * it compiles against these signatures.
 */
using System;

using DORRELIO.Enterprise.Core.Objects;
using DORRELIO.Enterprise.Core.Exceptions;

namespace DORRELIO.Enterprise.Core.Collections
{
	/// <summary>
	/// Strongly type collection for LogEntry objects.
	/// </summary>
	public class LogEntryCollection : StronglyTypedCollectionBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public LogEntryCollection() : base(typeof(DORRELIO.Enterprise.Core.Objects.LogEntry)) {}

		/// <summary>
		/// Add an item to the collection.
		/// </summary>
		/// <param name="logEntry">LogEntry to add to the collection.</param>
		/// <returns>Index at which the LogEntry was added.</returns>
		public int Add(LogEntry logEntry)
		{
			// Returns the zero-based position of the new entry, which equals Count before the add.
			return List.Add(logEntry);
		}

		/// <summary>
		/// Gets the index of the passed LogEntry.
		/// </summary>
		/// <param name="logEntry">LogEntry for which to retrieve the index for.</param>
		/// <returns>Index of the object passed in.</returns>
		public int IndexOf(LogEntry logEntry)
		{
			// Returns -1 when the entry is absent; matching uses Equals on the stored entries.
			return List.IndexOf(logEntry);
		}

		/// <summary>
		/// Insert an item at the specified index.
		/// </summary>
		/// <param name="index">Position in collection of insertion.</param>
		/// <param name="logEntry">LogEntry object to insert.</param>
		public void Insert(int index, LogEntry logEntry)
		{
			// The index may equal Count, which appends; a negative or larger index throws
			// ArgumentOutOfRangeException.
			List.Insert(index, logEntry);
		}

		/// <summary>
		/// Removes the LogEntry from the collection.
		/// </summary>
		/// <param name="logEntry">LogEntry to remove.</param>
		public void Remove(LogEntry logEntry)
		{
			// Only the first match is removed; an entry that is not in the list makes the base
			// collection throw ArgumentException.
			List.Remove(logEntry);
		}

		/// <summary>
		/// Does this collection contain the specified LogEntry.
		/// </summary>
		/// <param name="logEntry">LogEntry to test for membership.</param>
		/// <returns>True if the LogEntry is in the collection, false if not.</returns>
		public bool Contains(LogEntry logEntry)
		{
			return List.Contains(logEntry);
		}
		/// <summary>
		/// Strongly typed indexer.
		/// </summary>
		public LogEntry this[int index]
		{
			// The cast cannot fail for stored items, because each one passed the exact-type check
			// when it was added.
			get { return (LogEntry)List[index]; }
			// The new value goes through OnValidate before it replaces the old one.
			set { List[index] = value; }
		}
	}
}
