/*
 * Shows one task history entry: its status, colour, comment and user, followed by sections of
 * images, text notes and file attachments pulled from the shared task view model. The constructor
 * fills in the fixed labels, and Init fills in the entry and builds each section by inflating one
 * list-item layout per element. Each image and file row is tagged with "commentId|index", and the
 * click handlers parse that tag back to ask the view model for the item. A file click downloads
 * the file and opens it in another app, or hands it to the system download service if its type is
 * unknown; the intent and MIME type are kept in fields until the download callback runs.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Content;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewDesign;
using Android.Graphics;
using Android.Webkit;
using ixdaNix.Activities;
using ixdaNix.Utils;

namespace ixdaNix.CustomViews
{
    public class TaskHistoryItem : LinearLayout
    {
        Context _context;
        /// <summary>
        /// Set by Init and used by the click handlers to start activities and the spinner, so Init
        /// must run before any row can be tapped.
        /// </summary>
        BaseActivity _activity;

        TextView _statusColor;
        TextView _lblStatus;
        TextView _lblComment;

        /// <summary>
        /// These are written by FileClicked and read by DownloadUnsupportedFileComplete. A second
        /// file click before the first download finishes replaces them.
        /// </summary>
        Intent _unsupportedIntent;
        string _unsupportedMimeType;

        public TextView TxtStatus { get; set; }
        public TextView TxtComment { get; set; }
        public TextView TxtByUser { get; set; }

        public TaskHistoryItem(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Inflate(context, Resource.Layout.TaskHistoryItem, this);

            this._context = context;

            TxtStatus = FindViewById<TextView>(Resource.Id.txtStatus);
            TxtComment = FindViewById<TextView>(Resource.Id.txtComment);
            TxtByUser = FindViewById<TextView>(Resource.Id.txtByUser);

            _lblStatus = FindViewById<TextView>(Resource.Id.lblStatus);
            _lblComment = FindViewById<TextView>(Resource.Id.lblComment);
            _statusColor = FindViewById<TextView>(Resource.Id.statusColor);

            // The label texts come from the current task view model, so that model must exist when
            // the view is inflated.
            _lblComment.Text = TaskViewModel.Current.TxtLblComment;
            _lblStatus.Text = TaskViewModel.Current.TxtLblStatus;
        }

        /// <summary>
        /// Because this method is async void, the caller gets control back at the first awaited
        /// image. The text and file sections are added only after every image has loaded, and the
        /// caller cannot await or catch errors.
        /// </summary>
        public async void Init(TaskViewModel.TaskHistoryItem historyItem, BaseActivity activity)
        {
            this._activity = activity;

            TxtStatus.Text = historyItem.StatusName;
            _statusColor.Background.SetColor(historyItem.StatusColor);
            TxtComment.Text = historyItem.Comment;
            TxtByUser.Text = historyItem.UserString;

            // The documentation heading appears if any of the four counts is positive, although
            // only images, texts and files are built below.
            FindViewById(Resource.Id.documentHeadLine).Visibility = (historyItem.ImageCount > 0 || historyItem.TextCount > 0 || historyItem.FileCount > 0 || historyItem.SchemeResponseCount > 0) ? ViewStates.Visible : ViewStates.Gone;
            // This heading is shown while the sections load and hidden again at the end of Init.
            FindViewById(Resource.Id.snagbilledHeadLine).Visibility = ViewStates.Visible;

            var imgHeadline = FindViewById<TextView>(Resource.Id.txtDocImgHeadline);
            imgHeadline.Text = TaskViewModel.Current.TxtDocImgHeadline;
            imgHeadline.Visibility = historyItem.ImageCount > 0 ? ViewStates.Visible : ViewStates.Gone;

            //================================================================
            // billeds
            //================================================================
            for (int i = 0; i < historyItem.ImageCount; i++)
            {
                // Images are fetched one at a time, in index order; a null bitmap adds no row, and
                // its index is skipped.
                var imgBitmap = await TaskViewModel.Current.GetImage(historyItem.TaskCommentId, i);
                if (imgBitmap != null)
                {
                    var view = Inflate(_context, Resource.Layout.SnagBilledListItem, null) as LinearLayout;

                    var img = view.FindViewById<ImageView>(Resource.Id.listItemImg);
                    img.SetImageBitmap(imgBitmap);
                    // With comment id 57 and index 2, the tag is "57|2", which Img_Click splits
                    // back into those two numbers.
                    img.Tag = historyItem.TaskCommentId + "|" + i;
                    img.Click += Img_Click;

                    var txt = view.FindViewById<TextView>(Resource.Id.listItemTxt);
                    string descriptionTxt = "";

                    // In offline mode the description stays empty, so the caption is hidden.
                    if (!SettingsHelper.Current.OfflineModeEnabled)
                    {
                        // The server documents for this comment are filtered down to pictures, and
                        // the i-th description is taken, matching picture i to image index i.
                        descriptionTxt = TaskViewModel.Current.docFromServer[historyItem.TaskCommentId]
                            .Where(x => x.type == AppLibrary.Model.DocumentationItem.DocumentationType.Picture)
                            .Select(x => x.description)
                            .ToList()[i];
                    }

                    // A blank description removes the caption so that only the image takes up
                    // space.
                    if (string.IsNullOrWhiteSpace(descriptionTxt))
                    {
                        txt.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        txt.Text = descriptionTxt;
                    }

                    FindViewById<LinearLayout>(Resource.Id.imgHistoryContainer).AddView(view);
                }
            }

            //================================================================
            // text/notats
            //================================================================
            var txtHeadline = FindViewById<TextView>(Resource.Id.txtDocTxtHeadline);
            txtHeadline.Text = TaskViewModel.Current.TxtDocTxtHeadline;
            txtHeadline.Visibility = historyItem.TextCount > 0 ? ViewStates.Visible : ViewStates.Gone;

            for (int i = 0; i < historyItem.TextCount; i++)
            {
                string descriptionTxt = TaskViewModel.Current.GetText(historyItem.TaskCommentId, i);

                // Text notes reuse the image row layout with the image hidden.
                var view = Inflate(_context, Resource.Layout.SnagBilledListItem, null) as LinearLayout;

                var img = view.FindViewById(Resource.Id.listItemImg);
                img.Visibility = ViewStates.Gone;

                var txt = view.FindViewById<TextView>(Resource.Id.listItemTxt);
                txt.Text = descriptionTxt;

                FindViewById<LinearLayout>(Resource.Id.txtHistoryContainer).AddView(view);
            }

            //================================================================
            // files
            //================================================================
            var fileHeadline = FindViewById<TextView>(Resource.Id.txtDocFileHeadline);
            fileHeadline.Text = TaskViewModel.Current.TextFiles;
            fileHeadline.Visibility = historyItem.FileCount > 0 ? ViewStates.Visible : ViewStates.Gone;

            for (int i = 0; i < historyItem.FileCount; i++)
            {
                var attacchment = TaskViewModel.Current.GetFileName(historyItem.TaskCommentId, i);
                var view = Inflate(_context, Resource.Layout.SnagBilledListItem, null) as LinearLayout;

                var img = view.FindViewById(Resource.Id.listItemImg);
                img.Visibility = ViewStates.Gone;

                var txt = view.FindViewById<TextView>(Resource.Id.listItemTxt);
                txt.Text = attacchment;

                view.Click += FileClicked;
                // The same "commentId|index" format is parsed back in FileClicked.
                view.Tag = historyItem.TaskCommentId + "|" + i;
                FindViewById<LinearLayout>(Resource.Id.fileHistoryContainer).AddView(view);
            }

            FindViewById(Resource.Id.snagbilledHeadLine).Visibility = ViewStates.Gone;
        }

        private void Img_Click(object sender, EventArgs e)
        {
            var img = (ImageView)sender;
            // The tag is split on '|': part 0 is the comment id, part 1 is the index within that
            // comment.
            var attacchmentId = int.Parse(img.Tag.ToString().Split('|')[0]);
            var imgIndex = int.Parse(img.Tag.ToString().Split('|')[1]);

            // The view model records the chosen image before the photo viewer starts.
            TaskViewModel.Current.ClickOnImage(attacchmentId, imgIndex);

            Intent intent = new Intent(_activity, typeof(Activities.Photo.PhotoViewActivity));
            _activity.StartActivity(intent);
        }

        private void FileClicked(object sender, EventArgs e)
        {
            // The spinner is stopped on every path: at once for the download-service case, or in
            // the download callbacks.
            _activity.StartSpinner();
            var attacchment = (LinearLayout)sender;
            var attacchmentId = int.Parse(attacchment.Tag.ToString().Split('|')[0]);
            var index = int.Parse(attacchment.Tag.ToString().Split('|')[1]);

            // Item1 is the download address and Item2 is the file name, from which the extension
            // is taken.
            var data = TaskViewModel.Current.GetFileData(attacchmentId, index);
            string attatchment = data.Item1;
            var fileName = data.Item2;

            MimeTypeMap mime = MimeTypeMap.Singleton;
            _unsupportedIntent = new Intent(Intent.ActionView);

            // Splitting at the last dot makes "report.v2.pdf" name "report.v2" with extension
            // "pdf", while "README" keeps its name and has an empty extension.
            var dotIndex = fileName.LastIndexOf('.');
            var nameWithoutExt = dotIndex >= 0 ? fileName.Substring(0, dotIndex) : fileName;
            var extension = dotIndex >= 0 ? fileName.Substring(dotIndex + 1) : string.Empty;
            _unsupportedMimeType = mime.GetMimeTypeFromExtension(extension);

            // If no MIME type is known for the extension, no app can be chosen, so the system
            // download manager saves the file instead.
            if (string.IsNullOrWhiteSpace(_unsupportedMimeType))
            {
                var request = new Android.App.DownloadManager.Request(Android.Net.Uri.Parse(attatchment));
                request.SetAllowedNetworkTypes(Android.App.DownloadNetwork.Wifi | Android.App.DownloadNetwork.Mobile);
                request.SetAllowedOverRoaming(false);
                request.SetVisibleInDownloadsUi(true);

                // Request 
                request.SetTitle(GeneralTexts.TextDownloading + " " + nameWithoutExt);
                // The file goes to the app's external Downloads directory under its original name,
                // and the download is allowed over Wi-Fi or mobile data but not while roaming.
                request.SetDestinationInExternalFilesDir(_activity, Android.OS.Environment.DirectoryDownloads, nameWithoutExt + "." + extension);
                var dm = _activity.GetSystemService(Context.DownloadService) as DownloadManager;
                dm?.Enqueue(request);
                _activity.StopSpinner();
                return;
            }

            if (_unsupportedMimeType == "application/pdf")
            {
                // PDFs are saved under a random GUID name and opened by DownloadComplete.
                DocumentDownloader.GetDownloadFile(attatchment, Guid.NewGuid().ToString(), DownloadComplete, "pdf");
            }
            else
            {
                // Other known types keep their own name and extension, and are opened by
                // DownloadUnsupportedFileComplete with the stored MIME type.
                DocumentDownloader.GetDownloadFile(attatchment, nameWithoutExt, DownloadUnsupportedFileComplete, extension);
            }
        }

        /// <summary>
        /// An empty path opens nothing and stops the spinner.
        /// </summary>
        private void DownloadComplete(string path)
        {
            Intent intent = new Intent(Intent.ActionView);

            // If file is a temp file, we need to open from FileProvider to work across apps.
            if (!string.IsNullOrWhiteSpace(path))
            {
                var file = new Java.IO.File(path);
                file.SetReadable(true);
                Android.Net.Uri photoURI = FileProvider.GetUriForFile(App.GetAppContext(), "dk.melrotia.branovik.fileprovider", file);
                intent.SetDataAndType(photoURI, @"application/pdf");
                // Without the read grant, the receiving app cannot open the content URI from the
                // file provider.
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                intent.AddFlags(ActivityFlags.NoHistory);
                // The spinner is stopped before the viewer starts, so it does not stay up behind
                // the other app.
                _activity.StopSpinner();
                _activity.StartActivity(intent);
            }
            else
            {
                _activity.StopSpinner();
            }
        }

        private void DownloadUnsupportedFileComplete(string path)
        {
            // If file is a temp file, we need to open from FileProvider to work across apps.
            if (string.IsNullOrWhiteSpace(path))
            {
                _activity.StopSpinner();
                return;
            }
            var file = new Java.IO.File(path);
            // The file provider authority must match the one used for PDFs, so that both paths
            // produce a content URI other apps can open.
            Android.Net.Uri photoURI = FileProvider.GetUriForFile(this.Context, "dk.melrotia.branovik.fileprovider", file);
            _unsupportedIntent.SetDataAndType(photoURI, _unsupportedMimeType);
            _unsupportedIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
            _unsupportedIntent.AddFlags(ActivityFlags.NoHistory);

            // NewTask is added alongside GrantReadUriPermission and NoHistory added just above.
            _unsupportedIntent.AddFlags(ActivityFlags.NewTask);
            _activity.StopSpinner();

            // StartActivity throws when no installed app handles the MIME type, and the catch
            // turns that into an information alert.
            try
            {
                _activity.StartActivity(_unsupportedIntent);
            }
            catch (Exception)
            {
                _activity.ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextNoApp);
            }
        }
    }
}
