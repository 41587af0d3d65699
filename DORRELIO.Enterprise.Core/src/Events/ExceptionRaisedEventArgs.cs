/*
 * Event data carrying one exception to handlers. The parameterless constructor leaves it null, and
 * the setter may replace it.
 */
using System;

namespace DORRELIO.Enterprise.Core.Events
{
	public class ExceptionRaisedEventArgs : EventArgs
	{
		private Exception _raisedException;

		public ExceptionRaisedEventArgs() 
			: this(null)
		{
		}

		public ExceptionRaisedEventArgs(Exception raisedException)
		{
			_raisedException = raisedException;
		}
		
		/// <summary>
		/// Gets or sets the <c>Exception</c> that triggered the event.
		/// </summary>
		public Exception RaisedException
		{
			get
			{
				return _raisedException;
			}
			set
			{
				_raisedException = value;
			}
		}
	}
}
