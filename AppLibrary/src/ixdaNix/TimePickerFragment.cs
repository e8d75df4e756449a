/*
 * Shows a 24-hour time picker dialog seeded from a TimeSpan and passes the picked hour and minute
 * back through a callback. NewInstance is the only way to create the fragment, and it supplies
 * that callback.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;

namespace ixdaNix
{
	public class TimePickerFragment : DialogFragment, TimePickerDialog.IOnTimeSetListener
	{
		public static readonly string TAG = "X:" + typeof(TimePickerFragment).Name.ToUpper();

		private TimeSpan currentTime;

		Action<TimeSpan> _timeSelectedHandler = delegate { };

		private TimePickerFragment()
		{
		}

		public static TimePickerFragment NewInstance(TimeSpan currentTime, Action<TimeSpan> onTimeSelected)
		{
			var fragment = new TimePickerFragment();
			fragment.currentTime = currentTime;
			fragment._timeSelectedHandler = onTimeSelected;
			return fragment;
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			// Only the Hours and Minutes parts are used, so a TimeSpan of 1 day 2 hours 5 minutes
			// opens at 02:05.
			var dialog = new TimePickerDialog(Activity, this, currentTime.Hours, currentTime.Minutes, true);
			return dialog;
		}

		public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
		{
			// Seconds are always zero.
			var selectedTime = new TimeSpan(hourOfDay, minute, 0);
			_timeSelectedHandler(selectedTime);
		}
	}
} // End of namespace
