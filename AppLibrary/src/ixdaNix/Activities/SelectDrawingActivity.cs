/*
 * Lists the sub-folders and drawings of one drawing folder and routes a tapped drawing to viewing,
 * overview or placement. Tapping a folder opens another instance of this screen for that folder,
 * carrying every mode flag in the intent, so a whole chain of nested screens works in one mode.
 * LoadData builds the rows: folders get negated Ids so that they share one Id space with drawings.
 * The adapter calls back into GetBadgeCount for each row's three badge numbers. When a drawing is
 * finished with an Ok result, OnActivityResult closes each screen in the chain in turn. A long
 * press offers clearing the stored image, opening the PDF, or sending it by mail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Util;
using AppLibrary.ViewModels;
using AppLibrary.ViewModels.NewDesign;
using ixdaNix.Activities.Drawings;
using ixdaNix.Utils;
using Newtonsoft.Json;
using Environment = Android.OS.Environment;
using Object = Java.Lang.Object;
using Result = Android.App.Result;

namespace ixdaNix.Activities
{
    using Task = System.Threading.Tasks.Task;
    [Activity(Label = "SelectDrawingActivity")]
    public class SelectDrawingActivity : BaseActivity, NameAndBadgesAdapter.IBadgeListener
    {
        /// <summary>
        /// This static flag is set elsewhere. OnResume reloads the list when it is set and always
        /// clears it afterwards.
        /// </summary>
        public static bool ShouldUpdate = false;
        /// <summary>
        /// These values are positions in the long-press option dialog, in the order its texts are
        /// passed. DRAWING_DOWNLOAD is also used as the request code for a nested folder screen. It
        /// equals the 1 used for DrawingActivity, so OnActivityResult treats both results the same
        /// way.
        /// </summary>
        private const int DRAWING_UPDATE = 0;
        private const int DRAWING_DOWNLOAD = 1;
        private const int DRAWING_SEND = 2;


        private RecyclerView mRecyclerView;
        private DrawingFolder mDrawingFolder;
        private bool mForOverview;
        private bool mForViewing;
        private bool mForPredefined;
        private bool mForScheme;
        private bool mForDocumentation;
        /// <summary>
        /// Holds the name of the drawing being sent, because the mail download callback receives
        /// only the file path.
        /// </summary>
        private string _currentName;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ItemListSingle, DrawingModel.Current.TextSelectDrawing);

            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.itemList);
            mRecyclerView.SetLayoutManager(new LinearLayoutManager(this));

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // The folder comes from the intent as JSON if present (nested screens), else from
            // LocationModel, and as a last resort from DrawingModel.
            if (Intent.HasExtra("drawingFolder"))
            {
                mDrawingFolder = JsonConvert.DeserializeObject<DrawingFolder>(Intent.GetStringExtra("drawingFolder"));
            }

            else
            {
                mDrawingFolder = LocationModel.Current.DrawingFolder;
            }

            if (mDrawingFolder == null)
            {
                mDrawingFolder = DrawingModel.Current.DrawingFolder;
            }

            // Mode flags default to false. The folder click handler forwards them to nested
            // screens.
            mForViewing = Intent.GetBooleanExtra("forViewing", false);
            mForOverview = Intent.GetBooleanExtra("overview", false);
            mForPredefined = Intent.GetBooleanExtra("forPredefined", false);
            mForScheme = Intent.GetBooleanExtra("forScheme", false);
            mForDocumentation = Intent.GetBooleanExtra("forDocumentation", false);

            // With no sub-folders and no drawings, an alert is shown and the screen closes when it
            // is dismissed. The return skips loading.
            if (mDrawingFolder?.Folders.Count == 0 && mDrawingFolder?.Drawings.Count == 0)
            {
                ShowConfirm(GeneralTexts.TextInfo, TextManager.Current.Get("App.ProjectList", "AlertNoDrawings"), GeneralTexts.TextOk, null, (sender, args) =>
                {
                    Finish();
                });
                return;
            }

            Task.Run(() => LoadData());
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ShouldUpdate)
            {
                // Reloads after another screen has flagged a change.
                LoadData();
            }

            ShouldUpdate = false;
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
                    Finish();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }


        private async Task LoadData()
        {
            var dataItems = new System.Collections.Generic.List<NameAndBadgesAdapter.NameAndBadgeItem>();

            // Folder Ids are negated so a click can tell folders from drawings. For example,
            // folder 7 becomes -7, and the click handler turns it back with 0 - e.
            foreach (var drawing in mDrawingFolder.Folders)
            {
                dataItems.Add(new NameAndBadgesAdapter.NameAndBadgeItem()
                {
                    Id = 0 - drawing.Id,
                    Name = drawing.FolderName,
                    IconResource = Resource.Drawable.app_menu_drawings_active
                });
            }

            // Drawings marked IsOld are hidden unless in overview mode. The rest are sorted by
            // name, then revision: for example A rev 2, A rev 3, B rev 1.
            var drawings = mDrawingFolder.Drawings.Where(x => mForOverview || !x.IsOld).OrderBy(x => x.Name).ThenBy(x => x.RevNr);
            foreach (var drawing in drawings)
            {
                dataItems.Add(new NameAndBadgesAdapter.NameAndBadgeItem()
                {
                    Id = drawing.Id,
                    Name = drawing.Name,
                    Detail = $"Rev {drawing.RevNr}"
                });
            }

            var existingAdapter = mRecyclerView.GetAdapter() as NameAndBadgesAdapter;

            // Handlers on the previous adapter are detached so that only the new adapter raises
            // clicks into this screen.
            if (existingAdapter != null && existingAdapter.HasItemClickEvent)
            {
                existingAdapter.OnItemClick -= Adapter_OnItemClick;
                existingAdapter.OnItemLongClick -= Adapter_OnItemLongClick;
            }

            RunOnUiThread(() =>
            {
                // Predefined mode labels the first two badges. Scheme mode labels only the third,
                // which matches BadgeCountGet filling only slot 2 in that mode. The "{0} "
                // placeholder is stripped from the text.
                string[] badgeColors = null;

                if(mForPredefined)
                {
                    badgeColors = new string[] { PredefinedRegistrationModel.TextAwaiting, PredefinedRegistrationModel.TextOverdue };

                }

                else if(mForScheme)
                {
                    badgeColors = new string[] { "", "", TextManager.Current.Get("App.ChooseDrawing", "Done").Replace("{0} ",string.Empty)};
                }

                if (mForViewing)
                {
                    // This activity is the badge listener in both branches; only the boolean
                    // argument changes with viewing mode.
                    existingAdapter = new NameAndBadgesAdapter(this, dataItems, this, true, badgeColors);
                }

                else
                {
                    existingAdapter = new NameAndBadgesAdapter(this, dataItems, this, false, badgeColors);
                }

                existingAdapter.OnItemClick += Adapter_OnItemClick;
                existingAdapter.OnItemLongClick += Adapter_OnItemLongClick;
                mRecyclerView.SetAdapter(existingAdapter);
            });
        }

        private async void Adapter_OnItemClick(object sender, int e)
        {
            // A negative Id is a folder row built by LoadData.
            if (e < 0)
            {
                // in folder
                var clickedFolder = mDrawingFolder.Folders.FirstOrDefault(x => x.Id == (0 - e));
                // In offline mode, the folder's drawings are fetched first, using the long-pressed
                // project if there is one, else the selected project. Their images are then
                // cleared, so the JSON put in the bundle carries no image data.
                if(SettingsHelper.Current.OfflineModeEnabled)
                {
                    await Helper.Current.GetDrawings(clickedFolder, ProjectModel.Current.LongPressProject?.Id ?? ProjectModel.Current.SelectedProject.Id);

                    for (int i = 0; i < clickedFolder.Drawings.Count; i++)
                    {
                        clickedFolder.Drawings[i].Image = null;
                    }
                }

                // A nested screen opens only for a folder with content. Request code
                // DRAWING_DOWNLOAD (1) means an Ok result from it also finishes this screen.
                if (clickedFolder.Folders.Any() ||
                    clickedFolder.Drawings.Any())
                {

                    var args = new Bundle();
                    args.PutString("drawingFolder", JsonConvert.SerializeObject(clickedFolder));
                    args.PutBoolean("overview", mForOverview);
                    args.PutBoolean("forViewing", mForViewing);
                    args.PutBoolean("forScheme", mForScheme);
                    args.PutBoolean("forPredefined", mForPredefined);
                    args.PutBoolean("forDocumentation", mForDocumentation);
                    StartNewActivityForResult(typeof(ixdaNix.Activities.SelectDrawingActivity), DRAWING_DOWNLOAD, args);
                }

                else
                {
                    ShowAlert(TextManager.Current.Get("App.ChooseDrawing", "NoDrawing"));
                }
            }

            else
            {
                var drawing = mDrawingFolder.Drawings.FirstOrDefault(x => x.Id == e);
                if (drawing != null)
                {
                    // The chosen drawing is stored on LocationModel, where the next screen reads
                    // it.
                    LocationModel.Current.Drawing = drawing;

                    // Viewing mode passes only the viewing flag and expects no result back.
                    if (mForViewing)
                    {
                        var args = new Bundle();
                        args.PutBoolean("forViewing", mForViewing);
                        StartNewActivity(typeof(DrawingActivity), args, false, false);
                        return;
                    }
                    else
                    {
                        // Overview mode forwards the scheme, predefined and documentation flags;
                        // this screen stays open underneath.
                        if(mForOverview)
                        {
                            var args = new Bundle();
                            args.PutBoolean("forScheme", mForScheme);
                            args.PutBoolean("forPredefined", mForPredefined);
                            args.PutBoolean("forDocumentation", mForDocumentation);
                            StartNewActivity(typeof(DrawingOverviewActivity), args, false, false);
                        }

                        else
                        {
                            // Request code 1 lets OnActivityResult close this screen once the
                            // drawing screen reports Ok.
                            StartNewActivityForResult(typeof(DrawingActivity), 1, null);
                            return;
                        }
                    }

                }
            }
        }

        private void DownloadComplete(string filePath)
        {
            // A blank path means no file is available, so the spinner is stopped and nothing is
            // opened.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                StopSpinner();
                return;
            }
            var intent = new Intent(Intent.ActionView);
            var file = new Java.IO.File(filePath);
            // The file is exposed as a content URI through the FileProvider with a read grant, so
            // an outside PDF viewer can open it. NewTask starts that viewer in its own task.
            var apkURI = FileProvider.GetUriForFile(this, "dk.melrotia.branovik.fileprovider", file);
            intent.SetDataAndType(apkURI, "application/pdf");
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            intent.AddFlags(ActivityFlags.NewTask);
            StopSpinner();
            StartActivity(intent);
        }
        private void DownloadForMailComplete(string filePath)
        {
            // Path, saved name and extension reach SendMailModel by message before the mail screen
            // opens and reads them.
            ViewModelMessageController.ConstructMessage(typeof(SendMailModel))
                .Add("path", filePath)
                .Add("name", _currentName)
                .Add("extension", "pdf")
                .Send();

            StartNewActivity(typeof(SendMailActivity), null, false, false);
        }

        private void Adapter_OnItemLongClick(object sender, int id)
        {
            // Only drawing rows match, since folder rows have negative Ids. In offline mode no
            // options are offered.
            var drawing = mDrawingFolder?.Drawings?.FirstOrDefault(x => x.Id == id);
            if (drawing != null && !SettingsHelper.Current.OfflineModeEnabled)
            {
                ShowOptionDialog((index =>
                {
                    if (index == DRAWING_UPDATE)
                    {
                        // Removes the stored image for this drawing.
                        AppLibrary.Database.DrawingManager.Current.RemoveImageForDrawingWithId(id);
                    }

                    else if (index == DRAWING_DOWNLOAD)
                    {
                        // Download and send fetch the same PDF by revision Id; only the completion
                        // callback differs.
                        DocumentDownloader.GetDownloadFile($"{AppLibrary.Constants.BaseUrl}Drawing/GetDrawingPDF/?revId={drawing.RevId}&drawingId=0", drawing.Name, DownloadComplete, "pdf");
                    }

                    else if (index == DRAWING_SEND)
                    {
                        _currentName = drawing.Name;
                        DocumentDownloader.GetDownloadFile($"{AppLibrary.Constants.BaseUrl}Drawing/GetDrawingPDF/?revId={drawing.RevId}&drawingId=0", drawing.Name, DownloadForMailComplete, "pdf");
                    }
                }), GeneralTexts.TextUpdate, GeneralTexts.TextDownload, GeneralTexts.TextSend);
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Passing Ok upward makes each nested screen in the chain finish in turn.
            if (requestCode == 1 && resultCode == Result.Ok)
            {
                SetResult(Result.Ok);
                Finish();
            }
        }

        /// <summary>
        /// Returns three badge numbers for a row. Folder rows (Id 0 or less) get three zeros. In
        /// predefined mode the counts are ongoing and overdue for the selected scheme and the
        /// drawing's revision, with 0 in the third slot.
        /// </summary>
        public async Task<int[]> GetBadgeCount(int itemId)
        {
            if(itemId > 0)
            {
                if (mForPredefined)
                {
                    var drawing = mDrawingFolder.Drawings.FirstOrDefault(x => x.Id == itemId);
                    var (ongoing, overdue) = await Helper.Current.GetPredefinedCountForSchemeAndDrawing(ProjectModel.Current.SelectedProjectId, SchemeModel.Current.SelectedScheme.Id, drawing.RevId);

                    return new int[] { ongoing, overdue, 0 };
                }

                else
                {
                    var result = await BadgeCountGet(itemId);
                    return result;
                }
            }

            return new int[3];
        }

        /// <summary>
        /// Asks the server for marking counts on one drawing and places them into three badge
        /// slots. A failed response or any exception yields three zeros.
        /// </summary>
        private async Task<int[]> BadgeCountGet(int itemId)
        {
            if (itemId > 0)
            {
                try
                {
                    var drawing = mDrawingFolder.Drawings.FirstOrDefault(x => x.Id == itemId);
                    var ids = new List<int>();

                    // Function Ids come from saved task list settings when they exist; otherwise
                    // the selected menu item's Id is used alone.
                    var settings = PrefUtil.Get<AppLibrary.Model.TaskListSettings>("task_list_settings");
                    if (settings != null && settings.AppFunctionIds != null)
                    {
                        ids.AddRange(settings.AppFunctionIds);
                    }

                    else
                    {
                        ids.Add(MenuItemModel.Current.SelectedMenuItem.Id);
                    }

                    // The selected project is used, else the long-pressed one. The scheme Id is 0
                    // when no scheme is selected.
                    var countsr = await Helper.Current.GetDrawingMarkingsCount(ids.ToArray(), ProjectModel.Current.SelectedProject != null ? ProjectModel.Current.SelectedProject.Id : ProjectModel.Current.LongPressProject.Id, drawing.UId.ToString(), SchemeModel.Current.SelectedScheme?.Id ?? 0);

                    if (countsr.Success)
                    {
                        var counts = countsr.Data as Dictionary<int, int>;
                        var res = new int[3];
                        // Count keys map to fixed slots. For example, counts {1:3, 2:5} give
                        // [0,0,3] in scheme mode and [3,0,5] otherwise, because a missing key 4
                        // leaves slot 1 at 0.
                        if (mForScheme)
                        {
                            res[2] = counts.ContainsKey(1) ? counts[1] : 0;
                        }

                        else
                        {
                            res[0] = counts.ContainsKey(1) ? counts[1] : 0;
                            res[1] = counts.ContainsKey(4) ? counts[4] : 0;
                            res[2] = counts.ContainsKey(2) ? counts[2] : 0;
                        }

                        return res;
                    }
                }

                catch (Exception ex)
                {
                    // The exception is only logged, and execution falls through to the all-zero
                    // result.
                    Console.WriteLine(ex);
                }
            }

            return new int[3];
        }
    }
}
