/*
 * Outcome of a product enlistment request; zero, the default, is Pending.
 */
namespace Egg.Shared.Domain.Catalog
{
    public enum ProductEnlistmentRequestStatus : byte
    {
        Pending = 0b0000,
        Enlisted = 0b0001,
        Ignored = 0b0010
    }
}
