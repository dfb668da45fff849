/*
 * Byte-backed wallet owner kinds: Customer is 1 and Employee is implicitly 2.
 */
namespace Egg.Wire.Domain.Wallets
{
    public enum WalletType : byte
    {
        Customer = 1,
        Employee
    }
}
