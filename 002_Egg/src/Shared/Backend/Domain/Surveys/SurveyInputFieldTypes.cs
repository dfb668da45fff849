/*
 * Kinds of survey input field, 1 to 8 as bytes. The ThingRequest single-choice dropdown is 4, but
 * its multi-choice form is 7.
 */
namespace Egg.Shared.Backend.Domain.Surveys
{
    public enum SurveyInputFieldTypes : byte
    {
        SingleChoiceDropDown = 1,
        MultiChoiceDropDown = 2,
        TextArea = 3,
        ThingRequestSingleChoiceDropdown = 4,
        Checkbox = 5,
        ProductLiveSearchDropDown = 6,
        ThingRequestMultiChoiceDropdown = 7,
        ComplaintMultiChoiceDropdown = 8
    }
}
