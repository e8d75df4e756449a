/*
 * Shows the questions of the current scheme in two swipeable tabs, unanswered on the first and
 * answered on the second, each with a counter badge. The constructor links a TabLayout to a
 * ChildHeightAdaptingViewPager through a nested FragmentPagerAdapter, then replaces the tab views
 * with custom ones, and only then reloads. Reload counts QuestionItem entries from
 * SchemeModel.Current for each mode into the badges and tells both cached fragments to reload. As
 * pages change, the pager is re-measured to the height of the page now shown.
 */
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using ixdaNix.Activities;
using ixdaNix.Adapters;
using Java.Lang;

using Android.Support.V4.View;
using Android.Support.V4.App;
using AndroidSupportDesign = Android.Support.Design;
using AppLibrary.NewDesign;
using AndroidNetColor = Android.Graphics.Color;
using AppLibrary;
using Android.Views;
using Android.Graphics.Drawables;

namespace ixdaNix.CustomViews
{
    public class SchemeQuestionList : LinearLayout
    {
        private Context _context;
        private AndroidSupportDesign.Widget.TabLayout _tabLayout;
        private ChildHeightAdaptingViewPager _viewPager;
        private SchemeQuestionListFragmentAdapter _fragmentAdapter;

        
        /// <summary>
        /// Builds at most one fragment per tab and caches it in a field, so GetItem and Reload work
        /// on the same instances.
        /// </summary>
        class SchemeQuestionListFragmentAdapter : FragmentPagerAdapter
        {
            /// <summary>
            /// Two fixed pages: position 0 is unanswered and any other position is answered.
            /// </summary>
            public override int Count => 2;

            public SchemeQuestionListFragment _unansweredSchemeQuestionListFragment;
            public SchemeQuestionListFragment _answeredSchemeQuestionListFragment;

            private AndroidSupportDesign.Widget.TabLayout _tabLayout;
            private int _currentPosition;

            public SchemeQuestionListFragmentAdapter(FragmentManager fm, Context context, AndroidSupportDesign.Widget.TabLayout tabLayout) : base(fm)
            {
                _tabLayout = tabLayout;
            }

            public override Android.Support.V4.App.Fragment GetItem(int position)
            {
                if (position == 0)
                {
                    if (_unansweredSchemeQuestionListFragment == null)
                    {
                        _unansweredSchemeQuestionListFragment = new SchemeQuestionListFragment(SchemeQuestionListFragment.Modes.Unanswered);
                    }

                    return _unansweredSchemeQuestionListFragment;
                }
                else
                {
                    if (_answeredSchemeQuestionListFragment == null)
                    {
                        _answeredSchemeQuestionListFragment = new SchemeQuestionListFragment(SchemeQuestionListFragment.Modes.Answered);
                    }

                    return _answeredSchemeQuestionListFragment;
                }
            }

            /// <summary>
            /// The titles are empty because each tab shows its title in the custom view set by
            /// SetTabValues.
            /// </summary>
            public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
            {
                return new Java.Lang.String("");
            }

            /// <summary>
            /// Runs whenever the pager settles on a page. _currentPosition starts at 0, so the
            /// first page is not re-measured when first shown. The position is stored only once the
            /// fragment has a view, so a page whose view is not yet built is measured on a later
            /// call.
            /// </summary>
            public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
            {
                base.SetPrimaryItem(container, position, @object);

                if (position != _currentPosition)
                {
                    var fragment = (Android.Support.V4.App.Fragment)@object;
                    var pager = (ChildHeightAdaptingViewPager)container;

                    if (fragment != null && fragment.View != null)
                    {
                        _currentPosition = position;
                        pager.MeasureCurrentView(fragment.View);
                    }
                }
            }

            /// <summary>
            /// Creates any fragment not yet built before reloading, because Reload can run before
            /// the pager has asked for both pages.
            /// </summary>
            public void Reload()
            {
                if (_answeredSchemeQuestionListFragment == null)
                {
                    _answeredSchemeQuestionListFragment = new SchemeQuestionListFragment(SchemeQuestionListFragment.Modes.Answered);
                }

                if (_unansweredSchemeQuestionListFragment == null)
                {
                    _unansweredSchemeQuestionListFragment = new SchemeQuestionListFragment(SchemeQuestionListFragment.Modes.Unanswered);
                }

                // Both tabs must already have the custom view from SetTabValues; otherwise
                // CustomView is null here.
                var unansweredTab = _tabLayout.GetTabAt(0);
                // The badge counts only QuestionItem entries, e.g. five questions give "5". A
                // count of 0 hides the badge instead of showing "0".
                var numOfUnanswered = SchemeModel.Current.SectionItemsForMode(false).Count(x => x is QuestionItem);
                unansweredTab.CustomView.FindViewById<TextView>(Resource.Id.txt_tab_number).Text = $"{ numOfUnanswered }";
                unansweredTab.CustomView.FindViewById<TextView>(Resource.Id.txt_tab_number).SetBackgroundResource(Resource.Drawable.TabCounterDrawable);
                unansweredTab.CustomView.FindViewById<TextView>(Resource.Id.txt_tab_number).Visibility = numOfUnanswered > 0 ? ViewStates.Visible : ViewStates.Gone;

                var doneTab = _tabLayout.GetTabAt(1);
                var numOfDone = SchemeModel.Current.SectionItemsForMode(true).Count(x => x is QuestionItem);
                doneTab.CustomView.FindViewById<TextView>(Resource.Id.txt_tab_number).Text = $"{ numOfDone }";
                doneTab.CustomView.FindViewById<TextView>(Resource.Id.txt_tab_number).SetBackgroundResource(Resource.Drawable.TabCounterDrawable);
                doneTab.CustomView.FindViewById<TextView>(Resource.Id.txt_tab_number).Visibility = numOfDone > 0 ? ViewStates.Visible : ViewStates.Gone;

                _answeredSchemeQuestionListFragment.Reload();
                _unansweredSchemeQuestionListFragment.Reload();
            }
        }

        public SchemeQuestionList(Context context, IAttributeSet attrs) : base(context, attrs)
		{
            Inflate(context, Resource.Layout.layout_scheme_question_list, this);

            _context = context;

            _tabLayout = FindViewById<AndroidSupportDesign.Widget.TabLayout>(Resource.Id.scheme_tablayout);
            _viewPager = FindViewById<ChildHeightAdaptingViewPager>(Resource.Id.scheme_viewpager);

            // The fragments are managed by the hosting activity's support fragment manager, so the
            // context must be a BaseActivity.
            _fragmentAdapter = new SchemeQuestionListFragmentAdapter(((BaseActivity)Context).SupportFragmentManager, Context, _tabLayout);
            _viewPager.Adapter = _fragmentAdapter;
            // SetupWithViewPager creates one tab per adapter page; this has to happen before
            // SetTabValues, which reads tabs 0 and 1.
            _tabLayout.SetupWithViewPager(_viewPager);

            // The selected-tab indicator colour depends on the app's colour theme.
            _tabLayout.SetSelectedTabIndicatorColor(Resources.GetColor(ColorThemeConstants.Theme == AppLibrary.Model.ColorTheme.TALBEVIA ? Resource.Color.primary_TALBEVIA : Resource.Color.primary_Branovik));

            // The tabs get their custom views first, so the Reload that follows can fill in the
            // badges.
            SetTabValues();

            Reload();
		}

        public void Reload()
        {
            // A layout pass is requested along with reloading both lists, so the pager can resize
            // to new content.
            _viewPager.RequestLayout();
            _fragmentAdapter.Reload();
        }

        /// <summary>
        /// Gives both tabs the same custom layout with a localized title and a hidden badge; Reload
        /// later shows the badge when its count is above zero.
        /// </summary>
        public void SetTabValues()
        {
            var unansweredTab = _tabLayout.GetTabAt(0);
            unansweredTab.SetCustomView(Resource.Layout.tab_scheme_section);
            unansweredTab.CustomView.FindViewById<TextView>(Resource.Id.txt_tab_title).Text = QuestionResponseViewModel.Current.TextNotAnswered;
            unansweredTab.CustomView.FindViewById<TextView>(Resource.Id.txt_tab_number).Visibility = ViewStates.Gone;

            var doneTab = _tabLayout.GetTabAt(1);
            doneTab.SetCustomView(Resource.Layout.tab_scheme_section);
            doneTab.CustomView.FindViewById<TextView>(Resource.Id.txt_tab_title).Text = QuestionResponseViewModel.Current.TextAnswered;
            doneTab.CustomView.FindViewById<TextView>(Resource.Id.txt_tab_number).Visibility = ViewStates.Gone;
        }
    }
}
