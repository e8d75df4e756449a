/*
 * Seven scheme creation modes, from Normal at zero through Error at six.
 */
namespace AppLibrary.NewDesign
{
    public enum SchemeCreateMode
    {
        Normal,
        SelectEntreprise,
        Predefined,
        ControlAmountReached,
        ControlAmountReachedWithLocal,
        NoQuestions,
        Error
    }
}
