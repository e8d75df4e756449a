/*
 * Lists the folders and documents held by the shared DocumentModel and opens whichever one the
 * user taps. LoadData fetches from the server only when no folder is selected yet; otherwise it
 * shows the children of DocumentModel.Current.CurrentFolder. Folders and documents are sorted by
 * name and merged into one adapter list, where folders carry negated ids and documents carry their
 * list index. A folder tap stores the folder as CurrentFolder and opens a new screen. A document
 * tap either returns its id or is downloaded through DocumentDownloader, and a completion callback
 * launches a viewer on a FileProvider URI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels;
using ixdaNix.Utils;
using Result = Android.App.Result;

namespace ixdaNix.Activities
{
    [Activity(Label = "DocumentListActivity")]
    public class DocumentListActivity : BaseActivity
    {
        private RecyclerView _recyclerView;
        /// <summary>
        /// Folders shown on this screen. It stays null until LoadData runs, and that null, together
        /// with no CurrentFolder, is what sends LoadData to the server.
        /// </summary>
        private List<DocumentFolder> _folders;
        /// <summary>
        /// Documents in display order after sorting. An item's position here is its adapter id, so
        /// OnItemClick and OnItemLongClick index this list directly.
        /// </summary>
        private List<Document> _documents;
        /// <summary>
        /// Comes from the for_equipment extra. When true, a document tap returns the document id
        /// with Result.Ok instead of opening it, and long press does nothing.
        /// </summary>
        private bool _forEquipment;

        /// <summary>
        /// Viewer intent for PDFs. It is created in OpenPdfDocument and given its data and flags in
        /// DownloadComplete.
        /// </summary>
        private Intent _pdfIntent;
        /// <summary>
        /// Shared by the Excel and Word openers and completed in DownloadDocumentComplete, together
        /// with _currentType.
        /// </summary>
        private Intent _docIntent;
        /// <summary>
        /// Intent for files opened through OpenDocument, completed in
        /// DownloadUnsupportedFileComplete.
        /// </summary>
        private Intent _unsupportedIntent;
        /// <summary>
        /// MIME type that MimeTypeMap gives for the document's extension. It is used both to choose
        /// the branch in OpenDocument and as the intent type after download.
        /// </summary>
        private string _unsupportedMimeType;
        /// <summary>
        /// MIME type matching _docIntent. It is kept separately because SetDataAndType in
        /// DownloadDocumentComplete sets the type again, together with the file URI.
        /// </summary>
        private string _currentType;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // With no long-pressed project the title is the global documents text; otherwise it is
            // the documents title from DocumentModel.
            SetContentView(Resource.Layout.activity_namelist, ProjectModel.Current.LongPressProject == null ? GeneralTexts.TextGlobalDocuments : DocumentModel.Current.TextDocumentsTitle);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.namelist_rv_names);
            _recyclerView.SetLayoutManager(new Android.Support.V7.Widget.LinearLayoutManager(this));

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _forEquipment = Intent.GetBooleanExtra("for_equipment", false);

            // Data is loaded only here. Each folder level is its own activity instance, and
            // OnResume does not reload.
            LoadData();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // The shared CurrentFolder is reset after going back, so a later DocumentListActivity
            // created with no folder loads from the server again.
            DocumentModel.Current.CurrentFolder = null;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Up clears the folder through ClearCurrentFolder and finishes, rather than
                    // going through OnBackPressed.
                    DocumentModel.Current.ClearCurrentFolder();
                    Finish();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        #region Methods
        /// <summary>
        /// There are three top-level outcomes after awaiting LoadDocuments. With no folders it
        /// shows a prompt and empty lists; with exactly one folder without a Dropbox link it shows
        /// that folder's contents; otherwise it shows the folders alone. A nested screen instead
        /// takes the subfolders and documents of CurrentFolder. Both paths then sort, build the
        /// adapter items and attach a new adapter.
        /// </summary>
        private async void LoadData()
        {
            StartSpinner();

            if (_folders == null && DocumentModel.Current.CurrentFolder == null)
            {
                // Load data from the server
                await DocumentModel.Current.LoadDocuments();

                if(DocumentModel.Current.Folders.Count == 0)
                {
                    // The callback given here finishes the activity. The empty lists below let the
                    // sort and adapter steps run on empty input.
                    ShowConfirm(GeneralTexts.TextInfo, DocumentModel.Current.TextNoFolderNoDocument, GeneralTexts.TextOk, null,
                        (s, a) =>
                        {
                            Finish();
                        });

                    _folders = new List<DocumentFolder>();
                    _documents = new List<Document>();
                    StopSpinner();
                }
                else if (DocumentModel.Current.Folders.Count == 1 && String.IsNullOrWhiteSpace(DocumentModel.Current.Folders[0].DropboxLink))
                {
                    var mainFolder = DocumentModel.Current.Folders[0];
                    SupportActionBar.Title = mainFolder.FolderName;
                    _folders = mainFolder.folders;
                    _documents = mainFolder.docs;
                }
                else
                {
                    // Several folders, or a lone Dropbox folder, are listed as folders only, with
                    // no documents at this level.
                    _folders = DocumentModel.Current.Folders;
                    _documents = new List<Document>();
                }
            }
            else
            {
                _folders = DocumentModel.Current.CurrentFolder.folders;
                _documents = DocumentModel.Current.CurrentFolder.docs;
            }
            _folders = _folders.OrderBy(x =>
            {
                return x.FolderName;
            }).ToList();

            // Sorting replaces _documents, so the indexes the click handlers receive refer to this
            // sorted order.
            _documents = _documents.OrderBy(x =>
            {
                return x.Name;
            }).ToList();

            var dataItems = new List<NameAndBadgesAdapter.NameAndBadgeItem>();

            foreach (var f in _folders)
            {
                // Folder ids are negated so OnItemClick can tell a folder from a document index.
                // For example, folder Id 7 becomes -7 and is found again with Math.Abs. A folder
                // with a Dropbox link gets the Dropbox icon.
                dataItems.Add(new NameAndBadgesAdapter.NameAndBadgeItem { Id = -f.Id, Name = f.FolderName, IconResource = string.IsNullOrWhiteSpace(f.DropboxLink) ? Resource.Drawable.Folder : Resource.Drawable.Dropbox});
            }

            // i counts documents in sorted order, so each document item's Id equals its index in
            // _documents.
            var i = 0;
            foreach (var d in _documents)
            {
                var type = "";

                // The string switch matches extensions exactly, with case, and only picks the
                // detail label; opening is decided by Document.Type instead.
                switch (d.Extension)
                {
                    case ".pdf":
                        type = DocumentModel.Current.TextPdfDocument;
                        break;
                    case ".xls":
                    case ".xlsx":
                        type = DocumentModel.Current.TextExcelDocument;
                        break;
                    case ".doc":
                    case ".docx":
                        type = DocumentModel.Current.TextWordDocument;
                        break;
                    default:
                        type = DocumentModel.Current.TextDocument;
                        break;
                }

                // The shown name appends the extension, e.g. Name "Report" with Extension ".pdf"
                // shows "Report.pdf".
                dataItems.Add(new NameAndBadgesAdapter.NameAndBadgeItem { Id = i++, Name = d.Name + d.Extension, Detail = type });
            }


            // Detaches the click handler from a previous adapter before it is replaced, so the old
            // adapter no longer calls into this activity.
            var existingAdapter = _recyclerView.GetAdapter() as NameAndBadgesAdapter;
            if (existingAdapter != null && existingAdapter.HasItemClickEvent)
            {
                existingAdapter.OnItemClick -= OnItemClick;
            }

            // Builds a fresh adapter with both click and long-click handlers and attaches it on
            // the UI thread.
            RunOnUiThread(() =>
            {
                existingAdapter = new NameAndBadgesAdapter(this, dataItems);
                existingAdapter.OnItemClick += OnItemClick;
                existingAdapter.OnItemLongClick += OnItemLongClick;
                _recyclerView.SetAdapter(existingAdapter);
            });

            StopSpinner();
        }

        /// <summary>
        /// Starts the PDF flow by preparing _pdfIntent and downloading the current document with
        /// extension "pdf". The spinner stays on until DownloadComplete runs.
        /// </summary>
        private void OpenPdfDocument()
        {
            Document doc = DocumentModel.Current.CurrentDocument;
            StartSpinner();
            _pdfIntent = new Intent(Intent.ActionView);

            _pdfIntent.SetType("application/pdf");

            DocumentDownloader.GetDownloadFile(doc.Path, doc.Name, DownloadComplete, "pdf");
        }

        /// <summary>
        /// Callback from DocumentDownloader. An empty or whitespace path means no file, so only the
        /// spinner is stopped. Otherwise the file gets a content URI from the app's FileProvider,
        /// the viewer is granted read access, and NoHistory keeps the viewer out of the back stack.
        /// </summary>
        public void DownloadComplete(string path)
        {
            if (String.IsNullOrWhiteSpace(path))
            {
                StopSpinner();
                return;
            }

            var file = new Java.IO.File(path);
            file.SetReadable(true);

            // The authority must match a FileProvider declared for this app, or GetUriForFile
            // throws.
            var fileUri = FileProvider.GetUriForFile(this, "dk.melrotia.branovik.fileprovider", file);

            _pdfIntent.SetDataAndType(fileUri, "application/pdf");
            _pdfIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
            _pdfIntent.AddFlags(ActivityFlags.NoHistory);

            StopSpinner();

            StartActivity(_pdfIntent);
        }

        /// <summary>
        /// For .xlsx with CanEditOffice, the user picks View (index 0) or Edit (index 1). Edit
        /// opens SpreadsheetActivity with the document name and UId and skips the download. View,
        /// and every other Excel file, uses an external app: if some app handles
        /// application/vnd.ms-excel, the file is downloaded under its name plus "_" and the current
        /// date in dd_MM_yyyy form.
        /// </summary>
        private void OpenExcelSheet()
        {
            Document doc = DocumentModel.Current.CurrentDocument;
            if (LoginModel.Current.CanEditOffice && doc.Extension.Equals(".xlsx", StringComparison.InvariantCultureIgnoreCase))
            {
                // The spinner is off while the choice dialog is open and restarts only on the View
                // path.
                StopSpinner();
                ShowOptionDialog((int index) =>
                {
                    if (index == 1)
                    {
                        var bundle = new Bundle();
                        bundle.PutString("title", doc.Name);
                        bundle.PutString("guid", doc.UId.ToString());
                        StartNewActivity(typeof(SpreadsheetActivity), bundle, false, false);
                        return;
                    }

                    StartSpinner();

                    _docIntent = new Intent(Intent.ActionView);
                    _docIntent.SetType("application/vnd.ms-excel");
                    _currentType = "application/vnd.ms-excel";
                    // QueryIntentActivities checks that an installed app accepts this type before
                    // downloading, so a missing viewer shows TextNoApp instead.
                    List<Android.Content.PM.ResolveInfo> activities = PackageManager.QueryIntentActivities(_docIntent, 0).ToList();

                    if (activities.Count > 0)
                    {
                        DocumentDownloader.GetDownloadFile(doc.Path, doc.Name + '_' + DateTime.Now.ToString("dd_MM_yyyy"), DownloadDocumentComplete, doc.Extension.Replace(".", ""));
                    }
                    else
                    {
                        ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextNoApp);
                    }

                    StopSpinner();
                }, new string[] {GeneralTexts.TextView, GeneralTexts.TextEdit });
            }
            else
            {
                _docIntent = new Intent(Intent.ActionView);
                _docIntent.SetType("application/vnd.ms-excel");
                _currentType = "application/vnd.ms-excel";
                List<Android.Content.PM.ResolveInfo> activities = PackageManager.QueryIntentActivities(_docIntent, 0).ToList();

                if (activities.Count > 0)
                {
                    DocumentDownloader.GetDownloadFile(doc.Path, doc.Name + '_' + DateTime.Now.ToString("dd_MM_yyyy"), DownloadDocumentComplete, doc.Extension.Replace(".", ""));
                }
                else
                {
                    StopSpinner();
                    ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextNoApp);
                }
            }
        }

        /// <summary>
        /// Picks the MIME type by extension: application/msword for .doc, or the OpenXML
        /// word-processing type for .docx. Each path checks for a handling app and then downloads
        /// with the matching extension, finishing in DownloadDocumentComplete.
        /// </summary>
        private void OpenWordDocument()
        {
            Document doc = DocumentModel.Current.CurrentDocument;
            // Only ".doc" and ".docx" are handled. Any other extension with Type Word opens
            // nothing and stops the spinner.
            if (doc.Extension.Equals(".doc", StringComparison.InvariantCultureIgnoreCase))
            {
                
                _docIntent = new Intent(Intent.ActionView);
                _docIntent.SetType("application/msword");
                _currentType = "application/msword";
                List<Android.Content.PM.ResolveInfo> activities = PackageManager.QueryIntentActivities(_docIntent, 0).ToList();

                if(activities.Count > 0)
                {
                    DocumentDownloader.GetDownloadFile(doc.Path, doc.Name + '_' + DateTime.Now.ToString("dd_MM_yyyy"), DownloadDocumentComplete, "doc");
                }
                else
                {
                    StopSpinner();
                    ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextNoApp);
                }

                return;
            }
            else if (doc.Extension.Equals(".docx", StringComparison.InvariantCultureIgnoreCase))
            {
                _docIntent = new Intent(Intent.ActionView);
                _docIntent.SetType("application/vnd.openxmlformats-officedocument.wordprocessingml.document");
                _currentType = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                List<Android.Content.PM.ResolveInfo> activities = PackageManager.QueryIntentActivities(_docIntent, 0).ToList();

                if (activities.Count > 0)
                {
                    DocumentDownloader.GetDownloadFile(doc.Path, doc.Name + '_' + DateTime.Now.ToString("dd_MM_yyyy"), DownloadDocumentComplete, "docx");
                }
                else
                {
                    StopSpinner();
                    ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextNoApp);
                }
            }
            else
            {
                StopSpinner();
            }
        }

        /// <summary>
        /// Shared completion for Excel and Word. It works like DownloadComplete but uses
        /// _currentType and also adds NewTask.
        /// </summary>
        public void DownloadDocumentComplete(string path)
        {
            if (String.IsNullOrWhiteSpace(path))
            {
                StopSpinner();
                return;
            }

            var file = new Java.IO.File(path);
            file.SetReadable(true);

            var fileUri = FileProvider.GetUriForFile(this, "dk.melrotia.branovik.fileprovider", file);

            _docIntent.SetDataAndType(fileUri, _currentType);
            _docIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
            _docIntent.AddFlags(ActivityFlags.NewTask);
            _docIntent.AddFlags(ActivityFlags.NoHistory);

            StopSpinner();

            StartActivity(_docIntent);
        }

        /// <summary>
        /// Completion for the Send option. Name and extension come from CurrentDocument, which
        /// OnItemLongClick set before starting the download, and the data reaches SendMailModel as
        /// a message before SendMailActivity opens.
        /// </summary>
        public void DownloadFileForEmail(string filePath)
        {
            var d = new Dictionary<string, object>();
            d.Add("path", filePath);
            d.Add("name", DocumentModel.Current.CurrentDocument.Name);
            d.Add("extension", DocumentModel.Current.CurrentDocument.Extension);

            StopSpinner();

            ViewModelMessageController.SendMessage(typeof(SendMailModel), d);
            StartNewActivity(typeof(SendMailActivity), null, false, false);
        }

        /// <summary>
        /// Completion for OpenDocument downloads. If no app can show the type, StartActivity
        /// throws; the catch reports that with TextNoApp instead of crashing.
        /// </summary>
        public void DownloadUnsupportedFileComplete(string path)
        {
            if (String.IsNullOrWhiteSpace(path))
            {
                StopSpinner();
                return;
            }

            var file = new Java.IO.File(path);
            file.SetReadable(true);

            var fileUri = FileProvider.GetUriForFile(this, "dk.melrotia.branovik.fileprovider", file);
            _unsupportedIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
            // NewTask is added alongside the read permission so the viewer starts in its own task.
            _unsupportedIntent.AddFlags(ActivityFlags.NewTask);
            _unsupportedIntent.SetDataAndType(fileUri, _unsupportedMimeType);

            StopSpinner();

            try
            {
                StartActivity(_unsupportedIntent);
            }
            catch
            {
                ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextNoApp);
            }
        }

        /// <summary>
        /// Handles DocumentType.Document by its extension's MIME type. With no known type, the
        /// system DownloadManager saves the file as doc.Name plus doc.Extension in the app's
        /// external Downloads folder, over Wi-Fi or mobile but not while roaming. A type ending in
        /// jpeg, jpg or png opens PhotoViewActivity on the remote URL. Anything else is downloaded
        /// and opened in DownloadUnsupportedFileComplete.
        /// </summary>
        private void OpenDocument()
        {
            Document doc = DocumentModel.Current.CurrentDocument;

            var mime = MimeTypeMap.Singleton;
            _unsupportedIntent = new Intent(Intent.ActionView);
            // MimeTypeMap takes the extension without its dot, e.g. ".mp4" is looked up as "mp4".
            _unsupportedMimeType = mime.GetMimeTypeFromExtension(doc.Extension.Replace(".", ""));

            if (String.IsNullOrWhiteSpace(_unsupportedMimeType))
            {
                 var request = new Android.App.DownloadManager.Request(Android.Net.Uri.Parse(doc.Path));
                request.SetAllowedNetworkTypes(Android.App.DownloadNetwork.Wifi
                                                    | Android.App.DownloadNetwork.Mobile);
                request.SetAllowedOverRoaming(false);
                request.SetTitle(GeneralTexts.TextDownloading + " " + doc.Name + doc.Extension);
                request.SetDestinationInExternalFilesDir(this, Android.OS.Environment.DirectoryDownloads, doc.Name + doc.Extension);

                Android.App.DownloadManager manager = GetSystemService(Context.DownloadService) as Android.App.DownloadManager;
                // Enqueue is skipped when the service is unavailable, and the toast shows either
                // way.
                manager?.Enqueue(request);

                StopSpinner();
                Android.Widget.Toast.MakeText(this, GeneralTexts.TextDownloading, Android.Widget.ToastLength.Long).Show();
            }
            else
            {
                // Images are not downloaded here: PhotoViewActivity receives the URL and a title
                // as extras.
                if (_unsupportedMimeType.EndsWith("jpeg", StringComparison.CurrentCulture)
                    || _unsupportedMimeType.EndsWith("jpg", StringComparison.CurrentCulture)
                    || _unsupportedMimeType.EndsWith("png", StringComparison.CurrentCulture))
                {
                    Intent i = new Intent(this, typeof(Photo.PhotoViewActivity));
                    i.PutExtra("imageURL", doc.Path);
                    i.PutExtra("Title", doc.Name + doc.Extension);
                    StartActivity(i);

                    StopSpinner();
                }
                else
                {
                    DocumentDownloader.GetDownloadFile(doc.Path, doc.Name, DownloadUnsupportedFileComplete, doc.Extension.Replace(".", ""));
                }
            }
        }
        #endregion

        #region EVENTS
        /// <summary>
        /// Offers Send or Cancel for documents only. Folder items (negative ids) are ignored, and
        /// so is the whole gesture in equipment mode. Send (index 0) downloads the file and
        /// continues in DownloadFileForEmail.
        /// </summary>
        private void OnItemLongClick(object sender, int index)
        {
            if (!_forEquipment && index >= 0)
            {
                var doc = _documents[index];
                DocumentModel.Current.CurrentDocument = doc;

                ShowOptionDialog((i) =>
                {
                    if (i == 0)
                    {
                        // Send
                        StartSpinner();
                        DocumentDownloader.GetDownloadFile(doc.Path, doc.Name, DownloadFileForEmail, doc.Extension.Replace(".", ""));
                    }
                },
                new string[] { GeneralTexts.TextSend, GeneralTexts.TextCancel });
            }
        }

        /// <summary>
        /// tag is the adapter item id: a negative value is a folder whose id LoadData negated, and
        /// any other value indexes _documents.
        /// </summary>
        private void OnItemClick(object sender, int tag)
        {
            if (tag < 0)
            {
                // Looks the folder up by absolute id, e.g. tag -7 matches the folder with Id 7.
                DocumentModel.Current.CurrentFolder = _folders.FirstOrDefault(x =>
                {
                    return Math.Abs(tag) == x.Id;
                });

                // A plain folder with no subfolders and no documents shows an error, and the
                // screen stays as it is.
                if(String.IsNullOrWhiteSpace(DocumentModel.Current.CurrentFolder.DropboxLink) && DocumentModel.Current.CurrentFolder.folders.Count == 0 && DocumentModel.Current.CurrentFolder.docs.Count == 0)
                {
                    ShowAlert(GeneralTexts.TextError, DocumentModel.Current.TextNoFolderNoDocument);
                    return;
                }

                if (!String.IsNullOrWhiteSpace(DocumentModel.Current.CurrentFolder.DropboxLink))
                {
                    // Dropbox folders open in the web view, which reads the link from
                    // CurrentFolder.
                    StartNewActivity(typeof(DropboxFolderActivity), null, false, false);
                    return;
                }

                // Opens another instance of this activity. It finds CurrentFolder set and lists
                // that folder's children without a server call.
                StartNewActivity(typeof(DocumentListActivity), null, false, false);
            }
            else
            {
                var doc = _documents[tag];
                
                if (_forEquipment)
                {
                    // Equipment mode hands the chosen document's id back to the caller and closes.
                    Intent intent = new Intent();
                    intent.PutExtra("id", doc.Id);
                    SetResult(Result.Ok, intent);
                    Finish();
                }
                else
                {
                    // Each opener, or its download callback, stops the spinner started here.
                    StartSpinner();
                    DocumentModel.Current.CurrentDocument = doc;
                    switch (DocumentModel.Current.CurrentDocument.Type)
                    {
                        case DocumentType.Document:
                            OpenDocument();
                            break;
                        case DocumentType.Pdf:
                            OpenPdfDocument();
                            break;
                        case DocumentType.Excel:
                            OpenExcelSheet();
                            break;
                        case DocumentType.Word:
                            OpenWordDocument();
                            break;
                    }
                }
            }
        }
        #endregion
    }
}
