/*
 * Module kinds: None as the zero default, then Order, Pattern and Inspection.
 */
namespace AppLibrary.Model
{
    public enum ModuleTypeEnum
    {
        None,
        Order,
        Pattern,
        Inspection
    }
}
