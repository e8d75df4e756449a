/*
 * Shows that the user is clocked in and since when, and on a tap opens TimeRegActivity to clock
 * out. The tap fetches the settings for the clocked-in project and passes them together with the
 * clock-in as JSON. The clockIn extra makes TimeRegActivity start at the clock-in time and save
 * the registration instead of clocking in. Init must be called to refresh the visibility and text
 * after the clock-in changes.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Localization;
using ixdaNix.Activities;
using ixdaNix.Activities.TimeRegistration;
using Newtonsoft.Json;

namespace ixdaNix.CustomViews
{
    /// <summary>
    /// Shown while the user is clocked in; a tap clocks out by opening the registration with the
    /// clock-in time.
    /// </summary>
    public class TimeRegBar : LinearLayout
    {
        readonly TextView _text;

        public TimeRegBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _text = new TextView(context);
            AddView(_text);
            Click += TimeRegBar_Click;
        }

        public void Init()
        {
            var clockIn = TimeRegHelper.Current.ClockIn;
            Visibility = clockIn != null ? ViewStates.Visible : ViewStates.Gone;

            if (clockIn != null)
            {
                _text.Text = TextManager.Current.Get("App.TimeReg", "ClockedIn") + " " + clockIn.Date.ToString("dd-MM-yyyy HH:mm");
            }
        }

        async void TimeRegBar_Click(object sender, EventArgs e)
        {
            // The host must be a BaseActivity, which runs the spinner and starts the activity.
            var activity = (BaseActivity)Context;
            // Read again at tap time rather than kept from Init.
            var clockIn = TimeRegHelper.Current.ClockIn;

            activity.StartSpinner();
            var result = await TimeRegHelper.Current.GetSettings(clockIn.ProjectId);
            activity.StopSpinner();

            // On failure the bar does nothing and shows no message.
            if (result.Success)
            {
                var bundle = new Bundle();
                bundle.PutInt("masterProjectId", clockIn.ProjectId);
                bundle.PutString("settings", JsonConvert.SerializeObject(result.Data));
                bundle.PutString("clockIn", JsonConvert.SerializeObject(clockIn));
                activity.StartNewActivity(typeof(TimeRegActivity), bundle);
            }
        }
    }
}
