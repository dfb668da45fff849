/*
 * An exception carrying an enum error code; this constructor forwards a NetExceptionCode, typed as
 * Enum, to the class's Enum-taking constructor.
 */
using System;
using Egg.Forms.Shared.Exceptions.Enumerations;

namespace Egg.Forms.Shared.Exceptions
{
    public partial class FormsSharedException : Exception
    {
        public FormsSharedException(NetExceptionCode errorCode, string additionalMessage = null) : this((Enum)errorCode, additionalMessage)
        {
        }

        public Enum ErrorCode { get; }
    }
}
