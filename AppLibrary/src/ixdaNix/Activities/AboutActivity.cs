/*
 * Shows an About screen titled from the navigation menu texts. It fills the version and
 * description labels with localized strings from TextManager and shows the installed package's
 * version name. The action bar's Up button goes through OnBackPressed, and the options menu stays
 * empty.
 */
using System;

using AppLibrary.Localization;
using AppLibrary.NewDesign;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Crashes;

namespace ixdaNix.Activities
{
    [Activity(Label = "AboutActivity")]
    public class AboutActivity : BaseActivity
    {
        private TextView mTxtVersion;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_about, NavigationMenuModel.Current.TextAbout);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            FindViewById<TextView>(Resource.Id.activity_about_text_view_version).Text = TextManager.Current.Get("App.About", "Version");
            FindViewById<TextView>(Resource.Id.activity_about_text_view_description).Text = TextManager.Current.Get("App.About", "Description");

            mTxtVersion = FindViewById<TextView>(Resource.Id.activity_about_text_view_version_value);
            // GetPackageInfo for this app's own PackageName with flags 0 reads its VersionName
            // from the manifest, so the value shown always matches the running build.
            mTxtVersion.Text = PackageManager.GetPackageInfo(PackageName, 0).VersionName;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
