/*
 * Wraps a text field in a floating-label layout with an icon, a divider and a checkmark, and
 * styles them from the field's focus and content. Focus changes and programmatic text changes both
 * go through one styling handler, which switches the background animation, divider colour and icon
 * tint together. The IsActive flag is shared state that stops the animation from replaying when
 * the state has not changed. Each text change enforces the length limit and toggles the checkmark
 * before listeners are notified. The Done key is forwarded to subscribers.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.Design.Widget;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Content.Res;
using Android.Text.Method;
using Android.Util;
using Android.Views.InputMethods;

namespace ixdaNix.CustomViews
{
    public class AnimatedEditText : LinearLayout
    {
        /// <summary>
        /// True while the control is drawn in its active (orange) style; the focus handler reads it
        /// so that it only animates when the state flips.
        /// </summary>
        bool IsActive;

        public ImageView mImgIcon;
        public ImageView mImgCheckmark;
        public TextInputLayout mInputLayout;
        public EditText mEditText;
        public View mDivider;

        /// <summary>
        /// This is the view's own background, cast so that it can animate forward when the field
        /// activates and backward when it deactivates.
        /// </summary>
        TransitionDrawable transitionalBackground;

        public event EventHandler OnDone;
        /// <summary>
        /// Raised after every text change, once the checkmark has been updated, so handlers can
        /// read IsValid.
        /// </summary>
        public event EventHandler OnValidChange;

        public string Text
        {
            get
            {
                if (mEditText != null)
                {
                    return mEditText.Text;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                mEditText.Text = value;
                // A programmatic change raises no focus event, so the styling handler is called
                // directly to apply the active or inactive look for the new text; the handler
                // ignores its arguments.
                EditText_FocusChange(null, null);
            }
        }

        public string Label
        {
            set
            {
                if (mInputLayout != null)
                {
                    mInputLayout.Hint = value;
                }
            }
        }

        public InputTypes InputType
        {
            set
            {
                mEditText.InputType = value;

                // The value must equal this flag exactly; only then is masking applied and the
                // visibility toggle switched off.
                if (value == InputTypes.TextVariationPassword)
                {
                    mEditText.TransformationMethod = new PasswordTransformationMethod();
                    mInputLayout.PasswordVisibilityToggleEnabled = false;
                }
            }
        }

        public bool IsValid
        {
            get
            {
                // True when the checkmark is showing, or when the text is exactly "1".
                return mImgCheckmark.Visibility == ViewStates.Visible ||
                    mEditText.Text.Equals("1");
            }
        }

        public bool Enabled
        {
            get
            {
                return mEditText.Enabled;
            }
            set
            {
                mEditText.Enabled = value;
            }
        }

        /// <summary>
        /// A positive value is both a maximum length and the minimum length for the checkmark; zero
        /// or less turns off trimming.
        /// </summary>
        public int RequiredCharacters { get; set; }

        public AnimatedEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Inflate(context, Resource.Layout.AnimatedEditText, this);

            // With -1, nothing is trimmed and any non-empty text shows the checkmark, because
            // every length is at least -1.
            RequiredCharacters = -1;

            mEditText = FindViewById<EditText>(Resource.Id.mEditText);
            mInputLayout = FindViewById<TextInputLayout>(Resource.Id.mInputLayout);
            mImgIcon = FindViewById<ImageView>(Resource.Id.mImgIcon);
            mDivider = FindViewById<View>(Resource.Id.mDivider);
            mImgCheckmark = FindViewById<ImageView>(Resource.Id.mImgCheckmark);

            // Handlers are attached only after every child view has been found, because they touch
            // all of them.
            mEditText.FocusChange += EditText_FocusChange;
            mEditText.TextChanged += EditText_TextChanged;
            mEditText.EditorAction += EditText_EditorAction;

            this.SetBackgroundResource(Resource.Drawable.NewTransitionalBackground);
            // The cast requires the drawable resource to be a transition; StartTransition and
            // ReverseTransition depend on it.
            transitionalBackground = (TransitionDrawable)this.Background;
        }

        void EditText_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // The field stays active while it has focus or holds non-blank text, so a filled field
            // keeps its highlight after it loses focus.
            if (mEditText.HasFocus || !string.IsNullOrWhiteSpace(mEditText.Text))
            {
                // Starting the transition only on the inactive-to-active change keeps a repeated
                // call from restarting the animation.
                if (!IsActive)
                {
                    transitionalBackground.StartTransition(300);
                }
                mDivider.SetBackgroundResource(Resource.Color.NewOrange);

                mImgIcon.SetColorFilter(this.Resources.GetColor(Resource.Color.NewOrange));
                
                IsActive = true;
            }
            else
            {
                if (IsActive)
                {
                    transitionalBackground.ReverseTransition(300);
                }
                mDivider.SetBackgroundResource(Resource.Color.NewGreyMedium);

                mImgIcon.SetColorFilter(Android.Graphics.Color.White);

                IsActive = false;
            }
        }

        void EditText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // With RequiredCharacters 4 and text "12345", this cuts the last character to give
            // "1234". Setting Text raises TextChanged again, and that inner call checks the
            // shortened text.
            if (mEditText.Text.Length > RequiredCharacters && RequiredCharacters > 0)
            {
                mEditText.Text = mEditText.Text.Substring(0, mEditText.Text.Length - 1);
            }

            // With RequiredCharacters 4, "1234" shows the checkmark and "123" hides it; empty text
            // always hides it.
            if (mEditText.Text.Length >= RequiredCharacters && mEditText.Text.Length > 0)
            {
                mImgCheckmark.Visibility = ViewStates.Visible;
            }
            else
            {
                mImgCheckmark.Visibility = ViewStates.Gone;
            }

            if (OnValidChange != null)
            {
                OnValidChange(sender, e);
            }
        }

        void EditText_EditorAction(object sender, Android.Widget.TextView.EditorActionEventArgs e)
        {
            if (e.ActionId.Equals(ImeAction.Done))
            {
                if (OnDone != null)
                {
                    OnDone(sender, e);
                }
            }

            // Leaving Handled false lets the default editor-action handling run after OnDone.
            e.Handled = false;
        }

        public void SetIcon(int resourceId)
        {
            if (mImgIcon != null)
            {
                mImgIcon.SetImageResource(resourceId);
                // A new icon is reset to the inactive white tint, whatever the current focus state
                // is.
                mImgIcon.SetColorFilter(Android.Graphics.Color.White);
            }
        }
    }
}
