/*
 * Error for an argument with an invalid value, carrying the argument's name and a reason written
 * by the caller. Unlike most types here it has no fixed text of its own: the base receives only
 * the reason. The argument name therefore appears in Message only if the reason includes it.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
    /// <summary>
    /// Indicates that an argument was in error.
    /// </summary>
    public sealed class InvalidArgumentException : DORRELIOApplicationException
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only.
        /// </summary>
        private string m_argumentName;

        /// <summary>
        /// Constructs an <c>InvalidArgumentException</c> instance with the specified <paramref name="argumentName"/>
        /// and the reason the argument is in error in the <paramref name="message"/>.
        /// </summary>
        /// <param name="argumentName">The name of the argument with an error.</param>
        /// <param name="message">The reason the argument is in error.</param>
        public InvalidArgumentException(string argumentName, string message) : this(argumentName, message, null)
        {
        }

        /// <summary>
        /// Constructs an <c>InvalidArgumentException</c> instance with the specified <paramref name="argumentName"/>,
        /// the reason the argument is in error in the <paramref name="message"/>, and the exception
        /// that caused this particular exception to be thrown.
        /// </summary>
        /// <param name="argumentName">The name of the argument with an error.</param>
        /// <param name="message">The reason the argument is in error.</param>
        /// <param name="innerException">The exception that caused this particular exception to be thrown.</param>
        public InvalidArgumentException(string argumentName, string message, Exception innerException)
            : base(message, innerException)
        {
            // For example, the name "count" and the reason "must be positive" give the Message
            // "DORRELIO Application Error.  must be positive" and the ArgumentName "count".
            this.m_argumentName = argumentName;
        }

        /// <summary>
        /// Gets the name of the argument that has an error.
        /// </summary>
        public string ArgumentName
        {
            get
            {
                return m_argumentName;
            }
        }
    }
}
