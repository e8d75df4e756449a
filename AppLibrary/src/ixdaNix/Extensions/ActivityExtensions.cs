/*
 * Routes NFC tag discoveries to the current activity while it is in the foreground and shows a
 * cancellable scan prompt. ShowNfcDialog enables foreground dispatch and then stores the shown
 * dialog in the static CurrentDialog, which DismissNfcDialog or the cancel button clears.
 * StopForegroundDispatchForNfc turns dispatch off and is never called by the dialog methods.
 */
using Android.App;
using Android.Content;
using Android.Nfc;
using AppLibrary.NewDesign;
using Java.Lang;

namespace ixdaNix.Extensions
{
    public static class ActivityExtensions
    {
        /// <summary>
        /// Static, so it is shared across all activities and holds the most recently shown scan
        /// dialog or null.
        /// </summary>
        public static AlertDialog CurrentDialog { get; private set; }


        public static void SetupForegroundDispatchForNfc(this Activity activity)
        {
            NfcAdapter adapter = NfcAdapter.GetDefaultAdapter(activity);
            // Devices without NFC return a null adapter, and then nothing is enabled.
            if (adapter != null)
            {
                Intent selfIntent = new Intent(activity.ApplicationContext, activity.Class);
                // SingleTop makes a discovered tag go to the running instance of the activity
                // instead of starting a new one.
                selfIntent.SetFlags(ActivityFlags.SingleTop);

                PendingIntent pendingIntent = PendingIntent.GetActivity(activity.ApplicationContext, 0, selfIntent, 0);

                // One filter matches ACTION_TAG_DISCOVERED in the default category, and the empty
                // tech list adds no technology constraint.
                IntentFilter[] filterArray = new IntentFilter[] { new IntentFilter() };
                string[][] techListsArray = new string[][] { };

                filterArray[0].AddAction(NfcAdapter.ActionTagDiscovered);
                filterArray[0].AddCategory(global::Android.Content.Intent.CategoryDefault);

                adapter.EnableForegroundDispatch(activity, pendingIntent, filterArray, techListsArray);
            }
        }
        public static void StopForegroundDispatchForNfc(this Activity activity)
        {
            NfcAdapter adapter = NfcAdapter.GetDefaultAdapter(activity);
            adapter?.DisableForegroundDispatch(activity);
        }


        public static void ShowNfcDialog(this Activity activity)
        {
            SetupForegroundDispatchForNfc(activity);
            var builder = new AlertDialog.Builder(activity)
                .SetMessage("Scan NFC")
                .SetNeutralButton(GeneralTexts.TextCancel, (sender, e) =>
                {
                    // Cancel only clears the reference, so foreground dispatch stays enabled.
                    CurrentDialog = null;
                }
                );

            CurrentDialog = builder.Show();
        }


       public static void DismissNfcDialog(this Activity activity)
        {
            CurrentDialog?.Dismiss();
            CurrentDialog = null;
        }
    }
}
