/*
 * Error for a requester who lacks permission. Its message is "You do not have permission to "
 * followed by the action, for example "delete records".
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Indicates that a requestor does not have access to perform the requested function.
	/// </summary>
	public class AccessDeniedException : DORRELIOApplicationException
	{
		private string _action;

		/// <summary>
		/// Constructs this exception instance its action parameter
		/// specified.
		/// </summary>
		public AccessDeniedException() : this("perform this action")
		{
		}

		/// <summary>
		/// Constructs this exception with its action parameter
		/// specified.
		/// </summary>
		/// <param name="action">The action. Will be inserted into the message.
		/// String should begin with a lowercase verb.</param>
		public AccessDeniedException(string action) : base("You do not have permission to " + action) 
		{
			// Kept apart from the message and settable, so Action can later differ from the text
			// in Message.
			_action = action;
		}

		/// <summary>
		/// Gets or sets the action that the requestor does not have access to.
		/// </summary>
		public string Action
		{
			get { return _action; }
			set { _action = value; }
		}
	}
}
