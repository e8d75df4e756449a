using Android.App;
using Android.Content;
using Android.OS;

namespace ixdaNix.Activities
{
    /// <summary>
    /// Target of a tapped push notification. A running app gets the intent on its current screen,
    /// whose OnNewIntent opens the message; otherwise the app starts at login, which opens the
    /// queued message after logging in.
    /// </summary>
    [Activity(Label = "")]
    public class NotificationControlActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var intent = new Intent(this, App.IsInitialized && App.CurrentType != null ? App.CurrentType : typeof(LoginActivity));
            if (Intent.Extras != null)
            {
                intent.PutExtras(Intent.Extras);
            }
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);

            StartActivity(intent);
            Finish();
        }
    }
}
