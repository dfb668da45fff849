/*
 * Byte-backed SMS and messaging providers, numbered 1 to 8 in declared order; none is 0.
 */
namespace Egg.Shared.Domain.Notification
{
    public enum SmsProvider : byte
    {
        Banglalink = 1, Robi, BanglaPhone, RouteMobile, SSLCommerz, Twilio, TwilioWhatsApp, Grameenphone
    }
}
