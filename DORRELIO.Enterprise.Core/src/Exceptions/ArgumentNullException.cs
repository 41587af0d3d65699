/*
 * The library's own null-argument error. It shares its simple name with
 * System.ArgumentNullException but derives from DORRELIOApplicationException, so catch blocks
 * written for the system type do not catch it. Inside this namespace the simple name refers to
 * this class.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
    /// <summary>
    /// Indicates that a null argument was passed to a method or that a required argument was not initialized.
    /// </summary>
    public sealed class ArgumentNullException : DORRELIOApplicationException
    {
        /// <summary>
        /// Frames the argument name; for example, "data" gives "The argument (data) cannot be
        /// null." after the base prefix.
        /// </summary>
        private const string MESSAGE_BEGIN = "The argument (";
        private const string MESSAGE_END = ") cannot be null.";

        private string m_argumentName;

        /// <summary>
        /// Constructs an <c>ArgumentNullException</c> instance with a specified <paramref name="argumentName"/>.
        /// </summary>
        /// <param name="argumentName">The name of the argument that is null.</param>
        public ArgumentNullException(string argumentName) : this(argumentName, null)
        {
        }

        /// <summary>
        /// Constructs an <c>ArgumentNullException</c> instance with a specified <paramref name="argumentName"/> and
        /// <paramref name="innerException"/> exception.
        /// </summary>
        /// <param name="argumentName">The name of the argument that is null.</param>
        /// <param name="innerException">The exception that caused this particular exception to be thrown.</param>
        public ArgumentNullException(string argumentName, Exception innerException) : base(MESSAGE_BEGIN + argumentName + MESSAGE_END, innerException)
        {
            // Stored without the surrounding text for the read-only ArgumentName.
            this.m_argumentName = argumentName;
        }

        /// <summary>
        /// Specifies the parameter that was null.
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
