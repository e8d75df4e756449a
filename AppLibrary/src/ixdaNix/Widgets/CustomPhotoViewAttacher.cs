/*
 * Extends the photo view attacher so its image view raises a tap event only when a single finger
 * lifts after moving less than a density-scaled distance, and a release event when a single
 * pointer lifts or a touch event reports no pointers. OnTouch updates the pointer flag and
 * accumulated movement for each event, then always hands the event to the base attacher.
 */
using System;
using Android.Views;
using Android.Widget;
using UK.CO.Senab.Photoview;

namespace ixdaNix.Widgets
{
    public class Pointf
    {
        public float X, Y;
    }
    public class CustomPhotoViewAttacher : PhotoViewAttacher
    {
        public event Action<float, float> OnTap;
        public event Action OnReleasedFinger;

        private float MAX_HOVER_AMOUNT = 5;

        int pointerCount = 0;
        bool hasMultiplePointers = false;

        float hoverAmount = 0;
        Pointf lastPoint = null;

        public CustomPhotoViewAttacher(ImageView imageView) : base(imageView)
        {
            // Scales the threshold once per instance; with density 2 it becomes 10.
            MAX_HOVER_AMOUNT *= imageView.Context.Resources.DisplayMetrics.Density;
        }

        public override bool OnTouch(View v, MotionEvent e)
        {
            Pointf curPoint = new Pointf { X = e.GetX(), Y = e.GetY() };

            pointerCount = e.PointerCount;
            if (pointerCount == 2)
            {
                hasMultiplePointers = true;
            }
            if (pointerCount == 1 && e.Action == MotionEventActions.Down)
            {
                hasMultiplePointers = false;
            }

            if (e.Action == MotionEventActions.Move)
            {
                if (lastPoint != null)
                {
                    var deltaX = lastPoint.X - curPoint.X;
                    var deltaY = lastPoint.Y - curPoint.Y;

                    var sum = deltaX * deltaX + deltaY * deltaY;
                    var dist = (float)Math.Sqrt(sum);

                    // Distance is divided by the current zoom, so at scale 2 a 20-pixel drag adds
                    // 10.
                    hoverAmount += dist / Scale;
                }
            }
            else if (e.Action == MotionEventActions.Up)
            {
                // A two-pointer event since the last single-finger Down suppresses the tap.
                if (OnTap != null && !hasMultiplePointers && hoverAmount < MAX_HOVER_AMOUNT)
                {
                    OnTap(e.GetX(), e.GetY());
                }
                hoverAmount = 0;
            }

            if (pointerCount == 0 || (pointerCount == 1 && e.Action == MotionEventActions.Up))
            {
                hasMultiplePointers = false;
                hoverAmount = 0;
                OnReleasedFinger?.Invoke();
            }

            // Save the last point and return.
            lastPoint = curPoint;
            // Runs after the custom handling, so the base zoom and pan behaviour still applies.
            return base.OnTouch(v, e);
        }
    }
}
