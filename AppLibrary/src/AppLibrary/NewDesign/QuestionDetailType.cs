/*
 * Question detail kinds, with None as the zero default before three others.
 */
namespace AppLibrary.NewDesign
{
    public enum QuestionDetailType
    {
        None,
        ControlPlan,
        Details,
        AdditionalInformation
    }
}
