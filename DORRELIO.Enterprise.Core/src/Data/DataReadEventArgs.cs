/*
 * Reports one item read from a data provider together with progress: its type, the item itself,
 * its position and the total to be read. All four are settable.
 */
using System;

namespace DORRELIO.Enterprise.Core.Data
{
	/// <summary>
	/// Encapsulates the information about an item read from a data provider.
	/// </summary>
	public class DataReadEventArgs : EventArgs 
	{
		private Type _dataType;
		private object _data;
		private int _currentItem;
		private int _totalItems;

		/// <summary>
		/// Zero for both counters means no progress is known. Nothing here checks that CurrentItem
		/// stays within TotalItems.
		/// </summary>
		public DataReadEventArgs()
			: this(null,null,0,0)
		{
		}

		/// <summary>
		/// Whether positions count from zero or one is up to the code that raises the event, since
		/// the values are stored as given.
		/// </summary>
		public DataReadEventArgs(Type dataType,object data,int currentItem,int totalItems)
		{
			_dataType = dataType;
			_data = data;
			_currentItem = currentItem;
			_totalItems = totalItems;
		}
	
		/// <summary>
		/// Gets or sets the <c>Type</c> of entity being read.
		/// </summary>
		public Type DataType
		{
			get
			{
				return _dataType;
			}
			set
			{
				_dataType = value;
			}
		}

		/// <summary>
		/// Gets or sets the object that was read or null.
		/// </summary>
		public object Data
		{
			get
			{
				return _data;
			}
			set
			{
				_data = value;
			}
		}

		/// <summary>
		/// Gets or sets the position of the item that was read.
		/// </summary>
		public int CurrentItem
		{
			get
			{
				return _currentItem;
			}
			set
			{
				_currentItem = value;
			}
		}

		/// <summary>
		/// Gets or sets the total number of items to be read.
		/// </summary>
		public int TotalItems
		{
			get
			{
				return _totalItems;
			}
			set
			{
				_totalItems = value;
			}
		}
	}
}
