/*
 * Provides the shared base for the app's Android screens: it applies the colour theme, starts App
 * Center, opens the shared preferences, and wires the toolbar, upload bar, time registration bar
 * and navigation drawer. It also turns push messages into navigation, and holds the common
 * spinner, alert, confirm, text input, date picker and document opening helpers. OnCreate
 * subscribes to the static push update event and OnDestroy removes it. SetContentView finds the
 * optional bars and toolbar. OnResume marks the app as foreground, builds the drawer once,
 * attaches its handlers, checks for an update prompt and replays stored push messages; OnPause
 * detaches the handlers and stops location updates after a short delay. Opening a document from a
 * push message is a two-step flow: an open method stores an intent and a MIME type in fields, and
 * a download completion callback later reads those fields to start the viewer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using AppLibrary;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Service.NewDesign;
using AppLibrary.ViewModels;
using AppLibrary.ViewModels.NewDesign;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using ixdaNix.Activities.Communication;
using ixdaNix.Activities.Drawings;
using ixdaNix.Activities.EquipmentAdministration;
using ixdaNix.Activities.Tasks;
using ixdaNix.CustomViews;
using ixdaNix.Utils;
using DialogClickEventArgs = Android.Content.DialogClickEventArgs;
using File = Java.IO.File;
using ProgressDialog = Android.App.ProgressDialog;
using Task = System.Threading.Tasks.Task;

namespace ixdaNix.Activities
{
    /// <summary>
    /// Listing Locale and ScreenSize in ConfigurationChanges tells Android that the activity
    /// handles these changes itself, so a rotation or language change calls OnConfigurationChanged
    /// instead of destroying and recreating the screen.
    /// </summary>
    [Activity(ConfigurationChanges = (ConfigChanges.Locale | ConfigChanges.ScreenSize))]
    public class BaseActivity : AppCompatActivity, IMenuItemOnMenuItemClickListener
    {
        #region Global UI properties
        /// <summary>
        /// Static, so a single view is shared by every activity. OnPushMessagesUpdated and
        /// SetUnreadCountAsync update it only when it is not null; nothing in this class assigns
        /// it.
        /// </summary>
        public static TextView NotificationText { get; set; }
        #endregion

        #region Variables
        /// <summary>
        /// True from the end of OnResume until OnPause, so it reports whether this screen is the
        /// one currently shown.
        /// </summary>
        public bool IsVisibleInForeground { get; set; }
        /// <summary>
        /// Assigned in OnCreate after base.OnCreate, so it is null for any code that runs before
        /// that; CheckForNotifications reads and removes the stored "messages" entry through it.
        /// </summary>
        protected ISharedPreferences _prefs;
        private ActionBarDrawerToggle _drawerToggle;
        /// <summary>
        /// Holds the one progress dialog for this activity; StartSpinner replaces it and
        /// StopSpinner dismisses it. SetProgress uses it without a null check.
        /// </summary>
        private ProgressDialog _progressDialog;

        // Global UI
        public Android.Support.V7.Widget.ActionMenuView _leftMenu { get; set; }
        /// <summary>
        /// Stays null when the layout passed to SetContentView has no MainToolBar view.
        /// </summary>
        public Android.Support.V7.Widget.Toolbar _toolbar { get; set; }
        public ISharedPreferences SharedPreferences => _prefs;
        /// <summary>
        /// Drawer entries found once by SetupNavigationDrawerVisuals; on layouts without a drawer
        /// they stay null, and the event methods check for drawer_overview before touching them.
        /// </summary>
        private LinearLayout _navOverview, _navNotifications, _navProjects, _navGlobalTasks, _navGlobalDocs, _navEquipmentAdministration, _navCommunication;
        /// <summary>
        /// Shows only the communication unread count; SetUnreadCountAsync sets its text and shows
        /// it when the count is above zero.
        /// </summary>
        private TextView _txtCommunicationBadge;
        private Button _btnSettings, _btnAbout, _btnLogout;
        /// <summary>
        /// Both bars are optional parts of a layout and are null when it does not contain them;
        /// CheckForBars checks each one before use.
        /// </summary>
        private UploadBar _uploadBar;
        private TimeRegBar _timeRegBar;

        /// <summary>
        /// Each open method creates one of these intents before its download starts, and the
        /// matching completion callback later adds the file uri and flags to the same field. The
        /// callback therefore uses whatever intent the most recent open call stored.
        /// </summary>
        private Intent _pdfIntent, _docIntent, _unsupportedIntent;
        /// <summary>
        /// MIME type that MimeTypeMap returns for the message extension;
        /// Notification_DownloadUnsupportedFileComplete uses it as the intent type.
        /// </summary>
        private string _unsupportedMimeType;
        /// <summary>
        /// MIME type paired with _docIntent; the Excel and Word open methods set it and
        /// Notification_DownloadDocumentComplete passes it to SetDataAndType.
        /// </summary>
        private string _currentType;

        private int _layoutResID;
        private string _title;
        #endregion

        #region Activity

        /// <summary>
        /// True for every activity except the listed screens; OnNewIntent uses it to show an info
        /// alert instead of navigating when a push notification arrives on such a screen, so adding
        /// a new screen that must not be interrupted means adding it to this list.
        /// </summary>
        protected bool IsInCreation => GetType() != typeof(ProjectActivity) && GetType() != typeof(NotificationActivity) &&
                                       GetType() != typeof(SchemeOverviewActivity) && GetType() != typeof(DocumentListActivity) && GetType() != typeof(DocumentationListActivity) && GetType() != typeof(SchemeResponseListActivity) && GetType() != typeof(SettingsActivity);

        #region AppCompatActivity
        /// <summary>
        /// Static like NotificationText, so it refers to the drawer badge of whichever activity
        /// last ran SetupNavigationDrawerVisuals with a drawer layout.
        /// </summary>
        public static TextView NavigationDrawerNotificationCount { get; set; }

        /// <summary>
        /// Steps run in a fixed order: mark the app initialized, choose the theme, call the base,
        /// start App Center, set window flags, open the preferences, then subscribe to push
        /// updates.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            App.IsInitialized = true;
            // SetTheme must run before base.OnCreate so that views inflated later pick up the
            // chosen theme; TALBEVIA selects its own style and every other theme uses BaseTheme.
            SetTheme(ColorThemeConstants.Theme == AppLibrary.Model.ColorTheme.TALBEVIA ? Resource.Style.BaseThemeTALBEVIA
                : Resource.Style.BaseTheme);

            base.OnCreate(savedInstanceState);

            // Starts App Center with the Analytics and Crashes services each time an activity is
            // created.
            AppCenter.Start("APP_CENTER_APP_SECRET", typeof(Analytics), typeof(Crashes));

            // DrawsSystemBarBackgrounds lets the window paint the background of the system bars
            // itself.
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);

            // Opens the private preferences file that CheckForNotifications reads and removes
            // queued messages from.
            _prefs = GetSharedPreferences("Melrotia", FileCreationMode.Private);

            // The event is static, so it holds a reference to this activity until OnDestroy
            // removes the handler.
            PushMessageController.OnMessagesUpdated += OnPushMessagesUpdated;
        }

        /// <summary>
        /// An extra overload that also takes a title. The layout is inflated first, then the
        /// toolbar becomes the support action bar. When the toolbar contains a LeftMenu, the title
        /// goes into the toolbar's own Title TextView; otherwise it is set as the action bar title.
        /// A blank title leaves the existing text as it is.
        /// </summary>
        public void SetContentView(int layoutResID, string title)
        {
            base.SetContentView(layoutResID);

            _layoutResID = layoutResID;
            _title = title;

            // Each lookup returns null when the layout lacks that view, and the code below and
            // CheckForBars handle that case.
            _uploadBar = FindViewById<UploadBar>(Resource.Id.UploadBar);
            _timeRegBar = FindViewById<TimeRegBar>(Resource.Id.TimeRegBar);
            _toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.MainToolBar);
            _leftMenu = FindViewById<Android.Support.V7.Widget.ActionMenuView>(Resource.Id.LeftMenu);

            if (_toolbar != null)
            {
                // SetSupportActionBar must come before any use of SupportActionBar below, which
                // would otherwise be null.
                SetSupportActionBar(_toolbar);
                _toolbar.SetBackgroundColor(ColorThemeConstants.MainColor);


                // Layouts with a LeftMenu draw their own title, so the built-in action bar title
                // is switched off to avoid showing the title twice.
                if (_leftMenu != null)
                {
                    SupportActionBar.SetDisplayShowTitleEnabled(false);
                    if (!string.IsNullOrWhiteSpace(title))
                    {
                        _toolbar.FindViewById<TextView>(Resource.Id.Title).Text = title;
                    }
                }
                else if (!string.IsNullOrWhiteSpace(title))
                {
                    SupportActionBar.Title = title;
                }
            }

            // Applies the current upload state to the bars found above.
            CheckForBars();
        }
        #endregion

        /// <summary>
        /// Runs each time the screen comes to the front. It restarts location updates, records this
        /// activity as current, builds and wires the drawer, refreshes the bars, and runs the
        /// update and notification checks.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // Started on every resume and stopped only by GPSStopTimer when no activity resumes
            // within its delay.
            GPSLocation.Instance.StartLocationManager();

            // App.CurrentType records the type of the activity now in front, and InBackground =
            // false cancels any pending GPS stop.
            App.CurrentType = GetType();
            App.InBackground = false;

            // Visuals must run before events, because SetupNavigationDrawerEvents uses the drawer
            // fields that SetupNavigationDrawerVisuals fills in.
            SetupNavigationDrawerVisuals();
            SetupNavigationDrawerEvents();

            IsVisibleInForeground = true;

            CheckForBars();

            // The login screen never shows the update prompt.
            if (GetType() != typeof(LoginActivity))
            {
                CheckForUpdateDialog();
            }

            // Fire-and-forget async call; replayed messages and navigation may finish after
            // OnResume has returned.
            CheckForNotifications();
        }

        /// <summary>
        /// Detaches the drawer handlers so the next OnResume can attach them again without
        /// doubling, and lets location updates stop if the app stays in the background.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            // GPSStopTimer returns at its first await, so InBackground is set to true on the next
            // line well before the one second check runs.
            GPSStopTimer();
            App.InBackground = true;

            ClearNavigationDrawerEvents();

            IsVisibleInForeground = false;
        }

        /// <summary>
        /// The one second delay lets the next activity's OnResume set App.InBackground back to
        /// false, so moving between screens keeps the location manager running and it is only
        /// stopped when no activity of the app resumes within that second.
        /// </summary>
        private async void GPSStopTimer()
        {
            await Task.Delay(1000);

            if (App.InBackground)
            {
                GPSLocation.Instance.StopLocationManager();
            }
        }

        /// <summary>
        /// Removing the handler from the static event lets this activity be collected and stops
        /// badge updates for a screen that no longer exists.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            PushMessageController.OnMessagesUpdated -= OnPushMessagesUpdated;
        }

        private void ShowLongToast(string text)
        {
            Toast.MakeText(this, text, ToastLength.Long).Show();
        }

        /// <summary>
        /// Runs from OnResume. It first imports queued messages from preferences, then opens at
        /// most one pending background message. The login screen is skipped entirely.
        /// </summary>
        private async void CheckForNotifications()
        {
            if (this is LoginActivity) return;

            // Messages stored under "messages" in the preferences are replayed into the push
            // controller as view-only entries and then removed, so they are imported once; an
            // empty or whitespace value skips the import.
            var messages = _prefs.GetString("messages", "");

            if (!string.IsNullOrWhiteSpace(messages))
            {
                // The stored value is a JSON array of PushMessageData; each entry is added one
                // after another, awaiting each Add.
                var push = JsonConvert.DeserializeObject<PushMessageData[]>(messages);
                foreach (PushMessageData item in push)
                {
                    item.DisplayMode = DisplayMode.ViewWithoutAction;
                    await PushMessageController.Add(item);
                }

                // The entry is removed only after every item has been added, so a second resume
                // does not import the same messages again.
                _prefs.Edit().Remove("messages").Apply();
            }

            // Only the next message marked for viewing from the background is opened per resume,
            // and nothing is opened while offline mode is on.
            PushMessageData lastPushMessage = await PushMessageController.NextToView(DisplayMode.ViewFromBackground);

            // A message returned while offline mode is on is left as it is, neither marked read
            // nor opened.
            if (lastPushMessage != null && !SettingsHelper.Current.OfflineModeEnabled)
            {
                // The message is marked read before navigation starts, so it is not offered again
                // on the next resume.
                await PushMessageController.SetReadFlag(lastPushMessage);

                // A notification id of zero means there is no system notification to cancel.
                if (lastPushMessage.AndroidNotificationId != 0)
                {
                    // The notification service is cast to NotificationManager to remove the
                    // matching entry from the system tray.
                    var notificationManager = (NotificationManager) GetSystemService(NotificationService);
                    notificationManager.Cancel(lastPushMessage.AndroidNotificationId);
                }

                // Message types not listed here, including None, are marked read but open nothing.
                switch (lastPushMessage.MessageType)
                {
                    case PushMessageType.Task:
                        ShowTask(lastPushMessage);
                        break;

                    case PushMessageType.Document:
                        ShowDocument(lastPushMessage);
                        break;

                    case PushMessageType.Drawing:
                        ShowDrawing(lastPushMessage);
                        break;

                    case PushMessageType.MultipleDocuments:
                        ShowDocumentList(lastPushMessage);
                        break;

                    case PushMessageType.MultipleDrawings:
                        ShowDrawingList(lastPushMessage);
                        break;

                    case PushMessageType.MultipleTasks:
                        ShowTasks(lastPushMessage);
                        break;
                }
            }
        }

        /// <summary>
        /// May be raised from any thread; the count is read first and the views are updated on the
        /// UI thread. A count of zero hides both badges.
        /// </summary>
        private void OnPushMessagesUpdated()
        {
            // The count is read before the UI post, so both badges below show the same value.
            var count = PushMessageController.UnreadNotifications;

            RunOnUiThread(() =>
            {
                if (NavigationDrawerNotificationCount != null)
                {
                    NavigationDrawerNotificationCount.Text = count.ToString() ?? "";
                    NavigationDrawerNotificationCount.Visibility = count == 0 ? ViewStates.Gone : ViewStates.Visible;
                }

                if (NotificationText != null)
                {
                    NotificationText.Text = count.ToString() ?? "";
                    NotificationText.Visibility = count == 0 ? ViewStates.Gone : ViewStates.Visible;
                }
            });
        }

        /// <summary>
        /// Runs when an intent is delivered to an instance that already exists, such as a
        /// notification tap while the app is open. The login screen ignores it.
        /// </summary>
        protected override async void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            if (this is LoginActivity) return;

            // The message is looked up by guid first; only if that finds nothing is the "message"
            // extra deserialized as a fallback.
            var messageGuid = intent.GetStringExtra("messageGuid");
            // A message found by guid takes priority; the JSON in the "message" extra is used only
            // when the lookup returns null.
            var message = await PushMessageController.GetForGuid(messageGuid);

            if (message == null)
            {
                message = JsonConvert.DeserializeObject<PushMessageData>(intent.GetStringExtra("message"));
            }

            if (message != null)
            {
                // On the screens excluded by IsInCreation the user only gets an info alert and the
                // message stays unread.
                if (IsInCreation)
                {
                    ShowAlert(GeneralTexts.TextInfo, PushMessageController.TextInCreationInfo);
                }
                else
                {
                    // Read flag and tray cancel follow the same order as in CheckForNotifications:
                    // mark read, cancel the notification if its id is not zero, then dispatch on
                    // type.
                    await PushMessageController.SetReadFlag(message);

                    if (message.AndroidNotificationId != 0)
                    {
                        var notificationManager = (NotificationManager)GetSystemService(NotificationService);
                        notificationManager.Cancel(message.AndroidNotificationId);
                    }

                    switch (message.MessageType)
                    {
                        // A message of type None opens no screen; it only receives the read flag.
                        case PushMessageType.None:
                            
                        {
                            await PushMessageController.SetReadFlag(message);
                        }
                            break;

                        case PushMessageType.Document:
                            ShowDocument(message);
                            break;

                        case PushMessageType.Drawing:
                            ShowDrawing(message);
                            break;

                        case PushMessageType.MultipleDocuments:
                            ShowDocumentList(message);
                            break;

                        case PushMessageType.MultipleDrawings:
                            ShowDrawingList(message);
                            break;

                        case PushMessageType.Task:
                            ShowTask(message);
                            break;

                        case PushMessageType.MultipleTasks:
                            ShowTasks(message);
                            break;
                    }
                }
            }
        }
        #endregion

        #region Navigation Helpers
        /// <summary>
        /// Dispatches on message.Data, compared exactly, so ".PDF" or other casing falls through to
        /// the generic handler. The ".xslx" spelling must match the check inside
        /// Notification_OpenExcelSheet, which compares against the same string.
        /// </summary>
        protected void ShowDocument(PushMessageData message)
        {
            // For example, a Data of ".docx" goes to Notification_OpenWordDocument, while ".txt"
            // goes to Notification_OpenDocument, which looks up the MIME type.
            switch (message.Data)
            {
                case ".pdf":
                    Notification_OpenPdfDocument(message);
                    break;
                case ".xls":
                case ".xslx":
                    Notification_OpenExcelSheet(message);
                    break;
                case ".doc":
                case ".docx":
                    Notification_OpenWordDocument(message);
                    break;
                default:
                    Notification_OpenDocument(message);
                    break;
            }
        }

        /// <summary>
        /// Marks the message read before opening the project's document list.
        /// </summary>
        protected async void ShowDocumentList(PushMessageData message)
        {
            await PushMessageController.SetReadFlag(message);

            // The list screen reads its project from LongPressProject, so it must be set before
            // the activity starts; the linked id serves as both project id and master project id.
            ProjectModel.Current.LongPressProject = new AppLibrary.Model.Project() { Id = message.LinkedId, MasterProjectId = message.LinkedId };

            // No extras are passed; the list screen finds its project through the model set just
            // above.
            StartNewActivity(typeof(DocumentListActivity), null, cancelAnimation: false);
        }

        /// <summary>
        /// Shows the spinner while the drawing downloads, stores it in LocationModel for
        /// DrawingActivity, then opens that screen in view mode.
        /// </summary>
        protected async void ShowDrawing(PushMessageData message)
        {
            StartSpinner();

            // The linked id from the message is the drawing id; the second argument is passed as
            // false.
            var resultForward = await AppLibrary.Service.DrawingService.Current.GetDrawing(message.LinkedId, false);

            // When the download fails the spinner is stopped and no screen opens.
            if (resultForward.Success)
            {
                // DrawingActivity reads the drawing from LocationModel.Current, so it must be set
                // before the activity starts. The name comes from MessageArgs[0], so the message
                // must carry at least one argument.
                LocationModel.Current.Drawing = new Drawing
                {
                    Image = resultForward.Data as byte[],
                    HasImage = true,
                    Name = message.MessageArgs[0]
                };

                // The extras only carry forViewing = true, which DrawingActivity reads to decide
                // how to show the drawing.
                var intent = new Bundle();
                intent.PutBoolean("forViewing", true);
                StopSpinner();
                StartNewActivity(typeof(DrawingActivity), intent, cancelAnimation: false);
            }
            else
            {
                StopSpinner();
            }
        }

        /// <summary>
        /// The spinner covers both the read flag and the drawing load, which must both finish
        /// before SelectDrawingActivity is started with the loaded folder.
        /// </summary>
        protected async void ShowDrawingList(PushMessageData message)
        {
            StartSpinner();

            // Same project setup as ShowDocumentList: the linked id is used as both project id and
            // master project id.
            ProjectModel.Current.LongPressProject = new AppLibrary.Model.Project() { Id = message.LinkedId, MasterProjectId = message.LinkedId };
            await PushMessageController.SetReadFlag(message);
            // The drawings must be loaded before DrawingFolder is serialized into the extras.
            await DrawingModel.Current.LoadDrawings(true);


            // overview = false and forViewing = true, plus the loaded folder serialized to JSON
            // under "drawingFolder", are the extras SelectDrawingActivity receives.
            var intent = new Bundle();
            intent.PutBoolean("overview", false);
            intent.PutBoolean("forViewing", true);
            intent.PutString("drawingFolder", JsonConvert.SerializeObject(DrawingModel.Current.DrawingFolder));


            StopSpinner();
            StartNewActivity(typeof(SelectDrawingActivity), intent, cancelAnimation: false);
        }

        /// <summary>
        /// Only the Yes option shows the prompt. Its positive button opens the store page through a
        /// market: uri; the negative button has no handler, so it only closes the dialog.
        /// </summary>
        private async void CheckForUpdateDialog()
        {
            var shouldShowUpdateDialogSetting = await SettingsHelper.Current.ShouldShowUpdateDialog();

            if (shouldShowUpdateDialogSetting == SettingsHelper.UpdateDialogOption.Yes)
            {
                ShowConfirm(GeneralTexts.TextInfo,
                    GeneralTexts.TextOldVersionAppStore, GeneralTexts.TextUpdate, GeneralTexts.TextRemindMeTomorrow,
                    (sender, e) =>
                    {
                        StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=dk.melrotia.branovik")));
                    }, null);
            }
        }

        /// <summary>
        /// The task is loaded off the UI thread. On success TaskViewActivity is opened; when Init
        /// returns false, the spinner is stopped and a no-access alert is shown instead.
        /// </summary>
        protected async void ShowTask(PushMessageData message)
        {
            StartSpinner();

            // The work runs off the UI thread; the activity start and StopSpinner are posted back
            // with RunOnUiThread. ShowAlert marshals itself.
            await Task.Run(async () =>
            {
                // Global mode is set before Init, so the task is loaded in global rather than
                // project context.
                MenuItemModel.Current.Mode = MenuItemModelMode.Global;

                var taskViewModel = TaskViewModel.Current;
                // Init gets the linked id of the message and reports through its return value
                // whether the task could be loaded.
                if (await taskViewModel.Init(message.LinkedId))
                {
                    RunOnUiThread(() =>
                    {
                        StartNewActivity(typeof(TaskViewActivity), cancelAnimation: false);
                        StopSpinner();
                    });
                }
                else
                {
                    StopSpinner();
                    ShowAlert(GeneralTexts.TextInfo, PushMessageController.TextNoAccess);
                }
            });
        }

        /// <summary>
        /// message.Data holds the task ids to fetch. The result is passed to
        /// TaskNotificationListActivity as JSON under the "tasks" extra.
        /// </summary>
        public async void ShowTasks(PushMessageData message)
        {
            StartSpinner();

            // StopSpinner runs after the background work finishes whether or not the tasks loaded.
            await Task.Run(async () =>
            {
                var resultTask = await TaskService.Current.GetTasksById(message.Data);
                // When the fetch fails, nothing opens and the spinner is still stopped below.
                if (resultTask.Success)
                {
                    var tasks = resultTask.Data as List<AppLibrary.Model.Task>;

                    var intent = new Bundle();
                    intent.PutString("tasks", JsonConvert.SerializeObject(tasks));

                    StartNewActivity(typeof(TaskNotificationListActivity), intent, cancelAnimation: false);
                }
            });

            StopSpinner();
        }
        #endregion

        #region Explicite UI helpers
        /// <summary>
        /// Called from both SetContentView and OnResume so the bars reflect upload state changes
        /// made while the screen was paused.
        /// </summary>
        public void CheckForBars()
        {
            if (_uploadBar != null)
            {
                // The upload bar is shown only while UploadModel reports data waiting for upload;
                // otherwise it is removed from the layout with Gone.
                _uploadBar.Visibility = UploadModel.Current.HasDataForUpload ? ViewStates.Visible : ViewStates.Gone;
            }

            if (_timeRegBar != null)
            {
                // The time registration bar is initialized again on each call, so it reflects the
                // current state after a resume.
                _timeRegBar.Init();
            }
        }

        /// <summary>
        /// clearTop adds NewTask and ClearTop so an existing instance of the target is brought
        /// forward and the activities above it are finished. cancelAnimation passes 0,0 to disable
        /// the transition.
        /// </summary>
        public void StartNewActivity(Type activityType, Bundle extras = null, bool clearTop = false, bool cancelAnimation = false)
        {
            var intent = new Intent(this, activityType);
            if (clearTop)
            {
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
            }
            if (extras != null)
            {
                // ReplaceExtras puts the whole bundle on the intent as its extras.
                intent.ReplaceExtras(extras);
            }

            // The transition override must follow StartActivity, because it applies to the
            // transition just started.
            StartActivity(intent);

            if (cancelAnimation)
            {
                OverridePendingTransition(0, 0);
            }
            else
            {
                OverridePendingTransition(Resource.Animation.SlideInLeft, Resource.Animation.SlideOutLeft);
            }
        }

        /// <summary>
        /// Always uses the slide animation; the result comes back to OnActivityResult together with
        /// requestCode.
        /// </summary>
        public void StartNewActivityForResult(Type activityType, int requestCode, Bundle extras = null)
        {
            var intent = new Intent(this, activityType);
            if (extras != null)
            {
                intent.ReplaceExtras(extras);
            }

            StartActivityForResult(intent, requestCode);
            OverridePendingTransition(Resource.Animation.SlideInLeft, Resource.Animation.SlideOutLeft);
        }

        /// <summary>
        /// Every Finish goes through the animated overload, so callers that do not want the
        /// slide-out must call Finish(false).
        /// </summary>
        public override void Finish()
        {
            // The parameterless Finish always animates, so back navigation slides right, the
            // reverse of StartNewActivity.
            Finish(true);
        }
        public void Finish(bool animate)
        {
            // Finishing is posted to the UI thread so it can be called from background
            // continuations.
            RunOnUiThread(() =>
            {
                base.Finish();

                if (animate)
                {
                    OverridePendingTransition(Resource.Animation.SlideInRight, Resource.Animation.SlideOutRight);
                }
            });
        }

        /// <summary>
        /// Uses the horizontal bar style, so later calls to SetProgress can show a percentage.
        /// </summary>
        public void StartSpinnerWithProgress()
        {
            StartSpinner(null, TextManager.Current.Get("App.Alerts", "PleaseWait"), true);
        }
        /// <summary>
        /// Both short overloads use the localized "PleaseWait" text and no title.
        /// </summary>
        public void StartSpinner()
        {
            StartSpinner(null, TextManager.Current.Get("App.Alerts", "PleaseWait"));
        }
        public void StartSpinner(string message)
        {
            StartSpinner(null, message);
        }
        /// <summary>
        /// Any showing dialog is dismissed and replaced rather than stacked, so only one spinner
        /// exists per activity. The screen is kept on until StopSpinner clears the flag. Exceptions
        /// during show are swallowed.
        /// </summary>
        public void StartSpinner(string title, string message, bool withProgress = false)
        {
            RunOnUiThread(() =>
            {
                // The screen flag is set before the try, so it stays on even if showing the dialog
                // throws; only StopSpinner clears it.
                Window.AddFlags(WindowManagerFlags.KeepScreenOn);

                try
                {
                    if (_progressDialog != null && _progressDialog.IsShowing)
                    {
                        _progressDialog.Dismiss();
                    }

                    _progressDialog = new ProgressDialog(this);

                    if (withProgress)
                    {
                        _progressDialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
                    }
                    // Not cancelable, so the back key cannot close it; only StopSpinner or a later
                    // StartSpinner does.
                    _progressDialog.SetCancelable(false);
                    // A blank title leaves the dialog without a title row.
                    if (!string.IsNullOrWhiteSpace(title))
                    {
                        _progressDialog.SetTitle(title);
                    }
                    _progressDialog.SetMessage(message);
                    _progressDialog.Show();
                }
                catch (Exception)
                {
                }
            });
        }
        /// <summary>
        /// Clears the keep-screen-on flag first, then dismisses whatever dialog is stored. When no
        /// spinner was ever started, only the flag is cleared; an exception from Dismiss is written
        /// to the console.
        /// </summary>
        public void StopSpinner()
        {
            RunOnUiThread(() =>
            {
                Window.ClearFlags(WindowManagerFlags.KeepScreenOn);

                try
                {
                    if (_progressDialog != null)
                    {
                        _progressDialog.Dismiss();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("HER: " + ex);
                }
            });
        }

        /// <summary>
        /// Expects progress as a fraction from 0 to 1; for example 0.42 becomes 42. Requires a
        /// spinner started first, since _progressDialog is not null checked here.
        /// </summary>
        public void SetProgress(double progress, string title, string message)
        {
            RunOnUiThread(() =>
            {
                _progressDialog.SetTitle(title);
                _progressDialog.SetMessage(message);
                // The cast truncates, so 0.999 shows as 99, not 100.
                _progressDialog.Progress = (int)(progress * 100);
            });
        }

        /// <summary>
        /// The overloads that take no title use the localized info text as the title.
        /// </summary>
        public void ShowAlert(string message)
        {
            ShowAlert(GeneralTexts.TextInfo, message);
        }
        public void ShowAlert(string message, Action completionHandler)
        {
            ShowAlert(GeneralTexts.TextInfo, message, completionHandler);
        }
        public void ShowAlert(string title, string message)
        {
            ShowAlert(title, message, null);
        }
        /// <summary>
        /// Always posted to the UI thread, so it can be called from background work such as
        /// ShowTask. The completion handler runs only when OK is tapped and may be null.
        /// </summary>
        public void ShowAlert(string title, string message, Action completionHandler)
        {
            RunOnUiThread(() =>
            {
                var builder = new Android.Support.V7.App.AlertDialog.Builder(this);

                builder.SetTitle(title);
                builder.SetMessage(message);
                builder.SetPositiveButton(GeneralTexts.TextOk, (sender, evt) =>
                {
                    completionHandler?.Invoke();
                });
                
                builder.Show();
            });
        }

        /// <summary>
        /// Buttons with blank text are omitted. positiveIsDestructable swaps colours so the
        /// positive button is red and the negative dark; by default the negative is red. Button
        /// colours can only be set after Show, when the buttons exist.
        /// </summary>
        public void ShowConfirm(string title, string message, string positiveText, string negativeText, EventHandler<DialogClickEventArgs> positiveHandler, EventHandler<DialogClickEventArgs> negativeHandler = null, bool positiveIsDestructable = false)
        {
            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);

            builder.SetTitle(title);
            builder.SetMessage(message);

            if (!string.IsNullOrWhiteSpace(positiveText))
            {
                builder.SetPositiveButton(positiveText, positiveHandler);
            }
            if (!string.IsNullOrWhiteSpace(negativeText))
            {
                builder.SetNegativeButton(negativeText, negativeHandler);
            }

            // Show both builds and displays the dialog, after which GetButton returns the real
            // buttons; a button omitted above returns null, hence the null-conditional calls.
            Android.Support.V7.App.AlertDialog alertDialog = builder.Show();

            Button positiveButton = alertDialog.GetButton((int)DialogButtonType.Positive);
            if (positiveIsDestructable)
            {
                positiveButton?.SetTextColor(Resources.GetColor(Resource.Color.cp_red));

                Button negativeButton = alertDialog.GetButton((int)DialogButtonType.Negative);
                negativeButton?.SetTextColor(Resources.GetColor(Resource.Color.colorPrimaryDark));
            }
            else
            {
                positiveButton?.SetTextColor(Resources.GetColor(Resource.Color.colorPrimaryDark));

                Button negativeButton = alertDialog.GetButton((int)DialogButtonType.Negative);
                negativeButton?.SetTextColor(Resources.GetColor(Resource.Color.cp_red));
            }
        }

        /// <summary>
        /// The callback receives the zero-based index of the tapped option in the order given; for
        /// options "A", "B", "C", tapping "B" passes 1. optionPressed must not be null.
        /// </summary>
        public void ShowOptionDialog(Action<int> optionPressed, params string[] options)
        {
            var builder = new Android.App.AlertDialog.Builder(this);

            // A simple one-line list row layout is used for each option string.
            var properties = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, options);


            builder.SetAdapter(properties, (s, e) =>
            {
                optionPressed(e.Which);
            });

            Android.App.AlertDialog alertDialog = builder.Create();
            alertDialog.Show();
        }

        /// <summary>
        /// Placeholders gives one hint per input field, and its length decides how many fields
        /// ShowTextAlert creates.
        /// </summary>
        public class TextAlertSettings
        {
            public string[] Placeholders;
        }

        /// <summary>
        /// With no settings a single field is shown; otherwise one field per placeholder. The
        /// callback gets the field texts in the same order. At least one field must exist, because
        /// editTexts[0] is used for focus and hiding the keyboard.
        /// </summary>
        public void ShowTextAlert(string title, Action<string[]> callback, string confirmButtonText = null, TextAlertSettings settings = null)
        {
            var imm = (InputMethodManager)GetSystemService(InputMethodService);
            var builder = new Android.App.AlertDialog.Builder(this);

            builder.SetTitle(title);

            List<EditText> editTexts = new List<EditText>();

            // When no confirm text is given, the localized Save text is used.
            if (confirmButtonText == null)
            {
                confirmButtonText = GeneralTexts.TextSave;
            }
            // The callback is invoked before the keyboard is hidden, and it receives one string
            // per field in display order.
            builder.SetPositiveButton(confirmButtonText, (sender, evt) =>
            {
                callback?.Invoke(editTexts.Select(x => x.Text).ToArray());
                imm.HideSoftInputFromWindow(editTexts[0].WindowToken, 0);
            });
            // Cancel only hides the keyboard; the callback is not called.
            builder.SetNegativeButton(GeneralTexts.TextCancel, (s, e) => { imm.HideSoftInputFromWindow(editTexts[0].WindowToken, 0); });

            var alert = builder.Create();

            LinearLayout boxPolicy = new LinearLayout(this);
            boxPolicy.Orientation = Orientation.Vertical;

            if (settings is null)
            {
                var editText = new EditText(this);
                editText.InputType = InputTypes.ClassText | InputTypes.TextFlagMultiLine;
                editText.SetSingleLine(true);
                editTexts.Add(editText);
                boxPolicy.AddView(editText);
            }
            else
            {
                // For example, two placeholders create two fields, and the callback receives an
                // array of two strings in the same order.
                for (int i = 0; i < settings.Placeholders.Length; i++)
                {
                    var editText = new EditText(this);
                    editText.InputType = InputTypes.ClassText | InputTypes.TextFlagMultiLine;
                    editText.SetSingleLine(true);
                    editText.Hint = settings.Placeholders[i];
                    editText.SetHintTextColor(Color.LightGray);
                    editTexts.Add(editText);
                    boxPolicy.AddView(editText);
                }
            }


            // The view is set with spacing on the left, top, right and bottom of the custom view
            // inside the dialog.
            alert.SetView(boxPolicy, 60, 30, 60, 30);

            alert.Show();

            // The cancel button exists only after Show, so it is coloured here, after the dialog
            // is displayed.
            Button negativeButton = alert.GetButton((int) DialogButtonType.Negative);
            negativeButton?.SetTextColor(Resources.GetColor(Resource.Color.cp_red));

            editTexts[0].RequestFocus();
            // The keyboard request is delayed 100 ms so the dialog window is attached and focused
            // before the input method is asked to show.
            editTexts[0].PostDelayed(() => { imm.ShowSoftInput(editTexts[0], ShowFlags.Implicit); }, 100);
        }

        /// <summary>
        /// The dialog cannot be dismissed; a mismatch or a password shorter than 8 characters
        /// reopens it with an error message, so the user can only leave by entering a valid
        /// password.
        /// </summary>
        public void ShowChangePasswordAlert(LoginModel.StartingPageSetting page, string message)
        {
            var imm = (InputMethodManager)GetSystemService(InputMethodService);
            var builder = new Android.App.AlertDialog.Builder(this);

            string title = GeneralTexts.TextCreateNewPassword;

            builder.SetTitle(title);
            builder.SetMessage(message);

            List<EditText> editTexts = new List<EditText>();


            string textSave = GeneralTexts.TextSave;
            builder.SetPositiveButton(textSave, async (sender, evt) =>
            {
                // The two fields are compared with exact, case-sensitive equality, and this check
                // runs before the length check; for example "Abcdefgh" and "abcdefgh" count as a
                // mismatch.
                if (!editTexts[0].Text.Equals(editTexts[1].Text))
                {
                    ShowChangePasswordAlert(page, GeneralTexts.TextPasswordMismatch);
                }
                else if (editTexts[0].Text.Length < 8)
                {
                    ShowChangePasswordAlert(page, GeneralTexts.TextPasswordTooShort + " " + string.Format(GeneralTexts.TextPasswordMinimumCharacters, "8"));
                }
                else
                {
                    string newPass = editTexts[0].Text;
                    // The new password is sent to the server; the outcome depends on the returned
                    // result.
                    var result = await LoginHelper.Current.UpdatePassword(newPass);
                    // Success opens the starting page chosen by the caller. A null result or a
                    // failure reopens the dialog with the server message, or the generic error
                    // text when there is none.
                    if (result != null && result.Success)
                        StartActivity(page);
                    else
                        ShowChangePasswordAlert(page, result?.Message ?? GeneralTexts.TextError);
                }
            });

            var alert = builder.Create();
            // Combined with the lack of a negative button, these settings leave no way to close
            // the dialog except a successful save.
            alert.SetCancelable(false);
            alert.SetCanceledOnTouchOutside(false);

            LinearLayout boxPolicy = new LinearLayout(this);
            boxPolicy.Orientation = Orientation.Vertical;

            var edittxtNewPassword = new EditText(this);
            var edittxtRepeatNewPassword = new EditText(this);

            edittxtNewPassword.Hint = GeneralTexts.TextNewPassword;
            edittxtNewPassword.SetHintTextColor(Resources.GetColor(Resource.Color.dark_gray));
            // TextVariationPassword masks the characters as they are typed.
            edittxtNewPassword.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;

            editTexts.Add(edittxtNewPassword);

            edittxtRepeatNewPassword.Hint = GeneralTexts.TextRepeatPassword;
            edittxtRepeatNewPassword.SetHintTextColor(Resources.GetColor(Resource.Color.dark_gray));
            edittxtRepeatNewPassword.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;

            editTexts.Add(edittxtRepeatNewPassword);


            boxPolicy.AddView(edittxtNewPassword);
            boxPolicy.AddView(edittxtRepeatNewPassword);

            alert.SetView(boxPolicy, 60, 30, 60, 30);

            alert.Show();

            editTexts[0].RequestFocus();
            editTexts[0].PostDelayed(() => { imm.ShowSoftInput(editTexts[0], ShowFlags.Implicit); }, 100);
        }

        /// <summary>
        /// The GlobalTasks and EquipmentAdministration start pages clear menu and project state
        /// first; GlobalTasks also switches to global mode and initializes filters before opening
        /// the list. Any other value opens the project list.
        /// </summary>
        private async void StartActivity(LoginModel.StartingPageSetting page)
        {
            if (page == LoginModel.StartingPageSetting.GlobalTasks)
            {
                MenuItemModel.Current.CleanUp();
                ProjectModel.Current.CleanUp(true);
                MenuItemModel.Current.Mode = MenuItemModelMode.Global;
                // The selected menu item id is passed, or -1 when there is none; the list is
                // opened only after the filters are ready.
                await TaskListHelper.InitFilters(MenuItemModel.Current.SelectedMenuItem?.Id ?? -1, false);
                StartNewActivity(typeof(NewTaskListActivity), null, cancelAnimation: false);
            }
            else if (page == LoginModel.StartingPageSetting.EquipmentAdministration)
            {
                MenuItemModel.Current.CleanUp();
                ProjectModel.Current.CleanUp(true);
                StartNewActivity(typeof(EquipmentAdministrationListActivity), null, cancelAnimation: false);
            }
            else
            {
                StartNewActivity(typeof(ProjectActivity), null, cancelAnimation: false);
            }
        }

        /// <summary>
        /// With withTime a time picker follows the date picker, preset to startDate's hour and
        /// minute; seconds are always zero in the result. Cancelling either picker means the
        /// callback is not called.
        /// </summary>
        public void ShowDatePicker(System.Action<System.DateTime> callback, DateTime startDate, bool withTime = false)
        {
            var frag = DatePickerFragment.NewInstance(startDate, t =>
            {
                if (withTime)
                {
                    var timePickerFragment = TimePickerFragment.NewInstance(new System.TimeSpan(startDate.Hour, startDate.Minute, 0), time =>
                    {
                        System.DateTime date = new System.DateTime(t.Year, t.Month, t.Day, time.Hours, time.Minutes, 0);
                        callback?.Invoke(date);
                    });
                    // The time picker is shown from inside the date callback, so it appears only
                    // after a date has been chosen.
                    timePickerFragment.Show(FragmentManager, TimePickerFragment.TAG);
                }
                else callback?.Invoke(t);
            });

            frag.Show(FragmentManager, DatePickerFragment.TAG);
        }
        #endregion

        #region Navigation UI
        /// <summary>
        /// Needs SupportActionBar, so it works only after SetContentView has set a toolbar.
        /// </summary>
        protected void EnableBackButton()
        {
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        /// <summary>
        /// Sends clicks from menus that use this listener through OnOptionsItemSelected, the same
        /// handler as options menu items.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            return OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The drawer views and texts are set up once per activity instance, since _btnSettings is
        /// non-null after the first run. The badge refresh at the end runs on every call.
        /// </summary>
        public void SetupNavigationDrawerVisuals()
        {
            // Navigation Drawer
            if (FindViewById(Resource.Id.drawer_overview) != null && _btnSettings == null)
            {
                var model = NavigationMenuModel.Current;

                var greetingText = FindViewById<TextView>(Resource.Id.menu_greeting_text);
                var companyIdLblText = FindViewById<TextView>(Resource.Id.menu_company_id_lbl);
                var companyIdValue = FindViewById<TextView>(Resource.Id.menu_company_id_value);
                var companyNameLblText = FindViewById<TextView>(Resource.Id.menu_company_name_lbl);
                var companyNameValue = FindViewById<TextView>(Resource.Id.menu_company_name_value);
                var notificationsText = FindViewById<TextView>(Resource.Id.menu_notifications_lbl);
                var communicationLblText = FindViewById<TextView>(Resource.Id.menu_communication_lbl);
                var projectsText = FindViewById<TextView>(Resource.Id.menu_projects_lbl);
                var globalTasksText = FindViewById<TextView>(Resource.Id.menu_global_tasks_lbl);
                var globalDocumentsText = FindViewById<TextView>(Resource.Id.menu_global_documents_lbl);
                var menuEquipmentAdministrationText = FindViewById<TextView>(Resource.Id.menu_equipment_administration_lbl);
                _btnSettings = FindViewById<Button>(Resource.Id.drawer_settings_btn);
                _btnAbout = FindViewById<Button>(Resource.Id.drawer_about_btn);
                _btnLogout = FindViewById<Button>(Resource.Id.drawer_logout_btn);

                _navOverview = FindViewById<LinearLayout>(Resource.Id.drawer_overview);
                _navNotifications = FindViewById<LinearLayout>(Resource.Id.drawer_notifications);
                _navCommunication = FindViewById<LinearLayout>(Resource.Id.drawer_communication);
                // The static badge is pointed at this activity's drawer view, so later push
                // updates change this screen's badge.
                NavigationDrawerNotificationCount = FindViewById<TextView>(Resource.Id.txt_notification_count_main);
                _navProjects = FindViewById<LinearLayout>(Resource.Id.drawer_projects);
                _navGlobalTasks = FindViewById<LinearLayout>(Resource.Id.drawer_global_tasks);
                _navGlobalDocs = FindViewById<LinearLayout>(Resource.Id.drawer_all_docs);
                _navEquipmentAdministration = FindViewById<LinearLayout>(Resource.Id.drawer_equipment_administration);
                _txtCommunicationBadge = FindViewById<TextView>(Resource.Id.menu_communication);

                // The global tasks, global documents, equipment administration and communication
                // entries are shown or hidden according to NavigationMenuModel.
                _navGlobalTasks.Visibility = NavigationMenuModel.Current.ShowGlobalTasks ? ViewStates.Visible : ViewStates.Gone;
                _navGlobalDocs.Visibility = NavigationMenuModel.Current.ShowGlobalDocuments ? ViewStates.Visible : ViewStates.Gone;
                _navEquipmentAdministration.Visibility = NavigationMenuModel.Current.ShowEquipmentAdministration ? ViewStates.Visible : ViewStates.Gone;
                _navCommunication.Visibility = NavigationMenuModel.Current.ShowCommunicationPlus ? ViewStates.Visible : ViewStates.Gone;
                // The communication badge starts hidden; SetUnreadCountAsync shows it once a
                // positive count arrives.
                _txtCommunicationBadge.Visibility = ViewStates.Gone;

                greetingText.Text = model.TextGreeting;
                companyIdLblText.Text = model.TextCompanyIdLbl;
                companyIdValue.Text = model.TextCompanyIdValue;
                companyNameLblText.Text = model.TextCompanyNameLbl;
                companyNameValue.Text = model.TextCompanyNameValue;
                notificationsText.Text = model.TextNotifications;
                communicationLblText.Text = model.TextCommunicationPlus;
                projectsText.Text = model.TextProjects;
                globalTasksText.Text = model.TextGlobalTasks;
                globalDocumentsText.Text = model.TextGlobalDocuments;
                menuEquipmentAdministrationText.Text = model.TextEquipmentAdministration;
                _btnSettings.Text = model.TextSettings;
                _btnAbout.Text = model.TextAbout;
                _btnLogout.Text = model.TextLogOut;

                // The overview entry is always hidden, although it still gets a click handler.
                _navOverview.Visibility = ViewStates.Gone;
            }

            // Both badge refreshes run on every call, even when the drawer was already set up.
            OnPushMessagesUpdated();
            SetUnreadCountAsync();
        }

        /// <summary>
        /// The unread count is awaited on a thread pool thread so the UI thread is not blocked. The
        /// NotificationText badge shows the communication count plus unread push notifications, for
        /// example 3 plus 2 showing 5.
        /// </summary>
        public void SetUnreadCountAsync()
        {
            Task.Run(() =>
            {
                var task = CommunicationPlusService.Current.GetUnreadCount();
                task.Wait();
                var count = task.Result;

                RunOnUiThread(() =>
                {
                    if (_txtCommunicationBadge != null)
                    {
                        _txtCommunicationBadge.Visibility = count > 0 ? ViewStates.Visible : ViewStates.Gone;
                        // This badge shows only the communication count, not the push count added
                        // below.
                        _txtCommunicationBadge.Text = $"{count}";
                    }

                    count = count + PushMessageController.UnreadNotifications;
                    if (NotificationText != null)
                    {
                        NotificationText.Text = count.ToString() ?? "";
                        NotificationText.Visibility = count == 0 ? ViewStates.Gone : ViewStates.Visible;
                    }
                });
            });
        }

        /// <summary>
        /// Handlers are attached on every resume and detached in OnPause, so the two methods must
        /// list the same views or clicks would fire more than once.
        /// </summary>
        public void SetupNavigationDrawerEvents()
        {

            if (FindViewById(Resource.Id.drawer_overview) != null)
            {
                _navOverview.Click += NavMainClick;
                _navNotifications.Click += NavMainClick;
                _navProjects.Click += NavMainClick;
                _navCommunication.Click += NavMainClick;
                _navGlobalTasks.Click += NavMainClick;
                _navGlobalDocs.Click += NavMainClick;
                _navEquipmentAdministration.Click += NavMainClick;
                _btnSettings.Click += NavBottomClick;
                _btnAbout.Click += NavBottomClick;
                _btnLogout.Click += NavBottomClick;
            }
        }



        /// <summary>
        /// Detaches the same handlers that SetupNavigationDrawerEvents attaches; called from
        /// OnPause.
        /// </summary>
        public void ClearNavigationDrawerEvents()
        {
            if (FindViewById(Resource.Id.drawer_overview) != null)
            {
                _navOverview.Click -= NavMainClick;
                _navNotifications.Click -= NavMainClick;
                _navProjects.Click -= NavMainClick;
                _navGlobalTasks.Click -= NavMainClick;
                _navGlobalDocs.Click -= NavMainClick;
                _navEquipmentAdministration.Click -= NavMainClick;
                _navCommunication.Click -= NavMainClick;
                _btnSettings.Click -= NavBottomClick;
                _btnAbout.Click -= NavBottomClick;
                _btnLogout.Click -= NavBottomClick;
            }
        }


        /// <summary>
        /// Senders are compared by reference with the stored drawer views. Project, global task,
        /// global document and equipment entries build an intent that clears the back stack, while
        /// notifications and communication open normally. A tap on the overview entry only closes
        /// the drawer.
        /// </summary>
        private void NavMainClick(object sender, EventArgs e)
        {
            Intent intent = null;
            if (sender == _navNotifications)
            {
                StartNewActivity(typeof(NotificationActivity), null, cancelAnimation: false);
            }
            else if (sender == _navProjects)
            {
                // Tapping the section already on screen only closes the drawer instead of starting
                // a new copy.
                if (this is ProjectActivity)
                {
                    FindViewById<DrawerLayout>(Resource.Id.drawerLayout).CloseDrawer(GravityCompat.Start);
                    return;
                }

                // The selection is cleared so the project list opens with no project selected.
                ProjectModel.Current.SelectedProject = null;
                intent = new Intent(this, typeof(ProjectActivity));
            }
            else if (sender == _navGlobalTasks)
            {
                if (this is AppFunctionActivity)
                {
                    FindViewById<DrawerLayout>(Resource.Id.drawerLayout).CloseDrawer(GravityCompat.Start);
                    return;
                }

                intent = new Intent(this, typeof(AppFunctionActivity));
                // AppFunctionActivity reads its mode from the int "mode" extra.
                intent.PutExtra("mode", (int)AppFunctionActivityType.GlobalTasks);
            }
            else if (sender == _navGlobalDocs)
            {
                // The document list reads LongPressProject, so clearing it opens the list without
                // a project left by an earlier push message.
                ProjectModel.Current.ClearLongPressProject();

                intent = new Intent(this, typeof(DocumentListActivity));
            }
            else if (sender == _navEquipmentAdministration)
            {
                // Menu and project state are cleared before opening equipment administration, the
                // same steps StartActivity(page) takes for that start page.
                MenuItemModel.Current.CleanUp();
                ProjectModel.Current.CleanUp(true);
                intent = new Intent(this, typeof(EquipmentAdministrationListActivity));
            }
            else if (sender == _navCommunication)
            {
                StartNewActivity(typeof(ActivityCommunication), null, cancelAnimation: false);
            }

            // Only the intents built in this method get NewTask and ClearTop; notifications and
            // communication are started through StartNewActivity with a normal back stack.
            intent?.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);

            if (intent != null)
            {
                StartActivity(intent);
                // The slide animation is applied only when an intent was built in this method;
                // StartNewActivity applies its own.
                OverridePendingTransition(Resource.Animation.SlideInLeft, Resource.Animation.SlideOutLeft);
            }

            // The drawer is closed after every handled tap except the early returns above, which
            // close it themselves.
            FindViewById<DrawerLayout>(Resource.Id.drawerLayout).CloseDrawer(GravityCompat.Start);
        }

        /// <summary>
        /// Settings and About open normally; Logout first asks for confirmation, and Logout runs
        /// only on Yes.
        /// </summary>
        private void NavBottomClick(object sender, EventArgs e)
        {
            if (sender == _btnSettings)
            {
                StartNewActivity(typeof(SettingsActivity), null, cancelAnimation: false);
            }
            else if (sender == _btnAbout)
            {
                StartNewActivity(typeof(AboutActivity), null, cancelAnimation: false);
            }
            else if (sender == _btnLogout)
            {
                ShowConfirm(GeneralTexts.TextInfo, GeneralTexts.TextWantToLogout,
                        GeneralTexts.TextYes, GeneralTexts.TextNo,
                        Logout, null);
            }

            FindViewById<DrawerLayout>(Resource.Id.drawerLayout).CloseDrawer(GravityCompat.Start);
        }

        /// <summary>
        /// The spinner is shown and stopped around the log-out call. The login screen is then
        /// opened with NewTask and ClearTop and the right-sliding animation used for backward
        /// navigation.
        /// </summary>
        public async void Logout(object sender, EventArgs e)
        {
            StartSpinner();

            LoginModel.Current.LogOut();

            StopSpinner();

            Intent intent = new Intent(this, typeof(LoginActivity));
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);

            StartActivity(intent);
            OverridePendingTransition(Resource.Animation.SlideInRight, Resource.Animation.SlideOutRight);
        }

        /// <summary>
        /// Does nothing when no view in the window has focus.
        /// </summary>
        public void HideKeyboard()
        {
            InputMethodManager imm = (InputMethodManager)GetSystemService(InputMethodService);
            
            if (Window.CurrentFocus != null)
            {
                imm.HideSoftInputFromWindow(Window.CurrentFocus.WindowToken, 0);
            }
        }

        #endregion

        /// <summary>
        /// Starts the spinner and creates the PDF intent before the download, because
        /// Notification_DownloadComplete stops the spinner and fills in that same intent.
        /// </summary>
        private void Notification_OpenPdfDocument(PushMessageData message)
        {
            // message.Data is the extension including its dot, and the server expects it in that
            // form, for example ".pdf".
            string url = Constants.BaseUrl + "Document/GetDocument?documentGuid=" + message.LinkedGuid + "&extension=" + message.Data;

            StartSpinner();
            _pdfIntent = new Intent(Intent.ActionView);
            _pdfIntent.SetType("application/pdf");

            // The linked guid is passed together with the callback and "pdf"; the callback
            // receives the local file path.
            DocumentDownloader.GetDownloadFile(url, message.LinkedGuid, Notification_DownloadComplete, "pdf");
        }

        /// <summary>
        /// The file is shared through the app's FileProvider with a read grant, since viewer apps
        /// cannot open the app's private path directly. NoHistory keeps the viewer out of the back
        /// stack.
        /// </summary>
        public void Notification_DownloadComplete(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                StopSpinner();
                return;
            }
            File documentFile = new File(path);
            documentFile.SetReadable(true);

            // The authority must match a FileProvider declared by the app, or GetUriForFile
            // throws.
            var uri = FileProvider.GetUriForFile(this, "dk.melrotia.branovik.fileprovider", documentFile);

            _pdfIntent.SetDataAndType(uri, "application/pdf");
            _pdfIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
            _pdfIntent.AddFlags(ActivityFlags.NoHistory);
            StopSpinner();

            try
            {
                StartActivity(_pdfIntent);
            }
            catch (ActivityNotFoundException)
            {
                ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextNoApp);
            }
        }

        /// <summary>
        /// Only an extension of ".xls" or ".xslx" in any casing does anything; each branch creates
        /// the intent and MIME type that Notification_DownloadDocumentComplete then uses.
        /// </summary>
        private void Notification_OpenExcelSheet(PushMessageData message)
        {
            string url = Constants.BaseUrl + "Document/GetDocument?documentGuid=" + message.LinkedGuid + "&extension=" + message.Data;

            if (message.Data.Equals(".xls", StringComparison.OrdinalIgnoreCase))
            {
                _docIntent = new Intent(Intent.ActionView);
                _docIntent.SetType("application/vnd.ms-excel");
                _currentType = "application/vnd.ms-excel";

                // The file is downloaded only if some installed app can handle the type; otherwise
                // the user is told no app is available and nothing is downloaded.
                var supportsIntent = PackageManager.QueryIntentActivities(_docIntent, 0);
                var list = supportsIntent.ToList();
                if (list.Count > 0)
                {
                    DocumentDownloader.GetDownloadFile(url, message.LinkedGuid, Notification_DownloadDocumentComplete, "xls");
                }
                else
                {
                    ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextNoApp);
                }
            }
            else if (message.Data.Equals(".xslx", StringComparison.OrdinalIgnoreCase))
            {
                _docIntent = new Intent(Intent.ActionView);
                _docIntent.SetType("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                _currentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

                var supportsIntent = PackageManager.QueryIntentActivities(_docIntent, 0);
                var list = supportsIntent.ToList();
                if (list.Count > 0)
                {
                    // Completion for both spreadsheet types goes to
                    // Notification_DownloadDocumentComplete with the type stored in _currentType.
                    DocumentDownloader.GetDownloadFile(url, message.LinkedGuid, Notification_DownloadDocumentComplete, "xsls");
                }
                else
                {
                    ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextNoApp);
                }

            }
        }

        /// <summary>
        /// Same pattern as the spreadsheet method: ".doc" and ".docx" each choose a MIME type,
        /// check that a handler app exists, then download.
        /// </summary>
        private void Notification_OpenWordDocument(PushMessageData message)
        {
            string url = Constants.BaseUrl + "Document/GetDocument?documentGuid=" + message.LinkedGuid + "&extension=" + message.Data;

            if (message.Data.Equals(".doc", StringComparison.OrdinalIgnoreCase))
            {
                _docIntent = new Intent(Intent.ActionView);
                _docIntent.SetType("application/msword");
                _currentType = "application/msword";

                var supportsIntent = PackageManager.QueryIntentActivities(_docIntent, 0);
                var list = supportsIntent.ToList();
                if (list.Count > 0)
                {
                    DocumentDownloader.GetDownloadFile(url, message.LinkedGuid, Notification_DownloadDocumentComplete, "doc");
                }
                else
                {
                    ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextNoApp);
                }
            }
            else if (message.Data.Equals(".docx", StringComparison.OrdinalIgnoreCase))
            {
                _docIntent = new Intent(Intent.ActionView);
                _docIntent.SetType("application/vnd.openxmlformats-officedocument.wordprocessingml.document");
                _currentType = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";

                var supportsIntent = PackageManager.QueryIntentActivities(_docIntent, 0);
                var list = supportsIntent.ToList();
                if (list.Count > 0)
                {
                    DocumentDownloader.GetDownloadFile(url, message.LinkedGuid, Notification_DownloadDocumentComplete, "docx");
                }
                else
                {
                    ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextNoApp);
                }

            }
        }

        /// <summary>
        /// This start is not wrapped in a try, because the open methods download only after
        /// QueryIntentActivities found a handler. NewTask is added as well as the read grant and
        /// NoHistory.
        /// </summary>
        public void Notification_DownloadDocumentComplete(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                StopSpinner();
                return;
            }
            File documentFile = new File(path);
            documentFile.SetReadable(true);

            var uri = FileProvider.GetUriForFile(this, "dk.melrotia.branovik.fileprovider", documentFile);

            // Combines the file uri with the MIME type chosen by the open method that started this
            // download.
            _docIntent.SetDataAndType(uri, _currentType);
            _docIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
            _docIntent.AddFlags(ActivityFlags.NewTask);
            _docIntent.AddFlags(ActivityFlags.NoHistory);
            StopSpinner();
            StartActivity(_docIntent);
        }

        /// <summary>
        /// Unlike the document completion handler, starting the viewer is guarded, because a type
        /// known to MimeTypeMap may still have no handler installed.
        /// </summary>
        public void Notification_DownloadUnsupportedFileComplete(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                StopSpinner();
                return;
            }
            File documentFile = new File(path);
            documentFile.SetReadable(true);

            var uri = FileProvider.GetUriForFile(this, "dk.melrotia.branovik.fileprovider", documentFile);

            // Uses the type found by MimeTypeMap in Notification_OpenDocument.
            _unsupportedIntent.SetDataAndType(uri, _unsupportedMimeType);
            _unsupportedIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
            _unsupportedIntent.AddFlags(ActivityFlags.NewTask);
            _unsupportedIntent.AddFlags(ActivityFlags.NoHistory);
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
        /// Handles extensions that have no dedicated opener. A known MIME type leads to a download
        /// and then an attempt to open the file; an unknown type is handed to the system download
        /// manager and only saved.
        /// </summary>
        private void Notification_OpenDocument(PushMessageData message)
        {
            string url = Constants.BaseUrl + "Document/GetDocument?documentGuid=" + message.LinkedGuid + "&extension=" + message.Data;

            MimeTypeMap myMime = MimeTypeMap.Singleton;
            _unsupportedIntent = new Intent(Intent.ActionView);
            // MimeTypeMap expects the extension without the dot. When no type is known, the file
            // goes to the system download manager into the app's external downloads folder, named
            // by guid plus extension, and is not opened.
            _unsupportedMimeType = myMime.GetMimeTypeFromExtension(message.Data.Replace(".", ""));

            if (string.IsNullOrWhiteSpace(_unsupportedMimeType))
            {
                // The download manager may use Wi-Fi or mobile networks but not roaming, and it
                // shows a title made from the downloading text, the guid and the extension.
                DownloadManager.Request request = new DownloadManager.Request(Android.Net.Uri.Parse(url));
                request.SetAllowedNetworkTypes(DownloadNetwork.Wifi | DownloadNetwork.Mobile);
                request.SetAllowedOverRoaming(false);
                request.SetTitle($"{GeneralTexts.TextDownloading} {message.LinkedGuid}{message.Data}");
                request.SetDestinationInExternalFilesDir(this, Android.OS.Environment.DirectoryDownloads, message.LinkedGuid + message.Data);
                DownloadManager dm = GetSystemService(DownloadService) as DownloadManager;
                // When the service cannot be obtained, nothing is queued, yet the toast below is
                // still shown.
                dm?.Enqueue(request);

                StopSpinner();
                Toast.MakeText(this, GeneralTexts.TextDownloading, ToastLength.Long).Show();
            }
            else
            {
                // The completion goes to Notification_DownloadUnsupportedFileComplete, which opens
                // the file using the MIME type stored above and shows the no-app alert if no
                // viewer starts.
                DocumentDownloader.GetDownloadFile(url, message.Data, Notification_DownloadUnsupportedFileComplete, message.Data.Replace(".", ""));
            }
        }
    }
}
