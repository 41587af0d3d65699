/*
 * Error for an operation attempted before a needed component was set. The four constructors reduce
 * to two base calls. Without a component name, the fixed general message is used. With one, the
 * name is framed by MESSAGE_BEGIN and MESSAGE_END and kept for the read-only Component.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
    /// <summary>
    /// Indicates that a necessary component of a class or action was not initialized.
    /// </summary>
    public sealed class RequiredComponentNotSetException : DORRELIOApplicationException
    {
        /// <summary>
        /// Used when no component is named, in which case m_component stays null.
        /// </summary>
        private const string UNSPECIFIED_COMPONENT_MESSAGE = "A component required for this operation was not set.";

        /// <summary>
        /// With the component "Connection", the text after the base prefix reads "A component
        /// (Connection) required for this operation was not set."
        /// </summary>
        private const string MESSAGE_BEGIN = "A component (";
        private const string MESSAGE_END = ") required for this operation was not set.";

        /// <summary>
        /// Null for the two constructors that take no component name.
        /// </summary>
        private string m_component;

        /// <summary>
        /// Constructs an <c>RequiredComponentNotSetException</c> instance with default information.
        /// </summary>
        public RequiredComponentNotSetException() : this((Exception)null)
        {
        }

        /// <summary>
        /// Constructs an <c>RequiredComponentNotSetException</c> instance with default information
        /// and specifies the <paramref name="component"/> that is missing.
        /// </summary>
        /// <param name="component">The name of the component of the class that is missng.</param>
        public RequiredComponentNotSetException(string component) : this(component, (Exception)null)
        {
        }

        /// <summary>
        /// Constructs an <c>RequiredComponentNotSetException</c> instance with default information
        /// and the <paramref name="innerException"/> which caused this particular
        /// exception to be thrown.
        /// </summary>
        /// <param name="innerException">The exception that caused this particular exception to be thrown.</param>
        public RequiredComponentNotSetException(Exception innerException) : base(UNSPECIFIED_COMPONENT_MESSAGE, innerException)
        {
        }

        /// <summary>
        /// Constructs an <c>RequiredComponentNotSetException</c> instance that specifies the <paramref name="component"/> that 
        /// is missing and the <paramref name="innerException"/> which caused this particular exception to be thrown.
        /// </summary>
        /// <param name="component">The name of the component of the class that is missng.</param>
        /// <param name="innerException">The exception that caused this particular exception to be thrown.</param>
        public RequiredComponentNotSetException(string component, Exception innerException)
            : base(MESSAGE_BEGIN + component + MESSAGE_END, innerException)
        {
            // Only the constructors that take a name reach this assignment. The parameterless and
            // string-only constructors cast null to Exception because a bare null would match both
            // the string and the Exception overloads, which is ambiguous.
            this.m_component = component;
        }

        /// <summary>
        /// Gets the name of the missing component of the class.
        /// </summary>
        public string Component
        {
            get
            {
                return m_component;
            }
        }
    }
}
