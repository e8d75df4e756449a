/*
 * Keeps the state for answering one scheme response: a header plus the list of question responses
 * under it, shared between the screens through the static Current instance. Begin either creates
 * and stores a new header or reopens an existing one. SelectResponse or CreateResponse then
 * chooses the current response, CheckIfValid and Save read the UI's answer through Listener and
 * write it, and SaveLocally or SaveOnline persist the header before CleanUp resets everything.
 * Most state lives in other singletons (SchemeModel, InspectionViewModel, DocumentationModel,
 * LocationModel, SignatureViewModel), so the order of calls matters more than the fields kept
 * here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using AppLibrary.Database;
using AppLibrary.Helpers.NewArchitecture;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static AppLibrary.Localization.TextManager;
using Contact = AppLibrary.Model.Contact;
using System.Text.RegularExpressions;
using Application = Android.App.Application;
using Task = System.Threading.Tasks.Task;

namespace AppLibrary.NewDesign
{
	/// <summary>
	/// Begin registers this instance as DocumentationModel.Current.Listener and CleanUp clears it
	/// again, so documentation events reach only the instance that is answering a scheme.
	/// </summary>
	public class QuestionResponseViewModel : IDocumentationListener
    {
        /// <summary>
        /// The only action tag passed to ViewModelMessageController.TriggerCallback, both after a
        /// successful save and when log-entry mode is left without saving.
        /// </summary>
        public enum ActionType
        {
            AnsweredScheme
        }

        /// <summary>
        /// Result of SelectSignatureOption; Cancel is returned for any index that is out of range
        /// or whose text matches neither option.
        /// </summary>
        public enum SignatureOptions : int
        {
            Cancel,
            Edit,
            Delete
        }

        /// <summary>
        /// Follow-up CheckIfValid asks the caller to take: ToTask when exactly one task menu item
        /// applies, ToChooseTaskAppFunction when several do, and ShowWarning for an alert that
        /// still counts as valid.
        /// </summary>
        public enum ValidationEvent
        {
            None,
            ToTask,
            ToChooseTaskAppFunction,
            ShowWarning
        }

        /// <summary>
        /// default(ValidationMessage) has IsValid false, a null Message and Event None;
        /// GetErrorMessage returns it with only Message filled in.
        /// </summary>
        public struct ValidationMessage
        {
            public bool IsValid;
            public string Message;
            public ValidationEvent Event;
        }

        /// <summary>
        /// The UI supplies the answer being edited through this interface, and Answered,
        /// AnswerChanged, DefaultValue, CheckIfValid and Save all pull a fresh value from it
        /// instead of keeping a copy.
        /// </summary>
        public interface IOnValueNeededListener
        {
            AnswerItem OnValueNeeded();
        }
        /// <summary>
        /// Display row built by ResponsesForQuestionId; DateString stays null for skipped and
        /// not-relevant rows.
        /// </summary>
        public struct ResponseItem
        {
            public int Id;
            public string DateString;
            public string Answer;
        }

        /// <summary>
        /// Answer text, comment and not-relevant flag, either read from the UI or rebuilt from a
        /// stored response by CurrentAnswer.
        /// </summary>
        public struct AnswerItem
        {
            public string Answer;
            public string Comment;
            public bool NotRelevant;
        }

        /// <summary>
        /// Data keys attached to the AnsweredScheme callback; SaveLocally and SaveOnline send 0 as
        /// the log entry id, while ExitLogEntryModeIfNeeded sends the real id together with Success
        /// false.
        /// </summary>
        public const string LOG_ENTRY_ID_KEY = "log_entry_id";
        public const string STATUS_ID_KEY = "status_id";

        /// <summary>
        /// A default value equal to exactly this token survives the final placeholder strip in
        /// DefaultValue, which removes every other {...} group; AnswerWithDefaultValue strips it
        /// like any other.
        /// </summary>
        public const string DEFAULT_VALUE_NOT_RELEVANT = "{not_relevant}";

        /// <summary>
        /// Flipped by SwitchInstance to choose which of the two lazily created instances Current
        /// returns; the instance not in use keeps all its state.
        /// </summary>
        private static bool _useSecondInstance = false;
        private static QuestionResponseViewModel _current = null;
        private static QuestionResponseViewModel _secondInstance = null;

        /// <summary>
        /// Read only by Begin for log-entry headers: when set, the selected menu item is cleared
        /// before the header takes the scheme's own menu item id.
        /// </summary>
        public bool ClearSelectedMenuItem;

        /// <summary>
        /// One instance per slot, created on first read; SwitchInstance toggles the slot together
        /// with SchemeModel's, so the two singletons always switch as a pair.
        /// </summary>
        public static QuestionResponseViewModel Current
        {
            get
            {
                if (_useSecondInstance)
                {
                    if (_secondInstance == null)
                    {
                        _secondInstance = new QuestionResponseViewModel();
                    }

                    return _secondInstance;
                }

                if (_current == null)
                {
                    _current = new QuestionResponseViewModel();
                }

                return _current;
            }
        }
        /// <summary>
        /// When set in task mode, SaveLocally reports the saved scheme to this model instead of to
        /// TaskModel.Current.
        /// </summary>
        public TaskCommentModel CommentModel { get; set; }

		/// <summary>
		/// Responses of the current header; Begin replaces the list, and for an existing header it
		/// becomes that header's own Questions list.
		/// </summary>
		private List<SchemeQuestionResponse> _responses = new List<SchemeQuestionResponse>();

        /// <summary>
        /// Set by ClearResponse to the response that was current, so LastResponse can still find it
        /// after the selection is reset.
        /// </summary>
        private int _lastResponseId = 0;
        /// <summary>
        /// 0 means no response is selected; CreateResponse creates a new response only in that
        /// state and otherwise edits this one.
        /// </summary>
        private int _currentResponseId = 0;
        private SchemeResponseHeader _header = null;
        /// <summary>
        /// Pair of question indices (question of the response, question its stored answer skips to
        /// or 0), captured by SelectResponse when the scheme has skip events; CreateResponse resets
        /// it to null.
        /// </summary>
        private (int, int)? _originalSkipEventRange;
        /// <summary>
        /// Snapshot of the stored value and comment taken by SelectResponse; while either is null,
        /// AnswerChanged returns false.
        /// </summary>
        private string _originalAnswer;
        private string _originalComment;
        /// <summary>
        /// Non-zero id of an existing header to reopen; Begin loads that header instead of creating
        /// one, and IsOld reports whether it is set.
        /// </summary>
        private int _idForExisting = 0;
        private string[] _answerAutoCompleteData;
        private string[] _commentAutoCompleteData;
        private string _currentEquipmentName;
        private int _currentEquipmentId;
        /// <summary>
        /// 0 in normal use, a positive log entry id after PrepareForLogEntry, or -1 after
        /// PrepareForLogEntryWithInspection, which makes the save paths create a new inspection log
        /// entry.
        /// </summary>
        private int _currentLogEntryId = 0;
        /// <summary>
        /// While false with an equipment id set, choosing the server save option returns
        /// AddEquipmentAdministrationInspectionNote so a note is collected first.
        /// </summary>
        private bool _noteSet = false;
        private string _currentNote;
        private int _currentStatusId;

        #region Interface texts
        /// <summary>
        /// Fixed text, not looked up through TextManager like the texts below.
        /// </summary>
        public static string TextNoQuestions => "Skemaet har ingen spørgsmål og kan derfor ikke åbnes";
        public string TextAddPicture => "";
        public string TextWriteNote => "";
        public string TextRecordDictatiom => "";
        public string TextAddSketch => "";
        public string TextMakeMarking => "";
        /// <summary>
        /// Each text is looked up again on every read by section and key, so nothing here caches a
        /// translation.
        /// </summary>
        public string TextError => TextManager.Current.Get("App.Alerts", "TitleError");
        public string TextInfo => TextManager.Current.Get("App.General", "Info");
        public string TextSave => TextManager.Current.Get("App.General", "Save");
        public string TextSaveResponse => TextManager.Current.Get("App.Scheme", "SaveResponse");
        public string TextCancel => TextManager.Current.Get("App.General", "Cancel");
        public string TextWarning => TextManager.Current.Get("App.General", "Warning");
        public string TextCommentRequired => TextManager.Current.Get("App.SchemeQuestion", "AlertQuestionNeedComment");
        public string TextMustAnswerQuestion => TextManager.Current.Get("App.SchemeQuestion", "AlertQuestionNotAnswered");
        public string TextNeedSignature => TextManager.Current.Get("App.SchemeQuestion", "AlertQuestionNeedsSignature");
        public string TextNeedImage => TextManager.Current.Get("App.SchemeQuestion", "AlertNeedImage");
        public string TextNeedProduct => TextManager.Current.Get("App.Inspection", "AlertNeedProduct");
        public string TextHasAnswer => TextManager.Current.Get("App.SchemeQuestion", "AlertHasAnswer");
        public string TextSureToDelete => TextManager.Current.Get("App.SchemeQuestionList", "AlertDiscardSchemeOnServer");
        public string TextNotRelevant => TextManager.Current.Get("App.SchemeQuestion", "BtnNotRelevant");
        public string TextDelete => TextManager.Current.Get("App.General", "Delete");
        public string TextEnterAnswer => TextManager.Current.Get("App.SchemeQuestion", "PlaceholderValue");
        public string TextSelectDate => TextManager.Current.Get("App.SchemeQuestion", "BtnChooseDate");
        public string TextSelectTime => TextManager.Current.Get("App.SchemeQuestion", "BtnChooseTime");
        /// <summary>
        /// The looked-up label has every colon removed.
        /// </summary>
        public string TextAnswer => TextManager.Current.Get("App.SchemeQuestionList", "Answer").Replace(":", "");
        public string TextEdit => TextManager.Current.Get("App.Inspection", "Edit");
        public string TextChangedAnswer => TextManager.Current.Get("App.SchemeQuestion", "AlertChangedAnswer");
        public string TextAnswerOk => TextManager.Current.Get("App.SchemeQuestion", "AnswerTypeOk");
        public string TextAnswerNotOk => TextManager.Current.Get("App.SchemeQuestion", "AnswerTypeNotOk");
        public string TextAnswerYes => TextManager.Current.Get("App.SchemeQuestion", "AnswerTypeYes");
        public string TextAnswerNo => TextManager.Current.Get("App.SchemeQuestion", "AnswerTypeNo");
        public string TextCreateEquipment => TextManager.Current.Get("App.Inspection", "CreateEquipment");
        public string TextChooseEquipment => TextManager.Current.Get("App.Inspection", "ChooseEquipment");
        public string TextChooseProducts => TextManager.Current.Get("App.SchemeQuestion", "ChooseProducts");
        public string TextSign => TextManager.Current.Get("App.Signature", "Sign");
        public string TextSaveAndNext => TextManager.Current.Get("App.SchemeQuestion", "BtnSaveAndNext");
        public string TextSaveAndQuit => TextManager.Current.Get("App.SchemeQuestion", "BtnSaveAndQuit");
        public string TextUploadingSchemeResponse => TextManager.Current.Get("App.SchemeQuestion", "UploadingSchemeResponse");
        public string TextAddNew => TextManager.Current.Get("App.SchemeQuestion", "AddNew");
        public string TextImageAdded => TextManager.Current.Get("App.SchemeQuestion", "ImageTaken");
        public string TextSureToDeleteResponse => TextManager.Current.Get("App.Scheme", "AlertComfirmDeleteScheme");
        public string TextNoEquipmentLists => TextManager.Current.Get("App.Inspection", "NoEquipmentListsOnProject");
        public string TextCommentPlaceHolder => TextManager.Current.Get("App.SchemeQuestion", "CommentPlaceholder");
        public string TextSelectComment => TextManager.Current.Get("App.SchemeQuestion", "SelectComment");
        public string TextNoCategory => TextManager.Current.Get("App.SchemeQuestion", "NoCategory");
        public string TextTitle => TextManager.Current.Get("App.SchemeQuestion", "AnswerQuestion");
        public string TextEquipmentCreated => TextManager.Current.Get("App.SchemeQuestion", "EquipmentCreated");
        public string TextDocOnQuestion => TextManager.Current.Get("App.SchemeQuestion", "DocOnQuestion");
        public string TextEditSignature => TextManager.Current.Get("App.SchemeQuestion", "ReplaceSignature");
        public string TextDeleteSignature => TextManager.Current.Get("App.SchemeQuestion", "DeleteSignature");
        public string TextQuestionAlreadyOnline => TextManager.Current.Get("App.SchemeQuestion", "AlertQuestionAllreadyAnsweredOnServer");
        public string TextBarcodeNotNumber => TextManager.Current.Get("App.Inspection", "BarcodeNoNumber");
        public string TextBarcodeTitle => TextManager.Current.Get("App.SchemeQuestion", "Scan");
        public string TextErrorNoEquipment => TextManager.Current.Get("App.SchemeQuestion", "ErrorNoEquipment");
        public string TextErrorNoProduct => TextManager.Current.Get("App.SchemeQuestion", "ErrorNoProduct");
        public string TextWriteAComment => TextManager.Current.Get("App.SchemeQuestion", "WriteAComment");
        public string TextSelectedEquipment => TextManager.Current.Get("App.SchemeQuestion", "SelectedEquipment");
        public string TextNoSchemes => TextManager.Current.Get("App.Alerts", "AlertNoSchemesOnAppFunction");
        public string TextAddEquipment => TextManager.Current.Get("App.SchemeQuestion", "AddEquipment");
        public string TextSelectProductsAndQuantity => TextManager.Current.Get("App.SchemeQuestion", "SelectProductsAndQuantity");
        public string TextSelectProduct => TextManager.Current.Get("App.SchemeQuestion", "ChooseProduct");
        public string TextSelectedProducts => TextManager.Current.Get("App.SchemeQuestion", "SelectedProducts");
        public string TextSelectedProduct => TextManager.Current.Get("App.SchemeQuestion", "ChosenProduct");
        public string TextNoAnswered => TextManager.Current.Get("App.SchemeQuestionList", "NoAnswered");
        public string TextNoUnanswered => TextManager.Current.Get("App.SchemeQuestionList", "NoUnanswered");
        public string TextNotAnswered => TextManager.Current.Get("App.SchemeQuestionList", "HeaderNotAnswered");
        public string TextAnswered => TextManager.Current.Get("App.SchemeQuestionList", "HeaderAnswered");
        public string TextSkipped => TextManager.Current.Get("App.SchemeQuestionList", "Skipped");
        public string TextSkipDeleteAlert => TextManager.Current.Get("App.SchemeQuestion", "SkipDeleteAlert");

		#endregion
		/// <summary>
		/// Save sets this to null once the response is written, and CheckIfValid, AnswerChanged and
		/// Save call it without a null check, so a listener must be set again before the next
		/// question is handled.
		/// </summary>
		public IOnValueNeededListener Listener { get; set; }

        /// <summary>
        /// Raised from OnChunk with upload progress while SaveOnline is subscribed to Helper's
        /// chunk events.
        /// </summary>
        public event Action<UploadMessage> OnUploadState;

        /// <summary>
        /// Shows the selected scheme's name normally and the equipment name once a log entry is
        /// being answered.
        /// </summary>
        public string Title
        {
            get
            {
                if (_currentLogEntryId == 0)
                {
                    return SchemeModel.Current.SelectedSchemeName;
                }

                return _currentEquipmentName;
            }
        }
        /// <summary>
        /// True when the header has a non-zero predefined checkpoint id; false when there is no
        /// header.
        /// </summary>
        public bool IsForPredefined => (_header?.PredefinedCheckPointId ?? 0) != 0;
        public bool HideDocButton => SchemeModel.Current.CurrentQuestion.HideDocButton;

        /// <summary>
        /// Returns the first question in scheme order with no response at all, e.g. questions 4, 7,
        /// 9 with responses for 4 and 9 give 7. Returns -1 when the scheme has no questions or
        /// every question has a response.
        /// </summary>
        public int CurrentQuestionIdToAnswer
        {
            get
            {
                if (SchemeModel.Current.SelectedScheme != null
                    && SchemeModel.Current.SelectedScheme.Questions != null
                    && SchemeModel.Current.SelectedScheme.Questions.Count > 0)
                {
                    // Shortcut for an empty list; the loop below would return the same first id.
                    if (_responses != null && _responses.Count == 0)
                    {
                        return SchemeModel.Current.SelectedScheme.Questions[0].Id;
                    }

                    if (_responses != null)
                    {
                        for (int i = 0; i < SchemeModel.Current.SelectedScheme.Questions.Count; i++)
                        {
                            int qId = SchemeModel.Current.SelectedScheme.Questions[i].Id;
                            if (!_responses.Any(x => x.QuestionId == qId))
                            {
                                return qId;
                            }
                        }
                    }
                }

                return -1;
            }
        }
        public int SelectedResponseId => _currentResponseId;

        /// <summary>
        /// Tuple of (checkpoint id, drawing revision id, overdue flag) copied into a new header by
        /// Begin; CleanUp resets it to (0, 0, false).
        /// </summary>
        public (int, int, bool) PredefinedData { get; set; }
        public bool IsOld => _idForExisting != 0;
        public bool HeaderHasResponses => _responses?.Count > 0;
		public int ServerId { get; private set; }
        /// <summary>
        /// Local header id, or 0 without a header.
        /// </summary>
        public int HeaderId => _header != null ? _header.Id : 0;
        public SchemeResponseHeader CurrentHeader => _header;
        /// <summary>
        /// Looks up the id kept by ClearResponse; null once that response has been removed from the
        /// list.
        /// </summary>
        public SchemeQuestionResponse LastResponse => _responses?.FirstOrDefault(x => x.Id == _lastResponseId);
        public int LastResponseId => _lastResponseId;
        public int CurrentResponseId => _currentResponseId;

        /// <summary>
        /// Whether the selected question has at least one response, skipped ones included.
        /// </summary>
        public bool HasResponse => _responses.Any(x => x.QuestionId == SchemeModel.Current.SelectedQuestion.Id);
        public bool IsDone => _header?.Done ?? false;

        public bool InInspectionMode { get; set; }
        /// <summary>
        /// Decides by answer type whether the current question has an answer: not relevant always
        /// counts; product, equipment, signature and image types check the shared models instead of
        /// the answer text; key-value needs every value non-blank; all others need a non-empty
        /// answer text.
        /// </summary>
        public bool Answered
        {
            get
            {
                // The not-relevant flag from the UI short-circuits every type check below.
                bool notRelevant = false;
                if (Listener != null)
                {
                    notRelevant = Listener.OnValueNeeded().NotRelevant;
                }

                if (notRelevant)
                {
                    return true;
                }

                if (SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.ChooseMultipleProducts)
                {
                    // Multiple-product answers live in InspectionViewModel's product counts, not
                    // in the answer text.
                    return InspectionViewModel.Current.ProductCounts.Count > 0;
                }

                if (SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.RegisterEquipment
                    || SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.ChooseEquipment)
                {
                    return InspectionViewModel.Current.CurrentEquipment != null;
                }

                if (SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.ChooseProduct)
                {
                    return InspectionViewModel.Current.CurrentProduct != null;
                }

				if (SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.Signature
					|| SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.TakeImage)
				{
					// Signature and image answers count as given as soon as DocumentationModel
					// holds any image.
					return DocumentationModel.Current.ImageCount != 0;
				}

				if (SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.KeyValue)
                {
					// The answer text must be a JSON object of string values, e.g. {"a":"1","b":"
					// "} gives false because of the blank value, while a JSON null gives false
					// through the null check.
					Dictionary<string, string> dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(Listener.OnValueNeeded().Answer);
					if (dictionary != null)
					{
                        foreach (KeyValuePair<string, string> keyValuePair in dictionary)
                        {
                            if (string.IsNullOrWhiteSpace(keyValuePair.Value))
                            {
                                return false;
                            }
                        }
						return true;
					}
					return false;
				}

				if (Listener != null)
                {
                    // Not relevant was already handled above, so in practice this rests on the
                    // answer text being non-empty.
                    return !string.IsNullOrEmpty(Listener.OnValueNeeded().Answer) || Listener.OnValueNeeded().NotRelevant;
                }

                return false;
            }
        }
        /// <summary>
        /// Rebuilt from the stored response with the current id, with empty strings when none is
        /// selected. A stored empty value is reported as not relevant, matching Save, which stores
        /// a not-relevant answer as an empty string.
        /// </summary>
        public AnswerItem CurrentAnswer
        {
            get
            {
                var r = _responses.FirstOrDefault(x => x.Id == _currentResponseId);

                if (r == null)
                {
                    return new AnswerItem
                    {
                        Answer = "",
                        Comment = "",
                        NotRelevant = false
                    };
                }

                return new AnswerItem
                {
                    Answer = r.Value,
                    Comment = r.Comment,
                    NotRelevant = r.Value != null && r.Value.Equals("")
                };
            }
        }
        /// <summary>
        /// Only plain value types are compared: product, equipment, signature and image questions
        /// always report false, as does any response without a snapshot from SelectResponse.
        /// Otherwise an answer or comment that differs from the snapshot under ordinal string
        /// equality counts as a change.
        /// </summary>
        public bool AnswerChanged
        {
            get
            {
                if (SchemeModel.Current.SelectedQuestion == null)
                {
                    return false;
                }

                if (SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.ChooseMultipleProducts
                    || SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.ChooseProduct)
                {
                    return false;
                }

                if (SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.RegisterEquipment
                    || SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.ChooseEquipment)
                {
                    return false;
                }

                if (SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.Signature
                    || SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.TakeImage)
                {
                    return false;
                }

                if (_originalAnswer == null || _originalComment == null)
                {
                    return false;
                }

                var itm = Listener.OnValueNeeded();
                return !_originalAnswer.Equals(itm.Answer) || !_originalComment.Equals(itm.Comment);
            }
        }
        /// <summary>
        /// Compares the index the stored value now skips to with the end index saved by
        /// SelectResponse; no matching trigger gives 0 on both sides. It reads the stored response,
        /// not the UI, so Save must run first. It needs a saved range, e.g. saved (2, 5) with a
        /// stored value whose trigger targets index 7 gives true.
        /// </summary>
        public bool SkipEventHasChanged
        {
            get
            {
                 SchemeQuestion currentQuestion = SchemeModel.Current.CurrentQuestion;
                var response = _responses.FirstOrDefault(x => x.Id == _currentResponseId);
                string newAnswer = response?.Value;
                Dictionary<string, int> skipEvents = currentQuestion.SkipsOnTriggers;
                int ix = 0;
                if (skipEvents != null && skipEvents.ContainsKey(newAnswer))
                {
                    int fromIx = SchemeModel.Current.SelectedScheme.Questions.FindIndex(x => x.Id == currentQuestion.Id);
                    ix = SchemeModel.Current.SelectedScheme.Questions.FindIndex(x => x.Id == skipEvents[newAnswer]);
                }

                return ix != _originalSkipEventRange.Value.Item2;
            }
        }
        /// <summary>
        /// True when the current question has a skip exit question or at least one skip trigger,
        /// meaning a changed answer can affect other questions' responses.
        /// </summary>
        public bool CanDeleteForSkips => SchemeModel.Current.CurrentQuestion.SkipExitQuestionId != 0 || (SchemeModel.Current.CurrentQuestion.SkipsOnTriggers != null && SchemeModel.Current.CurrentQuestion.SkipsOnTriggers.Count > 0);

        /// <summary>
        /// Rights check through Helper with a fixed identifier.
        /// </summary>
        public bool CanEditSchemeHeadersOnServer => Helper.Current.HasRights("957a5c46-7a6b-4e4e-8380-17ba6da51547");

        /// <summary>
        /// Needs a header; TurnOffEmailPromptForHeader sets the flag that turns this false.
        /// </summary>
        public bool ShouldShowEmailPrompt
        {
            get
            {
                return !_header.HasAnsweredEmailPrompt;
            }
        }

        /// <summary>
        /// At least one answered question is needed, and in task mode every question must also be
        /// answered.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if (_responses != null)
                {
                    int ansCount = SchemeModel.Current.Answered(_responses);
                    return ansCount > 0 && (SchemeModel.Current.Mode != SchemeMode.FromTask || AllQuestionsAnswered);
                }
                return false;
            }
        }

        /// <summary>
        /// Counting is delegated to SchemeModel.Answered, so which responses count (skipped or not)
        /// is decided there.
        /// </summary>
        public int TotalAnsweredCount
        {
            get
            {
                if (_responses != null)
                {
                    return SchemeModel.Current.Answered(_responses);
                }
                return 0;
            }
        }

        public bool AllQuestionsAnswered
        {
            get
            {
                // Uses >= rather than == so that a count above QuestionCount still passes.
                return TotalAnsweredCount >= SchemeModel.Current.QuestionCount;
            }
        }

        public bool EditMode { get; set; }

        /// <summary>
        /// Merges project and user data into the current question's default value, but only for
        /// text questions whose UI answer is still empty or when no listener is set; every other
        /// case returns the raw default. Without a selected master project it returns an empty
        /// string.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                if (ProjectModel.Current.SelectedMasterProject == null)
                {
                    return "";
                }

                SchemeModel model = SchemeModel.Current;
                string text = "";
                var answerItem = Listener?.OnValueNeeded();
                string defValue = SchemeModel.Current.CurrentQuestion.DefaultValue;
                if (!string.IsNullOrWhiteSpace(defValue) && model.CurrentQuestion.AnswerType == SchemeQuestion.AnswerTypeEnum.Text && ((answerItem != null && string.IsNullOrEmpty(answerItem.Value.Answer)) || answerItem == null) )
                {
                    BranoVikUser usr = LoginHelper.Current.User;
                    Project prg = ProjectModel.Current.SelectedMasterProject;

                    // Each external organisation contact fills a placeholder built from its type
                    // name in lower case with spaces turned into underscores, e.g. type name "Site
                    // Lead" fills {site_lead} with the contact's name.
                    foreach (Contact ext in prg.Contacts.Where(x => x.Type == Contact.ContactType.OrganisationExternal))
                    {
                        if (defValue.Contains("{" + ext.TypeName?.ToLower().Replace(" ", "_") + "}"))
                        {
                            defValue = defValue.Replace("{" + ext.TypeName?.ToLower().Replace(" ", "_") + "}", ext.Name);
                        }
                    }

                    // The remaining merge field tokens are themselves looked up through
                    // TextManager rather than fixed in code; the literal {aktiv_bruger} token is
                    // also replaced with the user's name.
                    defValue = defValue.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldCompanyName"), usr.CompanyName);
                    defValue = defValue.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldActiveUser"), usr.Name);
                    defValue = defValue.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectName"), ProjectModel.Current.SelectedProject.Name);
                    defValue = defValue.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectAddress"), prg.Address);
                    // A zip code of "0" is written as an empty string.
                    defValue = defValue.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectZipCode"), prg.Zip.Equals("0") ? "" : prg.Zip);
                    defValue = defValue.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectCity"), prg.City);
                    defValue = defValue.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectDescription"), ProjectModel.Current.SelectedProject.Description);
                    defValue = defValue.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectStart"), ProjectModel.Current.SelectedProject.Start.ToString("dd-MM-yyyy"));
                    defValue = defValue.Replace("{aktiv_bruger}", LoginHelper.Current.User.Name);
                    // The end date is filled only when it has a value, and a date in year 1 is
                    // written as an empty string.
                    if (ProjectModel.Current.SelectedProject.End.HasValue)
                    {
                        defValue = defValue.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectEnd"), ProjectModel.Current.SelectedProject.End.Value.Year != 1 ? ProjectModel.Current.SelectedProject.End.Value.ToString("dd-MM-yyyy") : "");
                    }


                    // Any {...} group still left is stripped; the match is lazy, so "{a} x {b}"
                    // loses both groups and keeps " x ". The not-relevant token is kept only when
                    // it is the entire value.
                    if (!defValue.Equals(DEFAULT_VALUE_NOT_RELEVANT))
                    {
                        defValue = Regex.Replace(defValue, @"{(.*?)}", "", RegexOptions.CultureInvariant);
                    }

                    text = defValue;
                }
                else
                {
                    text = model.CurrentQuestion.DefaultValue;
                }

                return text;
            }
        }

        public string TextForTask { get; set; }

        public string PlacementTextForTask { get; set; }

        /// <summary>
        /// Summary chips for equipment and product answers, taken from InspectionViewModel; other
        /// answer types and a missing listener give an empty list.
        /// </summary>
        public List<BubbleContentItem> BubbleContentItems
        {
            get
            {
                List<BubbleContentItem> result = new List<BubbleContentItem>();
                if (Listener != null)
                {
                    AnswerItem currentAnswer = Listener.OnValueNeeded();
                    switch (SchemeModel.Current.SelectedQuestionAnswerType)
                    {
                        case SchemeQuestion.AnswerTypeEnum.RegisterEquipment:
                        case SchemeQuestion.AnswerTypeEnum.ChooseEquipment:
                            if (InspectionViewModel.Current.CurrentEquipment != null)
                            {
                                result.Add(new BubbleContentItem
                                {
                                    LeftText = InspectionViewModel.Current.CurrentEquipment.Name,
                                    RightText = ""
                                });
                            }
                            break;
                        case SchemeQuestion.AnswerTypeEnum.ChooseMultipleProducts:
                            {
                                // One chip per product id with its quantity as text; a product id
                                // that is no longer found shows an empty name.
                                foreach (KeyValuePair<int, double> item in InspectionViewModel.Current.ProductCounts)
                                {
                                    Product p = ProductManager.Current.GetProduct(item.Key);
                                    result.Add(new BubbleContentItem
                                    {
                                        LeftText = p?.Name ?? "",
                                        RightText = item.Value.ToString() ?? ""
                                    });
                                }
                                break;
                            }

                        case SchemeQuestion.AnswerTypeEnum.ChooseProduct:
                            if (InspectionViewModel.Current.CurrentProduct != null)
                            {
                                result.Add(new BubbleContentItem
                                {
                                    LeftText = InspectionViewModel.Current.CurrentProduct.Name
                                });
                            }
                            break;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Status 1 is what AnswerWithDefaultValue sets, and what Save sets unless the header's
        /// status is 10.
        /// </summary>
        public bool HasNewResponses => _responses.Any(x => x.StatusId == 1);

        public string[] AnswerAutoCompleteData => _answerAutoCompleteData;
        public string[] CommentAutoCompleteData => _commentAutoCompleteData;

        /// <summary>
        /// Built anew on every read, with edit at index 0 and delete at index 1, which is the order
        /// SelectSignatureOption expects.
        /// </summary>
        public string[] SignatureOptionStrings => new string[]
        {
            TextEditSignature,
            TextDeleteSignature
        };

        /// <summary>
        /// Texts of the save choices offered to the user. SaveOptionSelect maps the chosen index
        /// back by comparing texts, so the list must be read under the same state both times.
        /// </summary>
        public string[] SaveOptions
        {
            get
            {
                // True only when a scheme is selected, partial answers are not allowed and not
                // every question is answered; such a response can then only be saved locally.
                bool allowPartial = SchemeModel.Current.SelectedScheme != null && !SchemeModel.Current.AllowPartialAnswers && !SchemeModel.Current.AllAnswered(_responses);
                // Inspection mode offers only the internal "Inspection" choice, which
                // SaveOptionSelect turns into ShowInspectionNote.
                if (InInspectionMode)
                {
                    return new string[]
                    {
                        "Inspection"
                    };
                }

                List<string> items = new List<string>();

                // Log-entry responses, and finished headers that already have a server id, can
                // only be saved to the server.
                if (_currentLogEntryId != 0 || (CurrentHeader.ServerId != 0 && CurrentHeader.Done))
                {
                    return new string[]
                    {
                        GeneralTexts.TextSaveOnServer
                    };
                }

                // Task mode only ever saves locally; the task flow uploads the result itself.
                if (SchemeModel.Current.Mode == SchemeMode.FromTask)
                {
                    return new string[]
                    {
                        GeneralTexts.TextSaveLocally
                    };
                    
                }

                // Standard mode offers local saving first, and adds the server option only when
                // offline mode is off.
                if (SettingsValues.StandardSaveMode == SettingsValues.SaveMode.Standard)
                {
                    items.Add(GeneralTexts.TextSaveLocally);

                    if (SettingsHelper.Current.OfflineModeEnabled)
                    {
                        return items.ToArray();
                    }

                    items.Add(GeneralTexts.TextSaveOnServer);
                }
                else
                {
                    // The other modes give a single choice: local when the mode is always-local,
                    // when offline, or when the response is incomplete without partial answers
                    // allowed; server when the mode is always-server.
                    if (SettingsValues.StandardSaveMode == SettingsValues.SaveMode.AlwaysLocal || allowPartial || SettingsHelper.Current.OfflineModeEnabled)
                    {
                        items.Add(GeneralTexts.TextSaveLocally);
                    }
                    else if (SettingsValues.StandardSaveMode == SettingsValues.SaveMode.AlwaysServer)
                    {
                        items.Add(GeneralTexts.TextSaveOnServer);
                    }
                }

                // This only matters for standard mode, since the branch above never adds the
                // server option in that case.
                if (allowPartial)
                {
                    items.Remove(GeneralTexts.TextSaveOnServer);
                }

                return items.ToArray();
            }
        }

        /// <summary>
        /// Same choices for finishing an inspection, but the server option needs every question
        /// answered, standard mode also checks network connectivity, always-server falls back to
        /// local when incomplete, and a cancel text is always appended last.
        /// </summary>
        public string[] SaveOptionsForSavingInspection
        {
            get
            {
                List<string> items = new List<string>();

                if (SettingsValues.StandardSaveMode == SettingsValues.SaveMode.Standard)
                {
                    items.Add(GeneralTexts.TextSaveLocally);
                    if (SettingsHelper.Current.OfflineModeEnabled || !branoVik.NetworkManager.IsConnected)
                    {
                        return items.ToArray();
                    }

                    if (AllQuestionsAnswered)
                    {
                        items.Add(GeneralTexts.TextSaveOnServer);
                    }
                }
                else
                {
                    if (SettingsValues.StandardSaveMode == SettingsValues.SaveMode.AlwaysLocal)
                    {
                        items.Add(GeneralTexts.TextSaveLocally);
                    }
                    else if (SettingsValues.StandardSaveMode == SettingsValues.SaveMode.AlwaysServer)
                    {
                        if (AllQuestionsAnswered)
                        {
                            items.Add(GeneralTexts.TextSaveOnServer);
                        }
                        else
                        {
                            items.Add(GeneralTexts.TextSaveLocally);
                        }
                    }
                }

                items.Add(TextManager.Current.Get("App.General", "Cancel"));

                return items.ToArray();
            }
        }


        public EquipmentInspection EquipmentInspectionToUpdate { get; set; }
        public Model.Task EquipmentInspectionTask { get; set; }

        public int StorageProjectId { get; set; }
        #region State

        /// <summary>
        /// Toggles this class and SchemeModel together so their Current instances stay paired;
        /// calling it twice returns to the original pair.
        /// </summary>
        public static void SwitchInstance()
        {
            _useSecondInstance = !_useSecondInstance;
            SchemeModel.SwitchInstance();
        }

        /// <summary>
        /// Marks the prompt as answered and stores the recipients (empty by default) on the current
        /// header, then writes the header through SchemeManager.
        /// </summary>
        public void TurnOffEmailPromptForHeader(string emails = "")
        {
            _header.HasAnsweredEmailPrompt = true;
            _header.EmailRecipients = emails;
            SchemeManager.Current.SchemeResponseHeaderUpdate(_header, false, true);
        }

        /// <summary>
        /// Call before Begin: a non-zero log entry id makes Begin attach the new header to that log
        /// entry and makes Title show the equipment name.
        /// </summary>
        public void PrepareForLogEntry(string equipmentName, int logEntryId, int statusId)
        {
            _currentEquipmentName = equipmentName;
            _currentLogEntryId = logEntryId;
            _currentStatusId = statusId;
        }

        /// <summary>
        /// Uses -1 as the log entry marker, so saving creates a new inspection log entry for this
        /// equipment instead of attaching to an existing one; the note flag is set so the server
        /// save does not ask for a note.
        /// </summary>
        public void PrepareForLogEntryWithInspection(string equipmentName, int equipmentId)
        {
            _currentEquipmentId = equipmentId;
            _currentEquipmentName = equipmentName;
            _currentLogEntryId = -1;
            _noteSet = true;
        }

        /// <summary>
        /// Loads both autocomplete lists, then either creates and stores a new header for the
        /// selected scheme or, when an existing header id was set, takes that header and its
        /// responses from SchemeModel. It always ends by registering this instance with
        /// DocumentationModel.
        /// </summary>
        public async Task Begin(int schemeId = 0)
        {
            _answerAutoCompleteData = await SettingsManager.Current.GetAutoCompletionValuesForTypeAsync(AutoCompletionTypes.Scheme);
            _commentAutoCompleteData = await SettingsManager.Current.GetAutoCompletionValuesForTypeAsync(AutoCompletionTypes.Scheme | AutoCompletionTypes.Comment);

            // Task mode selects the menu item that the scheme belongs to, or null when it is not
            // in the menu list.
            if (SchemeModel.Current.Mode == SchemeMode.FromTask)
            {
                List<MenuItem> items = MenuItemModel.Current.GetAll();
                MenuItemModel.Current.SelectedMenuItem = items.FirstOrDefault(x => x.Id == SchemeModel.Current.SelectedScheme.MenuItemId);
            }

            if (_idForExisting == 0)
            {
                // A scheme id selects that scheme first; 0 keeps the scheme that is already
                // selected.
                if (schemeId != 0)
                {
                    await SchemeModel.Current.SelectSchemeById(schemeId);
                }
                   
                // The header name is the scheme name, an underscore and today's date in dd-MM-yyyy
                // form, and the first possible entreprise is preselected only when the scheme
                // requires one.
                _header = new SchemeResponseHeader
                {
                    PredefinedCheckPointId = PredefinedData.Item1,
                    DrawingRevId = PredefinedData.Item2,
                    IsOverdue = PredefinedData.Item3,
                    PartialUploadAllowed = SchemeModel.Current.SelectedScheme.AllowPartialAnswers,
                    UserId = LoginHelper.Current.UserId,
                    Name = SchemeModel.Current.SelectedScheme.Name + "_" + DateTime.Now.ToString("dd-MM-yyyy"),
                    SchemeId = SchemeModel.Current.SelectedScheme.Id,        
                    Date = DateTime.Now,
                    StatusType = SchemeResponseHeaderStatusType.Created,
                    EntrepriseIdHat = SchemeModel.Current.SelectedScheme.MustChooseEntreprise && SchemeModel.Current.PossibleEntreprises?.Count > 0 ? SchemeModel.Current.PossibleEntreprises.FirstOrDefault().Id : 0
                };

                _responses = new List<SchemeQuestionResponse>();
                // The position is read once, when the header is created.
                _header.GpsX = ixdaNix.Utils.GPSLocation.Instance.GpsX;
                _header.GpsY = ixdaNix.Utils.GPSLocation.Instance.GpsY;

                // Task mode links the header to the current task, or to the task comment when
                // there is no current task id.
                if (SchemeModel.Current.Mode == SchemeMode.FromTask)
                {
                    if (TaskModel.Current.CurrentTaskId != 0)
                    {
                        _header.TaskId = TaskModel.Current.CurrentTaskId;
                        _header.ProjectId = TaskModel.Current.ProjectId;
                    }
                    else
                    {
                        _header.TaskCommentId = TaskModel.Current.TaskCommentId;
                        _header.ProjectId = ProjectModel.Current.TaskCommentProjectId;
                    }
                }
                else if (SchemeModel.Current.Mode == SchemeMode.FromInspection)
                {
                    _header.ProjectId = ProjectModel.Current.SelectedProject.Id;
                }

                // For ordinary headers the project id set above is overwritten: task mode uses the
                // task comment project, every other mode the selected project. The menu item is
                // the scheme's own in task mode, otherwise the selected menu item when there is
                // one.
                if (_currentLogEntryId == 0)
                {
                    _header.ProjectId = SchemeModel.Current.Mode == SchemeMode.FromTask ? ProjectModel.Current.TaskCommentProjectId : ProjectModel.Current.SelectedProject.Id;

                    _header.MenuItemId = SchemeModel.Current.Mode == SchemeMode.FromTask || _currentLogEntryId != 0
                        ? SchemeModel.Current.SelectedScheme.MenuItemId
                        : (MenuItemModel.Current.SelectedMenuItem != null ?
                            MenuItemModel.Current.SelectedMenuItem.Id : SchemeModel.Current.SelectedScheme.MenuItemId);
                }
                else
                {
                    // Log-entry headers always take the scheme's menu item and keep the log entry
                    // id.
                    if (ClearSelectedMenuItem)
                    {
                        MenuItemModel.Current.SelectedMenuItem = null;
                    }

                    _header.MenuItemId = SchemeModel.Current.SelectedScheme.MenuItemId;
                    _header.EquipmentLogEntryId = _currentLogEntryId;
                }

                // The id returned by the save becomes the header's local id, which new responses
                // use until the header has a server id.
                _header.Id = (int)SchemeManager.Current.SchemeResponseHeaderSave(_header).Data;
                
                // In inspection mode the new header is linked to the inspection's current response
                // straight away.
                if (InInspectionMode)
                {
                    InspectionViewModel.Current.CurrentResponse.SchemeResponseHeaderId = _header.Id;
                    InspectionViewModel.Current.SaveTaskEquipmentResponse();
                }

                _responses = new List<SchemeQuestionResponse>();
            }
            else
            {
                // Every loaded response gets status 10, and the list then becomes the header's own
                // Questions list, so later changes to one show in the other.
                _header = SchemeModel.Current.Headers.FirstOrDefault(x => x.Id == _idForExisting);

                if (_header != null && _header.Questions != null)
                {
                    foreach (var item in _header.Questions)
                    {
                        item.StatusId = 10;
                    }
                }

                _responses = _header.Questions;
            }

            DocumentationModel.Current.Listener = this;
        }

        /// <summary>
        /// Stores the header id for Begin to reopen and selects its scheme. A marked drawing found
        /// for the header, by server id when it has one and by local id otherwise, is relinked to
        /// this local id with status 5 and saved.
        /// </summary>
        public async Task SetExistingResponseId(int id, int schemeId)
        {
            _idForExisting = id;
            _header = SchemeModel.Current.Headers.FirstOrDefault(x => x.Id == id);
            List<MarkedDrawing> matches;
            if ((matches = await Helper.Current.GetMarkedDrawingByResponseIdsAndType(new int[] { _header.ServerId > 0 ? _header.ServerId : _header.Id }, 1, true, _header.ServerId == 0)) != null && matches.Count > 0)
            {
                MarkedDrawing match = matches.FirstOrDefault();
                match.RowId = id;
                match.StatusId = 5;
                DrawingManager.Current.SaveMarkedDrawing(matches.FirstOrDefault());
            }
            await SchemeModel.Current.SelectSchemeById(schemeId, true);
        }

        /// <summary>
        /// Reloads schemes and, only if that succeeds, selects the header's scheme and registers
        /// the header for editing; it returns true in both cases.
        /// </summary>
        public async Task<bool> SelectedHeaderFromExisting(SchemeResponseHeader header)
        {
            bool hasLoaded = await SchemeModel.Current.Load(true);
            if (hasLoaded)
            {
                await SchemeModel.Current.SelectSchemeById(header.SchemeId, true);

                _header = header;
                await SchemeModel.Current.AddHeaderForEdit(header, SchemeModel.Current.SelectedScheme);
                _idForExisting = header.Id;
            }

            return true;
        }

        /// <summary>
        /// Downloads a response from the server, stores its scheme and header locally, then stores
        /// the server responses not yet held locally. The header's status becomes 10 when it is
        /// done and 8 otherwise. Returns whether the download succeeded.
        /// </summary>
        public async Task<bool> SelectHeaderFromOnline(SchemeResponseHeaderMinimal minimalHeader)
        {
            Result res = await Helper.Current.SchemeLoadOnlineResponse(minimalHeader);
            if (res.Success)
            {
                SchemeResponseForEdit forEdit = res.Data as SchemeResponseForEdit;
                SchemeManager.Current.SchemesSave(new List<Scheme> { forEdit.Scheme }, new List<SchemeProject>());
                    
                _header = forEdit.Header;
                // The downloaded Id is the server's id, so it is copied into ServerId before the
                // header is saved locally.
                _header.ServerId = _header.Id;
                _header.StatusId = _header.Done ? 10 : 8;
                SchemeManager.Current.SchemeResponseHeaderSave(forEdit.Header);

                List<SchemeQuestionResponse> localResponses = SchemeManager.Current.SchemeQuestionResponsesByHeader(_header.Id).Data as List<SchemeQuestionResponse>;

                // Only server responses whose id is not already some local response's ServerId are
                // stored, so reopening the same response does not store them twice.
                foreach (SchemeQuestionResponse item in _header.Questions.Where(x => !localResponses.Select(y => y.ServerId).Contains(x.Id)).ToList())
                {
                    item.ServerId = item.Id;
                    item.StatusId = 10;
                    SchemeManager.Current.SchemeQuestionResponseSave(item);
                }

                await SchemeModel.Current.AddHeaderForEdit(forEdit);
                _idForExisting = _header.Id;
                List<MarkedDrawing> matches;
                // A marked drawing found for the response is saved locally as well.
                if ((matches = await Helper.Current.GetMarkedDrawingByResponseIdsAndType(new int[] { _idForExisting }, 1, false, true)) != null && matches.Count > 0)
                {
                    DrawingManager.Current.SaveMarkedDrawing(matches.FirstOrDefault());
                }
            }
            return res.Success;
        }

        /// <summary>
        /// Takes an already loaded header and scheme and registers them for editing without any
        /// download.
        /// </summary>
        public async Task SelectHeaderFromOnline(SchemeResponseHeader header, Scheme scheme)
        {
            _header = header;
            await SchemeModel.Current.AddHeaderForEdit(header, scheme);
            _idForExisting = header.Id;
        }

        /// <summary>
        /// Points DocumentationModel back at the header, so documentation added from now on belongs
        /// to the scheme response rather than to a single question.
        /// </summary>
        public void ReturnedToSchemeView()
        {
            DocumentationModel.Current.SetResponseId(_header.Id, DocumentationType.Scheme, true);
        }
        #endregion
        #region Answering
        /// <summary>
        /// Returns true only when it created and stored a new response for the selected question.
        /// With a response already selected it makes sure that response is stored, switches to edit
        /// mode and returns false. Both paths point DocumentationModel at the current response;
        /// without a header or list it returns false.
        /// </summary>
        public bool CreateResponse()
        {
            if (_header == null || _responses == null)
            {
                return false;
            }

            if (_currentResponseId == 0)
            {
                EditMode = false;
                _originalSkipEventRange = null;
                // The response's header id is the header's server id once it has one, otherwise
                // its local id.
                SchemeQuestionResponse newQ = new SchemeQuestionResponse
                {
                    HeaderId = _header.ServerId == 0 ? _header.Id : _header.ServerId,
                    QuestionId = SchemeModel.Current.SelectedQuestion.Id
                };

                newQ.Id = (int)SchemeManager.Current.SchemeQuestionResponseSave(newQ).Data;
                _responses.Add(newQ);
                _currentResponseId = newQ.Id;
                DocumentationModel.Current.SetResponseId(_currentResponseId, DocumentationType.SchemeQuestion, true);
                return true;
            }
            else
            {
                SchemeQuestionResponse r = _responses.FirstOrDefault(x => x.Id == _currentResponseId);
                if (r != null)
                {
                    // A selected response whose stored row cannot be found is saved again.
                    object exists = SchemeManager.Current.SchemeQuestionResponseGet(r).Data;
                    if (exists == null)
                    {
                        SchemeManager.Current.SchemeQuestionResponseSave(r);
                    }
                }

                EditMode = true;
                DocumentationModel.Current.SetResponseId(_currentResponseId, DocumentationType.SchemeQuestion, true);
                return false;
            }
        }

        /// <summary>
        /// Deletes responses from the question where the saved skip range starts up to the
        /// question's skip exit, or up to the last question when there is no exit; e.g. a range
        /// starting at index 2 with its exit at index 6 clears questions 2 through 6. With
        /// deleteCurrentResponse false the current response is kept. Without a saved range nothing
        /// happens.
        /// </summary>
        public void DeleteOldSkipEventResponses(bool deleteCurrentResponse)
        {
            if (_originalSkipEventRange.HasValue)
            {
                int fromIx = _originalSkipEventRange.Value.Item1;
                SchemeQuestion forId = SchemeModel.Current.SelectedScheme.Questions[fromIx];
                int toIx = 0;

                // An exit question not found in the scheme gives index -1, and the loop below then
                // deletes nothing.
                if (forId.SkipExitQuestionId != 0)
                {
                    toIx = SchemeModel.Current.SelectedScheme.Questions.FindIndex(x => x.Id == forId.SkipExitQuestionId);
                }
                else
                {
                    toIx = SchemeModel.Current.SelectedScheme.Questions.Count - 1;
                }

                List<SchemeQuestion> loopQuestions = SchemeModel.Current.SelectedScheme.Questions;
                // Responses are removed from the list only after the loop, because the Where
                // queries are still enumerating _responses inside it.
                List<SchemeQuestionResponse> toDelete = new List<SchemeQuestionResponse>();
                for (int i = _originalSkipEventRange.Value.Item1; i <= toIx; i++)
                {
                    SchemeQuestion question = loopQuestions[i];
                    IEnumerable<SchemeQuestionResponse> answered = deleteCurrentResponse ? _responses.Where(x => x.QuestionId == question.Id) : _responses.Where(x => (x.QuestionId == question.Id) && x.Id != _currentResponseId);
                    foreach (SchemeQuestionResponse item in answered)
                    {
                        SchemeManager.Current.SchemeQuestionResponseDelete(item.Id);
                        toDelete.Add(item);
                    }
                }

                foreach (SchemeQuestionResponse item in toDelete)
                {
                    _responses.Remove(item);
                }
            }
        }
        

        /// <summary>
        /// Replaces every response of the question with one skipped response holding an empty
        /// value, stored at once. ResponsesForQuestionId checks Skipped before the empty value, so
        /// this shows as skipped rather than not relevant.
        /// </summary>
        public void AnswerQuestionForSkipEvent(SchemeQuestion question)
        {
            List<SchemeQuestionResponse> toDelete = new List<SchemeQuestionResponse>();
            foreach (SchemeQuestionResponse item in _responses.Where(x => x.QuestionId == question.Id))
            {
                SchemeManager.Current.SchemeQuestionResponseDelete(item.Id);
                toDelete.Add(item);
            }

            // Removal waits until the query over _responses has finished enumerating.
            foreach (SchemeQuestionResponse item in toDelete)
            {
                _responses.Remove(item);
            }

            EditMode = false;
            SchemeQuestionResponse newQ = new SchemeQuestionResponse
            {
                HeaderId = _header.ServerId == 0 ? _header.Id : _header.ServerId,
                QuestionId = question.Id,
                AnswerDate = DateTime.Now,
                Skipped = true,
                Value = ""
            };

			newQ.Id = (int)SchemeManager.Current.SchemeQuestionResponseSave(newQ).Data;
			_responses.Add(newQ);
		}

        /// <summary>
        /// Picks the missing-answer text for the selected question's type; IsValid stays false, and
        /// a type not listed, such as ChooseProduct, leaves Message null.
        /// </summary>
        public ValidationMessage GetErrorMessage()
        {
            ValidationMessage validationMessage = default(ValidationMessage);
            switch (SchemeModel.Current.SelectedQuestion.AnswerType)
            {
                case SchemeQuestion.AnswerTypeEnum.Integer:
                case SchemeQuestion.AnswerTypeEnum.Decimal:
                case SchemeQuestion.AnswerTypeEnum.Text:
                case SchemeQuestion.AnswerTypeEnum.Date:
                case SchemeQuestion.AnswerTypeEnum.RegisterEquipment:
                case SchemeQuestion.AnswerTypeEnum.ChooseEquipment:
                case SchemeQuestion.AnswerTypeEnum.Time:
                case SchemeQuestion.AnswerTypeEnum.YesNo:
                case SchemeQuestion.AnswerTypeEnum.OkNotOk:
                case SchemeQuestion.AnswerTypeEnum.List:
                    validationMessage.Message = TextMustAnswerQuestion;
                    break;
                case SchemeQuestion.AnswerTypeEnum.Signature:
                    validationMessage.Message = TextNeedSignature;
                    break;
                case SchemeQuestion.AnswerTypeEnum.TakeImage:
                    validationMessage.Message = TextNeedImage;
                    break;
                case SchemeQuestion.AnswerTypeEnum.ChooseMultipleProducts:
                    validationMessage.Message = TextNeedProduct;
                    break;
                case SchemeQuestion.AnswerTypeEnum.KeyValue:
                    validationMessage.Message = TextMustAnswerQuestion;
                    break;
            }
            return validationMessage;
        }

        /// <summary>
        /// Runs its checks in order: required comment, then the validation intervals the answer
        /// falls in (mandatory comment or image, alerts, decimal form), then an interval that
        /// creates a task. The first check that fails or warns decides the result; with none it
        /// returns valid.
        /// </summary>
        public ValidationMessage CheckIfValid()
        {
            AnswerItem answer = Listener.OnValueNeeded();
            string realAnswer = answer.Answer;

            // A not-relevant answer skips the required-comment check.
            if (!answer.NotRelevant && SchemeModel.Current.SelectedQuestion.CommentRequired && string.IsNullOrWhiteSpace(answer.Comment))
            {
                return new ValidationMessage
                {
                    IsValid = false,
                    Message = TextCommentRequired
                };
            }
            

            // A null result means no validation interval applies, and the method goes straight to
            // the final valid result.
            var validIntervals = SchemeValidationHelper.ValidateQuestion(SchemeModel.Current.SelectedQuestion, realAnswer);
            if (validIntervals != null)
            {
                if (!answer.NotRelevant)
                {
                    // Only the first interval that demands a comment or a picture is checked, and
                    // a missing comment is reported before a missing image.
                    var found = validIntervals.FirstOrDefault(x => x.CommentMandatory || x.PictureMandatory);
                    if (found != null)
                    {
                        bool show = false;
                        string message = string.Empty;
                        if (found.CommentMandatory && string.IsNullOrWhiteSpace(answer.Comment))
                        {
                            message = TextCommentRequired;
                            show = true;
                        }
                        else if (found.PictureMandatory && DocumentationModel.Current.ImageCount == 0)
                        {
                            message = TextNeedImage;
                            show = true;
                        }

                        if (show)
                        {
                            return new ValidationMessage
                            {
                                IsValid = false,
                                Message = message
                            };
                        }
                    }
                    // Alerts do not block saving: the first alert text is returned with IsValid
                    // true and the ShowWarning event.
                    List<string> alerts = validIntervals.Where(x => x.Type == SchemeValidationRuleIntervalEvent.EventType.Alert).Select(x => x.Alert).ToList();
                    if (alerts.Count > 0)
                    {
                        return new ValidationMessage
                        {
                            IsValid = true,
                            Message = alerts.FirstOrDefault(),
                            Event = ValidationEvent.ShowWarning
                        };
                    }
                    // Decimal answers fail when they start or end with '.' or ',' or contain more
                    // than one of either; e.g. ",5", "5." and "1.2.3" fail, while "1,5" and
                    // "1.000,5" pass.
                    if (SchemeModel.Current.SelectedQuestion.AnswerType == SchemeQuestion.AnswerTypeEnum.Decimal && !(!realAnswer.Substring(0, 1).Equals(".") && !realAnswer.Substring(0, 1).Equals(",") && !realAnswer.Substring(realAnswer.Length - 1, 1).Equals(".") && !realAnswer.Substring(realAnswer.Length - 1, 1).Equals(",") && realAnswer.Count((char x) => x.Equals('.')) <= 1 && realAnswer.Count((char x) => x.Equals(',')) <= 1))
                    {
                        return new ValidationMessage
                        {
                            IsValid = false,
                            Message = TextManager.Current.Get("App.Alerts", "AlertAnswerIsInvalid")
                        };
                    }
                }
                // The task step runs even for not-relevant answers, unlike the checks above.
                SchemeValidationRuleIntervalEvent found2 = validIntervals.FirstOrDefault(x => x.Type == SchemeValidationRuleIntervalEvent.EventType.CreateTaskInApp);
                if (found2 != null)
                {
                    List<Model.Task> tasks;
                    // If a task ready for sync already exists for this response, no second one is
                    // prepared and the answer is valid.
                    if ((tasks = ((List<Model.Task>)Helper.Current.TaskReadyForSyncForResponse(_currentResponseId).Data)) != null && tasks.Count > 0)
                    {
                        return new ValidationMessage { IsValid = true };
                    }
                    // Stored codes are turned into their display texts for the task text; any
                    // other answer is used as it stands.
                    string answerTextForTask;
                    if (realAnswer.Equals("true"))
                    {
                        answerTextForTask = TextAnswerYes;
                    }
                    else if (realAnswer.Equals("false"))
                    {
                        answerTextForTask = TextAnswerNo;
                    }
                    else if (realAnswer.Equals("ok"))
                    {
                        answerTextForTask = TextAnswerOk;
                    }
                    else
                    {
                        answerTextForTask = (realAnswer.Equals("not_ok") ? TextAnswerNotOk : realAnswer);
                    }
                    // The task text is the question's template with the literal question-text and
                    // answer placeholders replaced by the question text and the answer text.
                    TextForTask = SchemeModel.Current.CurrentQuestion.AutoTaskText1.Replace("{spørgsmålsTekst}", SchemeModel.Current.CurrentQuestion.QuestionTxt).Replace("{besvarelsen}", answerTextForTask);
                    SchemeValidationRuleInterval interval;
                    // The task takes its priority from the status of the matching interval when
                    // that interval can be found.
                    if ((interval = SchemeValidationManager.Current.GetInterval(found2.IntervalId)) != null)
                    {
                        TaskModel.Current.PriorityId = interval.StatusId;
                    }
                    // With exactly one task menu item, an inactive item makes the answer invalid;
                    // otherwise DocumentationModel is pointed at the prepared task when
                    // documentation exists.
                    if (TaskModel.Current.PrepareForTaskFromScheme(_currentResponseId, found2.TaskMenuItemIds))
                    {
                        if (found2.TaskMenuItemIds.Count == 1)
                        {
                            int found3 = found2.TaskMenuItemIds.FirstOrDefault();
                            MenuItem menuItem;
                            if (((menuItem = (MenuItem)ProjectMenuManager.Get(found3).Data) != null && !menuItem.Active))
                            {
                                return new ValidationMessage
                                {
                                    IsValid = false,
                                    Message = TextManager.Current.Get("App.Alerts", "AlertTaskTypeNotActive")
                                };
                            }
                            int selectedDocId = DocumentationModel.Current.CurrentDocId;
                            if (DocumentationModel.Current.HasDocumentation)
                            {
                                DocumentationModel.Current.SetResponseId(TaskModel.Current.CurrentTaskId, DocumentationType.Task, true);
                            }
                        }
                        return new ValidationMessage
                        {
                            IsValid = true,
                            Event = ((found2.TaskMenuItemIds.Count == 1) ? ValidationEvent.ToTask : ValidationEvent.ToChooseTaskAppFunction)
                        };
                    }
                    // Reached when TaskModel could not prepare the task for the given menu items;
                    // the answer is then invalid.
                    return new ValidationMessage
                    {
                        IsValid = false,
                        Message = TextManager.Current.Get("App.Scheme", "AlertSchemeTaskNotOnProject")
                    };
                }
            }
            return new ValidationMessage { IsValid = true };
        }

        /// <summary>
        /// Writes the UI answer into the current response according to answer type, records
        /// autocomplete values, stamps status, comment and date, and updates storage. It needs a
        /// selected response and a listener, and clears Listener at the end.
        /// </summary>
        public void Save()
        {
            var answer = Listener.OnValueNeeded();
            SchemeQuestionResponse response = _responses.FirstOrDefault(x => x.Id == _currentResponseId);
            // Resetting the value first lets the generic branch below fire unless a date or time
            // parse has already filled it.
            response.Value = "";

            if (answer.Answer != null)
            {
                // Dates are stored in sortable yyyy-MM-ddTHH:mm:ss form; text that does not parse
                // leaves the value empty, and the generic branch then stores the raw text.
                if (SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.Date)
                {
                    DateTime d = default(DateTime);
                    if (DateTime.TryParse(answer.Answer, out d))
                    {
                        response.Value = d.ToString("s");
                    }
                }
                else if (SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.Time)
                {
                    DateTime d2 = default(DateTime);
                    // "07:45" becomes 7 hours 45 minutes added to the default DateTime and is
                    // stored in sortable form; text that does not split into exactly two parts is
                    // left for the generic branch.
                    string[] split = answer.Answer.Split(':', StringSplitOptions.None);
                    if (split.Length == 2)
                    {
                        TimeSpan time = new TimeSpan(int.Parse(split[0]), int.Parse(split[1]), 0);
                        d2 += time;
                        response.Value = d2.ToString("s");
                    }
                }
                else if (SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.Decimal && answer.Answer.Contains("."))
                {
                    // Decimal points become commas in this local copy, and the generic branch
                    // stores the copy, e.g. "2.5" is saved as "2,5".
                    answer.Answer = answer.Answer.Replace(".", ",");
                }
            }

            // Image and signature answers store a display text instead of the picture when any
            // image exists; with no image they fall through to the plain answer text.
            if (DocumentationModel.Current.ImageCount > 0 && SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.TakeImage)
            {
                response.Value = TextImageAdded;
            }
            else if (DocumentationModel.Current.ImageCount > 0 && SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.Signature)
            {
                response.Value = SignatureViewModel.Current.TextSigned;
            }
            else if (SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.ChooseMultipleProducts)
            {
                // Zero quantities are dropped and the rest stored as a JSON list of key/value
                // pairs, e.g. counts {12: 2, 15: 0} become [{"Key":12,"Value":2.0}]; the shared
                // product selection is then cleared for the next question.
                List<KeyValuePair<int, double>> products = new List<KeyValuePair<int, double>>();
                foreach (KeyValuePair<int, double> item in InspectionViewModel.Current.ProductCounts.Where(x => x.Value != 0))
                {
                    products.Add(item);
                }

                response.Value = JsonConvert.SerializeObject(products);
                InspectionViewModel.Current.ProductCounts.Clear();
                InspectionViewModel.Current.ProductGroupIds.Clear();
            }
            else if (SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.RegisterEquipment || SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.ChooseEquipment)
            {
                // The equipment id is stored as text, and the shared selection is cleared whether
                // or not one was chosen.
                if (InspectionViewModel.Current.CurrentEquipment != null)
                {
                    response.Value = InspectionViewModel.Current.CurrentEquipment.Id.ToString();
                }

                InspectionViewModel.Current.CurrentEquipment = null;
            }
            else if (SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.ChooseProduct)
            {
                response.Value = ((InspectionViewModel.Current.CurrentProduct == null) ? "" : InspectionViewModel.Current.CurrentProduct.Id.ToString());
                InspectionViewModel.Current.CurrentProduct = null;
            }
            else if (string.IsNullOrEmpty(response.Value))
            {
                response.Value = answer.Answer;
                SettingsManager.Current.CreateAutoCompletionValueForType(AutoCompletionTypes.Scheme, answer.Answer);
            }

            if (!string.IsNullOrWhiteSpace(answer.Comment))
            {
                SettingsManager.Current.CreateAutoCompletionValueForType(AutoCompletionTypes.Scheme | AutoCompletionTypes.Comment, answer.Comment);
            }

            // Both autocomplete lists are reloaded so the next question offers the values just
            // added.
            _answerAutoCompleteData = SettingsManager.Current.GetAutoCompletionValuesForType(AutoCompletionTypes.Scheme);
            _commentAutoCompleteData = SettingsManager.Current.GetAutoCompletionValuesForType(AutoCompletionTypes.Scheme | AutoCompletionTypes.Comment);

            // Not relevant overrides whatever was set above with an empty string, which
            // CurrentAnswer and ResponsesForQuestionId read back as not relevant.
            if (answer.NotRelevant)
            {
                response.Value = "";
            }

            // Status 5 when the header's status is 10, otherwise 1.
            response.StatusId = ((_header.StatusId == 10) ? 5 : 1);
            response.Comment = answer.Comment;
            response.AnswerDate = DateTime.Now;
            // The flag passed is true once the header is uploaded or partly uploaded.
            SchemeManager.Current.SchemeQuestionResponseUpdate(response, _header.StatusType == SchemeResponseHeaderStatusType.PartHeaderUploaded || _header.StatusType == SchemeResponseHeaderStatusType.Uploaded);
            // When DocumentationModel reports no documentation, its current record is deleted.
            if (!DocumentationModel.Current.HasDocumentation)
            {
                DocumentationModel.Current.Delete();
            }
            Listener = null;
        }

        /// <summary>
        /// Removes the current response; with remove true it also clears the responses covered by
        /// its skip range and drops it from the list. In all cases its documentation and stored row
        /// are deleted, the selection is reset, and the shared product choices are cleared.
        /// </summary>
        public void Delete(bool remove = true)
        {
            if (remove)
            {
                DeleteOldSkipEventResponses(true);
                _responses.Remove(_responses.FirstOrDefault(x => x.Id == _currentResponseId));
            }

            DocumentationModel.Current.Delete();
            SchemeManager.Current.SchemeQuestionResponseDelete(_currentResponseId);
            ClearResponse();
            InspectionViewModel.Current.ProductCounts.Clear();
            InspectionViewModel.Current.CurrentProduct = null;
        }

        /// <summary>
        /// If the list mixes status-1 responses with responses of status 5 or 3, only the status-3
        /// rows are deleted and the header is kept. Otherwise the header given by headerId (-1 for
        /// the current one) is cleared, its signature deleted, removed from SchemeModel, and
        /// deleted on the server when asked and it has a server id. Returns SchemeModel's removal
        /// result, or -1 when nothing was removed.
        /// </summary>
        public async Task<int> DeleteHeader(bool deleteFromServer = false, int headerId = -1)
        {
            int removeFrom = -1;
            if (_responses != null
                && (_responses.Any(x => x.StatusId == 5) || _responses.Any(x => x.StatusId == 3))
                && _responses.Any(x => x.StatusId == 1))
            {
                foreach (SchemeQuestionResponse item in _responses.Where(x => x.StatusId == 3))
                {
                    SchemeManager.Current.SchemeQuestionResponseDelete(item.Id);
                }
            }
            else
            {
                SchemeResponseHeader toDelete = ((headerId == -1) ? _header : SchemeModel.Current.Headers.FirstOrDefault(x => x.Id == headerId));
                if (toDelete != null)
                {
                    Helper.Current.SchemeResponseClear(toDelete.Id);
                    SignatureViewModel.Current.DeleteSignature(toDelete.Id);
                    removeFrom = SchemeModel.Current.RemoveResponse(toDelete.Id);
                    if (toDelete.ServerId != 0 & deleteFromServer)
                    {
                        await Helper.Current.SchemeResponseHeaderDeleteOnServer(toDelete);
                    }
                }
            }
            // State is cleaned up on both paths.
            CleanUp(true);
            return removeFrom;
        }

        /// <summary>
        /// Resets the selection while remembering the old id for LastResponse; a following
        /// CreateResponse will then create a new response.
        /// </summary>
        public void ClearResponse()
        {
            EditMode = false;
            _lastResponseId = _currentResponseId;
            _currentResponseId = 0;
            DocumentationModel.Current.CleanUp(false);
        }

        public SchemeQuestionResponse ResponseById(int id)
        {
            return _responses.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Turns each response of the question into a display row: skipped first, then blank values
        /// as not relevant, then formatted by answer type. Answer dates use the "dd-MM-yyy HH:mm"
        /// pattern.
        /// </summary>
        public List<ResponseItem> ResponsesForQuestionId(int questionId)
        {
            // The question comes from SchemeManager, with the selected scheme's questions as the
            // fallback.
            SchemeQuestion q = SchemeManager.Current.GetQuestionFromId(questionId);
            if (q == null)
            {
                q = SchemeModel.Current.SelectedScheme.Questions.FirstOrDefault(x => x.Id == questionId);
            }

            List<ResponseItem> responses = new List<ResponseItem>();
            foreach (SchemeQuestionResponse newQ in _responses.Where(x => x.QuestionId == questionId))
            {
                if (newQ.Skipped)
                {
                    responses.Add(new ResponseItem
                    {
                        Answer = TextSkipped,
                        Id = newQ.Id
                    });
                    continue;
                }
                if (string.IsNullOrWhiteSpace(newQ.Value))
                {
                    responses.Add(new ResponseItem
                    {
                        Answer = TextNotRelevant,
                        Id = newQ.Id
                    });
                    continue;
                }
                switch (q.AnswerType)
                {
                    case SchemeQuestion.AnswerTypeEnum.RegisterEquipment:
                    case SchemeQuestion.AnswerTypeEnum.ChooseEquipment:
                        {
                            // A non-numeric or zero id shows the no-equipment text; an id that no
                            // longer resolves shows fixed text that depends on whether the
                            // equipment was chosen or registered.
                            int id = 0;
                            int.TryParse(newQ.Value, out id);
                            if (id != 0)
                            {
                                Equipment newEq = ProductManager.Current.GetEquipment(id);
                                if (newEq != null)
                                {
                                    responses.Add(new ResponseItem
                                    {
                                        Id = newQ.Id,
                                        Answer = newEq.Name,
                                        DateString = newQ.AnswerDate.ToString("dd-MM-yyy HH:mm")
                                    });
                                }
                                else
                                {
                                    responses.Add(new ResponseItem
                                    {
                                        Id = newQ.Id,
                                        Answer = ((q.AnswerType == SchemeQuestion.AnswerTypeEnum.ChooseEquipment) ? "Materiel valgt" : "Materiel oprettet"),
                                        DateString = newQ.AnswerDate.ToString("dd-MM-yyy HH:mm")
                                    });
                                }
                            }
                            else
                            {
                                responses.Add(new ResponseItem
                                {
                                    Id = newQ.Id,
                                    Answer = TextErrorNoEquipment,
                                    DateString = newQ.AnswerDate.ToString("dd-MM-yyy HH:mm")
                                });
                            }
                            break;
                        }
                    case SchemeQuestion.AnswerTypeEnum.ChooseMultipleProducts:
                        try
                        {
                            // Text that does not parse as a product list shows the no-product
                            // text, and a JSON null adds no row at all.
                            List<KeyValuePair<int, double>> pr = JsonConvert.DeserializeObject<List<KeyValuePair<int, double>>>(newQ.Value);
                            if (pr != null)
                            {
                                responses.Add(new ResponseItem
                                {
                                    Id = newQ.Id,
                                    Answer = TextManager.Current.Get("App.SchemeQuestionList", "ProductsSelected"),
                                    DateString = newQ.AnswerDate.ToString("dd-MM-yyy HH:mm")
                                });
                            }
                        }
                        catch
                        {
                            responses.Add(new ResponseItem
                            {
                                Id = newQ.Id,
                                Answer = TextErrorNoProduct,
                                DateString = newQ.AnswerDate.ToString("dd-MM-yyy HH:mm")
                            });
                        }
                        break;
                    case SchemeQuestion.AnswerTypeEnum.ChooseProduct:
                        {
                            int id = 0;
                            int.TryParse(newQ.Value, out id);
                            if (id != 0)
                            {
                                Product pr = ProductManager.Current.GetProduct(id);
                                responses.Add(new ResponseItem
                                {
                                    Id = newQ.Id,
                                    Answer = pr?.Name ?? TextErrorNoProduct,
                                    DateString = newQ.AnswerDate.ToString("dd-MM-yyy HH:mm")
                                });
                            }
                            else
                            {
                                responses.Add(new ResponseItem
                                {
                                    Id = newQ.Id,
                                    Answer = TextErrorNoProduct,
                                    DateString = newQ.AnswerDate.ToString("dd-MM-yyy HH:mm")
                                });
                            }
                            break;
                        }
                    // List answers are stored with '|' between the choices, e.g. "a|b" is shown as
                    // "a, b".
                    case SchemeQuestion.AnswerTypeEnum.List:
                        responses.Add(new ResponseItem
                        {
                            Id = newQ.Id,
                            Answer = newQ.Value.Replace("|", ", "),
                            DateString = newQ.AnswerDate.ToString("dd-MM-yyy HH:mm")
                        });
                        break;
                    // Date and time values were stored by Save in sortable form and are parsed
                    // back for display.
                    case SchemeQuestion.AnswerTypeEnum.Date:
                        responses.Add(new ResponseItem
                        {
                            Id = newQ.Id,
                            Answer = (!string.IsNullOrWhiteSpace(newQ.Value) ? DateTime.Parse(newQ.Value).ToLongDateString() : ""),
                            DateString = newQ.AnswerDate.ToString("dd-MM-yyy HH:mm")
                        });
                        break;
                    case SchemeQuestion.AnswerTypeEnum.Time:
                        responses.Add(new ResponseItem
                        {
                            Id = newQ.Id,
                            Answer = (!string.IsNullOrWhiteSpace(newQ.Value) ? DateTime.Parse(newQ.Value).ToString("HH:mm") : ""),
                            DateString = newQ.AnswerDate.ToString("dd-MM-yyy HH:mm")
                        });
                        break;
                    case SchemeQuestion.AnswerTypeEnum.KeyValue:
						// A JSON object is shown as one "key: value" line per pair, each preceded
						// by a newline, with true and false replaced by the yes and no texts. Any
						// other text, and an empty object, is shown unchanged because value is
						// only reassigned inside the loop.
						string value = newQ.Value;
						if (TryParseJSON(value))
						{
							Dictionary<string, string> keyValuePairs = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
							string body = "";
							foreach (KeyValuePair<string, string> keyValuePair in keyValuePairs)
							{
								string newValue = keyValuePair.Value;

								if (keyValuePair.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase))
								{
									newValue = TextManager.Current.Get("App.General", "Yes");
								}
								else if (keyValuePair.Value.Equals("false", StringComparison.InvariantCultureIgnoreCase))
								{
									newValue = TextManager.Current.Get("App.General", "No");
								}

								body += "\n" + keyValuePair.Key + ": " + newValue;
								value = body;
							}
						}
						responses.Add(new ResponseItem
						{
							Id = newQ.Id,
							Answer = value,
							DateString = newQ.AnswerDate.ToString("dd-MM-yyy HH:mm")
						});
						break;
					// Answer codes true, false, ok and not_ok are shown as their display texts;
					// anything else is shown as stored.
					default:
						responses.Add(new ResponseItem
						{
							Id = newQ.Id,
							Answer = ((newQ.Value != null) ? (newQ.Value.Equals("true") ? TextAnswerYes : (newQ.Value.Equals("false") ? TextAnswerNo : (newQ.Value.Equals("ok") ? TextAnswerOk : (newQ.Value.Equals("not_ok") ? TextAnswerNotOk : newQ.Value)))) : newQ.Value),
							DateString = newQ.AnswerDate.ToString("dd-MM-yyy HH:mm")
						});
						break;
                }
            }
            return responses;
        }

        /// <summary>
        /// Skipped responses count as answered here.
        /// </summary>
        public bool CheckIfQuestionIsAnswered(int questionId)
        {
            return ResponsesCountForQuestionId(questionId) > 0;
        }

        public bool CheckIfQuestionIsAnsweredAndSkipped(int questionId)
        {
            return _responses.Count((SchemeQuestionResponse x) => x.QuestionId == questionId && x.Skipped) > 0;
        }

        /// <summary>
        /// An index past the end is clamped to the last question, e.g. 12 with 10 questions checks
        /// index 9.
        /// </summary>
        public bool QuestionIsSkipped(int questionIndex)
        {
            while (questionIndex > SchemeModel.Current.SelectedScheme.Questions.Count - 1)
            {
                questionIndex--;
            }

            SchemeQuestion q = SchemeModel.Current.SelectedScheme.Questions[questionIndex];
            return CheckIfQuestionIsAnsweredAndSkipped(q.Id);
        }

        /// <summary>
        /// Only a JSON object counts; arrays, plain values and null input all give false.
        /// </summary>
        private bool TryParseJSON(string json)
        {
            try
            {
                JObject.Parse(json);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// withSkipped false leaves out the skipped placeholders created by
        /// AnswerQuestionForSkipEvent.
        /// </summary>
        public int ResponsesCountForQuestionId(int questionId, bool withSkipped = true)
        {
            if (_responses == null)
            {
                return 0;
            }

            if (withSkipped)
            {
                return _responses.Count(x => x.QuestionId == questionId);
            }

            return _responses.Count(x => x.QuestionId == questionId && !x.Skipped);
        }

        /// <summary>
        /// Makes a response current; id 0 picks the first response of the selected question,
        /// leaving none selected if it has none. It then selects the matching question, points
        /// documentation at the response, snapshots value and comment for AnswerChanged, records
        /// the skip range, and reloads product selections for product questions.
        /// </summary>
        public void SelectResponse(int responseId = 0, bool serverUpdate = false)
        {
            if (_responses != null)
            {
                // Snapshots are cleared first, so a selection that finds no response leaves
                // AnswerChanged false.
                _originalAnswer = null;
                _originalComment = null;
                if (responseId == 0)
                {
                    SchemeQuestionResponse firstIfAny = _responses.FirstOrDefault(x => x.QuestionId == SchemeModel.Current.SelectedQuestion.Id);
                    responseId = ((firstIfAny != null) ? firstIfAny.Id : 0);
                }

                _currentResponseId = responseId;
                if (_currentResponseId != 0)
                {
                    // The response's question is selected first; the checks below read the current
                    // question and answer type from SchemeModel.
                    SchemeModel.Current.SelectQuestionById(_responses.FirstOrDefault(x => x.Id == _currentResponseId).QuestionId);
                    DocumentationModel.Current.SetResponseId(_currentResponseId, DocumentationType.SchemeQuestion, true);
                    SchemeQuestionResponse response = _responses.FirstOrDefault(x => x.Id == _currentResponseId);
                    if (response != null)
                    {
                        // A server update records the response as its own parent.
                        if (serverUpdate)
                        {
                            response.ParentSchemeQuestionResponseId = response.Id;
                        }

                        _originalAnswer = response.Value;
                        _originalComment = response.Comment;
                        _originalSkipEventRange = null;
                        if (SchemeModel.Current.HasSkipEvents)
                        {
                            SchemeQuestion question = SchemeModel.Current.CurrentQuestion;
                            var responseAnswer = response.Value;
                            Dictionary<string, int> skipEvents = question.SkipsOnTriggers;
                            int index = SchemeModel.Current.SelectedScheme.Questions.FindIndex(x => x.Id == question.Id);
                            // A null value cannot be used as a dictionary key, so it is checked
                            // before ContainsKey.
                            if (skipEvents != null && responseAnswer != null && skipEvents.ContainsKey(responseAnswer))
                            {
                                // The saved range ends at the question the current answer skips
                                // to. With no matching trigger the end is 0, as in
                                // SkipEventHasChanged.
                                int toIndex = SchemeModel.Current.SelectedScheme.Questions.FindIndex(y => y.Id == skipEvents[responseAnswer]);
                                _originalSkipEventRange = (index, toIndex);
                            }
                            else
                            {
                                _originalSkipEventRange = (index, 0);
                            }
                        }

                        if (!string.IsNullOrEmpty(response.Value) && SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.ChooseMultipleProducts)
                        {
                            // The shared counts are cleared and refilled from the stored JSON,
                            // including ids whose product is no longer found.
                            InspectionViewModel.Current.ProductCounts.Clear();
                            List<KeyValuePair<int, double>> productCounts = JsonConvert.DeserializeObject<List<KeyValuePair<int, double>>>(response.Value);
                            Dictionary<string, double> productDictionary = new Dictionary<string, double>();
                            foreach (KeyValuePair<int, double> item in productCounts)
                            {
                                Product getProd = ProductManager.Current.GetProduct(item.Key);
                                if (getProd != null)
                                {
                                    productDictionary.Add(getProd.Name, item.Value);
                                }

                                InspectionViewModel.Current.ProductCounts.Add(item.Key, item.Value);
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(response.Value) && SchemeModel.Current.SelectedQuestionAnswerType == SchemeQuestion.AnswerTypeEnum.ChooseProduct)
                        {
                            // A value that is not a number leaves the current product unchanged,
                            // because the exception is swallowed.
                            try
                            {
                                Product prod = ProductManager.Current.GetProduct(int.Parse(response.Value));
                                InspectionViewModel.Current.CurrentProduct = prod;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps an index into the option list the UI showed back to an exit mode by comparing
        /// texts; an out-of-range index or the cancel text gives Cancel.
        /// </summary>
        public ExitMode SaveOptionSelect(int index, bool forInspectionSaving = false)
        {
            string[] options = forInspectionSaving ? SaveOptionsForSavingInspection : SaveOptions;
            if (index >= 0 && index < options.Length)
            {
                string selected = options[index];
                if (selected.Equals(GeneralTexts.TextSaveOnServer))
                {
                    // An equipment inspection without a note gets the note step before the server
                    // save.
                    if (_currentEquipmentId != 0 && !_noteSet)
                    {
                        return ExitMode.AddEquipmentAdministrationInspectionNote;
                    }

                    return ExitMode.Server;
                }

                if (selected.Equals(GeneralTexts.TextSaveLocally))
                {
                    return ExitMode.Local;
                }

                if (selected.Equals("Inspection"))
                {
                    return ExitMode.ShowInspectionNote;
                }
            }

            return ExitMode.Cancel;
        }

        /// <summary>
        /// Creates stored responses for questions that have a default value and no response yet,
        /// filling merge fields much like DefaultValue. With a scheme given it first runs Begin for
        /// that scheme, which starts a new header unless an existing header id is set.
        /// </summary>
        public async Task AnswerWithDefaultValue(Scheme scheme = null)
        {
            if (scheme != null)
            {
                await Begin(scheme.Id);
            }
            List<SchemeQuestion> questionsWithDefault = (scheme == null) ? SchemeModel.Current.SelectedScheme.Questions.Where((SchemeQuestion x) => !string.IsNullOrWhiteSpace(x.DefaultValue) && !_responses.Any((SchemeQuestionResponse y) => y.Id == x.Id)).ToList() : scheme.Questions.Where((SchemeQuestion x) => !string.IsNullOrWhiteSpace(x.DefaultValue) && !_responses.Any((SchemeQuestionResponse y) => y.Id == x.Id)).ToList();
            // Questions that already have a response are excluded here by their QuestionId.
            foreach (SchemeQuestion notAnsweredQuestion in questionsWithDefault.Where((SchemeQuestion q) => !_responses.Any((SchemeQuestionResponse x) => x.QuestionId == q.Id)))
            {
                SchemeQuestionResponse newQ = new SchemeQuestionResponse();
                string value = notAnsweredQuestion.DefaultValue;
                BranoVikUser usr = LoginHelper.Current.User;
                Project prg = ProjectModel.Current.SelectedMasterProject;
                // Without a master project, contact placeholders are left for the final strip and
                // address, zip and city become empty; unlike DefaultValue, a zip of "0" is kept.
                if (prg != null)
                {
                    foreach (Contact ext in prg.Contacts.Where((Contact x) => x.Type == Contact.ContactType.OrganisationExternal))
                    {
                        if (ext.TypeName != null && value.Contains("{" + ext.TypeName.ToLower().Replace(" ", "_") + "}"))
                        {
                            value = value.Replace("{" + ext.TypeName.ToLower().Replace(" ", "_") + "}", ext.Name);
                        }
                    }
                }

                value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldCompanyName"), usr.CompanyName);
                value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldActiveUser"), usr.Name);
                value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectName"), ProjectModel.Current.SelectedProject.Name);
                value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectAddress"), prg?.Address ?? "");
                value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectZipCode"), prg?.Zip ?? "");
                value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectCity"), prg?.City ?? "");
                value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectDescription"), ProjectModel.Current.SelectedProject.Description);
                value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectStart"), ProjectModel.Current.SelectedProject.Start.ToString("dd-MM-yyyy"));
                value = value.Replace("{aktiv_bruger}", LoginHelper.Current.User.Name);
                if (ProjectModel.Current.SelectedProject.End.HasValue)
                {
                    value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectEnd"), (ProjectModel.Current.SelectedProject.End.Value.Year != 1) ? ProjectModel.Current.SelectedProject.End.Value.ToString("dd-MM-yyyy") : "");
                }

                // Every remaining placeholder is stripped, including the not-relevant token that
                // DefaultValue keeps.
                value = Regex.Replace(value, "{(.*?)}", "", RegexOptions.CultureInvariant);
                newQ.QuestionId = notAnsweredQuestion.Id;
                newQ.Value = value;
                newQ.HeaderId = ((_header.ServerId != 0) ? _header.ServerId : _header.Id);
                newQ.AnswerDate = DateTime.Now;
                // Created through Helper; on success the id is set and the response updated with
                // status 1 before it joins the list, and on failure the question stays unanswered.
                Result res = Helper.Current.ResponseCreate(newQ);
                if (res.Success)
                {
                    newQ.Id = (int)res.Data;
                    newQ.StatusId = 1;
                    Helper.Current.ResponseUpdate(newQ);
                    _responses.Add(newQ);
                }
            }
        }

        /// <summary>
        /// Headers not yet uploaded or partly uploaded become ReadyForUpload when every question is
        /// answered and PartNotUploaded otherwise; the header is stored either way.
        /// </summary>
        public void UpdateHeaderWithStatusForDefaultValue()
        {
            if (_header.StatusType != SchemeResponseHeaderStatusType.Uploaded && _header.StatusType != SchemeResponseHeaderStatusType.PartHeaderUploaded)
            {
                _header.StatusType = (SchemeModel.Current.AllAnswered(_responses) ? SchemeResponseHeaderStatusType.ReadyForUpload : SchemeResponseHeaderStatusType.PartNotUploaded);
            }
            Helper.Current.SchemeResponseHeaderUpdate(_header);
        }

        /// <summary>
        /// Stores the header with its name, partial-upload flag and status, marks its responses
        /// with status 3, notifies listeners, creates an inspection log entry in -1 mode, informs
        /// the task or comment model, and cleans up unless told not to. Returns false without a
        /// header or selected scheme, or when the header update fails.
        /// </summary>
        public async Task<bool> SaveLocally(bool cleanUp = true)
        {
            // The location text is added to autocomplete even when there is no header to save.
            await SettingsManager.Current.CreateAutoCompletionValueForTypeAsync(AutoCompletionTypes.Location | AutoCompletionTypes.Scheme, LocationModel.Current.Text);
            bool success = false;
            if (_header != null && SchemeModel.Current.SelectedScheme != null)
            {
                // Partial upload is never allowed in inspection mode.
                _header.PartialUploadAllowed = SchemeModel.Current.SelectedScheme.AllowPartialAnswers && !InInspectionMode;
                // The header is named after the location text, or after the scheme name and
                // today's date when no location was entered.
                if (string.IsNullOrEmpty(LocationModel.Current.Text))
                {
                    _header.Name = SchemeModel.Current.SelectedSchemeName + "_" + DateTime.Now.ToString("dd-MM-yyyy");
                }
                else
                {
                    _header.Name = LocationModel.Current.Text;
                }

                List<Signature> signatures = SchemeManager.Current.GetSignaturesOnSchemeResponse(_header.Id);

                // The status is recalculated only for headers with a non-zero status id that are
                // not uploaded or partly uploaded.
                if (_header.StatusId != 0 && _header.StatusType != SchemeResponseHeaderStatusType.Uploaded && _header.StatusType != SchemeResponseHeaderStatusType.PartHeaderUploaded)
                {
                    _header.StatusType = (SchemeModel.Current.AllAnswered(_responses) ? SchemeResponseHeaderStatusType.ReadyForUpload : SchemeResponseHeaderStatusType.PartNotUploaded);
                }

                Result res = Helper.Current.SchemeResponseHeaderUpdate(_header);
                // The predefined checkpoint is linked to the header whether or not the update
                // succeeded.
                if (_header.PredefinedCheckPointId != 0)
                {
                    await PredefinedCheckpointManager.UpdateWithSchemeResponseId(_header.PredefinedCheckPointId, _header.Id);
                }

                if (res.Success)
                {
                    // Responses get status 3 unless the header has status 10 or the response
                    // itself has status 10 or 8.
                    if (_header.StatusId != 10)
                    {
                        foreach (SchemeQuestionResponse item in _responses)
                        {
                            if (item.StatusId != 10 && item.StatusId != 8)
                            {
                                item.StatusId = 3;
                                SchemeManager.Current.SchemeQuestionResponseUpdate(item);
                            }
                        }
                    }

                    // Listeners are told the scheme was saved, with log entry id 0 and the stored
                    // status id.
                    ViewModelMessageController.TriggerCallback(typeof(QuestionResponseViewModel), ActionType.AnsweredScheme, new ViewModelMessageController.ViewModelResult { Success = true }
                                .AddData(LOG_ENTRY_ID_KEY, 0)
                                .AddData(STATUS_ID_KEY, _currentStatusId));

                    // In -1 mode a local log entry with status -2 is created for the equipment and
                    // its id stored on the header.
                    if (_currentLogEntryId == -1)
                    {
                        EquipmentLogEntry newEntry = new EquipmentLogEntry()
                        {
                            Note = _currentNote,
                            EquipmentId = _currentEquipmentId,
                            StatusId = -2,
                            SchemeResponseHeaderId = _header.Id,
                            Created = DateTime.Now,
                            User = LoginHelper.Current.User.Name,
                            UserId = LoginHelper.Current.UserId,
                            Type = EquipmentLogEntryType.Inspection
                        };

                        _header.EquipmentLogEntryId = ProductManager.Current.CreateEquipmentLogEntry(newEntry);
                    }
                    
                    // Task mode reports the saved scheme to the comment model when one is set,
                    // otherwise to TaskModel.
                    if (SchemeModel.Current.Mode == SchemeMode.FromTask)
                    {
                        if (CommentModel != null)
                        {
                            CommentModel.SchemeSaved(_header.SchemeId, _header.Id);
                        }
                        else
                        {
                            TaskModel.Current.SchemeSaved(_header.SchemeId, _header.Id);
                        }
                    }

                    // A response started from a drawing adds its location points to the drawing
                    // overview.
                    if (DrawingOverviewModel.Current.CreateFromDrawing)
                    {
                        LocationModel.Current.AddPointsToDrawingOverview();
                    }

                    await ProjectModel.Current.ClearCountsForSelectedProject();
                    MenuItemModel.Current.ShouldRefresh = true;
                    if (cleanUp)
                    {
                        CleanUp(true);
                    }
                }

                success = res.Success;
            }

            return success;
        }

        /// <summary>
        /// Saves locally first without cleanup, then uploads the header on a worker thread while
        /// relaying chunk progress through OnUploadState. Returns the upload's success, and cleanup
        /// runs only on success.
        /// </summary>
        public async Task<bool> SaveOnline(bool cleanUp = true)
        {
            await SettingsManager.Current.CreateAutoCompletionValueForTypeAsync(AutoCompletionTypes.Location | AutoCompletionTypes.Scheme, LocationModel.Current.Text);
            // Subscribed before the local save and removed after the upload, so progress events
            // are relayed only for this call.
            Helper.Current.OnChunk += OnChunk;
            await SaveLocally(cleanUp: false);

            Result result = null;
            await Task.Run(async () =>
            {
                // In -1 mode the header's log entry id is replaced by one created through
                // EquipmentAdministrationHelper before upload.
                if (_currentLogEntryId == -1)
                {
                    _header.EquipmentLogEntryId = await Helpers.NewArchitecture.EquipmentAdministrationHelper.CreateInspectionLogEntry(_currentEquipmentId, _currentNote);
                }

                // A storage project id fills in a missing project id, and is reset to 0 whether it
                // was used or not.
                if (StorageProjectId > 0 && _header.ProjectId == 0)
                {
                    _header.ProjectId = StorageProjectId;
                }

                StorageProjectId = 0;

                result = await Helper.Current.SchemeHeaderUpload(_header, 1, 1);
            });

            Helper.Current.OnChunk -= OnChunk;

            if (result.Success)
            {
                // Data that is not an int throws inside the try and is ignored, leaving ServerId
                // as it was.
                try
                {
                    if (result.Data != null)
                    {
                        ServerId = (int)result.Data;
                    }
                }
                catch {  }

                await ProjectModel.Current.ClearCountsForSelectedProject();
                MenuItemModel.Current.ShouldRefresh = true;
                // A positive log entry id sends the callback with log entry 0 and the status id;
                // -1 mode sends it without data.
                if (_currentLogEntryId > 0)
                {
                    ViewModelMessageController.TriggerCallback(typeof(QuestionResponseViewModel), ActionType.AnsweredScheme, new ViewModelMessageController.ViewModelResult { Success = true }
                                .AddData(LOG_ENTRY_ID_KEY, 0)
                                .AddData(STATUS_ID_KEY, _currentStatusId));
                }
                else if (_currentLogEntryId == -1)
                {
                    ViewModelMessageController.TriggerCallback(typeof(QuestionResponseViewModel), ActionType.AnsweredScheme, new ViewModelMessageController.ViewModelResult { Success = true });
                }

                if (cleanUp)
                {
                    CleanUp(true);
                }
            }

            return result.Success;

        }

        /// <summary>
        /// Reports an unfinished log-entry session with Success false and the real log entry id and
        /// status; nothing is sent outside log-entry mode.
        /// </summary>
        public void ExitLogEntryModeIfNeeded()
        {
            if (_currentLogEntryId != 0)
            {
                ViewModelMessageController.TriggerCallback(typeof(QuestionResponseViewModel), ActionType.AnsweredScheme, new ViewModelMessageController.ViewModelResult { Success = false }
                            .AddData(LOG_ENTRY_ID_KEY, _currentLogEntryId)
                            .AddData(STATUS_ID_KEY, _currentStatusId));
            }
        }

        /// <summary>
        /// A response with an added photo gets a fixed display text as its value.
        /// </summary>
        public void OnPhotoAdded()
        {
            SchemeQuestionResponse r = _responses?.FirstOrDefault(x => x.Id == _currentResponseId);
            if (r != null)
            {
                r.Value = TextManager.Current.Get("App.SchemeQuestion", "SeeDocumentation");
            }
        }

        /// <summary>
        /// Counts files when the state has any and types otherwise; e.g. file 2 of 5 formats the
        /// XOutOfY text with 2 and "5 " plus the type's name, plural when the total is above 1.
        /// Done is true only at 100 percent on the last item.
        /// </summary>
        protected void OnChunk(UploadState state)
        {
            if (OnUploadState != null)
            {
                int nr = 0;
                int nrOf = 0;
                if (state.TotalOfFiles > 0)
                {
                    nr = state.TotalOfFiles;
                    nrOf = state.CurrentFileNumber;
                }
                else
                {
                    nr = state.NumberOfTypes;
                    nrOf = state.CurrentTypeNumber;
                }

                OnUploadState(new UploadMessage
                {
                    Progress = (int)state.Procent,
                    Title = "",
                    Message = string.Format(DocumentationModel.Current.TextXOutOfY, nrOf, nr.ToString() + " " + state.Type.GetName(nr > 1)),
                    Done = ((int)state.Procent == 100 && nrOf == nr)
                });
            }
        }

        /// <summary>
        /// Restricts InspectionViewModel to the selected question's product groups; Reset receives
        /// true when the question lists no product groups, and its result is returned.
        /// </summary>
        public bool SetupForMultipleProducts()
        {
            InspectionViewModel.Current.IncludeEquipmentWithoutScheme = true;
            InspectionViewModel.Current.ProductGroupIds.Clear();
            InspectionViewModel.Current.ProductGroupIds.AddRange(SchemeModel.Current.SelectedQuestion.ProductGroupIds);
            return InspectionViewModel.Current.Reset(SchemeModel.Current.SelectedQuestion.ProductGroupIds.Count == 0);
        }

        /// <summary>
        /// Stores the note for the inspection log entry and sets the flag SaveOptionSelect checks.
        /// </summary>
        public void EquipmentAdministrationAddNote(string note)
        {
            _currentNote = note;
            _noteSet = true;
        }

        /// <summary>
        /// Deletes the documentation items at indices 0 and 1 of DocumentationModel, in that order.
        /// </summary>
        public void DeleteSignature()
        {
            DocumentationModel.Current.DeleteForIndex(0, false);
            DocumentationModel.Current.DeleteForIndex(1, false);
        }

        public SignatureOptions SelectSignatureOption(int index)
        {
            if (index >= 0 && index < SignatureOptionStrings.Length)
            {
                string selected = SignatureOptionStrings[index];
                if (selected.Equals(TextEditSignature))
                {
                    return SignatureOptions.Edit;
                }
                else if (selected.Equals(TextDeleteSignature))
                {
                    return SignatureOptions.Delete;
                }
            }

            return SignatureOptions.Cancel;
        }

        /// <summary>
        /// Picks the colour with the lowest Priority value among the responses' validation colours,
        /// e.g. priorities 3, 1, 2 choose the one with 1, and the first found wins a tie. With no
        /// colour at all the inspection response is left unchanged.
        /// </summary>
        private void UpdateColor()
        {
            ServicePriorityColor selectedColor = null;
            foreach (SchemeQuestionResponse item in _responses)
            {
                ServicePriorityColor response = SchemeValidationHelper.ValidateForColor(item);
                if (selectedColor == null && response != null)
                {
                    selectedColor = response;
                }
                else if (response != null && response.Priority < selectedColor.Priority)
                {
                    selectedColor = response;
                }
            }

            if (selectedColor != null)
            {
                InspectionViewModel.Current.CurrentResponse.Color = selectedColor.Color;
                InspectionViewModel.Current.UpdateTaskEquipmentResponse();
            }
        }

        /// <summary>
        /// Uploads through Current, then colours the inspection response, links it to the server id
        /// and marks it done. The equipment inspection's dates and planning are updated online and
        /// stored, the inspection response is saved online and all state is reset. Returns false
        /// only when the upload fails.
        /// </summary>
        public async Task<bool> SaveOnlineForInspection()
        {
            if (_header != null)
            {
                // Current may be the other instance after SwitchInstance; the upload runs on
                // whichever instance Current returns.
                if (!await Current.SaveOnline(false))
                {
                    return false;
                }
                UpdateColor();
                InspectionViewModel.Current.CurrentResponse.SchemeResponseHeaderId = ServerId;
                InspectionViewModel.Current.CurrentResponse.Done = true;
            }

            if (EquipmentInspectionToUpdate != null)
            {
                InspectionViewModel.Current.CurrentEquipmentId = EquipmentInspectionToUpdate.EquipmentId;
                // Inspections from tasks that were not auto-created stop being planned once
                // inspected.
                if (EquipmentInspectionTask != null && !EquipmentInspectionTask.AutoCreate)
                {
                    EquipmentInspectionToUpdate.IsPlanned = false;
                }

                EquipmentInspectionToUpdate.LastInspected = DateTime.Now;

                var list = new List<EquipmentInspection>();
                list.Add(EquipmentInspectionToUpdate);
                var inspection = list;
                var result = await Helpers.NewArchitecture.EquipmentAdministrationHelper.UpdateEquipmentInspections(inspection);
                ProductManager.Current.SaveAllEquipmentInspections(inspection, result);
            }

            await InspectionViewModel.Current.SaveTaskEquipmentResponseOnline();
            InInspectionMode = false;
            CleanUp(false);
            SchemeModel.Current.CleanUp();
            await InspectionViewModel.Current.UpdateFromOnline();
            return true;
        }

        /// <summary>
        /// Local counterpart of SaveOnlineForInspection: with a header, Done follows
        /// AllQuestionsAnswered; without one, Done is true. The equipment inspection is stored
        /// locally only.
        /// </summary>
        public async Task SaveLocallyForInspection()
        {
            if (_header != null)
            {
                await SaveLocally(cleanUp: false);
                UpdateColor();
                InspectionViewModel.Current.CurrentResponse.SchemeResponseHeaderId = _header.Id;
                InspectionViewModel.Current.CurrentResponse.Done = AllQuestionsAnswered;
            }
            else
            {
                InspectionViewModel.Current.CurrentResponse.Done = true;
            }

            if (EquipmentInspectionToUpdate != null)
            {
                InspectionViewModel.Current.CurrentEquipmentId = EquipmentInspectionToUpdate.EquipmentId;
                if (EquipmentInspectionTask != null && !EquipmentInspectionTask.AutoCreate)
                {
                    EquipmentInspectionToUpdate.IsPlanned = false;
                }

                EquipmentInspectionToUpdate.LastInspected = DateTime.Now;

                var list = new List<EquipmentInspection>();
                list.Add(EquipmentInspectionToUpdate);
                var inspections = list;

                ProductManager.Current.SaveAllEquipmentInspections(inspections);

            }

            InspectionViewModel.Current.SaveTaskEquipmentResponse();
            InInspectionMode = false;
            CleanUp();
            SchemeModel.Current.CleanUp();
        }

        /// <summary>
        /// Resets log-entry, equipment, note and predefined state, empties the response list, drops
        /// the header and server id, and clears the shared documentation, drawing, location,
        /// inspection and signature selections. EditMode, InInspectionMode and Listener are left as
        /// they are.
        /// </summary>
        public void CleanUp(bool withInspection = true)
        {
            _currentLogEntryId = 0;
            _currentEquipmentId = 0;
            _currentEquipmentName = null;
            _noteSet = false;
            _currentNote = null;
            _currentStatusId = 0;
            PredefinedData = (0, 0, false);
            if (_responses != null)
            {
                // Clear empties the list in place, so a header whose Questions list was adopted in
                // Begin loses its responses as well.
                _responses.Clear();
            }

            _currentResponseId = 0;
            DocumentationModel.Current.Listener = null;
            DocumentationModel.Current.CleanUp(false);
            DrawingOverviewModel.Current.ChosenDrawing = null;
            DrawingOverviewModel.Current.CurrentDrawing = null;
            LocationModel.Current.CleanUp();
            InspectionViewModel.Current.CurrentEquipment = null;
            InspectionViewModel.Current.CurrentEquipmentFieldList = null;
            InspectionViewModel.Current.SelectedEquipmentList = null;
            SignatureViewModel.Current.CleanUp();
            _idForExisting = 0;
            ServerId = 0;
            _header = null;
            PlacementTextForTask = "";
        }
        #endregion
    }
}
