/*
 * Checkbox answer states: Checked is 1, Unchecked is 2, and zero is unnamed.
 */
namespace Egg.Shared.Backend.Domain.Surveys
{
    public enum SurveyCheckboxStates : byte
    {
        Checked = 1,
        Unchecked = 2
    }
}
