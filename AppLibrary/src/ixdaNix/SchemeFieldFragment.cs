/*
 * Shows one FieldItem as an upper-cased title and a description. A show-more label appears only
 * when the description's last line is cut off with an ellipsis. A single click handler, stored
 * through the Click event, is attached to the title, description, label and root view in
 * OnCreateView. That handler must therefore be subscribed before the view is created. The fragment
 * listens for its own layout changes so truncation is checked again after each layout pass.
 */
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AppLibrary.NewDesign;
using System;
using Fragment = Android.Support.V4.App.Fragment;

namespace ixdaNix
{
    public class SchemeFieldFragment : Fragment, View.IOnLayoutChangeListener
    {
        private EventHandler mClickHandler;
        /// <summary>
        /// Keeps only one handler: each subscription overwrites the previous one.
        /// </summary>
        public event EventHandler Click
        {
            add
            {
                mClickHandler = value;
            }
            remove
            {

            }
        }

        private TextView mTxtTitle, mTxtDescription, mTxtShowMore;
        private FieldItem mFieldItem;
        public SchemeFieldFragment(FieldItem item)
        {
            mFieldItem = item;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_scheme_field, container, false);
            mTxtTitle = view.FindViewById<TextView>(Resource.Id.Scheme_Txt_Title);
            mTxtDescription = view.FindViewById<TextView>(Resource.Id.Scheme_Txt_Description);
            mTxtShowMore = view.FindViewById<TextView>(Resource.Id.Scheme_Txt_ShowMore);

            mTxtTitle.Text = mFieldItem.Name.ToUpper();
            mTxtDescription.Text = mFieldItem.Value;

            // The description's text layout exists only after measurement, so the truncation check
            // runs on layout changes rather than here.
            view.AddOnLayoutChangeListener(this);

            mTxtTitle.Click += mClickHandler;
            mTxtDescription.Click += mClickHandler;
            mTxtShowMore.Click += mClickHandler;
            view.Click += mClickHandler;

            return view;
        }

        /// <summary>
        /// 布局发生变化
        /// </summary>
        public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
        {
            var layout = mTxtDescription.Layout;
            // Layout is null before the description has been laid out, and the label then keeps
            // its current visibility.
            if (layout != null)
            {
                var lineCount = layout.LineCount;
                if (lineCount > 0)
                {
                    // An ellipsis count above zero on the last line means the text did not fit the
                    // lines shown.
                    if (layout.GetEllipsisCount(lineCount - 1) > 0)
                    {
                        mTxtShowMore.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        mTxtShowMore.Visibility = ViewStates.Gone;
                    }
                }
            }
        }
    }
}
