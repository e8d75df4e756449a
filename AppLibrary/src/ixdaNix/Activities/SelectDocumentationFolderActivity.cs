/*
 * Shows the documentation folders as a list and, when one is picked, moves the user to the next
 * screen. OnCreate builds the list and loads the folders off the UI thread. LoadData turns each
 * folder into a list item keyed by its Id and puts a new adapter in place on the UI thread. The
 * click handler maps the clicked Id back to a position in a fresh copy of the folder list and
 * selects that folder on the shared DocumentationModel. It then opens either the creation screen
 * or the drawing selection path, chosen by DrawingOverviewModel.CreateFromDrawing.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary.NewDesign;

namespace ixdaNix.Activities
{
    /// <summary>
    /// NoHistory keeps this screen off the back stack once it is left, so going back from the next
    /// screen skips it.
    /// </summary>
    [Activity(Label = "SelectDocumentationFolderActivity", NoHistory =true)]
    public class SelectDocumentationFolderActivity : BaseActivity
    {
        private RecyclerView mRecyclerView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ItemListSingle, DocumentationModel.Current.TextSelectDocumentationFolder);

            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.itemList);
            mRecyclerView.SetLayoutManager(new LinearLayoutManager(this));

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // The folder list is awaited inside LoadData, so it runs on a pool thread; only the
            // adapter swap is posted back to the UI thread.
            Task.Run(() => LoadData());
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
                    // The up arrow enabled in OnCreate closes this screen.
                    Finish();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private async Task LoadData()
        {
            var dataItems = new System.Collections.Generic.List<NameAndBadgesAdapter.NameAndBadgeItem>();

            foreach (var drawing in await DocumentationModel.Current.DocumentationFolders())
            {
                dataItems.Add(new NameAndBadgesAdapter.NameAndBadgeItem()
                {
                    Id = drawing.Id,
                    Name = drawing.Name
                });
            }

            // The old adapter's click handler is detached before a new adapter replaces it, so the
            // old one stops calling into this activity.
            var existingAdapter = mRecyclerView.GetAdapter() as NameAndBadgesAdapter;

            if (existingAdapter != null && existingAdapter.HasItemClickEvent)
            {
                existingAdapter.OnItemClick -= Adapter_OnItemClick;
            }

            RunOnUiThread(() =>
            {
                // No badge listener and no badge colors are passed, so folder rows carry only a
                // name.
                existingAdapter = new NameAndBadgesAdapter(this, dataItems, null, false, null);
                existingAdapter.OnItemClick += Adapter_OnItemClick;
                mRecyclerView.SetAdapter(existingAdapter);
            });
        }

        private async void Adapter_OnItemClick(object sender, int e)
        {
            var folders = await DocumentationModel.Current.DocumentationFolders();
            // The adapter reports a folder Id, but SelectFolder takes a position, so the Id is
            // looked up again in the folder list. This relies on DocumentationFolders returning
            // folders in the same order used to build the rows.
            var index = folders.FindIndex(x => x.Id == e);

            // When not coming from a drawing, a new Documentation entry is created first, so the
            // folder selected below applies to that new entry.
            if (!AppLibrary.DrawingOverviewModel.Current.CreateFromDrawing)
            {
                DocumentationModel.Current.TypeMode = DocumentationType.Documentation;
                DocumentationModel.Current.Create();
            }

            DocumentationModel.Current.SelectFolder(index);

            if (!AppLibrary.DrawingOverviewModel.Current.CreateFromDrawing)
            {
                StartNewActivity(typeof(ixdaNix.Activities.CreateDocumentationActivity), null, false, false);
            }

            else
            {
                // LocationModel is set up for documentation placement before HasDrawingFolders is
                // read. If there are drawing folders the user picks a drawing; otherwise the
                // drawing screen opens directly.
                await LocationModel.Current.Setup(PlacementMode.Documentation);
                if (LocationModel.Current.HasDrawingFolders)
                {
                    StartNewActivity(typeof(SelectDrawingActivity), null, false, false);
                }

                else
                {                    
                    StartNewActivity(typeof(ixdaNix.Activities.Drawings.DrawingActivity), null, false, false);
                }
            }

        }
    }
}
