/*
 * Listener with one parameterless OnCellChanged callback.
 */
namespace ixdaNix.Activities {
    public interface CellChangedListener {
        void OnCellChanged();
    }
}
