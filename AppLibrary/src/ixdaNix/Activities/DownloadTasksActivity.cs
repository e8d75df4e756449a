/*
 * Lets the user toggle the task statuses of the selected menu item. After every change to the
 * statuses or the image switch, it asks TaskListHelper for counts and the required space and shows
 * them next to the free device storage. Download hands the same status ids, project and image
 * choice to TaskListHelper.ReadoutTasks on a background thread. Both server calls run through
 * Task.Run, with a spinner shown around the await.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using Task = System.Threading.Tasks.Task;
using TaskStatus = AppLibrary.Model.TaskStatus;

namespace ixdaNix.Activities
{
    /// <summary>
    /// Reads out (downloads) the selected function's tasks in the chosen statuses, optionally with
    /// images, for offline use. What the download holds is shown before it starts.
    /// </summary>
    [Activity(Label = "DownloadTasksActivity")]
    public class DownloadTasksActivity : BaseActivity
    {
        /// <summary>
        /// Looks up a localized text under the "App.DownloadTasks" group.
        /// </summary>
        static string Text(string key) => TextManager.Current.Get("App.DownloadTasks", key);

        List<TaskStatus> _statuses;
        /// <summary>
        /// Status ids the user has chosen, kept in tap order.
        /// </summary>
        List<int> _selectedStatusIds = new List<int>();
        SelectableAdapter _adapter;
        Switch _switchIncludeImages;
        TextView _txtCount, _txtImageCount, _txtDrawingCount, _txtRequiredStorage, _txtStorageLeft;
        Button _btnDownload;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityDownloadTasks, Text("Title"));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var list = FindViewById<RecyclerView>(Resource.Id.list);
            list.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new SelectableAdapter(this, new List<SelectableAdapter.ISectionedAdapterItem>());
            list.SetAdapter(_adapter);
            _switchIncludeImages = FindViewById<Switch>(Resource.Id.switch_include_images);
            _txtCount = FindViewById<TextView>(Resource.Id.txt_count);
            _txtImageCount = FindViewById<TextView>(Resource.Id.txt_image_count);
            _txtDrawingCount = FindViewById<TextView>(Resource.Id.txt_drawing_count);
            _txtRequiredStorage = FindViewById<TextView>(Resource.Id.txt_required_storage);
            _txtStorageLeft = FindViewById<TextView>(Resource.Id.txt_storage_left);
            _btnDownload = FindViewById<Button>(Resource.Id.btn_download);

            _switchIncludeImages.Text = Text("IncludeImages");
            _btnDownload.Text = GeneralTexts.TextDownload;

            // The task statuses of the selected function; a tap chooses or unchooses one.
            _statuses = (TaskManager.Current.TaskStatusGetAll().GetData<List<TaskStatus>>() ?? new List<TaskStatus>())
                .Where(x => x.MenuItemId == MenuItemModel.Current.SelectedMenuItem?.Id).ToList();

            ShowStatuses();
            LoadMetadata();
        }

        protected override void OnResume()
        {
            base.OnResume();

            _adapter.OnItemClick += Adapter_OnItemClick;
            _switchIncludeImages.CheckedChange += Switch_CheckedChange;
            _btnDownload.Click += BtnDownload_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _adapter.OnItemClick -= Adapter_OnItemClick;
            _switchIncludeImages.CheckedChange -= Switch_CheckedChange;
            _btnDownload.Click -= BtnDownload_Click;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
            }

            return base.OnOptionsItemSelected(item);
        }

        void ShowStatuses()
        {
            _adapter.SetData(_statuses.Select(x => (SelectableAdapter.ISectionedAdapterItem)new SelectableAdapter.SelectableSectionedAdapterItem
            {
                // Id is the StatusId, so the click handler receives a status id rather than a row
                // position.
                Id = x.StatusId,
                Title = x.Status,
                Details = _selectedStatusIds.Contains(x.StatusId) ? "✓" : null,
                Clickable = false,
                TextColor = Color.Black
            }).ToList());
        }

        void Adapter_OnItemClick(object sender, int statusId)
        {
            // Remove returns false when the id was not chosen, which toggles it. For example, with
            // [2] chosen, tapping 5 gives [2, 5] and tapping 2 then gives [5].
            if (!_selectedStatusIds.Remove(statusId))
            {
                _selectedStatusIds.Add(statusId);
            }

            ShowStatuses();
            LoadMetadata();
        }

        void Switch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            LoadMetadata();
        }

        /// <summary>
        /// Asks the server what the download would hold. With no status chosen nothing is asked and
        /// the download button is disabled.
        /// </summary>
        async void LoadMetadata()
        {
            // A copy is taken so that taps made during the await do not change the list being
            // sent.
            var statusIds = _selectedStatusIds.ToList();
            var stat = new StatFs(Android.OS.Environment.DataDirectory.Path);
            // Integer division floors the value; 1,572,864,000 available bytes shows as 1500 MB.
            _txtStorageLeft.Text = $"{Text("StorageLeft")}: {stat.AvailableBytes / (1024 * 1024)} MB";
            _btnDownload.Enabled = statusIds.Count > 0;

            TaskReadoutMeta meta = null;
            if (statusIds.Count > 0)
            {
                StartSpinner();
                var withImages = _switchIncludeImages.Checked;
                // The request runs on a worker thread; withImages is read from the switch
                // beforehand on the UI thread.
                var result = await Task.Run(() => TaskListHelper.GetTaskReadoutMetadata(statusIds, ProjectModel.Current.SelectedProjectId, withImages));
                StopSpinner();
                // A failed request or an unexpected Data type leaves meta null. The counts then
                // show 0 and the storage text shows nothing after the colon.
                meta = result.Success ? result.Data as TaskReadoutMeta : null;
            }

            _txtCount.Text = $"{Text("TaskCount")}: {meta?.TaskCount ?? 0}";
            _txtImageCount.Text = $"{Text("ImageCount")}: {meta?.ImageCount ?? 0}";
            _txtDrawingCount.Text = $"{Text("DrawingCount")}: {meta?.DrawingsCount ?? 0}";
            _txtRequiredStorage.Text = $"{Text("RequiredStorage")}: {meta?.RequiredSpaceString}";
        }

        async void BtnDownload_Click(object sender, EventArgs e)
        {
            // The same inputs as the metadata request are captured before the background call.
            var statusIds = _selectedStatusIds.ToList();
            var withImages = _switchIncludeImages.Checked;

            StartSpinner(GeneralTexts.TextDownloading);
            var success = await Task.Run(() => TaskListHelper.ReadoutTasks(statusIds, ProjectModel.Current.SelectedProjectId, withImages));
            StopSpinner();

            if (success)
            {
                // The screen is closed through the alert's callback rather than straight away.
                ShowAlert(GeneralTexts.TextInfo, Text("Downloaded"), () => Finish());
            }
            else
            {
                ShowAlert(GeneralTexts.TextError, GeneralTexts.TextError);
            }
        }
    }
}
