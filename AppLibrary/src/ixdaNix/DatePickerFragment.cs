/*
 * Shows a date picker dialog seeded with a given date and passes the picked date to a callback.
 * NewInstance stores the date and callback on a new fragment. OnCreateDialog builds the dialog
 * with this fragment as its listener, and OnDateSet turns the picked values back into a DateTime.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;

namespace ixdaNix
{
	public class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener
	{
		public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();

		private DateTime currentDate;

		/// <summary>
		/// A no-op default, replaced by whatever callback NewInstance is given.
		/// </summary>
		Action<DateTime> _dateSelectedHandler = delegate { };

		public DatePickerFragment()
		{
		}

		public static DatePickerFragment NewInstance(DateTime? currentDate, Action<DateTime> onDateSelected)
		{
			if (currentDate.HasValue)
			{
				return NewInstance(currentDate.Value, onDateSelected);
			}
			// A null date falls back to DateTime.Now.
			return NewInstance(DateTime.Now, onDateSelected);
		}

		public static DatePickerFragment NewInstance(DateTime currentDate, Action<DateTime> onDateSelected)
		{
			var fragment = new DatePickerFragment();
			fragment.currentDate = currentDate;
			fragment._dateSelectedHandler = onDateSelected;
			return fragment;
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			// The dialog counts months from zero
			var dialog = new DatePickerDialog(Activity, this, currentDate.Year, currentDate.Month - 1, currentDate.Day);
			return dialog;
		}

		public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
		{
			// Adds back the month offset, so December arrives as 11 and becomes month 12; the
			// resulting time of day is midnight.
			var selectedDate = new DateTime(year, monthOfYear + 1, dayOfMonth);
			_dateSelectedHandler(selectedDate);
		}
	}
} // End of namespace
