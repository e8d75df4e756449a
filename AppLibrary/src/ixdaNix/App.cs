/*
 * Sets up the Android application object at process start: it registers every localization asset
 * with the shared TextManager, picks the app culture from saved preferences or the device
 * language, and applies it to Android resources. It then creates the login database and keeps the
 * application context for static access through GetAppContext. The remaining overrides stop GPS on
 * termination, and the activity methods set a flag or schedule a one-shot alarm.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AppLibrary;
using AppLibrary.Localization;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace ixdaNix
{
    [Application]
    public class App : Android.App.Application
    {
        public static App Application;

        private static Context context;

        public App(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {

        }
        public static bool IsInitialized { get; set; }

         
        public static bool InBackground { get; set; }
        public static Type CurrentType { get; set; }
        public override void OnCreate()
        {
            base.OnCreate();
            App.Application = this;

            TextManager textManager = TextManager.Current as TextManager;

            //Load files
            string[] languageFiles = Assets.List("Localization");

            foreach (string s in languageFiles)
            {
                // Each file in the Localization asset folder is added by name with an open stream;
                // parsing only happens after all files are added.
                textManager.AddLocalizationFile(s, Assets.Open(System.IO.Path.Combine("Localization", s)));
            }

            textManager.ParseLocalizationFiles();

            var prefs = GetSharedPreferences("Melrotia", FileCreationMode.Private);
            // An empty string means no culture has been stored yet.
            var culture = prefs.GetString("app_culture", "");
            if (string.IsNullOrWhiteSpace(culture))
            {
                // Only a Danish device language gives da-DK; any other, for example de, falls back
                // to en-GB, and the choice is stored so later starts skip this branch.
                if (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower().Equals("da"))
                    culture = "da-DK";
                else
                    culture = "en-GB";

                var e = prefs.Edit();
                e.PutString("app_culture", culture);
                e.Commit();
            }

            textManager.CurrentCulture = CultureInfo.CreateSpecificCulture(culture);


            var config = new Android.Content.Res.Configuration();
            // Only the two-letter language is passed, so da-DK becomes the locale "da" and the
            // region is dropped.
            config.Locale = new Java.Util.Locale(textManager.CurrentCulture.TwoLetterISOLanguageName);

            Resources.UpdateConfiguration(config, Resources.DisplayMetrics);

            LoginHelper.Current.CreateLoginDatabase();

            // Assigned last, so GetAppContext returns null until OnCreate has run this far.
            context = ApplicationContext;

        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
        }

        public override void OnTerminate()
        {
            base.OnTerminate();

            //Stop GPS
            Utils.GPSLocation.Instance.StopLocationManager();
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)

        {
            IsInitialized = true;
        }

        public void OnActivityDestroyed(Activity activity)
        {
            Intent intent = new Intent(ApplicationContext, typeof(Utils.branoVikBroadcastReceiver));
            PendingIntent pintent = PendingIntent.GetService(ApplicationContext, 1, intent, PendingIntentFlags.OneShot);
            var alarm = (AlarmManager)GetSystemService(AlarmService);
            // With ElapsedRealtime the trigger is time since boot, so 100 ms has already passed
            // and the alarm goes off at once.
            alarm.Set(AlarmType.ElapsedRealtime, 100, pintent);
        }

        public static Context GetAppContext()
        {
            return context;
        }
    }

}
