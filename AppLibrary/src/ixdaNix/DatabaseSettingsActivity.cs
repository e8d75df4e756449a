/*
 * Provides a settings screen with three database actions: upload the local database, clear it and
 * fetch offline content again, or download a debug database and restart at login. Views are looked
 * up and labelled in OnCreate. The button handlers are attached in OnResume and removed in
 * OnPause. Long-running work either runs on a thread-pool thread or is awaited. Every spinner,
 * progress and alert update is pushed back to the UI thread. The re-download reports through the
 * CompleteDone callback, which closes the screen when the download either succeeds or fails.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ixdaNix.Activities;
using ixdaNix.CustomViews;

namespace ixdaNix
{
    [Activity(Label = "DatabaseSettingsActivity")]
    public class DatabaseSettingsActivity : BaseActivity
    {
        /// <summary>
        /// These views are looked up in OnCreate; the three buttons have click handlers only
        /// between OnResume and OnPause.
        /// </summary>
        TextView _txtInfo;
        DefaultButton _btnSend;
        DefaultButton _btnClear;
        DefaultButton _btnGetDebugDB;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // This SetContentView overload also takes the localized screen title; the up arrow
            // enabled next is handled in OnOptionsItemSelected.
            SetContentView(Resource.Layout.databasesettings, AppLibrary.Localization.TextManager.Current.Get("App.DatabaseSettings", "Title"));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _txtInfo = FindViewById<TextView>(Resource.Id.txtInfo);
            _btnSend = FindViewById<DefaultButton>(Resource.Id.btnSend);
            _btnClear = FindViewById<DefaultButton>(Resource.Id.btnClear);
            _btnGetDebugDB = FindViewById<DefaultButton>(Resource.Id.btnGetDebugDB);

            _txtInfo.Text = AppLibrary.Localization.TextManager.Current.Get("App.DatabaseSettings", "Description");
            _btnSend.Text = AppLibrary.Localization.TextManager.Current.Get("App.DatabaseSettings", "BtnSendDatabase");
            _btnClear.Text = AppLibrary.Localization.TextManager.Current.Get("App.DatabaseSettings", "BtnClearDatabase");
            _btnGetDebugDB.Text = AppLibrary.Localization.TextManager.Current.Get("App.DatabaseSettings", "BtnGetDebugDatabase");
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Subscribing here and unsubscribing in OnPause keeps exactly one handler per button
            // across pause and resume cycles.
            _btnSend.Click += BtnSend_Click;
            _btnClear.Click += BtnClear_Click;
            _btnGetDebugDB.Click += BtnGetDebugDB_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _btnSend.Click -= BtnSend_Click;
            _btnClear.Click -= BtnClear_Click;
            _btnGetDebugDB.Click -= BtnGetDebugDB_Click;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returns true without inflating anything, so the action bar shows no menu items
            // besides the up arrow.
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar up arrow behaves like the back key.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Finish();
        }

        /// <summary>
        /// This is async void because it is an event handler. The spinner stays up until
        /// DatabaseUpload completes, and the response's Success flag picks the thanks alert or the
        /// error alert.
        /// </summary>
        private async void BtnSend_Click(object sender, System.EventArgs e)
        {
            StartSpinner();

            var response = await AppLibrary.Helper.Current.DatabaseUpload();

            // RunOnUiThread makes sure the spinner and alert are touched on the UI thread,
            // whatever thread the await resumes on.
            RunOnUiThread(() => 
            {
                StopSpinner();

                if (response.Success)
                    ShowAlert(AppLibrary.Localization.TextManager.Current.Get("App.Alerts", "TitleThanks"), AppLibrary.Localization.TextManager.Current.Get("App.DatabaseSettings", "AlertDatabaseSend"));
                else
                    ShowAlert(AppLibrary.Localization.TextManager.Current.Get("App.Alerts", "TitleError"), AppLibrary.Localization.TextManager.Current.Get("App.DatabaseSettings", "AlertDatabaseSendFailed"));
            });
        }

        private void BtnClear_Click(object sender, System.EventArgs e)
        {
            // Asks for confirmation first; only the positive button clears anything.
            var alert = new AlertDialog.Builder(this);
            alert.SetMessage(AppLibrary.Localization.TextManager.Current.Get("App.DatabaseSettings", "AlertCleanDatabase"));
            alert.SetPositiveButton(AppLibrary.Localization.TextManager.Current.Get("App.General", "Ok"), (a, b) =>
            {
                // The local database is cleaned synchronously inside the dialog callback, then the
                // re-download runs on a thread-pool thread so the callback returns at once.
                AppLibrary.Helper.Current.CleanDatabase();

                System.Threading.ThreadPool.QueueUserWorkItem(c =>
                {
                    StartSpinner();

                    // Sends the app's version name and the device manufacturer along with the
                    // flags. Progress and the final outcome arrive through CompleteDone, and the
                    // returned Success value is not used further.
                    var version = PackageManager.GetPackageInfo(PackageName, 0).VersionName;
                    bool success = AppLibrary.Helper.Current.GetOfflineContent(CompleteDone, version, Build.Manufacturer, true, true, true, true, true, true, true, true, true, AppLibrary.SettingsHelper.Current.OfflineModeEnabled, true, true, true).Success;
                });

                alert.Dispose();
            });
            alert.SetNegativeButton(AppLibrary.Localization.TextManager.Current.Get("App.General", "Cancel"), (a, b) =>
            {
                alert.Dispose();
            });
            alert.Show();
        }

        private async void BtnGetDebugDB_Click(object sender, System.EventArgs e)
        {
            StartSpinnerWithProgress();

            // Converts byte counts to a fraction from 0 to 1 for SetProgress; for example, 512 of
            // 2048 bytes gives 0.25.
            System.Action<long, long> progres = (bytesReceived, totalBytesToReceive) =>
            {
                float p = (float)bytesReceived / (float)totalBytesToReceive;
                SetProgress(p, "Indlæser debug database", "Procent hentet");
            };
            // The handler is attached only while the debug download runs and is removed
            // afterwards, so later DatabaseLoader status changes no longer reach this screen.
            AppLibrary.Util.DatabaseLoader.LoadStatusChanged += progres;
            await AppLibrary.Util.DatabaseLoader.DownloadDebugDatabase();
            AppLibrary.Util.DatabaseLoader.LoadStatusChanged -= progres;

            StopSpinner();

            // NewTask plus ClearTask drops every activity in the task, this one included, and
            // starts again from LoginActivity.
            var intent = new Android.Content.Intent(this, typeof(LoginActivity));
            intent.SetFlags(Android.Content.ActivityFlags.NewTask | Android.Content.ActivityFlags.ClearTask);
            StartActivity(intent);
            OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
        }

        /// <summary>
        /// Progress callback passed to GetOfflineContent. Each DownloadState maps to a spinner or
        /// progress update, and both terminal states set ReloadForSettings and finish the screen.
        /// </summary>
        private void CompleteDone(AppLibrary.Helper.DownloadState state, double progress)
        {
            // Nødvendig, da metoden kaldes fra andre tråde.
            RunOnUiThread(() =>
            {
                try
                {
                    switch (state)
                    {
                        case AppLibrary.Helper.DownloadState.Downloading:
                            // A progress of 0 marks the start of the phase, so the spinner is
                            // shown before progress values are applied.
                            if (progress == 0)
                                StartSpinner();

                            SetProgress(progress, AppLibrary.Localization.TextManager.Current.Get("App.Alerts", "PleaseWait"), AppLibrary.Localization.TextManager.Current.Get("App.Settings", "RecreateDatabaseText"));
                            break;

                        case AppLibrary.Helper.DownloadState.Storing:
                            StartSpinner();
                            break;

                        case AppLibrary.Helper.DownloadState.DownloadingDrawings:
                            if (progress == 0)
                                StartSpinner();

                            SetProgress(progress, "", AppLibrary.Localization.TextManager.Current.Get("App.SyncContent", "ProgressDownloadDrawings"));
                            break;

                        case AppLibrary.Helper.DownloadState.Success:
                            StopSpinner();
                            AppLibrary.NewDesign.ProjectModel.Current.ReloadForSettings = true;
                            Finish();
                            break;

                        // As on success, the reload flag is set and the screen finishes, here
                        // after the error alert is shown.
                        case AppLibrary.Helper.DownloadState.Failed:
                            StopSpinner();
                            AppLibrary.NewDesign.ProjectModel.Current.ReloadForSettings = true;
                            ShowAlert(AppLibrary.Localization.TextManager.Current.Get("App.Alerts", "TitleError"), AppLibrary.Localization.TextManager.Current.Get("App.Settings", "AlertErrorGettingOfflineContent"));
                            Finish();
                            break;
                    }
                }
                catch (System.Exception e)
                {
                    // Exceptions from the UI updates are only written to the console, so a failing
                    // callback does not crash the app.
                    System.Console.WriteLine("Error: " + e);
                }
            });
        }
    }
}
