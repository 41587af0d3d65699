/*
 * Carries what changed to handlers of a data-updated event: the entity type, the kind of activity
 * and the changed object. All three are settable, so any handler can overwrite them on the shared
 * instance.
 */
using System;

namespace DORRELIO.Enterprise.Core.Data
{
	/// <summary>
	/// Encapsulates the <c>DataUpdated</c> event's information provided to consumers.
	/// </summary>
	public class DataUpdatedEventArgs : EventArgs 
	{
		private Type _dataType;
		private DataActivityType _activityType;
		private object _data;

		/// <summary>
		/// Defaults to an Update activity with no type and no data.
		/// </summary>
		public DataUpdatedEventArgs()
			: this(null,DataActivityType.Update,null)
		{
		}

		public DataUpdatedEventArgs(Type dataType,DataActivityType activityType,object data)
		{
			_dataType = dataType;
			_activityType = activityType;
			_data = data;
		}
	
		/// <summary>
		/// Gets or sets the <c>Type</c> of entity being updated that triggered the event.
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
		/// Gets or sets the <c>DataActivityType</c> that triggered the event.
		/// </summary>
		public DataActivityType ActivityType
		{
			get
			{
				return _activityType;
			}
			set
			{
				_activityType = value;
			}
		}

		/// <summary>
		/// Gets or sets the object that was modified that triggered the event or null.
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
	}
}
