/*
 * Error for a rejected login, with the fixed message "Invalid login." after the base prefix. It
 * has settable properties for the username and password, and neither is part of Message.
 */
namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// The username and/or password was incorrect.
	/// </summary>
	public class InvalidLoginException : DORRELIOApplicationException
	{
		private string _username;
		private string _password;

		/// <summary>
		/// Instantiates an <c>InvalidLoginException</c>.
		/// </summary>
		public InvalidLoginException() : base("Invalid login.")
		{
		}

		/// <summary>
		/// Gets/sets the username.
		/// </summary>
		public string Username
		{
			get { return _username; }
			set { _username = value; }
		}

		/// <summary>
		/// Gets/sets the password.
		/// </summary>
		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}
	}
}
