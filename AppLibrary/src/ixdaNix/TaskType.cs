/*
 * Task types: NotSpecified at zero and Order at one.
 */
namespace ixdaNix {
    public enum TaskType
    {
        NotSpecified,
        Order
    }
}
