namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Indicates that a session has timed out due to lack of activity..
	/// </summary>
	public class SessionTimeoutException : DORRELIOApplicationException
	{
		/// <summary>
		/// Instantiates a <c>SessionTimeoutException</c>.
		/// </summary>
		public SessionTimeoutException() : base("The requested session has timed out.  ")
		{
		}
	}
}
