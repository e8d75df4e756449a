/*
 * Loads a view model and then shows the URL it supplies in a WebView with JavaScript and a
 * WebChromeClient enabled, with a spinner shown during the load.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using WebViewYouTube = Android.Webkit.WebView;

namespace ixdaNix.Activities.EquipmentAdministration
{
    /// <summary>
    /// Declaring screen size and orientation changes means rotation does not recreate the activity,
    /// so the page is not reloaded.
    /// </summary>
    [Activity(Label = "EquipmentAdministrationYouTubeViewingActivity",
              ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    
    public class EquipmentAdministrationYouTubeViewingActivity: BaseActivity
    {
        private EquipmentVideoPlayerViewModel _viewModel;
        private WebViewYouTube _webView;
        private WebChromeClient _chromeClient;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.EquipmentAdministrationWebViewLayout, string.Empty);

            _webView = FindViewById<WebViewYouTube>(Resource.Id.VideoWebView);
            _chromeClient = new WebChromeClient();
            _webView.SetWebChromeClient(_chromeClient);
            _webView.Settings.JavaScriptEnabled = true;
            _viewModel = new EquipmentVideoPlayerViewModel();
            Initialize();
        }

        private async void Initialize()
        {
            StartSpinner();
            await _viewModel.Initialize();
            // The URL is read only after Initialize completes, so it reflects what the view model
            // loaded.
            _webView.LoadUrl(_viewModel.Url);
            StopSpinner();
        }
    }
}
