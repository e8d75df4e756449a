/*
 * Shows a list of equipment log entries under filter tabs, with both the tab titles and the
 * filtered entries supplied by the view model. UpdateData rebuilds the tabs and gives the adapter
 * the filtered entries. If it runs before the view exists, it sets _readyToLoad, and OnCreateView
 * then calls it again. Selecting a tab changes the view model's filter and reloads the adapter.
 * Tapping a row asks the view model to select that entry; when the result is ShowLogEntryHeader,
 * the header report bytes are written to a PDF file and opened in an external viewer. The tab and
 * click handlers are attached in OnResume and detached in OnPause.
 */
namespace ixdaNix.Fragments.EquipmentAdministration
{
    using Task = System.Threading.Tasks.Task;
    using Activities;
    using Adapters;
    using Android.Content;
    using Android.OS;
    using Android.Support.Design.Widget;
    using Android.Support.V4.App;
    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Webkit;
    using AppLibrary.Localization;
    using AppLibrary.Model;
    using AppLibrary.NewDesign;
    using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
    using branoVik;
    using ixdaNix.Utils;
    using Newtonsoft.Json;
    using System;
    using System.Threading.Tasks;

    public class EquipmentAdministrationViewingHistoryFragment : Fragment
    {
        private LayoutInflater _inflater;

        private Intent mPdfIntent;

        /// <summary>
        /// Set when UpdateData is called before OnCreateView has created the list; OnCreateView
        /// checks it and runs UpdateData once the views exist.
        /// </summary>
        private bool _readyToLoad;

        private TabLayout _filterLayout;
        private RecyclerView _list;
        private EquipmentAdministrationViewingHistoryAdapter _adapter;

        private EquipmentAdministrationViewingViewModel _viewModel;

        /// <summary>
        /// This constructor leaves _viewModel unset; only the other constructor supplies it.
        /// </summary>
        public EquipmentAdministrationViewingHistoryFragment() : base()
        {
        }

        public EquipmentAdministrationViewingHistoryFragment(EquipmentAdministrationViewingViewModel viewModel) : base()
        {
            this._viewModel = viewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.FragmentSchemeList, container, false);

            this._filterLayout = view.FindViewById<TabLayout>(Resource.Id.layout_tabs);
            this._list = view.FindViewById<RecyclerView>(Resource.Id.list);
            this._list.SetLayoutManager(new LinearLayoutManager(this.Activity));
            // The adapter starts with an empty array; real entries arrive through UpdateData or a
            // tab selection.
            this._adapter = new EquipmentAdministrationViewingHistoryAdapter(this.Activity, new EquipmentLogEntry[0], this._viewModel);
            this._list.SetAdapter(this._adapter);

            this._inflater = inflater;

            if (this._readyToLoad)
            {
                this.UpdateData();
            }

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Attaching here and detaching in OnPause means each resume adds exactly one
            // subscription, so handlers do not stack up across pause/resume cycles.
            this._filterLayout.TabSelected += this.FilterLayout_TabSelected;
            this._adapter.OnItemClick += this.Adapter_OnItemClick;
        }

        public override void OnPause()
        {
            base.OnPause();

            this._filterLayout.TabSelected -= this.FilterLayout_TabSelected;
            this._adapter.OnItemClick -= this.Adapter_OnItemClick;
        }

        public void UpdateData()
        {
            // _list stays null until OnCreateView has run, so it tells whether the views are
            // available yet.
            if (this._list != null)
            {
                this._filterLayout.RemoveAllTabs();

                // Tabs are rebuilt in section order, so a tab's position equals the index that
                // FilterLayout_TabSelected later passes to SetHistoryFilter.
                for (int i = 0; i < this._viewModel.LogEntryFilterSections.Length; i++)
                {
                    this._filterLayout.AddTab(this._filterLayout.NewTab().SetText(this._viewModel.LogEntryFilterSections[i]));
                }

                this._filterLayout.SelectTab(0);

                this._readyToLoad = false;
                this._adapter.Items = this._viewModel.FilteredLogEntries;
            }
            else
            {
                this._readyToLoad = true;
            }
        }

        private async void Adapter_OnItemClick(object sender, int row)
        {
            // Opening an entry needs a connection; without one, a warning alert is shown and the
            // view model is not called.
            if (NetworkManager.IsConnected)
            {
                (this.Activity as BaseActivity).StartSpinner();

                // Any exception from selecting the entry or writing the report produces a generic
                // error alert; the finally block stops the spinner in every case.
                try
                {
                await Task.Run(async () =>
                {
                    // Only the ShowLogEntryHeader result leads to any action; other results fall
                    // through and nothing is opened.
                    switch (await this._viewModel.SelectLogEntry(row))
                    {
                        case EquipmentAdministrationViewingViewModel.ActionType.ShowLogEntryHeader:
                            BaseActivity activity = this.Activity as BaseActivity;
                            activity.StartSpinner();

                            MimeTypeMap map = MimeTypeMap.Singleton;
                            string mime = map.GetMimeTypeFromExtension("pdf");

                            string path = Storage.GetStoragePath(false);
                            // A new GUID name is used on every tap, so each open writes a separate
                            // PDF file under the storage path.
                            string fileName = $"{path}{Guid.NewGuid()}.pdf";
                            System.IO.File.WriteAllBytes(fileName, this._viewModel.CurrentHeaderReport);

                            var containerPdfFile = new Java.IO.File(fileName);
                            containerPdfFile.SetReadable(true);

                            // FileProvider turns the file into a content URI, and
                            // GrantReadUriPermission lets the external viewer read it.
                            var containerPdfUri = Android.Support.V4.Content.FileProvider.GetUriForFile(this.Context, "dk.melrotia.branovik.fileprovider", containerPdfFile);
                            this.mPdfIntent = new Intent(Intent.ActionView);
                            this.mPdfIntent.SetDataAndType(containerPdfUri, "application/pdf");
                            this.mPdfIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                            this.mPdfIntent.AddFlags(ActivityFlags.NewTask);

                            this.StartActivity(this.mPdfIntent);

                            activity.StopSpinner();

                            break;
                    }
                });
                }
                catch (Exception)
                {
                    (this.Activity as BaseActivity)?.ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextError);
                }
                finally
                {
                    (this.Activity as BaseActivity).StopSpinner();
                }
            }
            else
            {
                (this.Activity as BaseActivity).ShowAlert(TextManager.Current.Get("App.General", "Warning"), TextManager.Current.Get("App.Alerts", "AlertRequiresInternet"));
            }
        }

        private void FilterLayout_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            // The tab position is used directly as the filter index, and the filtered entries are
            // then read again from the view model.
            this._viewModel.SetHistoryFilter(e.Tab.Position);
            this._adapter.Items = this._viewModel.FilteredLogEntries;
        }
    }
}
