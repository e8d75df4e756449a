/*
 * Builds one time registration from the intent's extras, lets the user edit it, and saves it on
 * the device or online. OnCreate deserializes the settings, any clock-in and any existing
 * registration, derives the end time and fills the form. It then loads and shows the questions, in
 * that order because ShowQuestions reads what LoadQuestions fills. The date pickers and the
 * activity and question dialogs write straight into _timeReg, _end and _answers and redraw the
 * texts. BtnSave_Click either clocks in, or it works out the minutes, checks the required fields
 * in a fixed order, copies the form into _timeReg, saves it and removes the clock-in once the save
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Localization;
using AppLibrary.Model.TimeRegModel;
using AppLibrary.NewDesign;
using Newtonsoft.Json;
using ActivityModel = AppLibrary.Model.TimeRegModel.TimeRegActivity;

namespace ixdaNix.Activities.TimeRegistration
{
    /// <summary>
    /// Creates or edits one time registration, as the project's time registration settings ask:
    /// start and end (or date and duration), break, activities, description and the setting's
    /// questions. Extras: settings (JSON), and masterProjectId for a new registration, clockIn
    /// (JSON) to clock out, or timeReg (JSON) to edit.
    /// </summary>
    [Activity(Label = "")]
    public class TimeRegActivity : BaseActivity
    {
        /// <summary>
        /// Looks up a key in the App.TimeReg texts; used for the hints, the clock-in button and the
        /// invalid time alert.
        /// </summary>
        static string Text(string key) => TextManager.Current.Get("App.TimeReg", key);

        TimeRegSetting _settings;
        TimeReg _timeReg;
        ClockIn _clockIn;
        /// <summary>
        /// End of the registration in start and end mode; in duration mode it is kept but not read
        /// on save, since the minutes come from the hours and minutes fields.
        /// </summary>
        DateTime _end;
        List<ActivityModel> _activities;
        List<TimeRegQuestion> _questions;
        /// <summary>
        /// Answers by question id. Value is the chosen value id for yes/no and list questions, or
        /// the typed text; ValueName is the value's text, or null for typed answers. A question
        /// without an entry counts as unanswered.
        /// </summary>
        Dictionary<int, (string Value, string ValueName)> _answers;
        SelectableAdapter _adapter;

        EditText _etStartTime, _etEndTime, _etHours, _etMinutes, _etBreak, _etActivity, _etDescription;
        Button _btnSave;

        /// <summary>
        /// In date and time mode the user gives a date and a duration in hours and minutes, so the
        /// end time field is hidden and the start shows only the date.
        /// </summary>
        bool ByDuration => _settings.Mode == TimeRegSetting.TimeRegMode.DateAndTime;

        /// <summary>A new registration by clock in and out starts by clocking in; the time bar clocks out.</summary>
        bool ClockingIn => _settings.Mode == TimeRegSetting.TimeRegMode.ClockInOut && _clockIn == null && Intent.GetStringExtra("timeReg") == null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _settings = JsonConvert.DeserializeObject<TimeRegSetting>(Intent.GetStringExtra("settings"));
            var clockIn = Intent.GetStringExtra("clockIn");
            _clockIn = clockIn != null ? JsonConvert.DeserializeObject<ClockIn>(clockIn) : null;
            var timeReg = Intent.GetStringExtra("timeReg");
            // A new registration belongs to masterProjectId (0 if missing) and starts at the
            // clock-in time when clocking out, otherwise now. Example: clocked in at 08:00 and
            // opened at 16:30 gives Start 08:00 and, through the lines below, _end 16:30.
            _timeReg = timeReg != null
                ? JsonConvert.DeserializeObject<TimeReg>(timeReg)
                : new TimeReg { ProjectId = Intent.GetIntExtra("masterProjectId", 0), Start = _clockIn?.Date ?? DateTime.Now };
            // Null lists are replaced so UpdateTexts, ChooseActivities and LoadQuestions can call
            // Contains and FirstOrDefault on them directly.
            _timeReg.ActivityIds = _timeReg.ActivityIds ?? new List<int>();
            _timeReg.Responses = _timeReg.Responses ?? new List<TimeRegResponse>();
            // An edited registration keeps its length: Start 08:00 with Minutes 450 gives _end
            // 15:30. A new one ends now.
            _end = timeReg != null ? _timeReg.Start.AddMinutes(_timeReg.Minutes) : DateTime.Now;
            // A null result gives an empty list, which hides the activity field and keeps the
            // activity requirement in BtnSave_Click from applying.
            _activities = TimeRegHelper.Current.GetActivities().GetData<List<ActivityModel>>() ?? new List<ActivityModel>();

            SetContentView(Resource.Layout.ActivityTimeReg, TimeRegistrationListViewModel.TextTitle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _etStartTime = FindViewById<EditText>(Resource.Id.etStartTime);
            _etEndTime = FindViewById<EditText>(Resource.Id.etEndTime);
            _etHours = FindViewById<EditText>(Resource.Id.hours);
            _etMinutes = FindViewById<EditText>(Resource.Id.minutes);
            _etBreak = FindViewById<EditText>(Resource.Id.etBreak);
            _etActivity = FindViewById<EditText>(Resource.Id.etActivity);
            _etDescription = FindViewById<EditText>(Resource.Id.etDescription);
            _btnSave = FindViewById<Button>(Resource.Id.btn_save);

            _etHours.Hint = TimeRegistrationListViewModel.TextHours;
            _etMinutes.Hint = TimeRegistrationListViewModel.TextMinutes;
            // The " *" marks a required field; BtnSave_Click shows this hint as the alert text
            // when the field is left empty.
            _etBreak.Hint = Text("Break") + (_settings.MustAnswerBreak ? " *" : "");
            _etActivity.Hint = Text("Activity") + (_settings.MustChooseActivity ? " *" : "");
            _etDescription.Hint = Text("Description") + (_settings.MustWriteDescription ? " *" : "");
            // Clocking in has no form to check, so the button clocks in instead of saving.
            _btnSave.Text = ClockingIn ? Text("ClockIn") : GeneralTexts.TextSave;

            _etEndTime.Visibility = ByDuration ? ViewStates.Gone : ViewStates.Visible;
            _etHours.Visibility = _etMinutes.Visibility = ByDuration ? ViewStates.Visible : ViewStates.Gone;
            _etActivity.Visibility = _activities.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
            // Minutes split for the duration fields: 135 gives 2 hours and 15 minutes; a new
            // registration starts at 0 and 0.
            _etHours.Text = (_timeReg.Minutes / 60).ToString();
            _etMinutes.Text = (_timeReg.Minutes % 60).ToString();
            // The break is shown in whole minutes; no break leaves the field empty, which
            // BtnSave_Click reads as no break.
            _etBreak.Text = _timeReg.Pause.HasValue ? ((int)_timeReg.Pause.Value.TotalMinutes).ToString() : "";
            _etDescription.Text = _timeReg.Description;

            // Picking a start changes only Start; in start and end mode the minutes are recomputed
            // from Start and _end on save. The last argument is false in duration mode, where the
            // start shows only the date.
            _etStartTime.Click += (sender, e) => ShowDatePicker(date => { _timeReg.Start = date; UpdateTexts(); }, _timeReg.Start, !ByDuration);
            _etEndTime.Click += (sender, e) => ShowDatePicker(date => { _end = date; UpdateTexts(); }, _end, true);
            _etActivity.Click += (sender, e) => ChooseActivities();

            var list = FindViewById<RecyclerView>(Resource.Id.list);
            list.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new SelectableAdapter(this, new List<SelectableAdapter.ISectionedAdapterItem>());
            list.SetAdapter(_adapter);

            LoadQuestions();
            ShowQuestions();
            UpdateTexts();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are attached here and detached in OnPause, so each is attached once while
            // the activity is in front and never twice after a pause and resume.
            _btnSave.Click += BtnSave_Click;
            _adapter.OnItemClick += Adapter_OnItemClick;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _btnSave.Click -= BtnSave_Click;
            _adapter.OnItemClick -= Adapter_OnItemClick;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
            }

            return base.OnOptionsItemSelected(item);
        }

        void UpdateTexts()
        {
            _etStartTime.Text = _timeReg.Start.ToString(ByDuration ? "dd-MM-yyyy" : "dd-MM-yyyy HH:mm");
            _etEndTime.Text = _end.ToString("dd-MM-yyyy HH:mm");
            // Lists the chosen activities in the order of _activities; a saved id that is not in
            // _activities is kept but not shown.
            _etActivity.Text = string.Join(", ", _activities.Where(x => _timeReg.ActivityIds.Contains(x.Id)).Select(x => x.ActivityString));
        }

        void ChooseActivities()
        {
            var names = _activities.Select(x => x.ActivityString).ToArray();

            if (!_settings.CanSelectMultipleActivities)
            {
                ShowOptionDialog(index =>
                {
                    // Single choice: the pick replaces any earlier ids, even several from an
                    // edited registration.
                    _timeReg.ActivityIds = new List<int> { _activities[index].Id };
                    UpdateTexts();
                }, names);
                return;
            }

            // chosen runs parallel to _activities. Ticking changes only this array, so Cancel
            // leaves ActivityIds as they were and OK rebuilds them. Example: activities A, B, C
            // with B saved gives false, true, false; ticking C and pressing OK gives the ids of B
            // and C.
            var chosen = _activities.Select(x => _timeReg.ActivityIds.Contains(x.Id)).ToArray();
            new AlertDialog.Builder(this)
                .SetTitle(Text("Activity"))
                .SetMultiChoiceItems(names, chosen, (sender, e) => chosen[e.Which] = e.IsChecked)
                .SetPositiveButton(GeneralTexts.TextOk, (sender, e) =>
                {
                    _timeReg.ActivityIds = _activities.Where((x, i) => chosen[i]).Select(x => x.Id).ToList();
                    UpdateTexts();
                })
                .SetNegativeButton(GeneralTexts.TextCancel, (sender, e) => { })
                .Show();
        }

        /// <summary>
        /// One row per question. Yes/no and list questions are answered from their values, whose
        /// id is kept as the answer and whose text as its name; the others are typed.
        /// </summary>
        void LoadQuestions()
        {
            // Sorted by OrderBy; a row's position in this list is the index Adapter_OnItemClick
            // reads, so the list must not change between ShowQuestions and a click.
            _questions = (_settings.TimeRegQuestions ?? new List<TimeRegQuestion>()).OrderBy(x => x.OrderBy).ToList();
            _answers = new Dictionary<int, (string Value, string ValueName)>();

            foreach (var question in _questions)
            {
                // A saved response wins over the yes/no default.
                var response = _timeReg.Responses.FirstOrDefault(x => x.QuestionId == question.Id);
                if (response != null)
                {
                    _answers[question.Id] = (response.Value, response.ValueName);
                }
                else if (question.Type == TimeRegQuestion.QuestionType.TrueFalse && question.YesNoDefault != TimeRegQuestion.YesNoDefaultType.None)
                {
                    // Index 0 is the yes value and 1 the no value in ValuesFor, so a Yes default
                    // stores the YesValueId with the yes text.
                    _answers[question.Id] = ValuesFor(question)[question.YesNoDefault == TimeRegQuestion.YesNoDefaultType.Yes ? 0 : 1];
                }
            }
        }

        /// <summary>
        /// Returns null for any type other than yes/no and list, which Adapter_OnItemClick takes as
        /// a typed answer. A list question with no options gets an empty list.
        /// </summary>
        List<(string Value, string ValueName)> ValuesFor(TimeRegQuestion question)
        {
            if (question.Type == TimeRegQuestion.QuestionType.TrueFalse)
                return new List<(string, string)> { (question.YesValueId.ToString(), GeneralTexts.TextYes), (question.NoValueId.ToString(), GeneralTexts.TextNo) };
            if (question.Type == TimeRegQuestion.QuestionType.List)
                return (_settings.TimeRegQuestionListOptions ?? new List<TimeRegQuestionListOption>())
                    .Where(x => x.QuestionId == question.Id).Select(x => (x.ValueId.ToString(), x.Text)).ToList();
            return null;
        }

        void ShowQuestions()
        {
            _adapter.SetData(_questions.Select((question, i) => (SelectableAdapter.ISectionedAdapterItem)new SelectableAdapter.SelectableSectionedAdapterItem
            {
                // Id is the row's position in _questions, not the question id.
                Id = i,
                Title = question.Description + (question.MustAnswer ? " *" : ""),
                Details = _answers.TryGetValue(question.Id, out var answer) ? answer.ValueName ?? answer.Value : null,
                TextColor = Color.Black
            }).ToList());
        }

        void Adapter_OnItemClick(object sender, int index)
        {
            var question = _questions[index];
            var values = ValuesFor(question);

            if (values != null)
            {
                ShowOptionDialog(option =>
                {
                    // Stores both the value id and its text, which ShowQuestions and the saved
                    // response use.
                    _answers[question.Id] = values[option];
                    ShowQuestions();
                }, values.Select(x => x.ValueName).ToArray());
            }
            else
            {
                ShowTextAlert(question.Description, texts =>
                {
                    // A blank answer removes the entry, so a required question counts as
                    // unanswered again.
                    if (string.IsNullOrWhiteSpace(texts[0]))
                        _answers.Remove(question.Id);
                    else
                        _answers[question.Id] = (texts[0], null);
                    ShowQuestions();
                });
            }
        }

        async void BtnSave_Click(object sender, EventArgs e)
        {
            if (ClockingIn)
            {
                // No form field is read or checked on this path; only the project is sent.
                var clockInResult = TimeRegHelper.Current.ClockInCreate(_timeReg.ProjectId);
                if (clockInResult.Success)
                    Finish();
                else
                    ShowAlert(GeneralTexts.TextError, clockInResult.Message ?? GeneralTexts.TextError);
                return;
            }

            // Text that is not a number counts as 0. Duration example: 1 hour and 30 minutes give
            // 90. Start and end example: 08:00 to 16:30 gives 510, with seconds cut off by the
            // cast.
            int.TryParse(_etHours.Text, out var hours);
            int.TryParse(_etMinutes.Text, out var minutes);
            var totalMinutes = ByDuration ? hours * 60 + minutes : (int)(_end - _timeReg.Start).TotalMinutes;
            // An empty or non-numeric break means no break, which fails a required break and saves
            // Pause as null.
            var hasBreak = int.TryParse(_etBreak.Text, out var breakMinutes);

            // Only the first missing item is shown, checked in this order: time, break, activity,
            // description, then questions in display order.
            string missing = null;
            if (totalMinutes <= 0)
                missing = Text("AlertInvalidTime");
            else if (_settings.MustAnswerBreak && !hasBreak)
                missing = _etBreak.Hint;
            else if (_settings.MustChooseActivity && _activities.Count > 0 && _timeReg.ActivityIds.Count == 0)
                missing = _etActivity.Hint;
            else if (_settings.MustWriteDescription && string.IsNullOrWhiteSpace(_etDescription.Text))
                missing = _etDescription.Hint;
            else
                missing = _questions.FirstOrDefault(x => x.MustAnswer && !_answers.ContainsKey(x.Id))?.Description;

            if (missing != null)
            {
                ShowAlert(GeneralTexts.TextInfo, missing);
                return;
            }

            // _timeReg is changed only once every check has passed.
            _timeReg.Minutes = totalMinutes;
            _timeReg.Pause = hasBreak ? TimeSpan.FromMinutes(breakMinutes) : (TimeSpan?)null;
            _timeReg.Description = _etDescription.Text;
            // Responses are rebuilt from _answers, so removed answers drop out and every response
            // carries this registration's Id.
            _timeReg.Responses = _answers
                .Select(x => new TimeRegResponse { TimeRegId = _timeReg.Id, QuestionId = x.Key, Value = x.Value.Value, ValueName = x.Value.ValueName })
                .ToList();

            StartSpinner();
            // With offline mode on, the registration is stored on the device; otherwise it is sent
            // and awaited.
            var result = SettingsHelper.Current.OfflineModeEnabled
                ? TimeRegHelper.Current.SaveResponseLocal(_timeReg)
                : await TimeRegHelper.Current.SaveResponseOnline(_timeReg);
            StopSpinner();

            if (result.Success)
            {
                // The clock-in is removed only after a successful save, so a failed save leaves
                // the clock-in in place.
                if (_clockIn != null)
                {
                    TimeRegHelper.Current.ClockInDelete(_clockIn);
                }
                Finish();
            }
            else
            {
                ShowAlert(GeneralTexts.TextError, result.Message ?? GeneralTexts.TextError);
            }
        }
    }
}
