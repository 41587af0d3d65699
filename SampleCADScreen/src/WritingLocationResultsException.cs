/*
 * Exception raised when saving location results fails, built the same way as the settings
 * exception: a fixed prefix, then any given message, with an optional inner exception passed to
 * DORRELIOApplicationException. LocationInformation.Save produces "Error writing the Location Results
 * xml file.  Error writing Settings to file." with the original failure inside.
 */
using System;
using DORRELIO.Enterprise.Core.Exceptions;

namespace SampleCADScreen
{
	public class WritingLocationResultsException : DORRELIOApplicationException
	{
		#region Attributes
		/// <summary>
		/// Ends in two spaces so an appended message reads as a separate sentence.
		/// </summary>
		private const string m_staticMessage = "Error writing the Location Results xml file.  ";
		#endregion

		#region Constructors
		/// <summary>
		/// Invokes the base class constructor.  
		/// </summary>
		public WritingLocationResultsException()
			: base(m_staticMessage)
		{
		}

		/// <summary>
		/// Invokes the base class constructor.  
		/// </summary>
		/// <param name="errorMessage">Details of the error messeage</param>
		public WritingLocationResultsException(string errorMessage)
			: base(m_staticMessage + errorMessage)
		{
		}

		/// <summary>
		/// Invokes the base class constructor.
		/// </summary>
		/// <param name="innerException">Inner exception</param>
		public WritingLocationResultsException(Exception innerException) :
			base(m_staticMessage, innerException)
		{
		}

		/// <summary>
		/// Invokes the base class constructor.
		/// </summary>
		/// <param name="errorMessage">Details of the error message</param>
		/// <param name="innerException">Inner exception</param>
		public WritingLocationResultsException(string errorMessage, Exception innerException) :
			base(m_staticMessage + errorMessage, innerException)
		{
		}
		#endregion
	}
}
