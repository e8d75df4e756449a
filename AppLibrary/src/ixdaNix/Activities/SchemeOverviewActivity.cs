/*
 * Shows a two-tab screen with the scheme list and the ongoing scheme responses, both backed by
 * SchemeModel.Current. OnCreate connects a ViewPager to the TabLayout through a private pager
 * adapter, gives the tabs custom views and starts an async model load. When the load ends, the
 * activity calls into whichever tab fragments the adapter has recorded. Menu actions reload the
 * model, or fill every scheme with default answers and then offer an upload. Each of these runs
 * between StartSpinner and StopSpinner.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.NewDesign;
using Environment = Android.OS.Environment;
using Java.IO;
using AppLibrary.Localization;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentManager = Android.Support.V4.App.FragmentManager;
using FragmentPagerAdapter = Android.Support.V4.App.FragmentPagerAdapter;
using Java.Lang;
using AppLibrary.Model;
using Object = Java.Lang.Object;
using ixdaNix.Fragments.Schemes;

namespace ixdaNix.Activities
{
    using Task = System.Threading.Tasks.Task;
    [Activity(Label = "SchemeOverviewActivity")]
    public class SchemeOverviewActivity : BaseActivity
    {
        private TabLayout _tabLayout;
        private ViewPager _viewPager;
        /// <summary>
        /// The activity reaches both tab fragments only through this adapter's public fields, which
        /// the adapter keeps pointed at the fragments the pager is actually showing.
        /// </summary>
        private SchemeOverviewViewPagerAdapter _adapter;
        /// <summary>
        /// Set in OnResume; until then the default-answer menu item is hidden when the menu is
        /// created.
        /// </summary>
        private bool _hasLoaded;

        /// <summary>
        /// Captured in OnCreateOptionsMenu from the inflated menu, so it stays null until the
        /// options menu has been created.
        /// </summary>
        public IMenuItem DefaultValueMenuItem { get; private set;}

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.SchemeOverview, SchemeModel.Current.TextTitle);

            _tabLayout = FindViewById<TabLayout>(Resource.Id.tabLayout);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _viewPager = FindViewById<ViewPager>(Resource.Id.viewPager);
            _adapter = new SchemeOverviewViewPagerAdapter(SupportFragmentManager, this);
            _viewPager.Adapter = _adapter;

            // SetupWithViewPager creates one tab per adapter page, so there are two tabs; it must
            // run before SetTabValues, which reads tabs 0 and 1.
            _tabLayout.SetupWithViewPager(_viewPager);
            // The TALBEVIA theme gets the blue indicator, and every other theme gets the yellow
            // one.
            _tabLayout.SetSelectedTabIndicatorColor(Resources.GetColor(ColorThemeConstants.Theme == AppLibrary.Model.ColorTheme.TALBEVIA ? Resource.Color.color_talbevia_blue : Resource.Color.color_bratenor_yellow));

            SetTabValues();
            // Load is async void and is not awaited, so OnCreate returns while the model is still
            // loading.
            Load();
            
           
        }

        /// <summary>
        /// Fragments may not exist yet when loading ends, hence the null-conditional calls.
        /// </summary>
        private async void Load()
        {
            StartSpinner();
            var b = await SchemeModel.Current.Load(true);
            _adapter.mOngoingFragment?.LoadItems();
            _adapter.mSchemeListFragment?.LoadItems();
            StopSpinner();
        }

        public void SchemesLoaded()
        {
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Predefined settings are cleared each time this screen becomes visible again.
            SchemeModel.Current.ClearPredefinedSettings();
            _hasLoaded = true;
        }


        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.responses_menu, menu);
            DefaultValueMenuItem = menu.GetItem(0);

            // hide the answer all menu item, unless everything has loaded
            if (!_hasLoaded)
            {
                DefaultValueMenuItem.SetVisible(false);
            }

            // Either condition hides the item, and this method never makes it visible again.
            if(!SchemeModel.Current.ShouldShowDefaultAnswerIconForScheme)
            {
                DefaultValueMenuItem.SetVisible(false);
            }

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // The scheme model is cleaned up only when leaving through the Up button.
                    SchemeModel.Current.CleanUp();
                    Finish();
                    break;

                // This only asks for confirmation; the schemes are filled only from the dialog
                // callback.
                case Resource.Id.action_default:
                    AnswerAllSchemesClicked(item);
                    break;

                case Resource.Id.action_reload:
                    Reload();
                    break;
            }

            // The base handler still runs for every item, including after Finish on Home.
            return base.OnOptionsItemSelected(item);
        }

        private async void Reload()
        {
            StartSpinner();
            // Passes a second true that Load in Load() does not pass; the list tab then reloads
            // its schemes, and the responses are awaited before the spinner stops.
            await SchemeModel.Current.Load(true, true);
            _adapter.mSchemeListFragment?.LoadSchemes();
            if (_adapter.mOngoingFragment != null)
            {
                await _adapter.mOngoingFragment.LoadSchemeResponses();
            }
            StopSpinner();
        }

        public void AnswerAllSchemesClicked(IMenuItem itemToHide)
        {
            // The same menu item is handed on so AnswerAllSchemes can hide it once the defaults
            // have been written.
            ShowConfirm(GeneralTexts.TextInfo, SchemeModel.Current.TextAnswerWithDefaultValues, GeneralTexts.TextYes, GeneralTexts.TextNo, (sender, args) =>
            {
                AnswerAllSchemes(itemToHide);
            });
        }

        /// <summary>
        /// Fills every scheme with default answers, hides the menu item so it cannot run twice,
        /// refreshes the responses tab and switches to it, then offers an upload.
        /// </summary>
        private async void AnswerAllSchemes(IMenuItem itemToHide)
        {
            StartSpinner();
            await SchemeModel.Current.AnswerAllWithDefaultValue();
            itemToHide.SetVisible(false);
            // Assumes the responses fragment has already been created by the pager.
            await _adapter.mOngoingFragment.LoadSchemeResponses(false);

            StopSpinner();
            // Page 1 is the ongoing responses fragment, as the adapter's GetItem maps it.
            _viewPager.SetCurrentItem(1, true);

            // The upload prompt appears only after the switch to the responses tab; its async
            // callback awaits UploadAll.
            ShowConfirm(GeneralTexts.TextInfo, SchemeModel.Current.TextSaveOnServer, GeneralTexts.TextYes, GeneralTexts.TextNo, async (sender, args) =>
            {
                await UploadAll();
            });
        }

        private async Task UploadAll()
        {
            StartSpinner();
            // The result is compared against SchemeModel.HeaderUploadResult values below.
            var res = await SchemeModel.Current.UploadAll();

            // Both tabs are refreshed after the upload, whatever the result.
            await _adapter.mOngoingFragment.LoadSchemeResponses(false);
            _adapter.mSchemeListFragment.LoadSchemes();
            switch (res)
            {
                case SchemeModel.HeaderUploadResult.AllUploaded:
                    RunOnUiThread(() => { });
                    break;
                case SchemeModel.HeaderUploadResult.NotAllUploaded:
                    RunOnUiThread(() => { });
                    break;
            }
            
            // The spinner stops after the switch whatever the upload result was.
            StopSpinner();
        }

        public void SetTabValues()
        {
            // Both tabs use the tab_with_notification layout with the count badge hidden;
            // UpdateOngoingBadge later shows the badge only on tab 1.
            var schemesTab = _tabLayout.GetTabAt(0);
            schemesTab.SetCustomView(Resource.Layout.tab_with_notification);
            schemesTab.CustomView.FindViewById<TextView>(Resource.Id.text_title).Text = SchemeModel.Current.TextSchemes;
            schemesTab.CustomView.FindViewById<TextView>(Resource.Id.text_count).Visibility = ViewStates.Gone;

            var responsesTab = _tabLayout.GetTabAt(1);
            responsesTab.SetCustomView(Resource.Layout.tab_with_notification);
            responsesTab.CustomView.FindViewById<TextView>(Resource.Id.text_title).Text = SchemeModel.Current.TextResponses;
            responsesTab.CustomView.FindViewById<TextView>(Resource.Id.text_count).Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// The count badge on the responses tab is shown only when there is at least one response.
        /// </summary>
        public void UpdateOngoingBadge()
        {
            // For example, three current responses put "3" in the badge on tab 1 and make it
            // visible; zero responses hide it.
            var count = SchemeModel.Current.CurrentResponses.Count;
            var tab = _tabLayout.GetTabAt(1);

            if (count > 0)
            {
                tab.CustomView.FindViewById<TextView>(Resource.Id.text_count).Text = count.ToString() ?? "";
                tab.CustomView.FindViewById<TextView>(Resource.Id.text_count).Visibility = ViewStates.Visible;
            }

            else
            {
                tab.CustomView.FindViewById<TextView>(Resource.Id.text_count).Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Keeps the two fragments in fields so the activity can reach them directly; tab 0 is the
        /// scheme list, tab 1 the ongoing responses.
        /// </summary>
        private class SchemeOverviewViewPagerAdapter : FragmentPagerAdapter
        {
            public SchemeListFragment mSchemeListFragment;
            public OngoingSchemeResponseFragment mOngoingFragment;

            public SchemeOverviewViewPagerAdapter(FragmentManager fm, Context context)
                : base(fm)
            {

            }

            /// <summary>
            /// Fixed at two pages, and GetItem and InstantiateItem treat every position other than
            /// 0 as the responses page.
            /// </summary>
            public override int Count
            {
                get
                {
                    return 2;
                }
            }

            /// <summary>
            /// Each fragment is created at most once per adapter instance; later calls return the
            /// one already stored.
            /// </summary>
            public override Fragment GetItem(int position)
            {
                if (position == 0)
                {
                    if (mSchemeListFragment == null)
                    {
                        mSchemeListFragment = new SchemeListFragment();
                    }

                    return mSchemeListFragment;
                }

                else
                {
                    if (mOngoingFragment == null)
                    {
                        mOngoingFragment = new OngoingSchemeResponseFragment();
                    }

                    return mOngoingFragment;
                }
            }

            /// <summary>
            /// The base FragmentPagerAdapter may return a fragment that the FragmentManager already
            /// holds, for example after the activity is recreated, without calling GetItem.
            /// Reassigning the fields here keeps them pointing at the fragments actually on screen.
            /// The `as` cast leaves a field null if the returned fragment is of another type.
            /// </summary>
            public override Object InstantiateItem(ViewGroup container, int position)
            {
                var fragment = base.InstantiateItem(container, position);
                if (position == 0)
                {
                    mSchemeListFragment = fragment as SchemeListFragment;
                }
                else
                {
                    mOngoingFragment = fragment as OngoingSchemeResponseFragment;
                }

                return fragment;
            }

            /// <summary>
            /// Titles are empty because SetTabValues puts custom views on the tabs.
            /// </summary>
            public override ICharSequence GetPageTitleFormatted(int position)
            {
                return new Java.Lang.String("");
            }
        }
    }
}
