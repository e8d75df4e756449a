/*
 * Response states combining online or local with done or partial.
 */
namespace AppLibrary.NewDesign
{
    public enum ResponseItemType
    {
        OnlineAndDone,
        OnlineAndPartial,
        LocalAndPartial
    }
}
