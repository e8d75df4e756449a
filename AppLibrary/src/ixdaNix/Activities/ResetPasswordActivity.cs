/*
 * Shows a fixed web page for resetting a password inside a WebView that has JavaScript, zoom
 * controls and overview fitting turned on. The back button moves through the page history first
 * and leaves the activity only when there is no history left.
 */
namespace ixdaNix.Activities
{
    using Android.App;
    using Android.OS;
    using Android.Views;
    using Android.Webkit;

    [Activity(Label = "ResetPasswordActivity")]
    public class ResetPasswordActivity : BaseActivity
    {
        private WebView _mWebView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.activity_resetPassword);

            this._mWebView = this.FindViewById<WebView>(Resource.Id.wvAddInformation);
            this._mWebView.Settings.JavaScriptEnabled = true;
            this._mWebView.Settings.SetSupportZoom(true);
            this._mWebView.Settings.BuiltInZoomControls = true;
            // Zooms out so that the page content fits the width of the view when it first loads.
            this._mWebView.Settings.LoadWithOverviewMode = true;
            // Scrollbars are drawn over the content instead of taking up layout space.
            this._mWebView.ScrollBarStyle = ScrollbarStyles.OutsideOverlay;
            this._mWebView.ScrollbarFadingEnabled = true;
            this._mWebView.VerticalScrollBarEnabled = true;
            this._mWebView.HorizontalScrollBarEnabled = true;

            this.StartSpinner();
            // LoadUrl starts loading and returns without waiting for the page, so StopSpinner runs
            // right after it.
            this._mWebView.LoadUrl("https://admin.passwordportal.example/PasswordReset.aspx");
            this.StopSpinner();
        }

        public override void OnBackPressed()
        {
            // Back steps through the pages visited inside the WebView before it leaves the
            // activity.
            if (this._mWebView.CanGoBack())
            {
                this._mWebView.GoBack();
            }
            else
            {
                base.OnBackPressed();
                this.Finish();
            }
        }
    }
}
