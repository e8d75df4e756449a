/*
 * When tapped, uploads every registration stored on the device in one call behind a spinner, then
 * lets the host check again which bars to show.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using AppLibrary.Localization;
using AppLibrary.NewDesign;
using ixdaNix.Activities;

namespace ixdaNix.CustomViews
{
    /// <summary>
    /// Shown by BaseActivity while registrations wait on the device; a tap uploads them all.
    /// </summary>
    public class UploadBar : LinearLayout
    {
        public UploadBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            AddView(new TextView(context) { Text = GeneralTexts.TextUploadAllMessage });
            Click += UploadBar_Click;
        }

        async void UploadBar_Click(object sender, EventArgs e)
        {
            var activity = (BaseActivity)Context;

            // Without a connection no upload is tried and the user only gets a warning.
            if (!branoVik.NetworkManager.IsConnected)
            {
                activity.ShowAlert(GeneralTexts.TextWarning, TextManager.Current.Get("App.Alerts", "AlertRequiresInternet"));
                return;
            }

            activity.StartSpinner(GeneralTexts.TextUploadingLocalData);
            var result = await UploadModel.Current.UploadAll();
            activity.StopSpinner();

            if (!result.Success)
            {
                activity.ShowAlert(GeneralTexts.TextError, result.Message);
            }

            // Runs after success and failure alike, so the bars match what is still waiting.
            activity.CheckForBars();
        }
    }
}
