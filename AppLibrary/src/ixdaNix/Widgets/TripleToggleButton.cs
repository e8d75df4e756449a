/*
 * An image button that cycles through three states, 0 to 2, each shown with its own drawable.
 * PerformClick advances the state, wrapping from 2 to 0, and raises OnToggled with the new state
 * cast to FlashMode, so 0 is On, 1 Auto and 2 Off.
 */
using System;

using Android.OS;

using Android.Content;

using Android.Runtime;

using Android.Views;

using Android.Widget;

using Android.Util;

using Android.Graphics.Drawables;




namespace ixdaNix.Widgets
{
    public class TripleToggleButton : ImageButton
    {
        int mState;

        /// <summary>
        /// Static, so every constructor reloads these and all instances share the most recently
        /// loaded drawables.
        /// </summary>
        private static Drawable mFlashOnImage;
        private static Drawable mFlashAutoImage;
        private static Drawable mFlashOffImage;
        public int State
        {
            get
            {
                return mState;
            }
            set
            {
                // Values outside 0 to 2 are ignored, leaving the state and image unchanged;
                // setting State raises no event.
                if (value > -1 && value < 3)
                {
                    mState = value;
                    SetButtonBackground();
                }
            }
        }
        public TripleToggleButton(Context context, IAttributeSet att) : base(context, att)
        {
            mFlashOnImage = Resources.GetDrawable(Resource.Drawable.flash);
            mFlashAutoImage = Resources.GetDrawable(Resource.Drawable.flash_auto);
            mFlashOffImage = Resources.GetDrawable(Resource.Drawable.flash_off);

            mState = 0;
            SetButtonBackground();
        }
        public event Action<FlashMode> OnToggled;
        public enum FlashMode
        {
            On,
            Auto,
            Off
        }
        /// <summary>
        /// The state changes before OnToggled fires and before the base click handling, so
        /// listeners see the new state.
        /// </summary>
        public override bool PerformClick()
        {
            NextState();
            if (OnToggled != null)
                OnToggled.Invoke((FlashMode)mState);

            return base.PerformClick();
        }
        public void NextState()
        {
            mState++;

            if (mState > 2)
                mState = 0;

            SetButtonBackground();
        }
        /// <summary>
        /// Wraps from 0 back to 2 and raises no event.
        /// </summary>
        public void PreviousState()
        {
            mState--;

            if (mState < 0)
                mState = 2;

            SetButtonBackground();
        }

        private void SetButtonBackground()
        {
            switch (mState)
            {
                case 0:
                    {
                        SetImageDrawable(mFlashOnImage);
                        break;
                    }
                case 1:
                    {
                        SetImageDrawable(mFlashAutoImage);
                        break;
                    }
                case 2:
                    {
                        SetImageDrawable(mFlashOffImage);
                        break;
                    }
            }
        }
    }
}
