/*
 * Survey completion states, from Incomplete (1) to Completed (4).
 */
namespace Egg.Shared.Backend.Domain.Surveys
{
    public enum SurveyStatus : byte
    {
        Incomplete = 1,
        InitiallyCompleted = 2,
        PartiallyCompleted = 3,
        Completed = 4
    }
}
