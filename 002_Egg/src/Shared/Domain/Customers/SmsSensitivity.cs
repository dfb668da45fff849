/*
 * SMS sensitivity; zero, the default, means Uncertain.
 */
namespace Egg.Shared.Domain.Customers
{
    public enum SmsSensitivity : byte
    {
        Uncertain = 0,
        Sensitive = 1,
        NonSensitive = 2
    }
}
