/*
 * Error for a disallowed cast, described by a reason the caller gives. The one-argument
 * constructor passes a null inner exception to the two-argument one. That constructor wraps the
 * reason as "Invalid cast - ", reason, "." after the base prefix and keeps it for the read-only
 * Reason.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
    /// <summary>
    /// Indicates a request for an illegal cast to an explicit type.
    /// </summary>
    public sealed class IllegalCastException : DORRELIOApplicationException
    {
        /// <summary>
        /// These wrap the reason, so a reason that already ends in a period ends up with two.
        /// </summary>
        private const string MESSAGE_BEGIN = "Invalid cast - ";
        private const string MESSAGE_END = ".";

        private string m_reason;

        /// <summary>
        /// Constructs a <c>IllegalCastException</c> instance with the specified <paramref name="reason"/> which
        /// explains why the cast failed.
        /// </summary>
        /// <param name="reason">The explanation of why the cast failed.</param>
        public IllegalCastException(string reason) : this(reason, null)
        {
        }

        /// <summary>
        /// Constructs a <c>IllegalCastException</c> instance with the specified <paramref name="reason"/> which
        /// explains why the cast failed and the <paramref name="innerException"/> that caused this particular
        /// exception to be thrown.
        /// </summary>
        /// <param name="reason">The explanation of why the cast failed.</param>
        /// <param name="innerException">The exception that caused this particular exception to be thrown.</param>
         public IllegalCastException(string reason, Exception innerException) : base(MESSAGE_BEGIN + reason + MESSAGE_END, innerException)
        {
            // Kept unwrapped. For example, the reason "no conversion" gives a Message ending in
            // "Invalid cast - no conversion." while Reason stays "no conversion".
            this.m_reason = reason;
        }

         /// <summary>
         /// Gets the explanation of why the cast failed.
         /// </summary>
         public string Reason
         {
             get
             {
                 return m_reason;
             }
         }
    }
}
