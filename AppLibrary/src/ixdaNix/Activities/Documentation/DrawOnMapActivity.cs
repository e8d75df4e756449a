/*
 * Lets the user draw over a snapshot of the location map and save the drawing as the current map
 * marking. OnCreate loads the map URL into a WebView. The signature menu item copies the WebView's
 * rendered pixels into a bitmap for the freehand view, swaps the views and opens an action mode
 * whose save item calls SaveMapMarking. SaveMapMarking compresses the drawing, stores it through
 * Helper, updates the stored marking id on success and finishes with an OK result. Ending the
 * action mode without saving clears the bitmap and shows the map again.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Webkit;
using AppLibrary;
using System.IO;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewDesign;
using Java.IO;
using Uri = Android.Net.Uri;
using ixdaNix.Widgets;
using V4Content = Android.Support.V4.Content;
using Task = System.Threading.Tasks.Task;

namespace ixdaNix.Activities.Documentation
{
    [Activity(NoHistory =true)]
    public class DrawOnMapActivity : BaseActivity, ActionMode.ICallback
    {
        private ActionMode _mode;
        private WebView _webView;
        private FreehandImageView _img;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // This must run before the layout inflates the WebView, because the platform only
            // honours it before any WebView exists; it lets the Draw call in SetImage render page
            // content beyond what is on screen.
            WebView.EnableSlowWholeDocumentDraw();

            SetContentView(Resource.Layout.DrawOnMap, DocumentationModel.Current.TextMarkOnMap);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _webView = FindViewById<WebView>(Resource.Id.ixwebview);
            _img = FindViewById<FreehandImageView>(Resource.Id.imgFreehand);

            _webView.Settings.JavaScriptEnabled = true;
            _webView.DrawingCacheEnabled = true;
            // Setting any WebViewClient keeps page navigation inside this WebView instead of
            // handing links to a browser.
            _webView.SetWebViewClient(new MapWebViewClient());
            // Shows load progress in the title and answers the map page's geolocation prompts.
            _webView.SetWebChromeClient(new ProgressTitleChromeClient(this));
            _webView.LoadUrl(AppLibrary.NewDesign.LocationModel.Current.MapUrl);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.documentation, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.signature:
                    TakeImage();
                    break;
            }

            // The base result is returned for every item, including the two handled above.
            return base.OnOptionsItemSelected(item);
        }

        private void TakeImage()
        {
            // The snapshot is taken first, while the WebView is still visible and laid out, so its
            // size and content are what get copied.
            SetImage();
            _webView.Visibility = ViewStates.Gone;
            _img.Visibility = ViewStates.Visible;
            // The action mode reports to this activity's ActionMode.ICallback methods, and the
            // toolbar is hidden so the action bar takes its place.
            _mode = _toolbar.StartActionMode(this);
            _toolbar.Visibility = ViewStates.Gone;
        }

        private void SetImage()
        {
            // The bitmap has the WebView's current pixel size, so the drawing area matches the map
            // as shown.
            using (Bitmap image = Bitmap.CreateBitmap(_webView.Width, _webView.Height, Bitmap.Config.Argb8888))
            {
                Canvas c = new Canvas(image);
                _webView.Draw(c);
                _img.DrawBitmap = image;
            }
        }

        /// <summary>
        /// Finishing without calling SetResult leaves the caller with the default canceled result,
        /// unlike SaveMapMarking.
        /// </summary>
        public override void OnBackPressed()
        {
            Finish();
        }

        /// <summary>
        /// Replaces any earlier marking: the new drawing is saved, and on success the old one is
        /// deleted and the new id stored.
        /// </summary>
        public async Task SaveMapMarking()
        {
            byte[] image;

            using (MemoryStream stream = new MemoryStream())
            {
                // JPEG at quality 100, written to memory so the bytes can go into the MapDrawing.
                await _img.DrawBitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 100, stream);
                image = stream.ToArray();
            }

            // ResponseId and TypeId follow the same branch on the selected menu item type: the
            // current document, the current task, or, for any other type, the question response
            // header.
            MapDrawing imageMapDrawing = new MapDrawing()
            {
                Image = image,
                ResponseId = MenuItemModel.Current.SelectedMenuItem.Type == MenuItemType.Documentation ? DocumentationModel.Current.CurrentDocId
                : MenuItemModel.Current.SelectedMenuItem.Type == MenuItemType.Assignment ? TaskModel.Current.CurrentTaskId
                : QuestionResponseViewModel.Current.HeaderId,
                TypeId = MenuItemModel.Current.SelectedMenuItem.Type == MenuItemType.Documentation ? 100
                : MenuItemModel.Current.SelectedMenuItem.Type == MenuItemType.Assignment ? 400
                : 1
            };

            AppLibrary.Model.Result result = Helper.Current.MapDrawingSave(imageMapDrawing);

            // Whether or not the save succeeds, the bitmap is cleared below and the activity
            // returns OK.
            if(result.Success)
            {
                if(LocationModel.Current.MapMarkingId > 0)
                {
                    LocationModel.Current.DeleteMapMarking();
                }
                LocationModel.Current.MapMarkingId = (int)result.Data;
            }

            _img.DrawBitmap = null;

            SetResult(Android.App.Result.Ok);
            Finish();
        }

        public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
        {
            // Item id 1 is the save item added in OnCreateActionMode. SaveMapMarking is not
            // awaited, so this returns as soon as it reaches its first await.
            if (item.ItemId == 1)
            {
                SaveMapMarking();
            }

            return true;
        }

        public bool OnCreateActionMode(ActionMode mode, IMenu menu)
        {
            // Group, id and order are all 1; the id is what OnActionItemClicked checks.
            menu.Add(1, 1, 1, GeneralTexts.TextSave)
                                .SetIcon(Resource.Drawable.ic_settings_white_24dp)
                                .SetShowAsAction(ShowAsAction.Always);
            return true;
        }

        /// <summary>
        /// Undoes TakeImage: the toolbar and WebView come back and the freehand view is hidden.
        /// </summary>
        public void OnDestroyActionMode(ActionMode mode)
        {
            _img.DrawBitmap = null;
            _toolbar.Visibility = ViewStates.Visible;
            _img.Visibility = ViewStates.Gone;
            _webView.Visibility = ViewStates.Visible;
        }

        public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
        {
            // False tells the framework the menu was not changed.
            return false;
        }

        private class MapWebViewClient : WebViewClient
        {
        }

        /// <summary>
        /// This class provides a version of the WebChromeClient that allows
        /// the application to display the loading progress in the activity's title bar.
        /// </summary>
        private class ProgressTitleChromeClient : WebChromeClient
        {
            private readonly Activity _parentActivity;
            /// <summary>
            /// Captured at construction and put back once loading reaches 100.
            /// </summary>
            private readonly string _title;

            public ProgressTitleChromeClient(Activity parentActivity)
            {
                _parentActivity = parentActivity;
                _title = parentActivity.Title;
            }

            /// <summary>
            /// Receives updates when the loading page reaches a new progress milestone.
            /// </summary>
            /// <param name="view">The WebView instance that called us.</param>
            /// <param name="newProgress">an integer between 0 and 100 indicating the loading milestone.</param>
            public override void OnProgressChanged(WebView view, int newProgress)
            {
                _parentActivity.Title = string.Format(TextManager.Current.Get("App.General", "Loading"),
                    newProgress);
                // Activity.SetProgress uses a 0 to 10000 scale, so 50 percent becomes 5000.
                _parentActivity.SetProgress(newProgress * 100);

                if (newProgress == 100)
                {
                    _parentActivity.Title = _title;
                }
            }

            public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
            {
                // Grants geolocation to this origin; the false argument means the grant is not
                // remembered.
                callback.Invoke(origin, true, false);
                base.OnGeolocationPermissionsShowPrompt(origin, callback);
            }
        }
    }
}
