namespace Egg.Wire.ErrorCode
{
    /// <summary>
    /// The auth server's refusals of a login. Numbers are implicit: add new members at the end.
    /// </summary>
    public enum AuthErrorCode
    {
        InvalidCredentials,
        InvalidOtp,
        UnknownPhoneNumber
    }
}
