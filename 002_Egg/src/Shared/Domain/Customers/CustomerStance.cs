/*
 * A flag set of customer stances whose values combine with |; late delivery plus high prices is 1
 * | 16 = 17.
 */
using System;

namespace Egg.Shared.Domain.Customers
{
    [Flags]
    public enum CustomerStance
    {
        UnhappyBecauseOfLateDelivery = 1 << 0,
        UnhappyBecauseOfMissingProduct = 1 << 1,
        UnhappyBecauseOfProductQuality = 1 << 2,
        UnhappyBecauseOfCustomerService = 1 << 3,
        UnhappyBecauseOfHighPrices = 1 << 4,
        NotComfortableOrderingOnline = 1 << 5,
        OutOfArea = 1 << 6,
        Satisfied = 1 << 7,
        UnhappyBecauseOfProductVariety = 1 << 8,
        /// <summary>
        /// Others is bit 16 (65536), and bits 9 to 15 are unused.
        /// </summary>
        Others = 1 << 16
    }
}
