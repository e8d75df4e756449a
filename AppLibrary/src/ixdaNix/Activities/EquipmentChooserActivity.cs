/*
 * Shows a one-choice list of either equipment lists or equipment items, and hands the chosen
 * equipment id back to the caller. Load picks what to show: an "equipment" JSON extra, the single
 * list of the selected master project, or all of that project's lists. Tapping a list reopens this
 * same activity with that list's equipment, and OnActivityResult passes the child's Ok result
 * upward, so the id travels back through each level. Taps are only handled between OnResume and
 * OnPause.
 */
using Android.OS;
using Android.Support.V7.Widget;
using Android.App;
using Android.Content;
using Android.Runtime;
using AppLibrary;
using AppLibrary.NewDesign;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using AppLibrary.Model;
using Android.Views;
using ixdaNix.Extensions;
using Result = Android.App.Result;

namespace ixdaNix.Activities
{
	//this activity is used in two cases: 

	//1) when the master project has multiple equipment lists and the user have to select one
	//the result will contain a list of equipment the user can select (one choice)

	//2) when the master project has only one equipment list
	//the result will contain a list of ekuipment the user can select (one choice)
    [Activity(Label = "EquipmentChooserActivity")]
    public class EquipmentChooserActivity : BaseActivity
    {
        /// <summary>
        /// Request code for reopening this activity on a chosen list; OnActivityResult does not
        /// check it.
        /// </summary>
        private const int REQUEST_SELECT_EQUIPMENT = 0;

        private RecyclerView mRecyclerView;
        private NameAndBadgesAdapter mAdapter;

        /// <summary>
        /// A non-empty mEquipmentList means the rows are lists, and an empty one means they are
        /// equipment; Adapter_OnItemClick branches on this.
        /// </summary>
        private List<EquipmentList> mEquipmentList;
        private List<Equipment> mEquipment;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_equipment_chooser, QuestionResponseViewModel.Current.TextChooseEquipment);

            EnableBackButton();

            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerViewBase);
            mAdapter = new NameAndBadgesAdapter(this, new List<NameAndBadgesAdapter.NameAndBadgeItem>());
            mRecyclerView.SetAdapter(mAdapter);
            mRecyclerView.SetLayoutManager(new LinearLayoutManager(this));

            Load();
        }

        private void Load()
        {
            var equipmentItems = new List<NameAndBadgesAdapter.NameAndBadgeItem>();
            
            // A nested instance gets this extra and so always shows equipment, never lists, which
            // stops the nesting after one level.
            if (Intent.HasExtra("equipment"))
            {
                mEquipmentList = new List<EquipmentList>();
                mEquipment = JsonConvert.DeserializeObject<List<Equipment>>(Intent.GetStringExtra("equipment"));
                equipmentItems = mEquipment.Select(x => new NameAndBadgesAdapter.NameAndBadgeItem
                {
                    Id = x.Id,
                    Name = x.Name
                }).ToList();
            }
            else
            {
                if(ProjectModel.Current.SelectedMasterProject.EquipmentLists.Count == 1)
				{
                    mEquipmentList = new List<EquipmentList>();
                    mEquipment = ProjectModel.Current.SelectedMasterProject.EquipmentLists[0].Equipment;
                    equipmentItems = mEquipment.Select(x => new NameAndBadgesAdapter.NameAndBadgeItem
                    {
                        Id = x.Id,
                        Name = x.Name
                    }).ToList();
                }
                else
				{
                    
                    mEquipmentList = ProjectModel.Current.SelectedMasterProject.EquipmentLists;
                    mEquipment = new List<Equipment>();

                    // Only list rows carry an icon; equipment rows get just an id and name.
                    equipmentItems = mEquipmentList.Select(x => new NameAndBadgesAdapter.NameAndBadgeItem
                    {
                        Id = x.Id,
                        Name = x.Name,
                        IconResource = Resource.Drawable.systems1_blue_tint
                    }).ToList();
                }
            }

            mAdapter.SetData(equipmentItems);
            mRecyclerView.Visibility = ViewStates.Visible;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Subscribing here and unsubscribing in OnPause keeps one handler attached while the
            // screen is visible, so repeated resumes never add a second one.
            mAdapter.OnItemClick += Adapter_OnItemClick;
        }

        protected override void OnPause()
        {
            base.OnPause();

            mAdapter.OnItemClick -= Adapter_OnItemClick;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Finishing without SetResult gives the caller the default Canceled result.
                case Android.Resource.Id.Home:
                    Finish();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void Adapter_OnItemClick(object sender, int id)
        {
            // The id is the row Id set in Load. For example, tapping a list with Id 7 serializes
            // that list's Equipment and opens a child screen showing only those items.
            if(mEquipmentList.Count > 0)
            {
                var bundle = new Bundle();
                bundle.PutString("equipment", JsonConvert.SerializeObject(mEquipmentList.FirstOrDefault(x => x.Id == id).Equipment));

                StartNewActivityForResult(GetType(), REQUEST_SELECT_EQUIPMENT, bundle);
            }
            else
			{
                // The chosen Equipment is stored on the shared view model before returning, and
                // the id also goes back as a string in the "id" extra.
                InspectionViewModel.Current.CurrentEquipment = mEquipment.FirstOrDefault(x => x.Id == id); 

                var intent = new Intent();
                intent.PutExtra("id", id.ToString());

                SetResult(Result.Ok, intent);
                Finish();
            }
        }

        /// <summary>
        /// Any result other than Ok, such as the child being backed out of, leaves this screen open
        /// so another list can be picked.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            //id of the equipment is returned from child activity
            if (resultCode == Result.Ok)
            {
                SetResult(Result.Ok, data);
                Finish();
            }
        }
    }
}
