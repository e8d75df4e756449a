/*
 * Shows the locally kept entries from DocumentationModel in up to two expandable groups, saved
 * first and failed second, and lets the user reopen, delete or add one. Each resume rebuilds the
 * list on a background task, or closes the screen when the model reports nothing in progress. Each
 * child row's id holds both its group and its index: positive for saved, negative for failed,
 * offset by one so zero is never used. The click and long-click handlers decode that id back into
 * the index passed to SelectDone, SelectFailed or DeleteLocal, then open
 * CreateDocumentationActivity or reload the list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using ixdaNix.Adapters;
using ixdaNix.Adapters.ViewModels;
using Newtonsoft.Json.Linq;
using XamDroid.ExpandableRecyclerView;

namespace ixdaNix.Activities
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Lists saved and failed entries; tapping one resumes it and a long press deletes it.
    /// </summary>
    [Activity(Label = "ExistingDocumentationActivity")]
    public class ExistingDocumentationActivity : BaseActivity
    {
        private RecyclerView mRecyclerView;
        private ProgressBar mTopLoader;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.generic_recyclerview, DocumentationModel.Current.TextSelectDocumentation);

            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            mTopLoader = FindViewById<ProgressBar>(Resource.Id.topLoader);
            mRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // With no entries left there is nothing to show, so the screen closes.
            if (DocumentationModel.Current.HasItemsInProgress)
            {
                // Built off the UI thread; the adapter is set through RunOnUiThread.
                Task.Run(() => LoadData());
            }
            else
            {
                Finish();
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.addnewmenu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    break;

                case Resource.Id.addnewitem:
                    CreateNewDocumentation();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The task is not awaited by the caller; with several folders a folder is picked first.
        /// </summary>
        private async Task CreateNewDocumentation()
        {
            // Points are cleared in both branches, before the folder check awaits, so neither a
            // new entry nor the folder screen starts with points from an earlier drawing.
            AppLibrary.DrawingOverviewModel.Current.CurrentPoints.Clear();
            bool hasMultipleFolders = await DocumentationModel.Current.HasMultipleFolders();
            if (!hasMultipleFolders)
            {
                // The same order as save-and-new in the create screen: type mode first, then
                // Create, then the create screen opens for that entry.
                DocumentationModel.Current.TypeMode = DocumentationType.Documentation;
                DocumentationModel.Current.Create();
                StartNewActivity(typeof(CreateDocumentationActivity), null, false, false);
                return;
            }

            // With several folders no entry is created here; the folder screen opens instead.
            StartNewActivity(typeof(SelectDocumentationFolderActivity), null, false, false);
        }

        /// <summary>
        /// Runs on a thread-pool thread from Task.Run; it reads the model's lists there and touches
        /// views only inside RunOnUiThread.
        /// </summary>
        async void LoadData()
        {
            List<IParentObject> dataItems = new List<IParentObject>();

            // An empty list adds no group, so the view holds zero, one or two groups, and saved
            // always comes before failed.
            if (DocumentationModel.Current.TitlesDone.Count > 0)
            {
                var donesParent = new AdapterParent() { Title = DocumentationModel.Current.TextDone };

                // Saved entries get ids 1, 2, 3; failed ones get -1, -2, -3, so the sign tells the
                // two lists apart.
                var id = 1;
                foreach (string item in DocumentationModel.Current.TitlesDone)
                {
                    donesParent.ChildObjectList.Add(new NameAndBadgesExpandableAdapter.NameAndBadgeItem()
                    {
                        Id = id++,
                        Name = item,
                    });
                }
                dataItems.Add(donesParent);
            }

            if (DocumentationModel.Current.TitlesFailed.Count > 0)
            {
                var donesParentFailed = new AdapterParent() { Title = DocumentationModel.Current.TextFailed };

                var failedId = -1;
                foreach (string item in DocumentationModel.Current.TitlesFailed)
                {
                    donesParentFailed.ChildObjectList.Add(new NameAndBadgesExpandableAdapter.NameAndBadgeItem()
                    {
                        Id = failedId--,
                        Name = item,
                    });
                }
                dataItems.Add(donesParentFailed);
            }

            // On the first load this is null, so no handlers are removed.
            var existingAdapter = mRecyclerView.GetAdapter() as NameAndBadgesExpandableAdapter;

            // Handlers are removed from the old adapter before a new adapter with fresh handlers
            // replaces it.
            if (existingAdapter != null && existingAdapter.HasItemClickEvent)
            {
                existingAdapter.OnItemClick -= Adapter_OnItemClick;
                existingAdapter.OnItemLongClick -= Adapter_OnItemLongClick;
            }

            RunOnUiThread(() =>
            {
                // Each load builds a new adapter instead of updating the old one, and reassigns
                // the captured local so it refers to the adapter now in use.
                existingAdapter = new NameAndBadgesExpandableAdapter(this, dataItems);
                existingAdapter.OnItemClick += Adapter_OnItemClick;
                existingAdapter.OnItemLongClick += Adapter_OnItemLongClick;
                mRecyclerView.SetAdapter(existingAdapter);
            });
        }

        private void Adapter_OnItemClick(object sender, int e)
        {
            // Cleared here as well, so the reopened entry does not show points left from an
            // earlier drawing.
            AppLibrary.DrawingOverviewModel.Current.CurrentPoints.Clear();
            // Example: id 3 is saved index 2; id -3 becomes 3 - 1, failed index 2.
            if (e > 0)
            {
                e--;
                DocumentationModel.Current.SelectDone(e);
                DocumentationModel.Current.TypeMode = DocumentationType.Documentation;
                StartNewActivity(typeof(CreateDocumentationActivity), null, false, false);
                return;
            }

            e = (e * -1) - 1;
            DocumentationModel.Current.SelectFailed(e);
            DocumentationModel.Current.TypeMode = DocumentationType.Documentation;
            StartNewActivity(typeof(CreateDocumentationActivity), null, false, false);
        }

        private void Adapter_OnItemLongClick(object sender, int e)
        {
            // The delete runs only from the yes handler; the no button is given no handler.
            ShowConfirm(GeneralTexts.TextDelete, DocumentationListModel.TextAlertDelete, GeneralTexts.TextYes, GeneralTexts.TextNo,
                async delegate (object s, DialogClickEventArgs evt)
                {
                    // Decoded the same way as a tap: id 2 gives saved index 1, and id -2 gives
                    // failed index 1.
                    int id = 0;
                    if (e > 0)
                    {
                        id = e - 1;
                    }
                    else
                    {
                        id = (e * -1) - 1;
                    }

                    StartSpinner();
                    // The first argument is true for a saved entry and false for a failed one; id
                    // is the index in that list.
                    await DocumentationModel.Current.DeleteLocal(e > 0, id);
                    // LoadData is not awaited, so the empty check reads the model's lists
                    // directly.
                    LoadData();
                    // The spinner stops once DeleteLocal finishes; the reload itself goes on in
                    // the background.
                    StopSpinner();
                    // Both empty means the last entry was deleted, which is the same state in
                    // which OnResume would close the screen.
                    if (DocumentationModel.Current.TitlesDone.Count == 0 && DocumentationModel.Current.TitlesFailed.Count == 0)
                    {
                        Finish();
                    }
                });
        }
    }

}
