/*
 * Error for an argument whose runtime type was not the one a method expected. Both constructors
 * lead into the four-argument one, which builds the message from the parameter name and the
 * expected type and keeps all three values for the read-only properties. The type actually passed
 * is stored but not put in the message.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
    /// <summary>
    /// Indicates that an argument to a method was not the expected type.
    /// </summary>
    public sealed class ArgumentOfWrongTypeException : DORRELIOApplicationException
    {
        /// <summary>
        /// The three parts combine so that the parameter "item" with the expected type
        /// System.String gives "Parameter [item] was not of the expected type (System.String)."
        /// after the base prefix.
        /// </summary>
        private const string MESSAGE_BEGIN = "Parameter [";
        private const string MESSAGE_MIDDLE = "] was not of the expected type (";
        private const string MESSAGE_END = ").";

        private string m_parameterName;
        private Type m_typeExpected;
        /// <summary>
        /// May be null; nothing checks it, and the message does not use it.
        /// </summary>
        private Type m_typePassedIn;

        /// <summary>
        /// Constructs an <c>ArgumentOfWrongTypeException</c> instance with a specified parameter name and
        /// expected type.
        /// </summary>
        /// <param name="parameterName">The name of the <c>ArgumentOfWrongTypeException</c>'s parameter.</param>
        /// <param name="typePassedIn">The type that was passed in as the parameter.</param>
        /// <param name="typeExpected">The correct type that was expected to be passed in.</param>
        public ArgumentOfWrongTypeException(string parameterName, Type typePassedIn, Type typeExpected) : this(parameterName, typePassedIn, typeExpected, null)
        {
        }

        /// <summary>
        /// Constructs an <c>ArgumentOfWrongTypeException</c> instance with a specified parameter name and
        /// expected type and inner exception.
        /// </summary>
        /// <param name="parameterName">The name of the <c>ArgumentOfWrongTypeException</c>'s parameter.</param>
        /// <param name="typePassedIn">The type that was passed in as the parameter.</param>
        /// <param name="typeExpected">The correct type that was expected to be passed in.</param>
        /// <param name="innerException">The exception that caused this particular exception to be thrown.</param>
        public ArgumentOfWrongTypeException(string parameterName, Type typePassedIn, Type typeExpected, Exception innerException)
            : base(MESSAGE_BEGIN + parameterName  + MESSAGE_MIDDLE + typeExpected.ToString() + MESSAGE_END, innerException)
        {
            // A null typeExpected throws NullReferenceException while the message is built, before
            // this body runs. The fields are assigned only here and have no setters, so the values
            // stay fixed for the exception's life.
            this.m_parameterName = parameterName;
            this.m_typePassedIn = typePassedIn;
            this.m_typeExpected = typeExpected;
        }
        
        /// <summary>
        /// Gets the name of the argument's parameter.
        /// </summary>
        public string ParameterName
        {
            get
            {
                return m_parameterName;
            }
        }

        /// <summary>
        /// Gets the expected type of the method call's argument.
        /// </summary>
        public Type TypeExpected
        {
            get
            {
                return m_typeExpected;
            }
        }

        /// <summary>
        /// Gets the type of what actually was passed in by the caller.
        /// </summary>
        public Type TypePassedIn
        {
            get
            {
                return m_typePassedIn;
            }
        }
    }
}
