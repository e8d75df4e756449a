/*
 * Shows a chat web page in a WebView and lets the page's file inputs pick a file or take a photo.
 * The page is loaded once in OnCreate with the signed-in user and company ids. When the page asks
 * for a file, FileChooserChromeClient stores the page's callback on the activity. It then opens
 * the system content picker directly or, on older Android versions, a dialog offering camera or
 * file. The result comes back through OnActivityResult, which hands it to the stored callback, and
 * cancelling the dialog sends null along the same path.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using AppLibrary;
using AppLibrary.Localization;
using System;

namespace ixdaNix.Activities.Communication
{
    [Activity(Label = "ActivityCommunication")]
    public class ActivityCommunication : BaseActivity
    {
        /// <summary>
        /// These values are also the dialog item indexes: item 0 is the camera entry and item 1 the
        /// file entry, so OnClick compares args.Which with them directly.
        /// </summary>
        private static readonly int Request_CaptureImage = 0;
        private static readonly int Request_FileAttachEvent = 1;
        
        /// <summary>
        /// Set by FileChooserChromeClient.OnShowFileChooser and answered in OnActivityResult. It is
        /// public so the nested client can assign it and clear it on cancel.
        /// </summary>
        public IValueCallback _callbackMessage;
        private WebView _webview;
        private FileChooserChromeClient _chromeClient;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.WebviewActivity, "Chat");

            EnableBackButton();

            _webview = FindViewById<WebView>(Resource.Id.activityCommunication_Browser);
            _webview.Settings.JavaScriptEnabled = true;
            // The chrome client is what routes the page's file inputs to this activity.
            _chromeClient = new FileChooserChromeClient(this);
            _webview.SetWebChromeClient(_chromeClient);

            Init();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        private void Init()
        {
            var userId = LoginHelper.Current.UserId;
            var customerId = LoginHelper.Current.CompanyId;

            // The chat page is chosen by the signed-in user id and company id, passed as query
            // parameters.
            var url = string.Format("https://admin.chatportal.example/v3/Chat/WebView?UserId={0}&CustomerIdent={1}", userId, customerId);
            _webview.LoadUrl(url);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // The up arrow in the action bar behaves like the back key.
                    base.OnBackPressed();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // A result is only passed on while a file chooser is waiting for one.
            if (_callbackMessage != null) 
            {
                // A cancelled or empty result is passed on as null so the page's file input is
                // released. The camera intent writes to ExtraOutput and often returns no data, so a
                // photo is taken from that file instead.
                Android.Net.Uri[] result = resultCode != Result.Ok ? null
                    : requestCode == Request_CaptureImage ? new Android.Net.Uri[] { Android.Net.Uri.FromFile(new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "Pic.jpg")) }
                    : data == null ? null : new Android.Net.Uri[] { data.Data };
                if (result != null)
                {
                    _callbackMessage.OnReceiveValue(result);
                }
                else
                {
                    _callbackMessage.OnReceiveValue(null);
                }
            }
        }

        /// <summary>
        /// Receives the page's file chooser request and starts the matching picker on the activity.
        /// It also listens for the dialog being cancelled so the page is not left waiting.
        /// </summary>
        internal class FileChooserChromeClient : WebChromeClient, Android.Content.IDialogInterfaceOnCancelListener
        {
            public ActivityCommunication activity;
            public Android.Content.Intent takePictureIntent;

            public FileChooserChromeClient(ActivityCommunication activity)
            {
                this.activity = activity;
            }

            /// <summary>
            /// The item order must match Request_CaptureImage and Request_FileAttachEvent, because
            /// OnClick maps positions to those codes.
            /// </summary>
            public void CreateDialog()
            {
                string[] alertItems = {
                    TextManager.Current.Get("App.CommunicationPlus", "DialogCamera"),
                    TextManager.Current.Get("App.CommunicationPlus", "DialogFile")
                };

                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this.activity);
                builder.SetTitle(TextManager.Current.Get("App.CommunicationPlus", "DialogFile"));
                builder.SetItems(alertItems, OnClick);
                Android.App.Dialog dialog = builder.Create();
                dialog.SetOnCancelListener(this);
                dialog.Show();
            }

            void OnClick(object senderAlert, Android.Content.DialogClickEventArgs args)
            {
                if (args.Which == Request_CaptureImage)
                {
                    this.StartActionImageCaptureIntent();
                }
                else if (args.Which == Request_FileAttachEvent)
                {
                    this.StartGetContentIntent();
                }
            }

            private void StartGetContentIntent()
            {
                var i = new Android.Content.Intent(Android.Content.Intent.ActionGetContent);
                i.AddCategory(Android.Content.Intent.CategoryOpenable);
                // Any MIME type is allowed, and only openable content is offered, so the returned
                // Uri can be opened as a stream.
                i.SetType("*/*");
                activity.StartActivityForResult(Android.Content.Intent.CreateChooser(i, "File Chooser"), Request_FileAttachEvent);
            }

            private void StartActionImageCaptureIntent()
            {
                var intent = new Android.Content.Intent(Android.Provider.MediaStore.ActionImageCapture);
                // The photo goes to a fixed Pic.jpg in external storage, and each new photo
                // overwrites the last. OnActivityResult rebuilds the same path, so the two file
                // names must stay equal.
                Java.IO.File file = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "Pic.jpg");
                intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, Android.Net.Uri.FromFile(file));
                activity.StartActivityForResult(intent, Request_CaptureImage);
            }

            public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
            {
                // The callback is stored before any picker starts so that OnActivityResult can
                // answer it.
                activity._callbackMessage = filePathCallback;

                // Above API level 23 the dialog is skipped and only the content picker opens, so
                // the camera choice exists only on level 23 and below.
                if ((int)Android.OS.Build.VERSION.SdkInt > 23)
                {
                    StartGetContentIntent();
                }
                else
                {
                    CreateDialog();
                }
                // Returning true tells the WebView the request is handled and its callback will be
                // called later.
                return true;
            }

            public void OnCancel(Android.Content.IDialogInterface dialog)
            {
                // The user cancelled the file browsing. We have to send a response back to the listener.
                this.activity.OnActivityResult(0, 0, null);
                // The callback is cleared after the null answer so a later result does not call it
                // a second time.
                this.activity._callbackMessage = null;
            }
        }
    }
}
