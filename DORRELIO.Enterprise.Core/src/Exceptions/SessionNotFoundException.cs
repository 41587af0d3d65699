/*
 * Error for a session lookup that found nothing. Both constructors use the same fixed message, and
 * the optional search pattern is kept in SearchPattern rather than in Message.
 */
namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Indicates that the user's session could not be found.
	/// </summary>
	public class SessionNotFoundException : DORRELIOApplicationException
	{
		private string _searchPattern;

		/// <summary>
		/// Instantiates a <c>SessionNotFoundException</c>.
		/// </summary>
		public SessionNotFoundException() : base("The requested session(s) could not be found.  ")
		{
		}

		public SessionNotFoundException(string searchPattern) : base("The requested session(s) could not be found.  ")
		{
			_searchPattern = searchPattern;
		}

		public string SearchPattern
		{
			get {return _searchPattern;}
			set {_searchPattern = value;}
		}
	}
}
