/*
 * Records microphone audio to a fixed .3gp file in app storage, lets the user replay it, and
 * uploads it as a sound attached to the current documentation entry. A one-second
 * System.Timers.Timer updates an mm:ss label during both recording and playback, measuring from
 * mStartTime and posting to the UI thread. After recording or playback stops, ChooseActionMode
 * shows a list whose tapped index selects play, save, record again or cancel. Saving reads the
 * file on a thread-pool thread and finishes with Ok only after the server reports success.
 * mIsRecording and mIsMediaPlaying guard the stop methods so they only touch a recorder or player
 * that actually started.
 */
using System;
using Android.App;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using ixdaNix.CustomViews;
using ixdaNix.Utils;
using Java.IO;
using Localization = AppLibrary.Localization;
using DialogClickEventArgs = Android.Content.DialogClickEventArgs;

namespace ixdaNix.Activities
{
    [Activity(Label = "branoVik")]
    public class DocumentationSoundActivity : BaseActivity, MediaPlayer.IOnCompletionListener
    {
        private DefaultButton mBtnStart, mBtnStop, mBtnStopPlaying;

        private TextView mTimeLabel, mStatusLabel;

        private Handler mHandler;
        private System.Timers.Timer mTimer;
        /// <summary>
        /// Milliseconds derived from DateTime ticks; reset when recording or playback starts and
        /// used by TimerElapsed to compute elapsed time.
        /// </summary>
        private long mStartTime;

        private bool mIsRecording;
        private bool mIsMediaPlaying;

        private string mAudioPath;
        private MediaRecorder mAudioRecorder;
        private MediaPlayer mMediaPlayer;

        private AlertDialog mAlertDialog;
        /// <summary>
        /// The order of these labels must match case indices 0 to 3 in ChooseActionModeClick. Being
        /// static readonly, the texts are looked up once, when the class is first used.
        /// </summary>
        internal static readonly string[] ActionModes = new string[]
        {
            Localization.TextManager.Current.Get("App.DocumentationAudio", "PlayRecording"),
            Localization.TextManager.Current.Get("App.DocumentationAudio", "SaveRecording"),
            Localization.TextManager.Current.Get("App.DocumentationAudio", "NewRecording"),
            Localization.TextManager.Current.Get("App.General", "Cancel")
        };

        /// <summary>
        /// -1 means no entry is known; SaveSound then does nothing and the screen stays open.
        /// </summary>
        private int mDocId = -1;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_documentation_sound, Localization.TextManager.Current.Get("App.DocumentationAudio", "Title"));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // The target entry id is captured at creation, so the upload goes to the entry that
            // was current when this screen opened.
            mDocId = DocumentationModel.Current.CurrentDocId;

            bool external;
            // The path is fixed, so every new recording overwrites the previous file at the same
            // location.
            mAudioPath = Storage.GetStoragePath(out external, false) + Java.IO.File.Separator + "branoVik.3gp";

            mBtnStart = FindViewById<DefaultButton>(Resource.Id.btnStart);
            mBtnStop = FindViewById<DefaultButton>(Resource.Id.btnStop);
            mBtnStopPlaying = FindViewById<DefaultButton>(Resource.Id.btnStopPlaying);
            mStatusLabel = FindViewById<TextView>(Resource.Id.statusLabel);
            mTimeLabel = FindViewById<TextView>(Resource.Id.timeLabel);

            // Volume keys adjust the music stream, which is the stream playback uses.
            VolumeControlStream = Stream.Music;

            mHandler = new Handler();
            // Elapsed fires every 1000 ms on a thread-pool thread, which is why TimerElapsed posts
            // its label update through RunOnUiThread.
            mTimer = new System.Timers.Timer(1000);

            mBtnStart.Text = Localization.TextManager.Current.Get("App.DocumentationAudio", "BtnStartRecording");
            mBtnStop.Text = Localization.TextManager.Current.Get("App.DocumentationAudio", "BtnStopRecording");
            mBtnStopPlaying.Text = Localization.TextManager.Current.Get("App.DocumentationAudio", "BtnStopRecording");
        }

        protected override void OnResume()
        {
            base.OnResume();
            mBtnStart.Click += BtnStartClick;
            mBtnStop.Click += BtnStopClick;
            mBtnStopPlaying.Click += BtnStopPlayingClick;
            // The timer handler is attached only while resumed, so the label is not updated while
            // the activity is paused.
            mTimer.Elapsed += TimerElapsed;
        }

        protected override void OnPause()
        {
            base.OnPause();
            mBtnStart.Click -= BtnStartClick;
            mBtnStop.Click -= BtnStopClick;
            mBtnStopPlaying.Click -= BtnStopPlayingClick;
            mTimer.Elapsed -= TimerElapsed;
        }

        protected void BtnStartClick(object sender, EventArgs e)
        {
            // The label reset, button swap and timer start happen only when the recorder really
            // started.
            if (StartAudioRecording())
            {
                mTimeLabel.Text = "00:00";

                mBtnStart.Visibility = ViewStates.Gone;
                mBtnStop.Visibility = ViewStates.Visible;

                mStartTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                mTimer.Start();
            }
        }
        /// <summary>
        /// The MediaRecorder calls follow its state order: source, then format, then output file
        /// and encoder, then Prepare and Start. Any exception from this sequence leaves
        /// mIsRecording false, so the method returns false and the start button stays visible.
        /// </summary>
        public bool StartAudioRecording()
        {
            try
            {
                mAudioRecorder = new MediaRecorder();
                //Microphone input
                mAudioRecorder.SetAudioSource(AudioSource.Mic);
                //3gp is the extension used on Android
                mAudioRecorder.SetOutputFormat(OutputFormat.ThreeGpp);
                mAudioRecorder.SetOutputFile(mAudioPath);
                //Stop after two minutes of recording
                mAudioRecorder.SetMaxDuration(120000);
                mAudioRecorder.SetAudioEncoder(AudioEncoder.AmrNb);
                try
                {
                    // An IOException from Prepare is absorbed here; Start on an unprepared
                    // recorder then throws and lands in the outer catch.
                    mAudioRecorder.Prepare();
                }
                catch (IOException) { }
                mAudioRecorder.Start();

                mStatusLabel.Text = Localization.TextManager.Current.Get("App.DocumentationAudio", "RecordingProgress");
                mIsRecording = true;
            }
            catch (Exception)
            {
            }

            return mIsRecording;
        }


        /// <summary>
        /// Stopping freezes the label at the recorded length and hides the stop button, leaving the
        /// action dialog as the only next step.
        /// </summary>
        private void BtnStopClick(object sender, EventArgs e)
        {
            StopAudioRecording();
            ChooseActionMode();
            mBtnStop.Visibility = ViewStates.Gone;
            mTimer.Stop();
        }
        /// <summary>
        /// Does nothing unless a recording is running; exceptions from Stop or Release are
        /// absorbed, but the flag and status text are reset either way.
        /// </summary>
        public void StopAudioRecording()
        {
            if (mIsRecording)
            {
                try
                {
                    mAudioRecorder.Stop();
                    mAudioRecorder.Release();
                }
                catch { }

                mStatusLabel.Text = "";
                mIsRecording = false;
            }
        }

        /// <summary>
        /// A second call while already playing does not restart playback; the stop-playing button
        /// is shown in both cases.
        /// </summary>
        public void PlaySound()
        {
            if (!mIsMediaPlaying)
            {
                mTimeLabel.Text = "00:00";
                StartMediaPlayback();

                mStartTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                mTimer.Start();
            }

            mBtnStopPlaying.Visibility = ViewStates.Visible;
        }
        /// <summary>
        /// Plays only if the file exists, feeding the player through the file's descriptor. Any
        /// failure leaves mIsMediaPlaying false and returns false.
        /// </summary>
        private bool StartMediaPlayback()
        {
            try
            {
                File tmp1 = new File(mAudioPath);
                if (tmp1.Exists())
                {
                    mMediaPlayer = new MediaPlayer();
                    mMediaPlayer.SetAudioStreamType(Stream.Music);
                    // Registers this activity for completion, so the end of the clip runs
                    // OnCompletion and follows the stop-button path.
                    mMediaPlayer.SetOnCompletionListener(this);
                    mMediaPlayer.Reset();

                    var fis = new FileInputStream(mAudioPath);
                    mMediaPlayer.SetDataSource(fis.FD);
                    mMediaPlayer.Prepare();
                    mMediaPlayer.Start();
                    mStatusLabel.Text = Localization.TextManager.Current.Get("App.DocumentationAudio", "PlayingProgress");
                    mIsMediaPlaying = true;
                }
            }
            catch (Exception)
            {
            }
           
            return mIsMediaPlaying;
        }

        private void BtnStopPlayingClick(object sender, EventArgs e)
        {
            StopMediaPlayBack();
            mTimer.Stop();
            mBtnStopPlaying.Visibility = ViewStates.Gone;
            ChooseActionMode();
        }
        /// <summary>
        /// Does nothing unless playback is active, so a completion after a manual stop does not
        /// touch an already released player.
        /// </summary>
        public void StopMediaPlayBack()
        {
            if (mIsMediaPlaying)
            {
                mMediaPlayer.Stop();
                mMediaPlayer.Release();
                mStatusLabel.Text = "";
                mIsMediaPlaying = false;
            }
        }

        private void ChooseActionMode()
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            var itemAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, ActionModes);
            builder.SetAdapter(itemAdapter, ChooseActionModeClick);
            // Kept in a field so ChooseActionModeClick can dismiss the dialog after handling the
            // tap.
            mAlertDialog = builder.Create();
            mAlertDialog.Show();
        }
        /// <summary>
        /// Branches on the tapped index: 0 plays the clip, 1 starts the upload, 2 deletes the file
        /// and shows the start button again, and 3 deletes the file and finishes without setting a
        /// result.
        /// </summary>
        private void ChooseActionModeClick(object sender, DialogClickEventArgs e)
        {
            switch (e.Which)
            {
                case 0: //Play
                    PlaySound();
                    break;
                case 1: //Save
                    SaveSound();
                    break;
                case 2: //Create new
                    File tmp2 = new File(mAudioPath);
                    if (tmp2.Exists())
                    {
                        tmp2.Delete();
                    }
                    mTimeLabel.Text = "00:00";
                    mBtnStart.Visibility = ViewStates.Visible;
                    break;
                case 3: //Cancel
                    File tmp3 = new File(mAudioPath);
                    if (tmp3.Exists())
                    {
                        tmp3.Delete();
                    }
                    Finish();
                    break;
            }

            // Dismisses the dialog only if it is still showing after the chosen action ran.
            if(mAlertDialog != null && mAlertDialog.IsShowing)
            {
                mAlertDialog.Dismiss();
            }
        }
        /// <summary>
        /// Runs on the thread pool so the file read and the blocking DocumentationMediaCreate call
        /// stay off the UI thread; the result is handled back on the UI thread. A missing file or
        /// an mDocId of -1 does nothing.
        /// </summary>
        private void SaveSound()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
            {
                File tmp = new File(mAudioPath);
                if (tmp.Exists())
                {
                    if (mDocId != -1)
                    {
                        var sound = System.IO.File.ReadAllBytes(mAudioPath);
                        DocumentationSound sp = new DocumentationSound();
                        sp.Content = sound;
                        sp.Extension = "3gp";
                        sp.DocumentationHeaderId = mDocId;
                        sp.Type = "sound";
                        var result = Helper.Current.DocumentationMediaCreate(sp);
                        RunOnUiThread(() =>
                        {
                            if (result.Success)
                            {
                                SetResult(Android.App.Result.Ok);
                                // The file is deleted only after a successful upload; on failure
                                // it stays and an error alert is shown.
                                tmp.Delete();
                                Finish();
                            }
                            else
                            {
                                ShowAlert(Localization.TextManager.Current.Get("App.Alerts", "TitleError"), Localization.TextManager.Current.Get("App.DocumentationAudio", "ErrorSavingAudio"));
                            }
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Computes whole seconds since mStartTime and formats them as minutes and seconds, for
        /// example 75000 ms gives 75 s, then 1 min 15 s, then "01:15", and 65000 ms gives "01:05".
        /// The fixed "0" before minutes fits the two-minute recording limit.
        /// </summary>
        private void TimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            long millis = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            long mills = millis - mStartTime;
            int seconds = (int)(mills / 1000);
            int minutes = seconds / 60;
            seconds = seconds % 60;

            RunOnUiThread(() =>
            {
                if (seconds < 10)
                {
                    mTimeLabel.Text = "0" + minutes + ":" + "0" + seconds;
                }
                else
                {
                    mTimeLabel.Text = "0" + minutes + ":" + seconds;
                }
            });
        }
        /// <summary>
        /// Playback ending on its own goes through the same steps as the stop-playing button: stop,
        /// timer off, action dialog.
        /// </summary>
        public void OnCompletion(MediaPlayer mp)
        {
            BtnStopPlayingClick(null, null);
        }

        /// <summary>
        /// Stops any active recording or playback so the recorder and player are released when
        /// leaving the screen.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (mIsRecording)
            {
                StopAudioRecording();
            }

            if (mIsMediaPlaying)
            {
                StopMediaPlayBack();
            }

            Finish();
        }

        /// <summary>
        /// Routes the action-bar up button through OnBackPressed, so it also stops any recording or
        /// playback before leaving.
        /// </summary>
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
    }
}
