using System;

namespace Egg.Wire.ErrorCode
{
    /// <summary>
    /// A refusal the server names with an error code. HttpClientWithState creates it by reflection
    /// from an error body "EnumName:Member", the enum being looked up in this assembly under
    /// Egg.Wire.ErrorCode.
    /// </summary>
    public class ErrorCodeException : Exception
    {
        public ErrorCodeException(Enum errorCode) : base($"{errorCode.GetType().Name}:{errorCode}")
        {
            ErrorCode = errorCode;
        }

        public Enum ErrorCode { get; }
    }
}
