/*
 * Product problems a survey respondent can report, numbered 1 to 7 as bytes.
 */
namespace Egg.Shared.Backend.Domain.Surveys
{
    public enum SurveyProductReviewType : byte
    {
        OutOfStock = 1,
        Damaged = 2,
        Missing = 3,
        BadQuality = 4,
        Wrong = 5,
        AvoidPurchase = 6,
        Expired = 7
    }
}
