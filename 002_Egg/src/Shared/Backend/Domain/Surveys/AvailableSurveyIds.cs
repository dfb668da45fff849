/*
 * Survey ids; only CustomerOrderSurvey, with id 1, is defined.
 */
namespace Egg.Shared.Backend.Domain.Surveys
{
    public enum AvailableSurveyIds
    {
        CustomerOrderSurvey = 1
    }
}
