/*
 * Runs a callback once, on the next layout pass of a view. Both extension methods register a
 * private listener that holds the callback. On its first OnLayoutChange the listener calls either
 * the LayoutData callback with the new and old bounds or the parameterless callback. It then
 * unregisters itself and drops its references, so later layouts never fire it again.
 */
using System;
using Android.Views;

namespace ixdaNix.Extensions
{
    public static class ListenerExtensions
    {
        public static void AddOnLayoutCallback(this View v, Action<LayoutData> callback)
        {
            v.AddOnLayoutChangeListener(new OnLayoutChangeListener(v, callback));
        }


        public static void AddOnLayoutCallbackNoParams(this View v, Action callback)
        {
            v.AddOnLayoutChangeListener(new OnLayoutChangeListener(v, callback));
        }


        /// <summary>
        /// Snapshot of the arguments of OnLayoutChange: the view, its new edges and its previous
        /// edges.
        /// </summary>
        public struct LayoutData
        {
            public View View;
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
            public int OldLeft;
            public int OldTop;
            public int OldRight;
            public int OldBottom;
        }


        private class OnLayoutChangeListener : Java.Lang.Object, View.IOnLayoutChangeListener
        {
            private Action<LayoutData> _onLayout;
            private Action _onLayoutNoParams;
            private View _viewToListenTo;
            /// <summary>
            /// Each constructor fills only one of the two callback fields, and that choice decides
            /// the branch taken in OnLayoutChange.
            /// </summary>
            public OnLayoutChangeListener(View viewToListenTo, Action<LayoutData> onLayoutCallback)
            {
                _onLayout = onLayoutCallback;
                _viewToListenTo = viewToListenTo;
            }

            public OnLayoutChangeListener(View viewToListenTo, Action onLayoutCallback)
            {
                _onLayoutNoParams = onLayoutCallback;
                _viewToListenTo = viewToListenTo;
            }

            public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
            {
                // Only one callback is ever set, so this branch picks the one that was supplied.
                if (_onLayout != null)
                {
                    _onLayout?.Invoke(new LayoutData()
                    {
                        View = v,
                        Top = top,
                        Left = left,
                        Right = right,
                        Bottom = bottom,
                        OldLeft = oldLeft,
                        OldTop = oldTop,
                        OldRight = oldRight,
                        OldBottom = oldBottom
                    });
                }
                else
                {
                    _onLayoutNoParams?.Invoke();
                }

                // Removing itself here is what makes the callback one-shot. Nulling the fields
                // releases the view and the delegate held by this Java-bound object.
                _viewToListenTo.RemoveOnLayoutChangeListener(this);
                _viewToListenTo = null;
                _onLayout = null;
                _onLayoutNoParams = null;
            }
        }
    }
}
