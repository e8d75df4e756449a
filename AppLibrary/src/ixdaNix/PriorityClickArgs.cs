/*
 * Priority click data holding an index and an id.
 */
namespace ixdaNix {
    public struct PriorityClickArgs
    {
        public int Index;
        public int Id;
    }
}
