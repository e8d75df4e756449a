/*
 * Interface pairing AddEvents with RemoveEvents; neither method takes arguments or returns a
 * value.
 */
namespace AppLibrary {
    public interface IEventHandlerListener
    {
        void AddEvents();
        void RemoveEvents();
    }
}
