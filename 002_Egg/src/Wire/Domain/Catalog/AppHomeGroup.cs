/*
 * App home sections in the catalog domain, with None at 0 labelled as not for app home.
 */
using System.ComponentModel.DataAnnotations;

namespace Egg.Wire.Domain.Catalog
{
    public enum AppHomeGroup
    {
        [Display(Name="Not for appHome")]
        None = 0,
        Top = 1,
        Middle = 2,
        Bottom = 3,
    }
}
