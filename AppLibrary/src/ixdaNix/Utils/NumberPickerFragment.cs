/*
 * Shows a dialog with an hour picker and a minute picker stepping by a set interval, and raises
 * TimeSet with the chosen time when OK is pressed. The interval is also stored in the fragment
 * arguments, so a fragment recreated through the empty constructor reads it back in
 * OnCreateDialog. ShownTime gives the initial hour and minute.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Net;

namespace ixdaNix.Utils
{
    public class NumberPickerFragment : DialogFragment, IDialogInterfaceOnClickListener, Android.Widget.NumberPicker.IOnValueChangeListener
    {
        private readonly Context mCtx;
        private NumberPicker mHourPicker;
        private NumberPicker mMinutePicker;
        private List<string> mDisplayValues;

        private int mTimeInterval;

        public TimeSpan ShownTime { get; set; }

        public event Action<TimeSpan> TimeSet;

        public NumberPickerFragment()
        {
        }

        public NumberPickerFragment(Context ctx, int timeInterval)
        {
            mCtx = ctx;
            mTimeInterval = timeInterval;
            var args = new Bundle();
            args.PutInt("timeInterval", timeInterval);
            Arguments = args;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // Uses the constructor's context when present, otherwise the hosting Activity; either
            // must be an Activity for the cast below.
            Context ctx = mCtx ?? Activity;
            if (Arguments != null)
                mTimeInterval = Arguments.GetInt("timeInterval", mTimeInterval);
            LayoutInflater inflater = ((Activity)ctx).LayoutInflater;
            View view = inflater.Inflate(Resource.Layout.time_picker, null);

            mHourPicker = view.FindViewById<NumberPicker>(Resource.Id.time_picker_hour);
            mMinutePicker = view.FindViewById<NumberPicker>(Resource.Id.time_picker_minute);

            mHourPicker.MinValue = 0;
            // Hours span 0 to 24 inclusive, 25 values.
            mHourPicker.MaxValue = 24;

            SetupMinutePicker();

            var time = ShownTime;

            mHourPicker.Value = ShownTime.Hours;
            // Minutes are matched as two-digit text, e.g. 30 with interval 15 gives index 2; a
            // minute off the interval gives -1 and the picker stays at 0.
            int index = mDisplayValues.IndexOf(ShownTime.Minutes.ToString("00"));

            if (index > 0)
                mMinutePicker.Value = index;

            AlertDialog.Builder builder = new AlertDialog.Builder(ctx);
            builder.SetView(view);
            builder.SetPositiveButton("OK", this);
            return builder.Create();
        }

        private void SetupMinutePicker()
        {
            if (mMinutePicker != null && mTimeInterval > 0)
            {
                mMinutePicker.MinValue = 0;
                // One slot per interval step, e.g. 15 gives MaxValue 3 and the values 00, 15, 30,
                // 45.
                mMinutePicker.MaxValue = (60 / mTimeInterval) - 1;
                mDisplayValues = new List<string>();
                for (int i = 0; i < 60; i += mTimeInterval)
                {
                    mDisplayValues.Add((i < 10 ? "0" : "") + i);
                }
                mMinutePicker.SetDisplayedValues(mDisplayValues.ToArray());
                mMinutePicker.SetOnValueChangedListener(null);
            }
        }


        public void OnValueChange(NumberPicker picker, int oldVal, int newVal)
        {
        }


        public void OnClick(IDialogInterface dialog, int which)
        {
            int pickerMinutes;
            // The picker value is an index into the displayed minutes whose text is parsed back,
            // e.g. index 2 with interval 15 gives 30; the raw index is used only when that lookup
            // fails.
            if (mDisplayValues == null || mDisplayValues.Count < mMinutePicker.Value || !int.TryParse(mDisplayValues[mMinutePicker.Value], out pickerMinutes))
                pickerMinutes = mMinutePicker.Value;

            // An hour of 24 gives a TimeSpan of one day.
            var tmpTime = new TimeSpan(mHourPicker.Value, pickerMinutes, 0);

            if (TimeSet != null)
                TimeSet(tmpTime);
        }

    }
}
