/*
 * Builds the exception from an error code; its message is the code's name, followed by ": message"
 * when one is given.
 */
using System;

namespace Egg.Forms.Shared.Exceptions
{
    public partial class FormsSharedException
    {
        public FormsSharedException(Enum errorCode, string additionalMessage) :
            base(additionalMessage == null ? errorCode.ToString() : $"{errorCode}: {additionalMessage}")
        {
            ErrorCode = errorCode;
        }
    }
}
