/*
 * Flag set of tenor lengths with one bit per length from 3 to 36 months, so several lengths can be
 * set in one value.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Egg.Wire.Domain.Catalog
{
    [Flags]
    public enum EmiTenors
    {
        None = 0,
        [Display(Name = "3 Months")]
        ThreeMonths = 1,
        /// <summary>
        /// Set bits add up: ThreeMonths, SixMonths and TwelveMonths together give 11, and all eight
        /// members together give 255, with ThirtySixMonths at 128 as the highest bit.
        /// </summary>
        [Display(Name = "6 Months")]
        SixMonths = 2,
        [Display(Name = "9 Months")]
        NineMonths = 4,
        [Display(Name = "12 Months")]
        TwelveMonths = 8,
        [Display(Name = "16 Months")]
        SixteenMonths = 16,
        [Display(Name = "18 Months")]
        EighteenMonths = 32,
        [Display(Name = "24 Months")]
        TwentyFourMonths = 64,
        [Display(Name = "36 Months")]
        ThirtySixMonths = 128,
    }
}
