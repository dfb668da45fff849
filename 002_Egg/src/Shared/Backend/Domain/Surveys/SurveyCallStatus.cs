/*
 * Outcomes of a survey phone call, numbered 1 to 5.
 */
namespace Egg.Shared.Backend.Domain.Surveys
{
    public enum SurveyCallStatus : byte
    {
        Received = 1,
        CallBackLater = 2,
        BusyDidNotTalk = 3,
        SwitchedOff = 4,
        DidNotPickup = 5
    }
}
