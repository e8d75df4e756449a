/*
 * Builds a composite button from a main button and a right-hand arrow area that share one Click
 * event and one colour scheme. The colour is read once from the btnColor layout attribute and kept
 * in a field. SetColor repaints both parts, either in that stored colour or in grey when the
 * button is disabled. SetEnabled keeps the colour and the enabled state of both parts in step, and
 * the progress methods swap the arrow for a spinner.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Content.Res;

namespace ixdaNix.CustomViews
{
    public class DefaultButton : LinearLayout
    {
        /// <summary>
        /// A handler added here is attached to both the main button and the arrow area, so a tap on
        /// either one raises it. Removing it needs the same delegate instance.
        /// </summary>
        public event EventHandler Click
        {
            add
            {
                this.Btn.Click += value;
                this.containerRight.Click += value;
            }
            remove
            {
                this.Btn.Click -= value;
                this.containerRight.Click -= value;
            }
        }

        public string Text
        {
            set
            {
                this.Btn.Text = value;
            }
        }

        Button Btn { get; set; }

        RelativeLayout containerRight;
        ImageView imgArrow;
        ProgressBar progressBar;

        /// <summary>
        /// The numeric values match the integers in the btnColor attribute, which is why the raw
        /// int can be cast directly.
        /// </summary>
        enum BtnColor { Grey = -1, Green = 0, Blue = 1, Red = 2 }
        BtnColor color;

        public DefaultButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Inflate(context, Resource.Layout.DefaultButton, this);

            Btn = FindViewById<Button>(Resource.Id.RootBtn);
            containerRight = this.FindViewById<RelativeLayout>(Resource.Id.containerRight);
            imgArrow = this.FindViewById<ImageView>(Resource.Id.imgArrow);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

            TypedArray styledAttributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.DefaultButton);
            // A missing attribute gives -1, which casts to Grey.
            int btnColor = styledAttributes.GetInt(Resource.Styleable.DefaultButton_btnColor, -1);
            // Values outside -1 to 2 still cast without error, but SetColor then matches no case.
            color = (BtnColor)btnColor;

            // Only the view's own Enabled is checked here. A button first set disabled shows grey
            // and its inner button and arrow area are disabled to match.
            if (this.Enabled)
            {
                SetColor();
            }
            else
            {
                SetColor(BtnColor.Grey);
                this.Btn.Enabled = false;
                this.containerRight.Enabled = false;
            }
        }

        public void SmallFont()
        {
            Btn.SetTextSize(ComplexUnitType.Sp, 14);
        }

        /// <summary>
        /// The arrow and spinner share the right-hand area, so exactly one of them is shown;
        /// StopProgress reverses this.
        /// </summary>
        public void StartProgress()
        {
            imgArrow.Visibility = ViewStates.Gone;
            progressBar.Visibility = ViewStates.Visible;
        }

        public void StopProgress()
        {
            imgArrow.Visibility = ViewStates.Visible;
            progressBar.Visibility = ViewStates.Gone;
        }

        public void SetEnabled(bool enabled)
        {
            // Btn.Enabled is the reference state, so passing the current state again changes
            // nothing. The view's own Enabled is never changed here.
            if (this.Btn.Enabled != enabled)
            {
                if (enabled)
                {
                    SetColor();
                }
                else
                {
                    SetColor(BtnColor.Grey);
                }

                this.Btn.Enabled = enabled;
                this.containerRight.Enabled = enabled;
            }
        }

        /// <summary>
        /// A null argument means the colour from the layout attribute; disabling passes Grey
        /// explicitly, so re-enabling restores the stored colour.
        /// </summary>
        private void SetColor(BtnColor? newColor = null)
        {
            if (newColor == null)
            {
                newColor = color;
            }

            switch (newColor)
            {
                case BtnColor.Grey:
                    Btn.SetBackgroundResource(Resource.Drawable.NewSettingsButtonGreyStyle);
                    containerRight.SetBackgroundResource(Resource.Color.sidebuttonGrey);
                    break;
                case BtnColor.Green:
                    Btn.SetBackgroundResource(Resource.Drawable.NewSettingsButtonGreenStyle);
                    containerRight.SetBackgroundResource(Resource.Color.sidebuttonGreen);
                    break;
                case BtnColor.Blue:
                    Btn.SetBackgroundResource(Resource.Drawable.NewSettingsButtonBlueStyle);
                    containerRight.SetBackgroundResource(Resource.Color.sidebuttonBlue);
                    break;
                case BtnColor.Red:
                    Btn.SetBackgroundResource(Resource.Drawable.NewSettingsButtonRedStyle);
                    containerRight.SetBackgroundResource(Resource.Color.sidebuttonRed);
                    break;
                // An unknown colour leaves both backgrounds as they were defined in the layout.
                default:
                    break;
            }
        }
    }
}
