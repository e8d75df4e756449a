/*
 * Previews an image file whose path and project id arrive as intent extras, and lets the user
 * upload the image as a drawing or discard it. OnCreate shows the file directly in the ImageView
 * and starts Load, which reads the same file into imageData for the upload. Click handlers are
 * attached in OnResume and detached in OnPause, so they are active only while the activity is in
 * the foreground and never subscribed twice. The save path disables its button, uploads through
 * DrawingService, and reports the result through showAlert. showAlert stops the spinner and
 * re-enables saving, and on success it also closes the screen.
 */
using System;
using System.Threading.Tasks;

namespace ixdaNix.Activities
{
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.Net;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;

    using AppLibrary.Localization;
    using AppLibrary.Service;
    using AppLibrary.Util;

    using Java.IO;

    [Activity(
        Label = "PreviewImageActivity",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PreviewImageActivity : BaseActivity
    {
        ImageView imageView;
        Button btn_save;
        Button btn_cancel;

        string imagePath;
        /// <summary>
        /// Filled by Load; it holds the whole file contents that are sent on save.
        /// </summary>
        byte[] imageData;
        int projectId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.SignatureImagePreview);

            imageView = (ImageView)FindViewById(Resource.Id.imageView);

            btn_save = (Button)FindViewById(Resource.Id.btn_save);
            btn_save.SetTextColor(Color.White);
            btn_save.SetBackgroundColor(Color.Rgb(145, 190, 62));
            btn_save.Enabled = true;
            btn_save.Text = TextManager.Current.Get("App.General", "Save");

            btn_cancel = (Button)FindViewById(Resource.Id.ClearButton);
            btn_cancel.SetTextColor(Color.White);
            btn_cancel.SetBackgroundColor(Color.Rgb(145, 190, 62));
            btn_cancel.Text = TextManager.Current.Get("App.General", "Cancel");

            imagePath = Intent.GetStringExtra("imagePath");
            // -1 is the default used to detect a missing project id.
            projectId = Intent.GetIntExtra("projectId", -1);

            // Both extras are required; if either is missing, creation stops with an exception.
            if (imagePath == null || projectId == -1)
            {
                throw new System.IO.InvalidDataException();
            }

            // The preview is loaded straight from the file, independent of the byte read in Load.
            imageView.SetImageURI(Uri.FromFile(new Java.IO.File(imagePath)));

            this.Load();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Paired with the removals in OnPause, so each resume adds exactly one subscription
            // per button.
            btn_cancel.Click += btn_cancel_clicked;
            btn_save.Click += btn_save_clicked;
        }

        protected override void OnPause()
        {
            base.OnPause();
            btn_cancel.Click -= btn_cancel_clicked;
            btn_save.Click -= btn_save_clicked;
        }

        /// <summary>
        /// Discarding deletes the image file from disk before closing.
        /// </summary>
        void btn_cancel_clicked(object sender, EventArgs e)
        {
            if (System.IO.File.Exists(imagePath))
            {
                System.IO.File.Delete(imagePath);
            }
            Finish();
        }

        async void btn_save_clicked(object sender, EventArgs e)
        {
            // Disabled so that repeated taps cannot start parallel uploads; the alert button turns
            // it back on.
            btn_save.Enabled = false;

            this.StartSpinner();

            bool success = await DrawingService.Current.UploadImageAsDrawing(imageData, projectId);

            if (success)
            {
                // The success alert keeps the default of closing the activity on OK.
                showAlert("Uploaded", TextManager.Current.Get("App.Drawing", "AlertPictureConvertionComplete"), "Okay")
                    .Show();
            }
            else
            {
                // Passing false keeps the activity open after a failed upload, so the user can
                // press save again.
                showAlert(
                    TextManager.Current.Get("App.Alerts", "TitleError"),
                    TextManager.Current.Get("App.Inspection", "AlertErrorOnUpload"),
                    "Okay",
                    false)
                    .Show();
            }
        }

        /// <summary>
        /// Returns the dialog without showing it; callers call Show. The spinner is stopped here
        /// because both callers reach this point after the upload has ended.
        /// </summary>
        AlertDialog showAlert(string title, string message, string buttonText, bool shouldCloseOnOK = true)
        {
            StopSpinner();
            Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(this);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.SetPositiveButton(
                buttonText,
                (sender, e) =>
                {
                    btn_save.Enabled = true;
                    if (shouldCloseOnOK)
                    {
                        this.Finish();
                    }
                });

            return dialog.Create();
        }

        async void Load()
        {
            this.StartSpinner();
            imageData = await this.ReadImageFromPath(imagePath);
            // A null result closes the preview instead of leaving it with nothing to upload.
            if (imageData == null)
            {
                this.Finish();
            }
            this.StopSpinner();
        }

        /// <summary>
        /// Reads the whole file in one buffer sized from the stream length; a 2 MB file gives a
        /// 2,097,152-byte array. Convert.ToInt32 throws for files larger than int.MaxValue bytes,
        /// and FileShare.None blocks other opens of the file while it is being read.
        /// </summary>
        protected async System.Threading.Tasks.Task<byte[]> ReadImageFromPath(string path)
        {
            using (var fs = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None))
            {
                int b = Convert.ToInt32(fs.Length);
                byte[] bytes = new byte[b];
                fs.Read(bytes, 0, b);
                return bytes;
            }
        }
    }
}
