/*
 * Shows the Dropbox link of DocumentModel.Current.CurrentFolder in a WebView, titled with the
 * folder name. The spinner starts before LoadUrl, and the nested client stops it when a page
 * finishes. Back walks the WebView history first and leaves the activity only when there is none,
 * clearing the shared folder. Links to PDF, Excel and Word files are also loaded through the
 * Google Docs viewer.
 */
using System;
using System.Linq;
using Android.Webkit;
using Android.App;
using ixdaNix.Utils;
using Android.OS;
using AppLibrary.NewDesign;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Crashes;
using Android.Graphics;

namespace ixdaNix.Activities
{
    [Activity(Label = "DropboxFolderActivity")]
    public class DropboxFolderActivity : BaseActivity
    {
        private WebView _webView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_webview, DocumentModel.Current.CurrentFolder.FolderName);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _webView = FindViewById<WebView>(Resource.Id.webView_webview);
            _webView.Settings.JavaScriptEnabled = true;
            // Every request from this view carries this desktop Safari user agent.
            _webView.Settings.UserAgentString = "Mozilla/5.0 (Macintosh; Intel Mac OS X 10_7_3) AppleWebKit/534.53.11 (KHTML, like Gecko) Version/5.1.3 Safari/534.53.10";
            _webView.Settings.SetSupportZoom(true);
            _webView.Settings.BuiltInZoomControls = true;
            _webView.Settings.LoadWithOverviewMode = true;
            _webView.ScrollBarStyle = ScrollbarStyles.OutsideOverlay;
            _webView.ScrollbarFadingEnabled = true;
            _webView.VerticalScrollBarEnabled = true;
            _webView.HorizontalScrollBarEnabled = true;

            _webView.SetWebViewClient(new DropboxWebViewClient(this));

            StartSpinner();
            _webView.LoadUrl(DocumentModel.Current.CurrentFolder.DropboxLink);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Back leaves only when the WebView has no history left. Then base.OnBackPressed and
        /// Finish close the screen, and ClearCurrentFolder resets the shared folder selection.
        /// </summary>
        public override void OnBackPressed()
        {
            if (_webView.CanGoBack())
            {
                _webView.GoBack();
                return;
            }
            base.OnBackPressed();
            Finish();
            DocumentModel.Current.ClearCurrentFolder();
        }

        private class DropboxWebViewClient : WebViewClient
        {
            private Activity _activity;

            public DropboxWebViewClient(Activity a)
            {
                _activity = a;
            }

            public override void OnLoadResource(WebView view, string url)
            {
                base.OnLoadResource(view, url);
            }

            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
            }

            /// <summary>
            /// Stops the spinner after every finished page. This cast relies on the activity passed
            /// to the constructor being a BaseActivity.
            /// </summary>
            public override void OnPageFinished(WebView view, string url)
            {
                (_activity as BaseActivity).StopSpinner();

                base.OnPageFinished(view, url);
            }

            /// <summary>
            /// Dropbox home URLs stop the current load. The file type is the lowercased text after
            /// the last dot once "?dl=0" is removed. For example, ".../Report.pdf?dl=0" gives
            /// "pdf", so the view loads the Google Docs viewer with the file URL plus "?raw=1". The
            /// base result is returned in every case.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                if (url == "https://www.dropbox.com/" || url == "https://www.dropbox.com/m")
                {
                    view.StopLoading();
                }

                url = url.Replace("?dl=0", "");

                var type = url.Split('.').LastOrDefault().ToLower();
                if (type == "pdf" || type == "xls" || type == "xlsx" || type == "doc" || type == "docx")
                {
                    view.LoadUrl("https://docs.google.com/gview?embedded=true&url=" + url + "?raw=1");
                }

                return base.ShouldOverrideUrlLoading(view, url);
            }
        }
    }
}
