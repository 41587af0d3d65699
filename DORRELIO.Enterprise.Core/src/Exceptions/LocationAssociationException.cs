/*
 * Error for failures in the location association types. Its four usual constructors put "Location
 * Association assembly error.  " after the base prefix, followed by any caller text.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	///  Custom exception for handling location association.
	/// </summary>
	public class LocationAssociationException : DORRELIOApplicationException
	{
		private const string m_staticMessage = "Location Association assembly error.  ";
		
		public LocationAssociationException() : base(m_staticMessage)
		{
		}

		public LocationAssociationException(string errorMessage) : base( m_staticMessage + errorMessage)
		{
		}

		public LocationAssociationException(Exception innerException) : base(m_staticMessage,innerException)
		{	
		}

		public LocationAssociationException(string errorMessage, Exception innerException) : base(m_staticMessage + errorMessage,innerException)
		{
		}
	}
}
