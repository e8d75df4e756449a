/*
 * Shows the field names and values of the currently selected scheme as read-only rows, built once
 * when the screen is created.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary.NewDesign;

namespace ixdaNix.Activities
{
    /// <summary>
    /// Shows the field values of the selected scheme; fields with a blank value are left out.
    /// </summary>
    [Activity(Label = "SchemeFurtherDetailsActivity")]
    public class SchemeFurtherDetailsActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivitySchemeFurtherDetails, SchemeModel.Current.TextFurtherDetails);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var recyclerView = FindViewById<RecyclerView>(Resource.Id.list);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));

            // A missing selected scheme gives an empty list instead of an exception. Fields whose
            // value is null, empty or whitespace are dropped. Clickable false makes each row
            // display-only.
            var items = (SchemeModel.Current.SelectedScheme?.SchemeFieldValues ?? new List<AppLibrary.Model.SchemesFieldValue>())
                .Where(x => !string.IsNullOrWhiteSpace(x.Value))
                .Select(x => (SelectableAdapter.ISectionedAdapterItem)new SelectableAdapter.SelectableSectionedAdapterItem { Id = x.Id, Title = x.FieldName, Details = x.Value, Clickable = false })
                .ToList();
            recyclerView.SetAdapter(new SelectableAdapter(this, items));
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home only closes the screen; the base handler still runs afterwards.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
