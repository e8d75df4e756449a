/*
 * Turns RecyclerView scroll-state callbacks into a plain ScrollStateChanged event carrying the new
 * state integer; nothing is raised while the event has no subscribers.
 */
using System;
using Android.Support.V7.Widget;
using RecyclerView = Android.Support.V7.Widget.RecyclerView;

namespace ixdaNix
{
    public class ScrollListener : RecyclerView.OnScrollListener
    {
        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            ScrollStateChanged?.Invoke(newState);
        }

        // Public Events
        public event Action<int> ScrollStateChanged;
    }
}
