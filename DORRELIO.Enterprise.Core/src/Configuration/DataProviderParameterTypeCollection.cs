/*
 * Keeps DataProviderParameterType items (exact type only) and translates them to and from
 * pipe-delimited text through the internal Convert class. Text flows in through
 * AddPipeDelimitedString or AddPipeDelimitedStringList, where each line is parsed into a new item
 * and added with the same type check as Add. ConvertToPipeDelimitedStringList produces the reverse
 * list, so a collection can be stored as strings and rebuilt later. ConvertToValuesOnlyStringList
 * drops the type and name and keeps only the first parameter value of each item.
 */
using System;
using System.Collections;
using System.Configuration;

using DORRELIO.Enterprise.Core.Collections;

namespace DORRELIO.Enterprise.Core.Configuration
{
	/// <summary>
	/// Strongly typed collection of DataProviderParameterType objects.
	/// </summary>
	[Serializable]
	public class DataProviderParameterTypeCollection : StronglyTypedCollectionBase
	{
		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public DataProviderParameterTypeCollection() : base(typeof(DataProviderParameterType)) {}
		#endregion
	

		#region Methods
		/// <summary>
		/// Add a new DataProviderParameterType to the end of the collection.
		/// </summary>
		/// <param name="dataProviderParameterType">DataProviderParameterType to be added to this collection.</param>
		/// <returns>Index that was added to.</returns>
		public int Add(DataProviderParameterType dataProviderParameterType)
		{
			// Returns the zero-based index of the new item, which equals Count before the add.
			return List.Add(dataProviderParameterType);
		}

		/// <summary>
		/// Add a new pipe delimited value to the end of this collection.
		/// </summary>
		/// <param name="pipeDelimitedString">Delimited value to be added.</param>
		/// <returns>Index that was added to.</returns>
		public int AddPipeDelimitedString(string pipeDelimitedString)
		{
			// A line with fewer than three fields still adds an item, left as newly constructed; a
			// null string throws NullReferenceException in Split.
			return this.Add(Convert.FromPipeDelimitedString(pipeDelimitedString));
		}

		/// <summary>
		/// Add a new list of pipe delimited value to the end of this collection.
		/// </summary>
		/// <param name="list">IList of pipe delimited values to be added.</param>
		public void AddPipeDelimitedStringList(IList list)
		{
			// Every element must be a string, or the foreach cast throws InvalidCastException;
			// strings added before that element stay in the collection.
			foreach (string s in list)
			{
				this.AddPipeDelimitedString(s);
			}
		}

		/// <summary>
		/// Convert this collection to an IList of pipe delimited strings.
		/// </summary>
		/// <returns>IList of pipe delimited strings.</returns>
		public IList ConvertToPipeDelimitedStringList()
		{
			IList list = new ArrayList();
			foreach (DataProviderParameterType p in this.List)
			{
				// The round trip is not exact for FilePath and FolderPath items, which are written
				// as TEXT and come back as Text.
				list.Add(Convert.ToPipeDelimitedString(p));
			}

			return list;
		}

		/// <summary>
		/// Convert this collection to an IList of Strings that only contain values.
		/// </summary>
		/// <returns>IList of Strings that only contain values.</returns>
		public IList ConvertToValuesOnlyStringList()
		{
			IList list = new ArrayList();
			foreach (DataProviderParameterType p in this.List)
			{
				// Only element 0 of ParameterValues is taken, so any further values of an item are
				// left out.
				list.Add(p.ParameterValues[0]);
			}

			return list;
		}

		/// <summary>
		/// Returns the index of a DataProviderParameterType in this collection.
		/// </summary>
		/// <param name="dataProviderParameterType">DataProviderParameterType to get an index for.</param>
		/// <returns>Index of the DataProviderParameterType in this element.</returns>
		public int IndexOf(DataProviderParameterType dataProviderParameterType)
		{
			// Returns -1 when the item is absent; matching uses Equals.
			return List.IndexOf(dataProviderParameterType);
		}

		/// <summary>
		/// Inserts a DataProviderParameterType into the collection at a specified index.
		/// </summary>
		/// <param name="index">Index to insert the DataProviderParameterType in.</param>
		/// <param name="dataProviderParameterType">DataProviderParameterType to insert.</param>
		public void Insert(int index, DataProviderParameterType dataProviderParameterType)
		{
			// The index must be between 0 and Count inclusive, or ArgumentOutOfRangeException is
			// thrown.
			List.Insert(index, dataProviderParameterType);
		}

		/// <summary>
		/// Remove a DataProviderParameterType from this collection.
		/// </summary>
		/// <param name="dataProviderParameterType">DataProviderParameterType to remove.</param>
		public void Remove(DataProviderParameterType dataProviderParameterType)
		{
			// Throws ArgumentException from the base collection when the item is not present.
			List.Remove(dataProviderParameterType);
		}

		/// <summary>
		/// Test to if this collection contains a DataProviderParameterType.
		/// </summary>
		/// <param name="dataProviderParameterType">DataProviderParameterType to test this collection for.</param>
		/// <returns>True if the collection contains the DataProviderParameterType.</returns>
		public bool Contains(DataProviderParameterType dataProviderParameterType)
		{
			return List.Contains(dataProviderParameterType);
		}
		#endregion


		#region Properties
		/// <summary>
		/// Returns a DataProviderParameterType at a specific index.
		/// </summary>
		public DataProviderParameterType this[int index]
		{
			// The cast cannot fail for stored items, because each one passed the exact-type check
			// when it was added.
			get { return (DataProviderParameterType)List[index]; }
			set { List[index] = value; }
		}
		#endregion
	}
}
