/*
 * Lets the user set dates for the task held by TaskViewModel.Current and then plan it or take it.
 * OnCreate reads the "take" extra and fills the static labels. Init then loads the task
 * asynchronously and chooses between a two-date layout and a single scheduled-date layout. The
 * From/To handlers write picked values straight into the shared view model, and click handlers are
 * attached in OnResume and removed in OnPause. Saving validates the dates, calls TakeTask or
 * PlanTask depending on the extra, and returns Result.Ok to the caller; leaving by back returns
 * Result.Canceled.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewDesign;
using ixdaNix.CustomViews;

namespace ixdaNix.Activities
{
    [Activity]
    public class ChangeDateActivity : BaseActivity
    {
        private TextView mTxtTitle;
        private TextView mTxtFrom;
        private TextView mTxtTo;
        private TextView mBtnFrom;
        private TextView mBtnTo;
        private DefaultButton mBtnSave;

        /// <summary>
        /// True when the caller passed the "take" extra, and false when the extra is absent. It
        /// decides whether save calls TakeTask or PlanTask and sets the save button's label.
        /// </summary>
        private bool mTake;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            mTake = Intent.GetBooleanExtra("take", false);

            SetContentView(Resource.Layout.ChangeDate, TaskViewModel.Current.TextDateChangeTitle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // The screen title follows the view model's take permissions, while the save button
            // label set in Init follows the "take" extra, so the two can differ.
            if (TaskViewModel.Current.CanTakeTask || TaskViewModel.Current.CanTakeAllTasks)
            {
                Title = TaskViewModel.Current.TxtTakeTask;
            }
            else
            {
                Title = TaskViewModel.Current.TextDateChangeTitle;
            }

            mTxtTitle = FindViewById<TextView>(Resource.Id.changeDate_txt_title);
            mTxtFrom = FindViewById<TextView>(Resource.Id.changeDate_txt_from);
            mTxtTo = FindViewById<TextView>(Resource.Id.changeDate_txt_to);
            mBtnFrom = FindViewById<TextView>(Resource.Id.changeDate_txt_btn_from);
            mBtnTo = FindViewById<TextView>(Resource.Id.changeDate_txt_btn_to);
            mBtnSave = FindViewById<DefaultButton>(Resource.Id.btnSave);

            mTxtTitle.Text = TaskViewModel.Current.PageTitle;
            mTxtFrom.Text = TaskViewModel.Current.TextFrom;
            mTxtTo.Text = TaskViewModel.Current.TextTo;

            // Init is async void, so OnCreate returns before the task is loaded; the spinner
            // covers the wait.
            Init();
        }

        private async void Init()
        {
            StartSpinner();
            await TaskViewModel.Current.LoadTaskForDateChange();

            // In the deadline-only layout the To row is hidden and the From row is reused for the
            // scheduled date, starting blank. The click handlers and BtnSave_Click later test this
            // visibility to tell the two layouts apart.
            if (TaskViewModel.Current.DeadlineVisible && !TaskViewModel.Current.StartDateVisible)
            {
                mTxtTo.Visibility = mBtnTo.Visibility = ViewStates.Gone;
                mTxtFrom.Text = TaskViewModel.Current.TextAddScheduledDate;
                mBtnFrom.Text = "";
            }
            else
            {
                mBtnFrom.Text = TaskViewModel.Current.FromButtonText;
                mBtnTo.Text = TaskViewModel.Current.ToButtonText;
            }

            mBtnSave.Text = mTake ? TaskViewModel.Current.TxtTakeTask : TaskViewModel.Current.TextDateChangeTitle;
            StopSpinner();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }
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
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            SetResult(Result.Canceled);
            Finish();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Subscribing here and unsubscribing in OnPause keeps exactly one handler per button
            // across repeated pause/resume cycles.
            mBtnTo.Click += BtnTo_Click;
            mBtnFrom.Click += BtnFrom_Click;
            mBtnSave.Click += BtnSave_Click;
        }
        protected override void OnPause()
        {
            base.OnPause();

            mBtnTo.Click -= BtnTo_Click;
            mBtnFrom.Click -= BtnFrom_Click;
            mBtnSave.Click -= BtnSave_Click;
        }

        private void BtnTo_Click(object sender, EventArgs e)
        {
            // Seeds the time picker with the previous To time, or with the current time when To is
            // unset; the date picker gets the raw nullable value.
            var dateBefore = TaskViewModel.Current.To.HasValue ? TaskViewModel.Current.To.Value : DateTime.Now;
            DatePickerFragment.NewInstance(TaskViewModel.Current.To, t =>
            {
                // A time is asked for only when both rows are visible; otherwise the date is
                // stored at midnight. Example: picking 5 March and then 14:30 stores 5 March
                // 14:30:00, while the one-date path stores 5 March 00:00:00.
                if (mBtnFrom.Visibility == ViewStates.Visible && mBtnTo.Visibility == ViewStates.Visible)
                {
                    TimePickerFragment.NewInstance(new TimeSpan(dateBefore.Hour, dateBefore.Minute, 0), (time) =>
                    {
                        var newDate = new DateTime(t.Year, t.Month, t.Day, time.Hours, time.Minutes, 0);
                        TaskViewModel.Current.To = newDate;
                        mBtnTo.Text = TaskViewModel.Current.ToButtonText;
                    }).Show(FragmentManager, TimePickerFragment.TAG);
                }
                else
                {
                    var newDate = new DateTime(t.Year, t.Month, t.Day, 0, 0, 0);
                    TaskViewModel.Current.To = newDate;
                    mBtnTo.Text = TaskViewModel.Current.ToButtonText;
                }
            }).Show(FragmentManager, DatePickerFragment.TAG);
        }
        private void BtnFrom_Click(object sender, EventArgs e)
        {
            // Same flow as BtnTo_Click, but the time picker is seeded from the previous From value
            // or the current time.
            var dateBefore = TaskViewModel.Current.From.HasValue ? TaskViewModel.Current.From.Value : DateTime.Now;
            DatePickerFragment.NewInstance(TaskViewModel.Current.From, t =>
            {
                if (mBtnFrom.Visibility == ViewStates.Visible && mBtnTo.Visibility == ViewStates.Visible)
                {
                    TimePickerFragment.NewInstance(new TimeSpan(dateBefore.Hour, dateBefore.Minute, 0), (time) =>
                    {
                        var newDate = new DateTime(t.Year, t.Month, t.Day, time.Hours, time.Minutes, 0);
                        TaskViewModel.Current.From = newDate;
                        mBtnFrom.Text = TaskViewModel.Current.FromButtonText;
                    }).Show(FragmentManager, TimePickerFragment.TAG);
                }
                else
                {
                    if(mBtnTo.Visibility == ViewStates.Visible)
                    {
                        var newDate = new DateTime(t.Year, t.Month, t.Day, 0, 0, 0);
                        TaskViewModel.Current.To = newDate;
                        mBtnTo.Text = TaskViewModel.Current.ToButtonText;
                    }
                    else
                    {
                        var newDate = new DateTime(t.Year, t.Month, t.Day, 0, 0, 0);
                        TaskViewModel.Current.From = newDate;
                        mBtnFrom.Text = TaskViewModel.Current.FromButtonText;
                    }
                }
            }).Show(FragmentManager, DatePickerFragment.TAG);
        }
        private async void BtnSave_Click(object sender, EventArgs e)
        {
            // Checks run in order and stop at the first alert. A missing date counts only when its
            // button is visible, so the hidden To row in the deadline-only layout never blocks
            // saving. When the third check is reached with both buttons visible, the first two
            // checks guarantee that From and To have values, so .Value is safe there. Example:
            // From 10:00 and To 09:00 on the same day gives more ticks for From and shows the
            // start-later-than-end alert; equal values pass.
            if (TaskViewModel.Current.From == null && mBtnFrom.Visibility == ViewStates.Visible)
            {
                ShowAlert(GeneralTexts.TextError, TaskViewModel.Current.TextNeedStartDate);
            }
            else if (TaskViewModel.Current.To == null && mBtnTo.Visibility == ViewStates.Visible)
            {
                ShowAlert(GeneralTexts.TextError, TaskViewModel.Current.TextNeedEndDate);
            }
            else if (mBtnTo.Visibility == ViewStates.Visible && mBtnFrom.Visibility == ViewStates.Visible && TaskViewModel.Current.From.Value.Ticks > TaskViewModel.Current.To.Value.Ticks)
            {
                ShowAlert(GeneralTexts.TextError, TaskViewModel.Current.TextStartLaterThanEnd);
            }
            else
            {
                StartSpinner();
                // In the deadline-only layout, StartDate's value is moved into DeadlineDate and
                // StartDate is cleared before the task is taken or planned.
                if (TaskViewModel.Current.DeadlineVisible && !TaskViewModel.Current.StartDateVisible)
                {
                    TaskViewModel.Current.DeadlineDate = TaskViewModel.Current.StartDate;
                    TaskViewModel.Current.StartDate = null;
                }
                if (mTake)
                {
                    await TaskViewModel.Current.TakeTask();
                }
                else
                {
                    await TaskViewModel.Current.PlanTask();
                }
                StopSpinner();
                
                // Reached only on the path that passed validation; a validation alert keeps the
                // activity open.
                SetResult(Result.Ok);
                Finish();
            }
        }
    }
}
