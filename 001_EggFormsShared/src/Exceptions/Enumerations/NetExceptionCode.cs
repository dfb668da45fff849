/*
 * Error codes given to FormsSharedException to identify the failure.
 */
namespace Egg.Forms.Shared.Exceptions.Enumerations
{
    public enum NetExceptionCode
    {
        CookieException,
        LogoutCalledWhenCurrentUserIsNull
    }
}
