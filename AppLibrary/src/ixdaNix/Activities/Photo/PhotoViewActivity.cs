/*
 * Activity that shows either a picture downloaded from the address passed under IMAGE_URL_KEY or
 * the bitmap already held in TaskViewModel.Current.ActiveBitmap. OnCreate picks the toolbar title,
 * where an explicit Title extra wins and otherwise the choice depends on whether an address is
 * present. It then starts the asynchronous LoadImage, which runs the spinner around the download.
 * The Home arrow goes back.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using AppLibrary.ViewModels.NewDesign;
using UK.CO.Senab.Photoview;
using FFImageLoading;
using FFImageLoading.Transformations;
using ixdaNix.Adapters;
using ixdaNix.Adapters.ViewHolders;
using ixdaNix.CustomViews;
using Java.IO;
using Java.Lang;
using Java.Net;
using Uri = Android.Net.Uri;

namespace ixdaNix.Activities.Photo
{
    [Activity(Label = "PhotoViewActivity")]
    public class PhotoViewActivity : BaseActivity
    {
        /// <summary>
        /// Intent extra key for the image address; its presence switches both the title choice and
        /// LoadImage to the download path.
        /// </summary>
        public const string IMAGE_URL_KEY = "imageURL";
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Intent.HasExtra("Title"))
            {
                SetContentView(Resource.Layout.PhotoView, Intent.GetStringExtra("Title"));
            }
            else
            {
                // Without a Title extra, the address extra decides between the marking text and
                // the show-image text.
                SetContentView(Resource.Layout.PhotoView, Intent.HasExtra(IMAGE_URL_KEY) ? DocumentationModel.Current.TextMarking : DocumentationModel.Current.TextShowImage);
            }
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            LoadImage();
        }

        /// <summary>
        /// The method is async void, so OnCreate does not wait for it. The download and decode sit
        /// in a try, so their failures do not escape the method.
        /// </summary>
        private async void LoadImage()
        {
            var pv = FindViewById<PhotoView>(Resource.Id.photoView);

            pv.Background = new ColorDrawable(Color.White);

            if (Intent.HasExtra(IMAGE_URL_KEY))
            {
                StartSpinner();

                Bitmap imageBitmap = null;

                try
                {
                    using (var webClient = new System.Net.WebClient())
                    {
                        var imageBytes = await webClient.DownloadDataTaskAsync(new System.Uri(Intent.GetStringExtra(IMAGE_URL_KEY)));
                        // A null or empty byte array skips decoding and leaves the bitmap null.
                        if (imageBytes != null && imageBytes.Length > 0)
                        {
                            imageBitmap = await BitmapFactory.DecodeByteArrayAsync(imageBytes, 0, imageBytes.Length);
                        }
                    }
                }
                catch (System.Exception)
                {
                    // A failed download leaves the bitmap null, so the view shows nothing.
                }

                // The bitmap is set outside the try, so the view is updated even when the download
                // throws.
                pv.SetImageBitmap(imageBitmap);
            }
            else
            {
                // This path reads the bitmap that the task view model holds when the activity
                // loads.
                pv.SetImageBitmap(TaskViewModel.Current.ActiveBitmap);
            }

            StopSpinner();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning true without inflating anything leaves an empty options menu beside the
            // Home arrow.
            return true;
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

        public override void Finish()
        {
            // Every Finish call is routed through the overload with false.
            Finish(false);
        }
    }
}
