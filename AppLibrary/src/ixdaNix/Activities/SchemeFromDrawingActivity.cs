/*
 * Hosts the scheme list used to pick a scheme for a marked drawing. The drawing arrives as JSON in
 * the "marking" extra, and CreateMarking saves it under the current response header and stores the
 * resulting id in LocationModel.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using AppLibrary.Model;
using ixdaNix.Fragments.Schemes;
using Newtonsoft.Json;

namespace ixdaNix.Activities
{
    /// <summary>
    /// NoHistory drops this screen from the back stack once it is left, and handling orientation
    /// and screen-size changes in place keeps md and the fragment from being recreated on rotation.
    /// </summary>
    [Activity(Label = "SchemeFromDrawingActivity", NoHistory = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SchemeFromDrawingActivity : BaseActivity
    {
        MarkedDrawing md;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_scheme, AppLibrary.NewDesign.SchemeModel.Current.TextSelectScheme);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            md = JsonConvert.DeserializeObject<MarkedDrawing>(Intent.GetStringExtra("marking"));
            Android.Support.V4.App.FragmentTransaction trans = this.SupportFragmentManager.BeginTransaction();
            SchemeListFragment _eqpListFragment = new SchemeListFragment();
            trans.Add(Resource.Id.container_scheme, _eqpListFragment);
            trans.Commit();
            // Commit only schedules the transaction, so the flag set right after it is in place
            // before the fragment is attached.
            _eqpListFragment.FromDrawing = true;
        }

        public void CreateMarking()
        {
            md.RowId = AppLibrary.NewDesign.QuestionResponseViewModel.Current.HeaderId;
            AppLibrary.Model.Result r = AppLibrary.Helper.Current.SaveMarkedDrawing(md, -1);
            // The id of the saved drawing is read from r.Data as an int.
            AppLibrary.NewDesign.LocationModel.Current.MarkingId = (int)r.Data;
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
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
