/*
 * Flag set of gifts whose values combine bitwise, so GiftBox together with Tshirt gives 5.
 */
using System;
using System.ComponentModel.DataAnnotations;


namespace Egg.Wire.Domain.Catalog
{
    [Flags]
    public enum AvailableGifts
    {
        None = 0,
        [Display(Name="Gift Box")]
        GiftBox = 1,
        Surprise = 2,
        Tshirt = 4
    }
}
