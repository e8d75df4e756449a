/*
 * Shared paged list for the report screens. A subclass sets its content view and then calls SetUp
 * with the no-items text, its menu resource and a report type; SetUp finds the views, installs an
 * empty SelectableAdapter and a scroll listener, and loads the first page. Each page comes from
 * the subclass's Load, after which SetData rebuilds the adapter from Items on the UI thread.
 * Scrolling far enough asks for another page until IsLoaded is true. Tap and scroll handlers are
 * attached only between OnResume and OnPause. OpenReport is a static helper that any BaseActivity
 * can call with a downloaded result.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels;
using AppLibrary.ViewModels.NewArchitecture.Task;
using Result = AppLibrary.Model.Result;

namespace ixdaNix.Activities
{
    /// <summary>
    /// The list behind DocumentationListActivity and SchemeResponseListActivity, a page at a time;
    /// the mail menu first turns on selection and then mails the reports of the checked ones.
    /// </summary>
    public abstract class ReportListActivity : BaseActivity
    {
        private RecyclerView _recyclerView;
        private SelectableAdapter _adapter;
        private ScrollListener _scrollListener;
        private TextView _txtNoRegistrations;
        private ProgressBar _topLoader, _loader;
        /// <summary>
        /// Menu resource id stored by SetUp and inflated in OnCreateOptionsMenu, so SetUp must have
        /// run before the options menu is built.
        /// </summary>
        private int _menu;
        private SendMailModel.ReportType _report;

        protected abstract List<ShowResponseItem> Items { get; }
        protected abstract bool IsLoaded { get; }
        protected abstract int ReloadAtIndex { get; }
        protected abstract System.Threading.Tasks.Task Load();
        protected abstract void Adapter_OnItemClick(object sender, int id);
        protected abstract void ShowOnDrawing();

        /// <summary>
        /// Every view is looked up by id here, so the subclass's content view must already be set.
        /// The first page load also starts here, so Items and Load must be usable at this point.
        /// </summary>
        protected void SetUp(string textNoItems, int menu, SendMailModel.ReportType report)
        {
            _menu = menu;
            _report = report;
            _txtNoRegistrations = FindViewById<TextView>(Resource.Id.txtNoRegistrations);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _topLoader = FindViewById<ProgressBar>(Resource.Id.topLoader);
            _loader = FindViewById<ProgressBar>(Resource.Id.loader);
            _txtNoRegistrations.Text = textNoItems;
            // The bottom loader starts hidden. Its visibility doubles as the page-in-progress
            // check in the scroll handler.
            _txtNoRegistrations.Visibility = _loader.Visibility = ViewStates.Gone;

            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new SelectableAdapter(this, new List<SelectableAdapter.ISectionedAdapterItem>());
            _recyclerView.SetAdapter(_adapter);
            _scrollListener = new ScrollListener();
            _recyclerView.AddOnScrollListener(_scrollListener);

            LoadPage();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are attached here and removed in OnPause, so a paused screen reacts neither
            // to taps nor to scroll-triggered loads.
            _adapter.OnItemClick += Adapter_OnItemClick;
            _scrollListener.ScrollStateChanged += ScrollListener_ScrollStateChanged;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _adapter.OnItemClick -= Adapter_OnItemClick;
            _scrollListener.ScrollStateChanged -= ScrollListener_ScrollStateChanged;
        }

        /// <summary>
        /// The top loader shows while Items is still empty, which is the first page. The bottom
        /// loader shows for later pages. SetData hides both once Load has completed.
        /// </summary>
        private async void LoadPage()
        {
            (Items.Count == 0 ? _topLoader : _loader).Visibility = ViewStates.Visible;
            await Load();
            SetData();
        }

        /// <summary>
        /// Replaces the adapter's whole list with one built from Items rather than appending, so
        /// the rows always mirror the current contents of Items. The empty text shows only when
        /// Items is empty at that point. Protected so subclasses can refresh after changing Items.
        /// </summary>
        protected void SetData()
        {
            RunOnUiThread(() =>
            {
                _topLoader.Visibility = _loader.Visibility = ViewStates.Gone;
                _txtNoRegistrations.Visibility = Items.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
                // Every row is drawn in black and keeps the response's Id, so the ids taken from
                // CheckedIds in SendMail refer to responses.
                _adapter.SetData(Items.Select(x => (SelectableAdapter.ISectionedAdapterItem)new SelectableAdapter.SelectableSectionedAdapterItem
                {
                    Id = x.Id,
                    Title = x.Title,
                    Details = x.Subtitle,
                    TextColor = Android.Graphics.Color.Black
                }).ToList());
            });
        }

        /// <summary>
        /// Runs on every scroll state change. A page is requested only when more remain, the bottom
        /// loader is not showing, and the last visible row has reached ReloadAtIndex. For example,
        /// with ReloadAtIndex 15, scrolling until row 15 is on screen starts the next page.
        /// </summary>
        private void ScrollListener_ScrollStateChanged(int state)
        {
            var layoutManager = (LinearLayoutManager)_recyclerView.GetLayoutManager();
            if (!IsLoaded && _loader.Visibility != ViewStates.Visible && layoutManager.FindLastVisibleItemPosition() >= ReloadAtIndex)
            {
                LoadPage();
            }
        }

        /// <summary>
        /// Writes the downloaded PDF to the app's files and hands it to a PDF viewer.
        /// </summary>
        public static void OpenReport(BaseActivity activity, Result result, string name)
        {
            // A null or unsuccessful result, or Data that is not a byte array, ends in the
            // could-not-open alert. The pattern match also supplies bytes for the write below.
            if (result == null || !result.Success || !(result.Data is byte[] bytes))
            {
                activity.ShowAlert(GeneralTexts.TextError, GeneralTexts.TextAlertCouldNotOpenDocument);
                return;
            }

            // The file is name plus .pdf in the personal folder, so opening the same name again
            // overwrites the earlier file.
            var path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), name + ".pdf");
            System.IO.File.WriteAllBytes(path, bytes);
            var file = new Java.IO.File(path);
            file.SetReadable(true);

            var intent = new Intent(Intent.ActionView);
            // The file goes to the viewer as a FileProvider content URI, not a path. The
            // read-permission flag lets the chosen viewer open it.
            intent.SetDataAndType(FileProvider.GetUriForFile(activity, "dk.melrotia.branovik.fileprovider", file), "application/pdf");
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            // NoHistory keeps the viewer out of the back stack once the user leaves it.
            intent.AddFlags(ActivityFlags.NoHistory);
            activity.StartActivity(intent);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(_menu, menu);
            menu.FindItem(Resource.Id.menu_email).SetTitle(TaskListViewModel.TextSendEmail);
            menu.FindItem(Resource.Id.menu_show_drawing).SetTitle(ProjectModel.Current.TextShowOnDrawing);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    break;
                case Resource.Id.menu_email:
                    SendMail();
                    break;
                case Resource.Id.menu_show_drawing:
                    ShowOnDrawing();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The mail item acts in two steps. The first tap only turns on selection. The second
        /// copies the checked ids, leaves selection mode and, if any were checked, posts the ids
        /// and report type to SendMailModel before opening SendMailActivity. With nothing checked
        /// it just ends selection mode.
        /// </summary>
        private void SendMail()
        {
            if (!_adapter.InEditMode)
            {
                _adapter.SetEditMode(true);
                return;
            }

            // Copied into a list before selection mode is left, so the ids sent are the ones
            // checked at the moment of the tap.
            var ids = _adapter.CheckedIds.ToList();
            _adapter.SetEditMode(false);
            if (ids.Count > 0)
            {
                // The message is posted before SendMailActivity opens; that activity creates its
                // own SendMailModel and initializes it.
                ViewModelMessageController.ConstructMessage(typeof(SendMailModel))
                    .Add(SendMailModel.KEY_IDS, ids)
                    .Add(SendMailModel.KEY_REPORT, _report)
                    .Send();
                StartNewActivity(typeof(SendMailActivity), null, false, false);
            }
        }
    }
}
