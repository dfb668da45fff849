/*
 * Flag set of the checks an order may need; they combine, so OrderVerificationRequired with
 * AddressVerificationRequired gives 34.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Egg.Wire.Domain.Orders
{
    [Flags]
    public enum OrderVerificationStatus
    {
        /// <summary>
        /// Zero has no bits set, so HasFlag(VerificationNotRequired) is true for every value.
        /// </summary>
        VerificationNotRequired = 0,
        MaybeVerificationNotRequired = 1,
        OrderVerificationRequired = 2,
        PaymentVerificationRequired = 4,
        [Display(Name="Pharmacy: Verification Required")]
        PharmacyVerificationRequired = 8,
        [Display(Name = "Distribution: Verification Required")]
        PrescriptionVerificationRequired = 16,
        AddressVerificationRequired = 32,
    }
}
