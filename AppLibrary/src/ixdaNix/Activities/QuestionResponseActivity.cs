using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Database;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using Newtonsoft.Json;
using static AppLibrary.NewDesign.QuestionResponseViewModel;
using Result = Android.App.Result;

namespace ixdaNix.Activities
{
    /// <summary>
    /// Answers the selected scheme question, or edits the selected response: the answer in the form
    /// of its answer type, a comment, "not relevant" and documentation. Saving validates the answer,
    /// may detour to create the task the answer calls for, and then goes to the next unanswered
    /// question or back. Leaving a new response unsaved removes it.
    /// </summary>
    [Activity(Label = "QuestionResponseActivity")]
    public class QuestionResponseActivity : BaseActivity, IOnValueNeededListener
    {
        private const int REQUEST_DOCUMENTATION = 10;
        private const int REQUEST_EQUIPMENT = 20;
        private const int REQUEST_TASK = 30;

        private TextView _txtQuestion, _txtDescription, _btnAnswerPicker;
        private EditText _editAnswer, _editComment;
        private ToggleButton _btnNotRelevant;
        private Button _btnDocumentation, _btnDelete, _btnSave, _btnDone;

        private bool _isNew;
        private bool _quitAfterSave;
        private string _answerValue;

        private QuestionResponseViewModel ViewModel => QuestionResponseViewModel.Current;
        private SchemeQuestion Question => SchemeModel.Current.CurrentQuestion;

        private bool IsTextAnswer => Question.AnswerType == SchemeQuestion.AnswerTypeEnum.Text
            || Question.AnswerType == SchemeQuestion.AnswerTypeEnum.Integer
            || Question.AnswerType == SchemeQuestion.AnswerTypeEnum.Decimal;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivityQuestionResponse, ViewModel.Title);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _txtQuestion = FindViewById<TextView>(Resource.Id.txt_question);
            _txtDescription = FindViewById<TextView>(Resource.Id.txt_description);
            _editAnswer = FindViewById<EditText>(Resource.Id.edittext_answer);
            _btnAnswerPicker = FindViewById<TextView>(Resource.Id.btn_answer_picker);
            _editComment = FindViewById<EditText>(Resource.Id.edittext_comment);
            _btnNotRelevant = FindViewById<ToggleButton>(Resource.Id.btn_not_relevant);
            _btnDocumentation = FindViewById<Button>(Resource.Id.btn_add_documentation);
            _btnDelete = FindViewById<Button>(Resource.Id.btn_delete);
            _btnSave = FindViewById<Button>(Resource.Id.btn_save);
            _btnDone = FindViewById<Button>(Resource.Id.btn_done);

            _btnNotRelevant.TextOn = _btnNotRelevant.TextOff = _btnNotRelevant.Text = ViewModel.TextNotRelevant;
            _btnDocumentation.Text = ViewModel.TextDocOnQuestion;
            _btnDelete.Text = ViewModel.TextDelete;
            _btnSave.Text = ViewModel.TextSaveAndNext;
            _btnDone.Text = ViewModel.TextSaveAndQuit;

            SetupQuestion();
        }

        protected override void OnResume()
        {
            base.OnResume();
            _btnAnswerPicker.Click += BtnAnswerPicker_Click;
            _btnDocumentation.Click += BtnDocumentation_Click;
            _btnDelete.Click += BtnDelete_Click;
            _btnSave.Click += BtnSave_Click;
            _btnDone.Click += BtnDone_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _btnAnswerPicker.Click -= BtnAnswerPicker_Click;
            _btnDocumentation.Click -= BtnDocumentation_Click;
            _btnDelete.Click -= BtnDelete_Click;
            _btnSave.Click -= BtnSave_Click;
            _btnDone.Click -= BtnDone_Click;
        }

        /// <summary>
        /// Shows the current question with the selected response, or starts a new response
        /// filled with the question's default value.
        /// </summary>
        private void SetupQuestion()
        {
            _isNew = ViewModel.CreateResponse();
            ViewModel.Listener = this;
            // The default value is worked out from an empty answer.
            _answerValue = null;
            _editAnswer.Text = "";

            _txtQuestion.Text = Question.QuestionTxt;
            _editComment.Hint = Question.CommentPlaceholder;
            _txtDescription.Text = Question.DescriptionApp;
            _txtDescription.Visibility = string.IsNullOrWhiteSpace(Question.DescriptionApp) ? ViewStates.Gone : ViewStates.Visible;
            _editAnswer.Visibility = IsTextAnswer ? ViewStates.Visible : ViewStates.Gone;
            _btnAnswerPicker.Visibility = IsTextAnswer || Question.AnswerType == SchemeQuestion.AnswerTypeEnum.TakeImage || Question.AnswerType == SchemeQuestion.AnswerTypeEnum.Signature ? ViewStates.Gone : ViewStates.Visible;
            _editAnswer.InputType = Question.AnswerType == SchemeQuestion.AnswerTypeEnum.Integer ? InputTypes.ClassNumber | InputTypes.NumberFlagSigned
                : Question.AnswerType == SchemeQuestion.AnswerTypeEnum.Decimal ? InputTypes.ClassNumber | InputTypes.NumberFlagDecimal | InputTypes.NumberFlagSigned
                : Question.EnableTextMultiline ? InputTypes.ClassText | InputTypes.TextFlagMultiLine : InputTypes.ClassText;
            _editComment.Visibility = Question.CommentShow || Question.CommentRequired ? ViewStates.Visible : ViewStates.Gone;
            _btnNotRelevant.Visibility = Question.EnableNotRelevantOption ? ViewStates.Visible : ViewStates.Gone;
            bool documentationAnswer = Question.AnswerType == SchemeQuestion.AnswerTypeEnum.TakeImage || Question.AnswerType == SchemeQuestion.AnswerTypeEnum.Signature;
            _btnDocumentation.Visibility = ViewModel.HideDocButton && !documentationAnswer ? ViewStates.Gone : ViewStates.Visible;
            _btnDelete.Visibility = _isNew ? ViewStates.Gone : ViewStates.Visible;

            AnswerItem answer = ViewModel.CurrentAnswer;
            if (_isNew)
            {
                string defaultValue = ViewModel.DefaultValue ?? "";
                answer = new AnswerItem
                {
                    Answer = defaultValue.Equals(DEFAULT_VALUE_NOT_RELEVANT) ? "" : defaultValue,
                    Comment = "",
                    NotRelevant = defaultValue.Equals(DEFAULT_VALUE_NOT_RELEVANT)
                };
            }

            _answerValue = answer.Answer;
            // A time is stored on the default date and edited as hours and minutes.
            if (Question.AnswerType == SchemeQuestion.AnswerTypeEnum.Time && DateTime.TryParse(_answerValue, out DateTime time))
            {
                _answerValue = time.ToString("HH:mm");
            }
            _editAnswer.Text = IsTextAnswer ? answer.Answer : "";
            _editComment.Text = answer.Comment;
            _btnNotRelevant.Checked = answer.NotRelevant;
            ShowAnswer();
        }

        public AnswerItem OnValueNeeded()
        {
            return new AnswerItem
            {
                Answer = IsTextAnswer ? _editAnswer.Text : _answerValue,
                Comment = _editComment.Text,
                NotRelevant = _btnNotRelevant.Checked
            };
        }

        /// <summary>
        /// Shows the chosen answer on the picker in the words the response list uses.
        /// </summary>
        private void ShowAnswer()
        {
            string text;
            switch (Question.AnswerType)
            {
                case SchemeQuestion.AnswerTypeEnum.YesNo:
                case SchemeQuestion.AnswerTypeEnum.OkNotOk:
                    text = _answerValue == "true" ? ViewModel.TextAnswerYes : _answerValue == "false" ? ViewModel.TextAnswerNo
                        : _answerValue == "ok" ? ViewModel.TextAnswerOk : _answerValue == "not_ok" ? ViewModel.TextAnswerNotOk : "";
                    break;
                case SchemeQuestion.AnswerTypeEnum.List:
                    text = (_answerValue ?? "").Replace("|", ", ");
                    break;
                case SchemeQuestion.AnswerTypeEnum.Date:
                    text = DateTime.TryParse(_answerValue, out DateTime date) ? date.ToLongDateString() : "";
                    break;
                case SchemeQuestion.AnswerTypeEnum.KeyValue:
                    var values = string.IsNullOrEmpty(_answerValue) ? null : JsonConvert.DeserializeObject<Dictionary<string, string>>(_answerValue);
                    text = values == null ? "" : string.Join("\n", values.Select(x => x.Key + ": " + x.Value));
                    break;
                case SchemeQuestion.AnswerTypeEnum.RegisterEquipment:
                case SchemeQuestion.AnswerTypeEnum.ChooseEquipment:
                case SchemeQuestion.AnswerTypeEnum.ChooseProduct:
                case SchemeQuestion.AnswerTypeEnum.ChooseMultipleProducts:
                    text = string.Join("\n", ViewModel.BubbleContentItems.Select(x => (x.LeftText + " " + x.RightText).Trim()));
                    break;
                default:
                    text = _answerValue ?? "";
                    break;
            }
            _btnAnswerPicker.Text = string.IsNullOrWhiteSpace(text) ? ViewModel.TextAnswer : text;
        }

        private void BtnAnswerPicker_Click(object sender, EventArgs e)
        {
            switch (Question.AnswerType)
            {
                case SchemeQuestion.AnswerTypeEnum.YesNo:
                    Pick(new[] { "true", "false" }, ViewModel.TextAnswerYes, ViewModel.TextAnswerNo);
                    break;
                case SchemeQuestion.AnswerTypeEnum.OkNotOk:
                    Pick(new[] { "ok", "not_ok" }, ViewModel.TextAnswerOk, ViewModel.TextAnswerNotOk);
                    break;
                case SchemeQuestion.AnswerTypeEnum.List:
                    var options = (Question.AnswerList ?? new List<SchemeQuestionAnswerOption>()).OrderBy(x => x.OrderBy).Select(x => x.Text).ToArray();
                    ShowOptionDialog(index =>
                    {
                        // With multiple choice a tapped option is added or taken away again.
                        var chosen = Question.AllowMultipleChoice ? (_answerValue ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList() : new List<string>();
                        if (!chosen.Remove(options[index]))
                        {
                            chosen.Add(options[index]);
                        }
                        _answerValue = string.Join("|", options.Where(chosen.Contains));
                        ShowAnswer();
                    }, options);
                    break;
                case SchemeQuestion.AnswerTypeEnum.Date:
                    ShowDatePicker(date =>
                    {
                        _answerValue = date.ToString("s");
                        ShowAnswer();
                    }, DateTime.TryParse(_answerValue, out DateTime current) ? current : DateTime.Now);
                    break;
                case SchemeQuestion.AnswerTypeEnum.Time:
                    TimePickerFragment.NewInstance(new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0), time =>
                    {
                        _answerValue = time.Hours.ToString("00") + ":" + time.Minutes.ToString("00");
                        ShowAnswer();
                    }).Show(FragmentManager, TimePickerFragment.TAG);
                    break;
                case SchemeQuestion.AnswerTypeEnum.KeyValue:
                    var keys = Question.KeyValueOption?.Items?.OrderBy(x => x.OrderBy).Select(x => x.Key).ToArray() ?? new string[0];
                    ShowTextAlert(Question.QuestionTxt, texts =>
                    {
                        _answerValue = JsonConvert.SerializeObject(keys.Select((key, i) => new { key, value = texts[i] }).ToDictionary(x => x.key, x => x.value));
                        ShowAnswer();
                    }, null, new TextAlertSettings { Placeholders = keys });
                    break;
                case SchemeQuestion.AnswerTypeEnum.ChooseEquipment:
                    StartNewActivityForResult(typeof(EquipmentChooserActivity), REQUEST_EQUIPMENT);
                    break;
                case SchemeQuestion.AnswerTypeEnum.RegisterEquipment:
                case SchemeQuestion.AnswerTypeEnum.ChooseProduct:
                case SchemeQuestion.AnswerTypeEnum.ChooseMultipleProducts:
                    PickProduct();
                    break;
            }
        }

        private void Pick(string[] values, params string[] texts)
        {
            ShowOptionDialog(index =>
            {
                _answerValue = values[index];
                ShowAnswer();
            }, texts);
        }

        /// <summary>
        /// Products come from the question's product groups, or from all products. A product to
        /// register equipment of opens the equipment form; several products each get a quantity.
        /// </summary>
        private void PickProduct()
        {
            var products = (Question.ProductGroupIds != null && Question.ProductGroupIds.Count > 0
                ? Question.ProductGroupIds.SelectMany(x => ProductManager.Current.GetProductsInGroup(x))
                : ProductManager.Current.GetAllProducts()).GroupBy(x => x.Id).Select(x => x.First()).ToList();

            ShowOptionDialog(index =>
            {
                Product product = products[index];
                var inspection = InspectionViewModel.Current;
                switch (Question.AnswerType)
                {
                    case SchemeQuestion.AnswerTypeEnum.RegisterEquipment:
                        inspection.CurrentProduct = product;
                        inspection.CurrentEquipmentFieldList = ProductManager.Current.GetFieldList(product.EquipmentFieldListId);
                        inspection.NewEquipment = null;
                        inspection.CurrentEquipment = inspection.NewEquipment;
                        StartNewActivityForResult(typeof(CreateEquipmentActivity), REQUEST_EQUIPMENT);
                        break;
                    case SchemeQuestion.AnswerTypeEnum.ChooseProduct:
                        inspection.CurrentProduct = product;
                        ShowAnswer();
                        break;
                    default:
                        ShowTextAlert(product.Name, texts =>
                        {
                            if (double.TryParse(texts[0].Replace(",", "."), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double count))
                            {
                                inspection.ProductCounts[product.Id] = count;
                                ShowAnswer();
                            }
                        });
                        break;
                }
            }, products.Select(x => x.Name).ToArray());
        }

        private void BtnDocumentation_Click(object sender, EventArgs e)
        {
            StartNewActivityForResult(typeof(SchemeDocumentationViewActivity), REQUEST_DOCUMENTATION);
        }

        private void BtnDelete_Click(object sender, EventArgs e)
        {
            ShowConfirm(ViewModel.TextDelete, ViewModel.CanDeleteForSkips ? ViewModel.TextSkipDeleteAlert : ViewModel.TextDelete + "?", GeneralTexts.TextYes, GeneralTexts.TextNo, (s, args) =>
            {
                ViewModel.Delete();
                SetResult(Result.Ok);
                Finish();
            }, null, true);
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            _quitAfterSave = false;
            Save();
        }

        private void BtnDone_Click(object sender, EventArgs e)
        {
            _quitAfterSave = true;
            Save();
        }

        private void Save()
        {
            ViewModel.Listener = this;
            if (!ViewModel.Answered)
            {
                ShowAlert(ViewModel.TextWarning, ViewModel.GetErrorMessage().Message);
                return;
            }

            ValidationMessage validation = ViewModel.CheckIfValid();
            if (!validation.IsValid)
            {
                ShowAlert(ViewModel.TextWarning, validation.Message);
                return;
            }

            bool editing = ViewModel.EditMode;
            ViewModel.Save();
            // A changed answer of an edited response may no longer skip the questions it skipped,
            // so their skipped responses go.
            if (editing && SchemeModel.Current.HasSkipEvents && ViewModel.CanDeleteForSkips && ViewModel.SkipEventHasChanged)
            {
                ViewModel.DeleteOldSkipEventResponses(false);
            }
            _isNew = false;

            switch (validation.Event)
            {
                case ValidationEvent.ShowWarning:
                    ShowAlert(ViewModel.TextWarning, validation.Message, Continue);
                    break;
                case ValidationEvent.ToTask:
                    var bundle = new Bundle();
                    bundle.PutBoolean("fromScheme", true);
                    DocumentationModel.Current.TypeMode = DocumentationType.Task;
                    LocationModel.Current.Mode = PlacementMode.Task;
                    StartNewActivityForResult(typeof(CreateTaskActivity), REQUEST_TASK, bundle);
                    break;
                case ValidationEvent.ToChooseTaskAppFunction:
                    StartNewActivityForResult(typeof(SelectTaskFromSchemeActivity), REQUEST_TASK);
                    break;
                default:
                    Continue();
                    break;
            }
        }

        /// <summary>
        /// Goes on to the next unanswered question, or back when there is none or the user quits.
        /// </summary>
        private void Continue()
        {
            ViewModel.ClearResponse();
            if (!_quitAfterSave && SchemeModel.Current.NextQuestion())
            {
                RunOnUiThread(SetupQuestion);
                return;
            }
            SetResult(Result.Ok);
            Finish();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            switch (requestCode)
            {
                case REQUEST_TASK:
                    Continue();
                    break;
                case REQUEST_EQUIPMENT:
                    ViewModel.Listener = this;
                    ShowAnswer();
                    break;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            if (_isNew)
            {
                ViewModel.Delete();
            }
            else
            {
                ViewModel.ClearResponse();
            }
            ViewModel.Listener = null;
            Finish();
        }
    }
}
