/*
 * Shows equipment remarks for the selected project, titled from the current inspection view model.
 * On create it binds its views, enables the up button and calls LoadData, which copies each entry
 * of InspectionListViewModel.Remarks into an adapter item and attaches a new adapter to the
 * recycler view.
 */
using System.Collections.Generic;
using Android.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.NewDesign;

namespace ixdaNix.Activities
{
	[Activity(Label = "EquipmentRemarkActivity")]			
    public  class EquipmentRemarkActivity : BaseActivity
    {
        private TextView mTxtProjectDescription;
		private RecyclerView mRecyclerView;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.recylcer_view, InspectionViewModel.Current.TextTitleRemarks);

			mTxtProjectDescription = FindViewById<TextView>(Resource.Id.TextViewProjectDescription);
			mRecyclerView = FindViewById<RecyclerView>(Resource.Id.RecyclerView);
			mRecyclerView.SetLayoutManager(new LinearLayoutManager(this));

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			LoadData();
        }

		void LoadData()
		{
			// The description view is made visible only when the description has non-whitespace
			// text; otherwise it keeps the visibility set by the layout.
			if (!string.IsNullOrWhiteSpace(ProjectModel.Current.SelectedProject.Description))
			{
				mTxtProjectDescription.Text = ProjectModel.Current.SelectedProject.Description;
				mTxtProjectDescription.Visibility = ViewStates.Visible;
			}


			var items = new List<EquipmentRemarkAdapter.EquipmentRemarkItem>();
			foreach (var remarks in InspectionListViewModel.Remarks)
			{
				items.Add(new EquipmentRemarkAdapter.EquipmentRemarkItem() { Name = remarks.EquipmentName, User = remarks.User, Remark = remarks.Remark });
			}

			var existingAdapter = mRecyclerView.GetAdapter() as EquipmentRemarkAdapter;

			// A new adapter built from the copied items replaces whatever adapter the recycler
			// view held.
			RunOnUiThread(() =>
			{
				existingAdapter = new EquipmentRemarkAdapter(this, items);
				mRecyclerView.SetAdapter(existingAdapter);
			});
		}

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				// The up button closes this activity, and the item is still passed on to the base
				// handler.
				case Android.Resource.Id.Home:					
					Finish();
					break;
			}

			return base.OnOptionsItemSelected(item);
		}
    }
}
