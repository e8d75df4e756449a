/*
 * Lists the saved inspections of the current equipment and opens the PDF report of a chosen one.
 * Each entry in InspectionViewModel.CurrentResponses becomes a history item keyed by its response
 * header id. Clicking an entry without an id, or one not yet uploaded, only shows an info alert;
 * otherwise the PDF is downloaded when a connection exists. OpenPdf prepares the viewer intent and
 * keeps it in a field, and the DownloadComplete callback completes it with a FileProvider URI.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary;
using AppLibrary.Localization;
using branoVik;
using ixdaNix.Utils;
using Java.IO;
using System;
using System.Collections.Generic;

namespace ixdaNix.Activities
{
    [Activity(Label = "EquipmentHistoryActivity")]
    public class EquipmentHistoryActivity : BaseActivity
    {
        RecyclerView mRecyclerView;
        EquipmentHistoryAdapter mAdapter;
        string _title;
        Intent mPdfIntent;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _title = Intent.GetStringExtra("title");

            // With a non-empty history text the title extra is appended, so "History" and "Pump 3"
            // give "History Pump 3". Otherwise the equipment name is appended with a leading
            // space, taken from CurrentEquipment first and from SelectedEquipment when that is
            // null.
            var pageTitle = InspectionViewModel.Current.TextHistory;
            if(pageTitle != "")
            {
                pageTitle += " " + _title;
            }
            else
            {
                pageTitle += " " + (InspectionViewModel.Current.CurrentEquipment?.ToString() != null ? InspectionViewModel.Current.CurrentEquipment.Name : InspectionViewModel.Current.SelectedEquipment.Name);
            }

            SetContentView(Resource.Layout.activity_recyclerview, pageTitle);
            
            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            mRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            mAdapter = new EquipmentHistoryAdapter(this, new List<EquipmentHistoryAdapter.EquipmentHistoryItem>());
            LoadData();
        }

        private void LoadData()
        {            
            var items = new List<EquipmentHistoryAdapter.EquipmentHistoryItem>();

            foreach (var inspection in InspectionViewModel.Current.CurrentResponses)
            {
                // Id holds the response header id later used for the PDF request. The name is the
                // creation time in the current culture's full date-time pattern, and OnlyLocal
                // marks responses not yet uploaded.
                items.Add(new EquipmentHistoryAdapter.EquipmentHistoryItem
                {
                    Id = inspection.SchemeResponseHeaderId,
                    Name = inspection.Created.ToString(System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.FullDateTimePattern),
                    Detail = string.IsNullOrWhiteSpace(inspection.Note) ? "" : InspectionViewModel.Current.TextTitleNote + ": " + inspection.Note,
                    Color = inspection.Color,
                    OnlyLocal = !inspection.IsUploaded
                });
            }

            RunOnUiThread(() =>
            {
                mRecyclerView.SetAdapter(mAdapter);
                mAdapter.SetData(items);
            });
        }

        protected override void OnResume()
        {
            base.OnResume();
            mAdapter.OnItemClick += OnItemClick;
        }

        protected override void OnPause()
        {
            base.OnPause();
            mAdapter.OnItemClick -= OnItemClick;
        }

        protected void OnItemClick(object sender, int id)
        {
            // The click reports a position, which the adapter's indexer maps back to the history
            // item.
            EquipmentHistoryAdapter.EquipmentHistoryItem item = mAdapter[id];

            // Items with Id 0 and local-only items get an info alert instead of a download.
            if (item.Id == 0)
            {
                ShowAlert(TextManager.Current.Get("App.General", "Info"), TextManager.Current.Get("App.Inspection", "NoPdf"));
                return;
            }
            if (item.OnlyLocal)
            {
                ShowAlert(TextManager.Current.Get("App.General", "Info"), TextManager.Current.Get("App.Inspection", "OnlyLocal"));
                return;
            }
            OpenPdf(item.Id);
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            // No menu

            return true;
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void OpenPdf(int schemeResponseHeaderId)
        {
            if (NetworkManager.IsConnected)
            {
                // The base address is formatted with the user's API key, and the header id is
                // appended as the schemeId query value.
                var pdfLink = string.Format(AppLibrary.Constants.BaseUri, LoginHelper.Current.ApiKey) + "Scheme/GetSchemePdf/?schemeId=" + schemeResponseHeaderId.ToString();

                mPdfIntent = new Intent(Intent.ActionView);
                mPdfIntent.SetType("application/pdf");
                StartSpinner();

                // A random GUID names the downloaded file so repeated downloads don't collide;
                // DownloadComplete receives its path.
                DocumentDownloader.GetDownloadFile(pdfLink, Guid.NewGuid().ToString(), DownloadComplete, "pdf");
            }
            else
            {
                ShowAlert(TextManager.Current.Get("App.General", "Warning"), TextManager.Current.Get("App.Alerts", "AlertRequiresInternet"));

            }
        }

        public void DownloadComplete(string path)
        {
            // An empty path means the download produced no file, so the spinner stops and no
            // viewer opens.
            if (string.IsNullOrWhiteSpace(path))
            {
                StopSpinner();
                return;
            }
            File _file = new File(path);
            _file.SetReadable(true);
            // The file is exposed through a FileProvider content URI. GrantReadUriPermission lets
            // the viewing app read it, and NoHistory keeps the viewer out of the back stack once
            // left.
            Android.Net.Uri photoURI = FileProvider.GetUriForFile(this, "dk.melrotia.branovik.fileprovider", _file);

            mPdfIntent.SetDataAndType(photoURI, "application/pdf");
            mPdfIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
            mPdfIntent.AddFlags(ActivityFlags.NoHistory);
            StopSpinner();
            StartActivity(mPdfIntent);
        }
    }
}
