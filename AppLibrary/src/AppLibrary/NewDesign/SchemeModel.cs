/*
 * Holds the state behind the scheme screens: the lightweight scheme list, its folder tree, the
 * chosen scheme with its questions grouped into sections, the current question and the in-progress
 * response headers. Load fetches the minimal scheme data, folders and last-answered dates, then
 * LoadHeaders fetches the headers. Titles, descriptions, badges and index lookups all apply the
 * same folder filter to minimalSchemes, so a row index means the same scheme in each of them only
 * while selectedFolderId is unchanged. SelectScheme runs the control-amount, predefined and
 * enterprise checks before building the sections, and SelectQuestion and NextQuestion then move
 * through the questions. Two lazily created instances share this shape; SwitchInstance flips which
 * one Current returns, and CleanUp resets most of the state of the active one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.Service.NewDesign;

namespace AppLibrary.NewDesign {
	using Task = System.Threading.Tasks.Task;
	/// <summary>
	/// The constructor is private, so instances come only from the Current property.
	/// </summary>
	public class SchemeModel
	{
		private static SchemeModel _current;
		private static SchemeModel _secondInstance;
		/// <summary>
		/// When true, Current returns _secondInstance instead of _current. Each instance keeps its
		/// own state, so switching back returns the earlier instance as it was left.
		/// </summary>
		private static bool _useSecondInstance = false;

		/// <summary>
		/// Creates the instance picked by _useSecondInstance the first time it is read, then
		/// returns that same object on every later read until SwitchInstance flips the flag.
		/// </summary>
		public static SchemeModel Current
		{
			get
			{
				if (_useSecondInstance)
				{
					if (_secondInstance == null)
					{
						_secondInstance = new SchemeModel();
					}
					return _secondInstance;
				}
				if (_current == null)
				{
					_current = new SchemeModel();
				}
				return _current;
			}
		}

		/// <summary>
		/// Filled by SelectScheme when the scheme requires an enterprise, narrowed to one entry by
		/// SelectEntreprise, and cleared by SelectScheme in every other case.
		/// </summary>
		public List<Entreprise> PossibleEntreprises { get; set; } = new List<Entreprise>();

		/// <summary>
		/// Maps a scheme id to the date of its latest response. Load fills it only when offline
		/// mode is off, so offline the map stays empty and SchemeDescriptions adds no date line.
		/// </summary>
		private Dictionary<int, DateTime?> lastAnsweredDates;
		/// <summary>
		/// Null until Load succeeds. SchemeTitles replaces it with a sorted copy, so every
		/// index-based lookup below reads schemes in that sorted order.
		/// </summary>
		private List<MinimalSchemeData> minimalSchemes;
		/// <summary>
		/// Full schemes, filled by AnswerAllWithDefaultValue, AddScheme and, in FromInspection
		/// mode, by ShouldShowDefaultAnswerIcon.
		/// </summary>
		private List<Scheme> schemes;
		/// <summary>
		/// The folder-filtered view of minimalSchemes. Each index-based method recomputes it before
		/// use, so it reflects only the most recent call.
		/// </summary>
		private List<MinimalSchemeData> filteredSchemes;
		/// <summary>
		/// Folders that directly hold a scheme, plus their ancestors, so the tree can be walked
		/// down from the root to each of them.
		/// </summary>
		private List<SchemeFolder> schemeFolders;
		/// <summary>
		/// Id of the open folder; 0 is the root.
		/// </summary>
		private int selectedFolderId;
		private int selectedQuestionId;
		private SchemeQuestion currentQuestion;
		private List<FieldItem> fieldItems;
		/// <summary>
		/// Path of opened folder ids. BackInFolderStructure pops it to find the parent folder.
		/// </summary>
		private Stack<int> ids;
		private Scheme selectedScheme;
		/// <summary>
		/// Sections built by SelectScheme or SetScheme and exposed as Sections. A section with id 0
		/// holds the questions that have no section.
		/// </summary>
		private List<SchemeSection> questions;
		private List<SchemeQuestion> schemeQuestions;
		private List<SchemeQuestionSection> schemeSections;
		/// <summary>
		/// With predefinedAnswered, this decides whether SelectScheme returns Predefined again;
		/// ClearPredefinedSettings resets both flags.
		/// </summary>
		private bool hasAskedForPredefined;
		private bool predefinedAnswered;
		private List<SchemeResponseHeader> headers;
		/// <summary>
		/// True while headerItems reflects headers. LoadHeaders and CleanUp set it to false so
		/// CurrentResponses rebuilds its rows.
		/// </summary>
		private bool loaded;
		private List<HeaderItem> headerItems;
		/// <summary>
		/// Folder id that _titles was built for. Load and CleanUp set it to -1, which differs from
		/// the root id 0, so the next read of SchemeTitles rebuilds.
		/// </summary>
		private int _lastFolderId;
		private List<string> _titles;

		private SchemeModel()
		{
		}

        /// <summary>
        /// Each expression-bodied text property looks up its localized text on every read.
        /// </summary>
        public string TextBack => TextManager.Current.Get("App.General", "Back");
        /// <summary>
        /// Unlike the properties around it, this is a field, so its text is looked up once when the
        /// instance is created.
        /// </summary>
        public string TextFurtherDetails = TextManager.Current.Get("App.SchemeQuestionList", "OptionControlPoints");

        public string TextNowCreating => TextManager.Current.Get("App.General", "YouAreNowCreatingA");

        public string TextQuestionsAnswered => TextManager.Current.Get("App.Scheme", "QuestionsAnswered");

        public string TextSchemeAnswered => TextManager.Current.Get("App.Scheme", "SchemeAnswered");

        public string TextContinueResponse => TextManager.Current.Get("App.Scheme", "ContinueResponse");

        public string TextNoSchemes => TextManager.Current.Get("App.Alerts", "AlertNoSchemesOnAppFunction");

        public string TextNoSchemeResponses => TextManager.Current.Get("App.Alerts", "AlertNoSchemeResponsesOnAppFunction");

        public string TextNoOngoingResponses => TextManager.Current.Get("App.Alerts", "AlertNoResponses");

        public string TextSeeOwnResponses => TextManager.Current.Get("App.Scheme", "OptionSeeOwn");

        public string TextSeeAllResponses => TextManager.Current.Get("App.Scheme", "OptionSeeAll");

        public string TextShowOnDrawing => TextManager.Current.Get("App.Scheme", "ShowOnDrawing");

        public string TextScheme => TextManager.Current.Get("App.General", "Scheme");

        public string TextNoSection => TextManager.Current.Get("App.SchemeQuestionList", "NoSection");

        public string TextSelectScheme => TextManager.Current.Get("App.General", "SelectScheme");

        public string TextNotEditOnlineResponses => TextManager.Current.Get("App.Alerts", "AlertCantEditOnlineResponses");

        public string TextSchemeFolders => TextManager.Current.Get("App.Scheme", "SchemeFolders");

        public string TextNoFurtherDetails => TextManager.Current.Get("App.Alerts", "AlertNoFurtherDetails");

        public string TextTitleSchemeLastAnswered => TextManager.Current.Get("App.Scheme", "TitleLastAnswered");

        public string TextAnswerQuestions => TextManager.Current.Get("App.SchemeQuestion", "AnswerQuestion");

        public string TextTitle => TextManager.Current.Get("App.Scheme", "Title");

        public string TextSaveResponse => TextManager.Current.Get("App.Scheme", "SaveResponse");

        public string TextSchemeOverview => TextManager.Current.Get("App.Scheme", "SchemeOverview");

        public string TextSchemes => TextManager.Current.Get("App.Scheme", "Schemes");

        public string TextResponses => TextManager.Current.Get("App.Scheme", "Responses");

        public string TextLastUpdated => TextManager.Current.Get("App.Scheme", "LastUpdated");

        public string TextAnswerWithDefaultValues => TextManager.Current.Get("App.SchemeList", "AlertAnswerAllWithDefaultValues");

        public string TextSaveOnServer => TextManager.Current.Get("App.Scheme", "SaveOnServer");

        public string TextDetails => TextManager.Current.Get("App.SchemeQuestion", "Details");

        public string TextControlPlan => TextManager.Current.Get("App.ControlPlan", "Title");

        public string TextAdditionalInformation => TextManager.Current.Get("App.SchemeQuestion", "AdditionalInformation");

        public string TextAlertControlAmountReached => TextManager.Current.Get("App.SchemeList", "AlertControlAmountReached");

        public string TextAlertControlAmountReachedWithLocal => TextManager.Current.Get("App.SchemeList", "AlertControlAmountReachedWithLocal");

        public string TextControlAmount => TextManager.Current.Get("App.SchemeList", "ControlAmount");

        /// <summary>
        /// Static, so callers can read these texts without going through Current.
        /// </summary>
        public static string TextAlertSendEmail => TextManager.Current.Get("App.Scheme", "AlertSendEmail");

        public static string TextLastModifiedBy => TextManager.Current.Get("App.Scheme", "LastModifiedBy");

        /// <summary>
        /// Flips which instance Current returns; neither instance is reset.
        /// </summary>
        public static void SwitchInstance()
        {
            _useSecondInstance = !_useSecondInstance;
        }

		/// <summary>
		/// Indexes minimalSchemes directly, with no folder filter, so the index must come from the
		/// unfiltered list; it needs Load to have run first.
		/// </summary>
		public int GetSchemeIdByIndex(int index)
		{
			return minimalSchemes[index].Id;
		}

        /// <summary>
        /// Builds the options from the selected menu item's flags, in a fixed order. For example,
        /// with AllowSeeOwn true and AllowSeeAll false the result is SeeOwn, ShowOnDrawing,
        /// FurtherDetails. ShowOnDrawing is gated by the same AllowSeeOwn flag as SeeOwn, and
        /// FurtherDetails is always added last.
        /// </summary>
        public string[] SchemeLongPressOptions
        {
            get
            {
                List<string> list = new List<string>();
                if (MenuItemModel.Current.SelectedMenuItem.AllowSeeOwn)
                {
                    list.Add(TextSeeOwnResponses);
                }

                if (MenuItemModel.Current.SelectedMenuItem.AllowSeeAll)
                {
                    list.Add(TextSeeAllResponses);
                }

                if (MenuItemModel.Current.SelectedMenuItem.AllowSeeOwn)
                {
                    list.Add(TextShowOnDrawing);
                }
                list.Add(TextFurtherDetails);

                return list.ToArray();
            }
        }

        /// <summary>
        /// Maps an index back to an option by comparing localized texts, so the index must come
        /// from the same list the user saw. Out-of-range indexes return Cancel. SeeOwn and SeeAll
        /// also set DrawingOverviewModel's ShowAll flag as a side effect.
        /// </summary>
        public SchemeLongPressOption SelectedSchemeLongPressOption(int index)
        {
            if (index >= 0 && index < SchemeLongPressOptions.Length)
            {
                string option = SchemeLongPressOptions[index];

                if (option.Equals(TextSeeOwnResponses))
                {
                    DrawingOverviewModel.Current.ShowAll = false;
                    return SchemeLongPressOption.SeeOwn;
                }
                else if (option.Equals(TextSeeAllResponses))
                {
                    DrawingOverviewModel.Current.ShowAll = true;
                    return SchemeLongPressOption.SeeAll;
                }
                else if (option.Equals(TextShowOnDrawing))
                {
                    return SchemeLongPressOption.ShowOnDrawing;
                }
                else if (option.Equals(TextFurtherDetails))
                {
                    return SchemeLongPressOption.FurtherDetails;
                }
            }
            return SchemeLongPressOption.Cancel;
        }

        public SchemeMode Mode { get; set; }
        public bool ShowAll { get; set; }
        /// <summary>
        /// Child folders of the open folder. It never returns null: when schemeFolders is null it
        /// gives an empty list.
        /// </summary>
        List<SchemeFolder> currentFolders => schemeFolders?.Where(x => x.ParentId == selectedFolderId)?.ToList() ?? new List<SchemeFolder>();
        public SchemeQuestion CurrentQuestion => currentQuestion;
        /// <summary>
        /// Builds a new list of options from the current question on every read, so it needs a
        /// current question.
        /// </summary>
        public List<AnswerOptionItem> CurrentAnswerOptions => currentQuestion.AnswerList.Select(x => new AnswerOptionItem() { Id = x.Id, Text = x.Text }).ToList();
        public Scheme SelectedScheme => selectedScheme;
        bool? _hasSkipEvents;
        /// <summary>
        /// Reads a null _hasSkipEvents as false; CleanUp sets it back to null.
        /// </summary>
        public bool HasSkipEvents
        {
            get
            {
                if (_hasSkipEvents == null)
                {
                    return false;
                }
                return (bool)_hasSkipEvents;
            }
        }

        /// <summary>
        /// Builds one uncategorized group first, when there are comments without a positive
        /// category id, and then one group for each entry of DefaultCommentsCategories in order. A
        /// category gets a group even when it has no comments, in which case its Comments list is
        /// empty.
        /// </summary>
        public List<CategoryItem> CurrentComments
        {
            get
            {
                List<CategoryItem> items = new List<CategoryItem>();
                if (currentQuestion.DefaultComments.Any(x => x.CategoryId <= 0))
                {
                    items.Add(new CategoryItem()
                    {
                        Name = GeneralTexts.TextNotInCategory,
                        Comments = currentQuestion.DefaultComments.Where(x => x.CategoryId == 0).Select(x => new CommentItem()
                        {
                            Name = x.Value
                        }).ToList()
                    });
                }
                foreach (SchemeQuestionsDefaultCommentCategory category in currentQuestion.DefaultCommentsCategories)
                {
                    items.Add(new CategoryItem()
                    {
                        Name = category.Name,
                        Comments = currentQuestion.DefaultComments.Where(x => x.CategoryId == category.Id).Select(x => new CommentItem()
                        {
                            Name = x.Value
                        }).ToList()
                    });
                }
                return items;
            }
        }

        /// <summary>
        /// When a menu item is selected, its AllowAnswerAllWithDefaultValue flag decides, except in
        /// FromInspection mode, which forces true and adds selectedScheme to schemes. Once allowed,
        /// it checks the full schemes for any question with a default value, and falls back to the
        /// HasDefaultValue flags of minimalSchemes when no full schemes are held. With no menu item
        /// selected the flag check is skipped.
        /// </summary>
        public bool ShouldShowDefaultAnswerIcon
        {
            get
            {
                if (MenuItemModel.Current.SelectedMenuItem != null)
                {
                    bool allowed = MenuItemModel.Current.SelectedMenuItem.AllowAnswerAllWithDefaultValue;
                    if (Current.Mode == SchemeMode.FromInspection)
                    {
                        allowed = true;
                        if (schemes == null)
                        {
                            schemes = new List<Scheme>();
                        }
                        schemes.Add(selectedScheme);
                    }
                    if (!allowed)
                    {
                        return false;
                    }
                }
                if (schemes != null && schemes.Count > 0)
                {
                    return schemes.Any(x => x.Questions.Any(y => !String.IsNullOrEmpty(y.DefaultValue)));
                }
                else if (minimalSchemes != null)
                {
                    return minimalSchemes.Any(x => x.HasDefaultValue);
                }
                return false;
            }
        }

        /// <summary>
        /// True only when a scheme is selected and it has at least one field value.
        /// </summary>
        public bool ShouldShowControlPlanButtonForScheme()
        {
            return SelectedScheme != null && SelectedScheme.SchemeFieldValues != null && SelectedScheme.SchemeFieldValues.Count > 0;
        }

        /// <summary>
        /// Combines the general icon rule with a check that the selected scheme itself has at least
        /// one question with a default value.
        /// </summary>
        public bool ShouldShowDefaultAnswerIconForScheme
        {
            get
            {
                return selectedScheme != null && ShouldShowDefaultAnswerIcon && selectedScheme.Questions.Any(x => !String.IsNullOrEmpty(x.DefaultValue));
            }
        }

        public bool LockOnSignature => selectedScheme != null && selectedScheme.LockAnswerWithSignature;

        public bool AllowPartialAnswers => selectedScheme != null && selectedScheme.AllowPartialAnswers;

        public bool HasDefaultComments => currentQuestion.DefaultComments != null && currentQuestion.DefaultComments.Count > 0;

        public bool QuestionAllowsMultipleAnswers => currentQuestion.AllowMultipleAnswers;

        public bool ShowNotRelevant => currentQuestion.EnableNotRelevantOption;

        public bool ShowBarcode => currentQuestion.EnableBarcode;

        public SchemeQuestion SelectedQuestion => currentQuestion;

        public string SelectedSchemeName => selectedScheme?.Name;

        public SchemeQuestion.AnswerTypeEnum SelectedQuestionAnswerType => currentQuestion.AnswerType;

        /// <summary>
        /// Prefixes the question number unless the scheme excludes numbers. For example, QuestionNo
        /// 4 with text "Is it dry?" gives "4. Is it dry?".
        /// </summary>
        public string SelectedQuestionTitle
        {
            get
            {
                if (!selectedScheme.ExcludeQuestionNumbers)
                {
                    return currentQuestion.QuestionNo.ToString() + ". " + currentQuestion.QuestionTxt;
                }
                return currentQuestion.QuestionTxt;
            }
        }

        /// <summary>
        /// SectionId 0 means the question has no section, which gives an empty title. Otherwise the
        /// name comes from the selected scheme's section with the matching id.
        /// </summary>
        public string CurrentSectionTitle
        {
            get
            {
                if (currentQuestion.SectionId == 0)
                {
                    return "";
                }
                return selectedScheme.Sections.FirstOrDefault(x => x.Id == currentQuestion.SectionId).Name;
            }
        }

        public List<FieldItem> FieldItems => fieldItems;

        public List<SchemesQuestionFieldValue> TotalFieldItems { get; private set; }

        public bool HasFielditems => TotalFieldItems != null && TotalFieldItems.Count > 0;

        /// <summary>
        /// Lists the available detail options in a fixed order: control plan, details, then
        /// additional information. The list is empty when none applies. Detail help is checked
        /// against the master project of the selected project.
        /// </summary>
        public string[] QuestionDetailOptions
        {
            get
            {
                bool hasDetail = CurrentQuestion.HasHelp(ProjectModel.Current.SelectedProject.MasterProjectId);
                bool hasAdditional = CurrentQuestion.SchemesQuestionFieldValues.Count > 0;
                bool hasControlPlan = ShouldShowControlPlanButtonForScheme();
                List<String> list = new List<string>();

                if (hasControlPlan)
                {
                    list.Add(TextControlPlan);
                }
                if (hasDetail)
                {
                    list.Add(TextDetails);
                }
                if (hasAdditional)
                {
                    list.Add(TextAdditionalInformation);
                }
                return list.ToArray();
            }
        }

        /// <summary>
        /// Reads the options into a local once, so the bounds check and the text lookup use the
        /// same snapshot. Unknown or out-of-range indexes give None.
        /// </summary>
        public QuestionDetailType SelectQuestionDetailType(int index)
        {
            string[] options = QuestionDetailOptions;
            if (index >= 0 && index < options.Length)
            {
                string option = options[index];

                if (option.Equals(TextControlPlan))
                {
                    return QuestionDetailType.ControlPlan;
                }
                else if (option.Equals(TextDetails))
                {
                    return QuestionDetailType.Details;
                }
                else if (option.Equals(TextAdditionalInformation))
                {
                    return QuestionDetailType.AdditionalInformation;
                }
            }
            return QuestionDetailType.None;
        }

        public List<SchemeSection> Sections => questions;

        /// <summary>
        /// Flattens the sections into one list, with each section row placed before its questions.
        /// The section row is left out only when the single section present has id 0. For example,
        /// one no-section group with 3 questions gives 3 rows, while two sections give 2 section
        /// rows plus their questions.
        /// </summary>
        public List<QuestionListItem> SectionedItems
        {
            get
            {
                List<QuestionListItem> list = new List<QuestionListItem>();
                foreach (SchemeSection sec in Sections)
                {
                    if (Sections.Count > 1 || sec.Id != 0)
                    {
                        list.Add(sec);
                    }

                    foreach (QuestionItem q in sec.Questions)
                    {
                        list.Add(q);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// With answered false, it keeps questions that are unanswered or allow multiple answers;
        /// with answered true, it keeps only answered ones. A section with no kept questions is
        /// dropped together with its row. When skip events are on, only the question
        /// QuestionResponseViewModel names as the next to answer is marked selectable, in every
        /// section.
        /// </summary>
        public List<QuestionListItem> SectionItemsForMode(bool answered)
        {
            bool hasSkipEvents = HasSkipEvents;
            var firstNoAnswerQuestionId = QuestionResponseViewModel.Current.CurrentQuestionIdToAnswer;

            List<QuestionListItem> list = new List<QuestionListItem>();
            foreach (SchemeSection sec in Sections)
            {

                List<QuestionItem> itemList = sec.Questions.Where(x => (!answered ? (x.AllowMultiple || !QuestionResponseViewModel.Current.CheckIfQuestionIsAnswered(x.Id)) : QuestionResponseViewModel.Current.CheckIfQuestionIsAnswered(x.Id))).ToList();

                if (hasSkipEvents)
                {
                    for (int i = 0; i < sec.Questions.Count; i++)
                    {
                        var item = sec.Questions[i];
                        item.Selectable = item.Id == firstNoAnswerQuestionId;
                        sec.Questions[i] = item;
                    }
                }

                if (itemList.Count > 0)
                {
                    if (Sections.Count > 1 || sec.Id != 0)
                    {
                        list.Add(sec);
                    }

                    foreach (QuestionItem q in itemList)
                    {
                        list.Add(q);
                    }
                }
            }
            return list;
        }

        public bool HeadersLoaded { get; set; }

        public List<SchemeResponseHeader> Headers => headers;

        /// <summary>
        /// Walks the headers in order and uploads each one whose scheme allows partial answers or
        /// whose distinct answered question ids match the scheme's question count. A partial header
        /// is given status 7 before it is uploaded. For example, a header with 3 of 5 questions
        /// answered in a scheme without partial answers is skipped, and the result becomes
        /// NotAllUploaded, while the loop still uploads the remaining headers one at a time.
        /// </summary>
        public async Task<HeaderUploadResult> UploadAll()
        {
            var res = HeaderUploadResult.AllUploaded;
            foreach (SchemeResponseHeader header in headers)
            {
                Scheme scheme = SchemeManager.Current.GetSchemeById(header.SchemeId);
                if (scheme.AllowPartialAnswers || header.Questions.Select(x => x.QuestionId).Distinct().Count() == scheme.Questions.Count)
                {
                    if (scheme.AllowPartialAnswers)
                    {
                        if (header.Questions.Select(x => x.QuestionId).Distinct().Count() < scheme.Questions.Count)
                        {
                            header.StatusId = 7;
                        }
                    }
                    await Helper.Current.SchemeHeaderUploadNew(header, 1, 1, false);
                }
                else
                {
                    res = HeaderUploadResult.NotAllUploaded;
                }
            }
            return res;
        }

        /// <summary>
        /// Neither upload method in this class returns Error.
        /// </summary>
        public enum HeaderUploadResult
        {
            Error = 0,
            AllUploaded = 1,
            NotAllUploaded = 2
        }

        /// <summary>
        /// Checks only the first header for each scheme id; later headers of the same scheme are
        /// skipped and do not affect the result. All checks and status changes happen in the first
        /// loop, and only then are the valid headers uploaded one after another.
        /// </summary>
        public async Task<HeaderUploadResult> UploadAllDefaultValue()
        {
            var res = HeaderUploadResult.AllUploaded;
            List<SchemeResponseHeader> validResponsesToAddDefaultsTo = new List<SchemeResponseHeader>();
            List<int> schemeIdsTried = new List<int>();
            foreach (SchemeResponseHeader header in headers)
            {

                if (!schemeIdsTried.Contains(header.SchemeId))
                {
                    schemeIdsTried.Add(header.SchemeId);
                    Scheme scheme = SchemeManager.Current.GetSchemeById(header.SchemeId);
                    if (scheme.AllowPartialAnswers || header.Questions.Select(x => x.QuestionId).Distinct().Count() == scheme.Questions.Count)
                    {
                        if (scheme.AllowPartialAnswers)
                        {
                            if (header.Questions.Select(x => x.QuestionId).Distinct().Count() < scheme.Questions.Count)
                            {
                                header.StatusId = 7;
                            }
                        }
                        validResponsesToAddDefaultsTo.Add(header);
                    }
                    else
                    {
                        res = HeaderUploadResult.NotAllUploaded;
                    }
                }
            }
            foreach (SchemeResponseHeader header in validResponsesToAddDefaultsTo)
            {
                await Helper.Current.SchemeHeaderUploadNew(header, 1, 1, false);
            }
            return res;
        }

        /// <summary>
        /// Returns the removed row's former index, or 0 when the id is not found or there are no
        /// rows. A result of 0 therefore means either that the first row was removed or that
        /// nothing was.
        /// </summary>
        public int RemoveResponse(int id)
        {
            if (headerItems != null)
            {
                int index = 0;
                HeaderItem h = headerItems.FirstOrDefault(x => x.Id == id);
                if (h.Id != 0)
                {
                    index = headerItems.IndexOf(h);
                    headerItems.Remove(h);
                }
                return index;
            }
            return 0;
        }

        /// <summary>
        /// Builds the rows once per header load and then returns the cached headerItems until
        /// loaded is cleared. User names are looked up once per user id within each build. Scheme
        /// data comes from minimalSchemes, or from the full scheme when the header's scheme is
        /// missing there.
        /// </summary>
        public List<HeaderItem> CurrentResponses
        {
            get
            {
                Dictionary<int, String> tempNames = new Dictionary<int, string>();
                if (headers == null)
                {
                    return new List<HeaderItem>();
                }
                if (!loaded)
                {
                    if (headerItems != null)
                    {
                        headerItems.Clear();
                    }
                    else
                    {
                        headerItems = new List<HeaderItem>();
                    }

                    foreach (SchemeResponseHeader header in headers)
                    {
                        String lastModifiedBy = null;
                        if (tempNames.ContainsKey(header.UserId))
                        {
                            lastModifiedBy = tempNames[header.UserId];
                        }
                        else
                        {
                            lastModifiedBy = OtherUserManager.Current.GetFullNameById(header.UserId);
                            tempNames.Add(header.UserId, lastModifiedBy);
                        }

                        // The nullable holds null when minimalSchemes is null, and a default value
                        // with Id 0 when no scheme matched, which is why both cases are checked.
                        MinimalSchemeData? minimalScheme = minimalSchemes?.FirstOrDefault(x => x.Id == header.SchemeId);
                        if (!minimalScheme.HasValue || minimalScheme.Value.Id == 0)
                        {
                            var scheme = SchemeManager.Current.GetSchemeById(header.SchemeId);
                            if (scheme != null)
                            {
                                // Assigns a Scheme to a MinimalSchemeData? variable, which relies
                                // on an implicit conversion from Scheme.
                                minimalScheme = scheme;
                            }
                        }

                        // Upload is allowed when at least one response has a status below 9 and
                        // either partial answers are allowed or the distinct answered questions
                        // reach the total. For example, responses to questions 1, 1, 2 and 3 form
                        // 3 groups, so with a total of 4 the header is not uploadable unless
                        // partial answers are allowed.
                        bool allowToUpload =
                           minimalScheme != null && header.Questions.Any(x => x.StatusId < 9) &&
                           (minimalScheme.Value.AllowPartialAnswers ||
                           header.Questions
                           .GroupBy(x => x.QuestionId)
                           .Where(x => x.FirstOrDefault() != null)
                           .Select(x => x.FirstOrDefault()).ToList().Count >= minimalScheme.Value.TotalQuestionCount);

                        // Counts distinct question ids, so several answers to one question count
                        // once.
                        var answeredQuestions = header.Questions
                            .GroupBy(x => x.QuestionId)
                            .Where(x => x.FirstOrDefault() != null)
                            .Select(x => x.FirstOrDefault()).ToList().Count;

                        HeaderItem item = new HeaderItem()
                        {
                            Id = header.Id,
                            SchemeId = header.SchemeId,
                            HasForUpload = minimalScheme != null ? allowToUpload : false,
                            AnsweredQuestions = answeredQuestions,
                            TotalQuestions = minimalScheme != null ? minimalScheme.Value.TotalQuestionCount : 0,
                            LastModified = header.Date,
                            LastModifiedBy = lastModifiedBy,
                            Name = header.Name
                        };
                        headerItems.Add(item);
                        // Re-sorts newest first after each add, so the final order is by
                        // LastModified, descending.
                        headerItems = headerItems.OrderByDescending(x => x.LastModified.Ticks).ToList();
                    }
                    loaded = true;
                }
                return headerItems;
            }
        }

        /// <summary>
        /// QuestionNo is 1-based, so question 1 gives index 0.
        /// </summary>
        public int SelectedQuestionIndex => currentQuestion.QuestionNo - 1;

        /// <summary>
        /// Gives 0 when no scheme is selected.
        /// </summary>
        public int QuestionCount => selectedScheme?.Questions.Count ?? 0;

        /// <summary>
        /// Uses the same filter as SchemeTitles, so the index of a title row maps to the same
        /// scheme. Without folders, the whole sorted list is used.
        /// </summary>
        public int GetSchemeIdForCurrentStructureByIndex(int index)
        {
            if (!ProjectModel.Current.ShowSchemeFolders)
            {
                return minimalSchemes[index].Id;
            }
            var list = selectedFolderId == 0 ? minimalSchemes.Where(x => x.FolderIds == null || x.FolderIds.Length == 0).ToList() : minimalSchemes.Where(x => x.FolderIds != null && x.FolderIds.Contains(selectedFolderId)).ToList();
            return list[index].Id;
        }

        /// <summary>
        /// Caches _titles per folder through _lastFolderId. Without folders, the list is rebuilt
        /// only when _lastFolderId is not 0, after which it is set to 0. In the root, titles carry
        /// a "Number. " prefix, while inside a folder they show only the name. For example, Number
        /// "2" and Name "Fire" give "2. Fire" in the root but "Fire" inside a folder.
        /// </summary>
        public List<String> SchemeTitles
        {
            get
            {
                if (minimalSchemes != null)
                {
                    // Stores the sorted list back, so every later index lookup reads schemes in
                    // the same order as these titles.
                    minimalSchemes = SortSchemeTitles(minimalSchemes);
                    if (!ProjectModel.Current.ShowSchemeFolders)
                    {
                        if (_lastFolderId != 0)
                        {
                            _lastFolderId = 0;
                            _titles = minimalSchemes.Select(x => (String.IsNullOrWhiteSpace(x.Number) ? "" : x.Number + ". ") + x.Name).ToList();
                        }
                    }
                    else if (_lastFolderId != selectedFolderId)
                    {
                        _lastFolderId = selectedFolderId;
                        _titles = selectedFolderId != 0 ? minimalSchemes.Where(x => x.FolderIds != null && x.FolderIds.Contains(selectedFolderId)).Select(x => x.Name).ToList() : minimalSchemes.Where(x => x.FolderIds == null || x.FolderIds.Length == 0).Select(x => (String.IsNullOrWhiteSpace(x.Number) ? "" : x.Number + ". ") + x.Name).ToList();
                    }
                    return _titles;
                }
                return new List<string>();
            }
        }

        /// <summary>
        /// Puts schemes with a number first, ordered by Number as a string, and then the unnumbered
        /// ones in their existing order. Because this is a string sort, "10" comes before "2".
        /// </summary>
        private List<MinimalSchemeData> SortSchemeTitles(List<MinimalSchemeData> listToSort)
        {
            List<MinimalSchemeData> list = new List<MinimalSchemeData>();
            List<MinimalSchemeData> hasNumberlist = new List<MinimalSchemeData>();
            List<MinimalSchemeData> hasNoNumberlist = new List<MinimalSchemeData>();
            foreach (MinimalSchemeData item in listToSort)
            {
                if (!string.IsNullOrWhiteSpace(item.Number))
                {
                    hasNumberlist.Add(item);
                }
                else
                {
                    hasNoNumberlist.Add(item);
                }
            }

            hasNumberlist = hasNumberlist.OrderBy(o => o.Number).ToList();
            foreach (MinimalSchemeData item in hasNumberlist)
            {
                list.Add(item);
            }
            foreach (MinimalSchemeData item in hasNoNumberlist)
            {
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Each entry is the description plus, when a last-answered date exists, the localized text
        /// formatted with that date as dd-MM-yyyy HH:mm. A blank line separates the two parts only
        /// when the description is not blank. Rows follow the same filter and the order that
        /// SchemeTitles stored, so they line up with the titles. Load must have run first, because
        /// that is where lastAnsweredDates is set.
        /// </summary>
        public List<String> SchemeDescriptions
        {
            get
            {
                if (minimalSchemes != null)
                {
                    if (!ProjectModel.Current.ShowSchemeFolders)
                    {
                        return minimalSchemes.Select(x => { return x.Description + (lastAnsweredDates.ContainsKey(x.Id) && lastAnsweredDates[x.Id].HasValue ? ((String.IsNullOrWhiteSpace(x.Description) ? "" : "\n\n") + String.Format(TextTitleSchemeLastAnswered, lastAnsweredDates[x.Id].Value.ToString("dd-MM-yyyy HH:mm"))) : ""); }).ToList();
                    }
                    else if (selectedFolderId == 0)
                    {
                        return minimalSchemes.Where(x => x.FolderIds == null || x.FolderIds.Length == 0).Select(x => { return x.Description + (lastAnsweredDates.ContainsKey(x.Id) && lastAnsweredDates[x.Id].HasValue ? ((String.IsNullOrWhiteSpace(x.Description) ? "" : "\n\n")+ String.Format(TextTitleSchemeLastAnswered,lastAnsweredDates[x.Id].Value.ToString("dd-MM-yyyy HH:mm"))) : ""); }).ToList();
                    }
                    else
                    {
                        return minimalSchemes.Where(x => x.FolderIds != null && x.FolderIds.Contains(selectedFolderId)).Select(x => { return x.Description + (lastAnsweredDates.ContainsKey(x.Id) && lastAnsweredDates[x.Id].HasValue ? ((String.IsNullOrWhiteSpace(x.Description) ? "" : "\n\n") + String.Format(TextTitleSchemeLastAnswered, lastAnsweredDates[x.Id].Value.ToString("dd-MM-yyyy HH:mm"))) : ""); }).ToList();
                    }
                }
                return new List<string>();
            }
        }

        /// <summary>
        /// Names of the child folders of the open folder; the list is empty when folders are turned
        /// off.
        /// </summary>
        public List<String> FolderTitles
        {
            get
            {
                if (!ProjectModel.Current.ShowSchemeFolders || currentFolders == null)
                {
                    return new List<string>();
                }
                return currentFolders.Select(x => x.Name).ToList();
            }
        }

        /// <summary>
        /// With folders turned on, it is true inside any subfolder, and in the root only when the
        /// root has child folders.
        /// </summary>
        public bool HasFolders
        {
            get
            {
                if (!ProjectModel.Current.ShowSchemeFolders)
                {
                    return false;
                }
                if (currentFolders == null)
                {
                    if (IsInFolderRoot)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    return (!IsInFolderRoot || currentFolders.Count != 0);
                }
            }
        }

        /// <summary>
        /// Reading SchemeTitles here can re-sort minimalSchemes and rebuild the title cache.
        /// </summary>
        public bool HasSchemes => SchemeTitles.Count != 0;

        public bool IsInFolderRoot => selectedFolderId == 0;

        /// <summary>
        /// Fetches the full schemes fresh and saves them locally; if the fetch fails, the schemes
        /// held before are used. The work then runs on a background task. First, every scheme that
        /// has no in-progress header and has a default value gets a default-valued response. Next,
        /// each header is given responses for its missing default-valued questions and is marked
        /// done once every question has one. A header with nothing missing gets a full default
        /// answer only if its scheme was not handled yet.
        /// </summary>
        public async Task AnswerAllWithDefaultValue()
        {
            Result result = await Helper.Current.GetSchemes(ProjectModel.Current.SelectedProject.Id, MenuItemModel.Current.SelectedMenuItem.Id);
            if (result.Success)
            {
                schemes = result.Data as List<Scheme>;
                SchemeManager.Current.SchemesSave(schemes, new List<SchemeProject>(), false);
            }
            List<int> alreadyUploadedSchemeIds = new List<int>();
            // Runs the loops through Task.Run and awaits it, so the caller resumes only after
            // every header is processed.
            await Task.Run(async () =>
            {
                foreach (Scheme scheme in schemes.Where(x => !headers.Any(y => y.SchemeId == x.Id)))
                {
                    if (scheme.Questions.Any(x => !String.IsNullOrEmpty(x.DefaultValue)))
                    {
                        await QuestionResponseViewModel.Current.AnswerWithDefaultValue(scheme);
                        QuestionResponseViewModel.Current.UpdateHeaderWithStatusForDefaultValue();
                        alreadyUploadedSchemeIds.Add(scheme.Id);
                    }
                }
                foreach (SchemeResponseHeader header in headers)
                {
                    // Selecting by id replaces selectedScheme and the sections as a side effect.
                    // Any mode other than Error is processed.
                    SchemeCreateMode createMode = await SelectSchemeById(header.SchemeId, false);
                    if (createMode != SchemeCreateMode.Error)
                    {
                        List<SchemeQuestion> missingDefaultQuestions = SelectedScheme.Questions.Where(x => !String.IsNullOrEmpty(x.DefaultValue) && !header.Questions.Any(y => y.QuestionId == x.Id)).ToList();
                        List<SchemeQuestionResponse> responses = header.Questions;

                        if (missingDefaultQuestions.Count > 0)
                        {
                            foreach (SchemeQuestion question in missingDefaultQuestions)
                            {
                                SchemeQuestionResponse response = new SchemeQuestionResponse();
                                String value = question.DefaultValue;

                                BranoVikUser user = (BranoVikUser)LoginHelper.Current.User;
                                Project project = ProjectModel.Current.SelectedMasterProject;
                                // When no master project is selected, it is fetched by the
                                // selected project's MasterProjectId.
                                if (project == null)
                                {
                                    Result pResult = ProjectManager.Current.ProjectGetById(ProjectModel.Current.SelectedProject.MasterProjectId);
                                    project = pResult.Data as Project;
                                }
                                if (project != null)
                                {
                                    // For each external organisation contact, a placeholder made
                                    // from its type name with spaces turned into underscores is
                                    // replaced by the contact's name. For example, type "Main
                                    // contractor" matches "{Main_contractor}".
                                    foreach (Contact contact in project?.Contacts.Where(x => x.Type == Contact.ContactType.OrganisationExternal))
                                    {
                                        if (contact.TypeName != null)
                                        {
                                            if (value.Contains("{" + (contact.TypeName?.Replace(" ", "_")) + "}"))
                                            {
                                                value = value.Replace("{" + contact.TypeName.Replace(" ", "_") + "}", contact.Name);
                                            }
                                        }
                                    }
                                    // The merge-field tokens are localized texts, so they are
                                    // fetched through TextManager and replaced with user and
                                    // project values.
                                    value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldCompanyName"), user.CompanyName);
                                    value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldActiveUser"), user.Name);
                                    value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectName"), ProjectModel.Current.SelectedProject.Name);
                                    value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectAddress"), project?.Address);
                                    value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectZipCode"), project?.Zip);
                                    value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectCity"), project?.City);
                                    value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectDescription"), ProjectModel.Current.SelectedProject.Description);
                                    value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectStart"), ProjectModel.Current.SelectedProject.Start.ToString("dd-MM-yyyy"));
                                    // A missing end or a year of 1 (DateTime.MinValue) means "no
                                    // end date", so it becomes an empty string.
                                    value = value.Replace(TextManager.Current.Get("App.SchemeQuestion", "MergeFieldProjectEnd"), !ProjectModel.Current.SelectedProject.End.HasValue || ProjectModel.Current.SelectedProject.End.Value.Year == 1 ? "" : ProjectModel.Current.SelectedProject.End.Value.ToString("dd-MM-yyyy"));
                                    // Greedy match: this removes everything from the first "{" to
                                    // the last "}" on a line. For example, "A {x} B {y}" becomes
                                    // "A ". Placeholders are stripped only when a project was
                                    // found; otherwise the value keeps its raw text.
                                    value = System.Text.RegularExpressions.Regex.Replace(value, @"{.*}", "");
                                }

                                response.QuestionId = question.Id;
                                response.Value = value;
                                // Uses the server id when the header has one, and the local id
                                // otherwise.
                                response.HeaderId = header.ServerId != 0 ? header.ServerId : header.Id;
                                response.AnswerDate = DateTime.Now;
                                // The new response id comes back in Data. The response is given
                                // status 3 and updated, and only responses that were created are
                                // added. responses refers to the same list as header.Questions, so
                                // adding to it also updates the header.
                                Result result2 = Helper.Current.ResponseCreate(response);
                                if (result2.Success)
                                {
                                    response.Id = (int)result2.Data;
                                    response.StatusId = 3;
                                    Helper.Current.ResponseUpdate(response);

                                    responses.Add(response);
                                }
                            }
                            // Marks the header done only when no question in the scheme is left
                            // without a response.
                            if (!SelectedScheme.Questions.Any(q => !responses.Any(x => x.QuestionId == q.Id)))
                            {
                                header.Done = true;
                                Helper.Current.SchemeResponseHeaderUpdate(header);
                            }
                        }
                        else if (!alreadyUploadedSchemeIds.Contains(SelectedScheme.Id))
                        {
                            await QuestionResponseViewModel.Current.AnswerWithDefaultValue(SelectedScheme);
                            QuestionResponseViewModel.Current.UpdateHeaderWithStatusForDefaultValue();
                            alreadyUploadedSchemeIds.Add(SelectedScheme.Id);
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Needs a selected scheme: Answered returns 0 without one, but the question count here is
        /// read from selectedScheme.
        /// </summary>
        public bool AllAnswered(List<SchemeQuestionResponse> responses)
        {
            return Answered(responses) >= selectedScheme.Questions.Count;
        }

        /// <summary>
        /// Counts the scheme's questions that have at least one response. Responses to questions
        /// outside the scheme are ignored, and duplicates count once. For example, responses to
        /// questions 1, 1 and 7 in a scheme of questions 1 to 5 give 1.
        /// </summary>
        public int Answered(List<SchemeQuestionResponse> responses)
        {
            if (selectedScheme == null)
            {
                return 0;
            }
            return selectedScheme.Questions.Count(x => responses.Any(y => y.QuestionId == x.Id));
        }

        /// <summary>
        /// Replaces every header with the same id, appends the new one, and selects its scheme with
        /// forExistingHeader false, so the control-amount check still applies.
        /// </summary>
        public async Task AddHeaderForEdit(SchemeResponseHeader header, Scheme scheme)
        {
            if (headers == null)
            {
                headers = new List<SchemeResponseHeader>();
            }
            if (headers.Select(x => x.Id).Contains(header.Id))
            {
                headers = headers.Where(x => x.Id != header.Id).ToList();
            }
            headers.Add(header);
            await SelectScheme(new MinimalSchemeData(scheme), false);
        }

        /// <summary>
        /// Removes the first header with a matching id, in place, before appending the new one; it
        /// then selects the scheme the same way as the other overload.
        /// </summary>
        public async Task AddHeaderForEdit(SchemeResponseForEdit headerForEdit)
        {
            if (headers == null)
            {
                headers = new List<SchemeResponseHeader>();
            }
            else
            {
                var headerToRemove = headers.FirstOrDefault(x => x.Id == headerForEdit.Header.Id);
                if (headerToRemove != null)
                {
                    headers.Remove(headerToRemove);
                }
            }
            headers.Add(headerForEdit.Header);
            await SelectScheme(new MinimalSchemeData(headerForEdit.Scheme), false);
        }

        /// <summary>
        /// Adds the scheme only when no scheme with the same id is held already.
        /// </summary>
        public void AddScheme(Scheme scheme)
        {
            if (schemes == null)
            {
                schemes = new List<Scheme>();
            }
            if (!schemes.Any(x => x.Id == scheme.Id))
            {
                schemes.Add(scheme);
            }
        }

        /// <summary>
        /// The index is checked against the whole list first, and, in folder mode, against the
        /// filtered list as well. Out-of-range indexes give (0, 0). In folder mode it also replaces
        /// filteredSchemes.
        /// </summary>
        public (int predefinedQuestionCount, int predefinedAnswerCount) GetBadgesForScheme(int index)
        {
            if (minimalSchemes != null && index >= 0 && index < minimalSchemes.Count)
            {
                if (!ProjectModel.Current.ShowSchemeFolders)
                {
                    return minimalSchemes[index].PredefinedCheckPointsCount;
                }
                else
                {
                    filteredSchemes = selectedFolderId != 0 ? minimalSchemes.Where(x => x.FolderIds != null && x.FolderIds.Contains(selectedFolderId)).ToList() : minimalSchemes.Where(x => x.FolderIds == null || x.FolderIds.Length == 0).ToList();
                    if (index >= filteredSchemes.Count)
                    {
                        return (0, 0);
                    }
                    return filteredSchemes[index].PredefinedCheckPointsCount;
                }
            }
            return (0, 0);
        }

        /// <summary>
        /// Only negative indexes are rejected, so the index must be valid for the current view. In
        /// folder mode, filteredSchemes is recomputed first.
        /// </summary>
        public (int answered, int control) GetControlAmountData(int index)
        {
            if (index >= 0)
            {
                if (!ProjectModel.Current.ShowSchemeFolders && minimalSchemes != null)
                {
                    return (minimalSchemes[index].NumberOfAnswers, minimalSchemes[index].ControlAmount);
                }
                else
                {
                    filteredSchemes = selectedFolderId != 0 ? minimalSchemes.Where(x => x.FolderIds != null && x.FolderIds.Contains(selectedFolderId)).ToList() : minimalSchemes.Where(x => x.FolderIds == null || x.FolderIds.Length == 0).ToList();
                    return (filteredSchemes[index].NumberOfAnswers, filteredSchemes[index].ControlAmount);
                }
            }
            return (0, 0);
        }

        /// <summary>
        /// Gives data only when folders are turned off. The text key is "FrequencyInterval"
        /// followed by the enum member name, so a member named X reads the key
        /// "FrequencyIntervalX". With folders on, it returns (0, "").
        /// </summary>
        public (int count, String refText) GetFrequencyData(int index)
        {
            if (!ProjectModel.Current.ShowSchemeFolders && minimalSchemes != null)
            {
                var projectId = ProjectModel.Current.SelectedProject.Id;
                var menuItemId = MenuItemModel.Current.SelectedMenuItem.Id;
                var key = "FrequencyInterval" + Enum.GetName(typeof(MinimalSchemeData.FrequencyIntervals), minimalSchemes[index].FrequencyInterval);
                var refText = TextManager.Current.Get("App.SchemeList", key);
                return (minimalSchemes[index].Frequency, refText);
            }
            return (0, "");
        }

        /// <summary>
        /// Unfiltered lookup in the sorted minimalSchemes.
        /// </summary>
        public MinimalSchemeData SchemeForIndex(int index)
        {
            return minimalSchemes[index];
        }

        /// <summary>
        /// Looks only in the full schemes held in memory; it gives null when none match or none are
        /// loaded.
        /// </summary>
        public Scheme SchemeForId(int schemeId)
        {
            return schemes?.FirstOrDefault(x => x.Id == schemeId);
        }

        /// <summary>
        /// A single-entry cache for GetScheme, cleared by Load and CleanUp.
        /// </summary>
        Scheme _lastSelectedScheme;
        /// <summary>
        /// Returns the cached scheme when the id matches, and otherwise fetches it by id for the
        /// master project. Whatever the fetch returns is cached, so a null result leaves nothing
        /// cached for the next call.
        /// </summary>
        public async Task<Scheme> GetScheme(int id)
        {
            Scheme scheme = null;
            if (scheme == null)
            {
                if (_lastSelectedScheme != null && _lastSelectedScheme.Id == id)
                {
                    scheme = _lastSelectedScheme;
                }
                else
                {
                    Scheme reScheme = await Helper.Current.GetSchemeById(id, ProjectModel.Current.SelectedProject.MasterProjectId);
                    scheme = reScheme;
                }
            }
            _lastSelectedScheme = scheme;
            return scheme;
        }

        /// <summary>
        /// Set when a control-amount check has just stopped a selection, so the next SelectScheme
        /// call skips the check and goes on.
        /// </summary>
        bool hasCheckedForControlAmount = false;
        public void ClearControlAmountCheck()
        {
            hasCheckedForControlAmount = false;
        }

        /// <summary>
        /// Checks run in order: no questions gives NoQuestions, then the control-amount check, then
        /// the fetch, then building the sections, then predefined values and enterprises. The check
        /// returns ControlAmountReached when the scheme's own answers reach the limit, and
        /// ControlAmountReachedWithLocal when local responses push it over. For example, with a
        /// limit of 10, 8 answers and 3 local responses, the total is 11, which reaches the limit;
        /// a second call skips the check and continues.
        /// </summary>
        public async Task<SchemeCreateMode> SelectScheme(MinimalSchemeData minimalScheme, bool forExistingHeader = false, bool ignoreModes = false)
        {
            if (minimalScheme.TotalQuestionCount == 0)
            {
                return SchemeCreateMode.NoQuestions;
            }

            if (!forExistingHeader && minimalScheme.ControlAmount != 0 && !hasCheckedForControlAmount)
            {
                hasCheckedForControlAmount = true;
                if (minimalScheme.NumberOfAnswers >= minimalScheme.ControlAmount)
                {
                    return SchemeCreateMode.ControlAmountReached;
                }
                var others = SchemeManager.Current.CountResponsesOnProjectId(minimalScheme, ProjectModel.Current.SelectedProject);
                if (minimalScheme.NumberOfAnswers + others >= minimalScheme.ControlAmount)
                {
                    return SchemeCreateMode.ControlAmountReachedWithLocal;
                }
            }
            // Resets the flag, so the next selection is checked again.
            hasCheckedForControlAmount = false;

            // If GetScheme returns null, the selection ends with Error.
            selectedScheme = await GetScheme(minimalScheme.Id);
            if (selectedScheme == null)
            {
                return SchemeCreateMode.Error;
            }

            if (selectedScheme != null)
            {
                // Falls back to empty lists when the scheme has no questions or no sections.
                schemeQuestions = selectedScheme.Questions.Any() ? selectedScheme.Questions : new List<SchemeQuestion>();
                schemeSections = selectedScheme.Sections.Any() ? selectedScheme.Sections : new List<SchemeQuestionSection>();
                questions = new List<SchemeSection>();
                // Builds the sections in the order of the scheme's sections, and numbers each
                // question text unless the scheme excludes numbers.
                foreach (SchemeQuestionSection section in schemeSections)
                {
                    if (selectedScheme.ExcludeQuestionNumbers)
                    {
                        questions.Add(new SchemeSection()
                        {
                            Id = section.Id,
                            Title = section.Name,
                            Questions = schemeQuestions.Where(x => x.SectionId == section.Id).Select(x => new QuestionItem()
                            {
                                Id = x.Id,
                                Text = x.QuestionTxt,
                                AllowMultiple = x.AllowMultipleAnswers
                            }).ToList()
                        });
                    }
                    else
                    {
                        questions.Add(new SchemeSection()
                        {
                            Id = section.Id,
                            Title = section.Name,
                            Questions = schemeQuestions.Where(x => x.SectionId == section.Id).Select(x => new QuestionItem()
                            {
                                Id = x.Id,
                                Text = x.QuestionNo + ". " + x.QuestionTxt,
                                AllowMultiple = x.AllowMultipleAnswers
                            }).ToList()
                        });
                    }
                }

                // Questions without a section are collected into a last group with id 0, titled
                // TextNoSection.
                if (schemeQuestions.Any(x => x.SectionId == 0))
                {
                    if (selectedScheme.ExcludeQuestionNumbers)
                    {
                        questions.Add(new SchemeSection()
                        {
                            Id = 0,
                            Title = TextNoSection,
                            Questions = schemeQuestions.Where(x => x.SectionId == 0).Select(x => new QuestionItem()
                            {
                                Id = x.Id,
                                Text = x.QuestionTxt,
                                AllowMultiple = x.AllowMultipleAnswers
                            }).ToList()
                        });
                    }
                    else
                    {
                        questions.Add(new SchemeSection()
                        {
                            Id = 0,
                            Title = TextNoSection,
                            Questions = schemeQuestions.Where(x => x.SectionId == 0).Select(x => new QuestionItem()
                            {
                                Id = x.Id,
                                Text = x.QuestionNo + ". " + x.QuestionTxt,
                                AllowMultiple = x.AllowMultipleAnswers
                            }).ToList()
                        });
                    }
                }
            }

            // A Predefined prompt is needed when there are predefined counts, unless the user was
            // already asked and has answered. For example, on the first call hasAskedForPredefined
            // is false, so the result is Predefined. After SelectedPredefined, the next call goes
            // on to Normal. If the user was asked but never answered, Predefined comes back again.
            var (predefinedCount, predefinedAnswers) = minimalScheme.PredefinedCheckPointsCount;
            bool haveQuestionsWithPredefinedValues = (predefinedCount > 0 || predefinedAnswers > 0) && (!hasAskedForPredefined || !predefinedAnswered);
            // Enterprises are resolved only when no predefined prompt is pending. A single
            // configured id narrows the list to that enterprise. Several ids that match more than
            // one of the user's enterprises return SelectEntreprise, so the caller must pick one
            // with SelectEntreprise(index). Zero or one match keeps that list and carries on.
            if (!haveQuestionsWithPredefinedValues && selectedScheme.MustChooseEntreprise)
            {
                List<Entreprise> entreprises = Helper.Current.GetMyEntreprises(ProjectModel.Current.SelectedProject.MasterProjectId);
                if (selectedScheme.EntrepriseIds.Count == 1)
                {
                    PossibleEntreprises = entreprises.Where(x => x.Id == selectedScheme.EntrepriseIds.FirstOrDefault()).ToList();
                }
                else
                {
                    var entrepIds = entreprises.Where(x => selectedScheme.EntrepriseIds.Any(y => y == x.Id));
                    if (entrepIds.Count() > 1)
                    {
                        PossibleEntreprises = entrepIds.ToList();
                        return SchemeCreateMode.SelectEntreprise;
                    }
                    else
                    {
                        PossibleEntreprises = entrepIds.ToList();
                    }
                }
            }
            else
            {
                PossibleEntreprises.Clear();
            }
            if (haveQuestionsWithPredefinedValues)
            {
                hasAskedForPredefined = true;
                return SchemeCreateMode.Predefined;
            }
            return SchemeCreateMode.Normal;
        }

        /// <summary>
        /// Builds the same sections as SelectScheme but skips the fetch and all checks, and sets
        /// Mode to Normal. It uses the scheme's question and section lists directly, with no
        /// empty-list fallback.
        /// </summary>
        public void SetScheme(Scheme scheme)
        {
            selectedScheme = scheme;
            Mode = SchemeMode.Normal;
            schemeQuestions = selectedScheme.Questions;
            schemeSections = selectedScheme.Sections;
            questions = new List<SchemeSection>();
            foreach (SchemeQuestionSection section in schemeSections)
            {
                if (selectedScheme.ExcludeQuestionNumbers)
                {
                    questions.Add(new SchemeSection()
                    {
                        Id = section.Id,
                        Title = section.Name,
                        Questions = schemeQuestions.Where(x => x.SectionId == section.Id).Select(x => new QuestionItem()
                        {
                            Id = x.Id,
                            Text = x.QuestionTxt,
                            AllowMultiple = x.AllowMultipleAnswers
                        }).ToList()
                    });
                }
                else
                {
                    questions.Add(new SchemeSection()
                    {
                        Id = section.Id,
                        Title = section.Name,
                        Questions = schemeQuestions.Where(x => x.SectionId == section.Id).Select(x => new QuestionItem()
                        {
                            Id = x.Id,
                            Text = x.QuestionNo + ". " + x.QuestionTxt,
                            AllowMultiple = x.AllowMultipleAnswers
                        }).ToList()
                    });
                }
            }

            if (schemeQuestions.Any(x => x.SectionId == 0))
            {

                if (selectedScheme.ExcludeQuestionNumbers)
                {
                    questions.Add(new SchemeSection()
                    {
                        Id = 0,
                        Title = TextNoSection,
                        Questions = schemeQuestions.Where(x => x.SectionId == 0).Select(x => new QuestionItem()
                        {
                            Id = x.Id,
                            Text = x.QuestionTxt,
                            AllowMultiple = x.AllowMultipleAnswers
                        }).ToList()
                    });
                }
                else
                {
                    questions.Add(new SchemeSection()
                    {
                        Id = 0,
                        Title = TextNoSection,
                        Questions = schemeQuestions.Where(x => x.SectionId == 0).Select(x => new QuestionItem()
                        {
                            Id = x.Id,
                            Text = x.QuestionNo + ". " + x.QuestionTxt,
                            AllowMultiple = x.AllowMultipleAnswers
                        }).ToList()
                    });
                }
            }
        }

        /// <summary>
        /// A found entry is passed on as it is. A not-found lookup gives a default entry with Id 0;
        /// in that case the full scheme is fetched and wrapped, and Error is returned when the
        /// fetch gives null.
        /// </summary>
        public async Task<SchemeCreateMode> SelectSchemeById(int id, bool forExistingHeader = false)
        {
            filteredSchemes = selectedFolderId != 0 ? minimalSchemes.Where(x => x.FolderIds != null && x.FolderIds.Contains(selectedFolderId)).ToList() : minimalSchemes.Where(x => x.FolderIds == null || x.FolderIds.Length == 0).ToList();
            MinimalSchemeData scheme = minimalSchemes.FirstOrDefault(x => x.Id == id);
            if (scheme.Id == 0)
            {
                var tempScheme = await GetScheme(id);
                if (tempScheme != null)
                {
                    return await SelectScheme(new MinimalSchemeData(tempScheme), forExistingHeader);
                }
                return SchemeCreateMode.Error;
            }
            return await SelectScheme(scheme, forExistingHeader);
        }

        /// <summary>
        /// Resolves the index against the unfiltered list when folders are off, and against the
        /// open folder's schemes otherwise, so it matches the rows from SchemeTitles. It returns
        /// Error before Load has filled minimalSchemes.
        /// </summary>
        public async Task<SchemeCreateMode> SelectScheme(int index, bool ignoreModes = false)
        {
            if (minimalSchemes == null)
            {
                return SchemeCreateMode.Error;
            }
            if (!ProjectModel.Current.ShowSchemeFolders)
            {
                filteredSchemes = minimalSchemes;
            }
            else
            {
                filteredSchemes = selectedFolderId != 0 ? minimalSchemes.Where(x => x.FolderIds != null && x.FolderIds.Contains(selectedFolderId)).ToList() : minimalSchemes.Where(x => x.FolderIds == null || x.FolderIds.Length == 0).ToList();
            }
            var schemeMode = await SelectScheme(filteredSchemes[index], ignoreModes);
            return schemeMode;
        }

        /// <summary>
        /// Records that the predefined prompt was answered, so the next SelectScheme returns Normal
        /// instead of Predefined.
        /// </summary>
        public void SelectedPredefined()
        {
            predefinedAnswered = true;
        }

        public void ClearPredefinedSettings()
        {
            hasAskedForPredefined = false;
            predefinedAnswered = false;
        }

        /// <summary>
        /// The index refers to the children of the open folder. The chosen id is pushed onto the
        /// path, which must already exist through Load or ResetFolderStructure.
        /// </summary>
        public void SelectFolder(int index)
        {
            selectedFolderId = currentFolders[index].Id;
            ids.Push(selectedFolderId);
        }

        /// <summary>
        /// Clears the path without pushing the root. BackInFolderStructure makes up for this: after
        /// a reset and one SelectFolder, the path is [A]; Back pops A, finds the path empty, pushes
        /// 0 and returns to the root.
        /// </summary>
        public void ResetFolderStructure()
        {
            selectedFolderId = 0;
            if (ids != null)
            {
                ids.Clear();
            }
            else
            {
                ids = new Stack<int>();
            }
        }

        /// <summary>
        /// Pops the current folder and opens the one below it on the path. For example, path [0, A,
        /// B] becomes [0, A] and A is opened. With an empty or missing path, nothing changes.
        /// </summary>
        public void BackInFolderStructure()
        {
            if (ids?.Count > 0)
            {
                ids.Pop();
                if (ids.Count == 0)
                {
                    ids.Push(0);
                }
                selectedFolderId = ids.Peek();
            }
        }

        /// <summary>
        /// Finds the question through the built sections, then sets the current question, the field
        /// items shown on the question screen and all field values, and clears the pending
        /// response.
        /// </summary>
        public void SelectQuestion(int section, int index)
        {
            selectedQuestionId = questions[section].Questions[index].Id;
            currentQuestion = schemeQuestions.FirstOrDefault(x => x.Id == selectedQuestionId);
            fieldItems = currentQuestion.SchemesQuestionFieldValues.Where(x => x.ShowOnQuestionScreen).Select(x => new FieldItem()
            {
                Name = x.FieldName,
                Value = x.Value
            }).ToList();
            TotalFieldItems = currentQuestion.SchemesQuestionFieldValues;
            QuestionResponseViewModel.Current.ClearResponse();
        }

        /// <summary>
        /// Works like the section/index overload but takes the question id directly and leaves
        /// TotalFieldItems as it was.
        /// </summary>
        public void SelectQuestion(int questionId)
        {
            selectedQuestionId = questionId;
            currentQuestion = schemeQuestions.FirstOrDefault(x => x.Id == selectedQuestionId);
            fieldItems = currentQuestion.SchemesQuestionFieldValues.Where(x => x.ShowOnQuestionScreen).Select(x => new FieldItem()
            {
                Name = x.FieldName,
                Value = x.Value
            }).ToList();
            QuestionResponseViewModel.Current.ClearResponse();
        }

        /// <summary>
        /// Replaces the list with just the chosen enterprise.
        /// </summary>
        public void SelectEntreprise(int index)
        {
            var temp = new List<Entreprise>();
            temp.Add(PossibleEntreprises[index]);
            PossibleEntreprises = temp;
        }

        /// <summary>
        /// While one Load is running, another call returns false at once; the finally block and
        /// CleanUp clear the flag.
        /// </summary>
        bool _loading = false;

        /// <summary>
        /// A full reload rebuilds the schemes, folders and dates, and loadHeaders then refreshes
        /// the headers. result starts as a failure, so a call with both flags false returns false.
        /// Either way the title cache is reset.
        /// </summary>
        public async Task<bool> Load(bool fullReload = true, bool loadHeaders = true)
        {
            _lastSelectedScheme = null;
            if (!_loading)
            {
                _loading = true;
                try
                {
                _titles = new List<string>();
                _lastFolderId = -1;
                Result result = new Result() { Success = false };
                if (fullReload)
                {
                    minimalSchemes = null;
                    if (schemeFolders != null)
                    {
                        schemeFolders.Clear();
                    }
                    else
                    {
                        schemeFolders = new List<SchemeFolder>();
                    }

                    // The path is created once, with the root 0 on it, and later reloads keep it,
                    // together with selectedFolderId.
                    if (ids == null)
                    {
                        ids = new Stack<int>();
                        ids.Push(0);
                    }

                    List<SchemeFolder> allFolders = null;
                    var tempResult = Helper.Current.SchemeFoldersGet();
                    if (tempResult.Success)
                    {
                        allFolders = tempResult.Data as List<SchemeFolder>;
                    }

                    // A null result ends Load with false, and the finally block still clears
                    // _loading.
                    minimalSchemes = await Helper.Current.GetMinimalSchemeData(ProjectModel.Current.SelectedProject.Id, MenuItemModel.Current.SelectedMenuItem.Id);
                    result = new Result() { Success = minimalSchemes != null };
                    if (minimalSchemes == null)
                    {
                        return false;
                    }

                    lastAnsweredDates = new Dictionary<int, DateTime?>();
                    if (!SettingsHelper.Current.OfflineModeEnabled)
                    {
                        var lastAnsResult = Helper.Current.GetSchemeLatestResponseDate(minimalSchemes.Select(i => i.Id).ToArray(), ProjectModel.Current.SelectedProject.Id);
                        if (lastAnsResult.Success)
                        {
                            lastAnsweredDates = lastAnsResult.Data as Dictionary<int, DateTime?>;
                        }
                    }

                    // Schemes with a null FolderIds are in the root, as in the other filters in
                    // this class; allFolders is null when SchemeFoldersGet fails, giving no folders.
                    var folderIds = minimalSchemes.Where(x => x.FolderIds != null).SelectMany(x => x.FolderIds).Distinct();
                    var folders = allFolders?.Where(x => folderIds.Contains(x.Id)) ?? Enumerable.Empty<SchemeFolder>();
                    // Each folder that directly holds a scheme is added, and its parent chain is
                    // then added through StoreFolders, so navigation from the root can reach it.
                    foreach (SchemeFolder folder in folders)
                    {
                        schemeFolders.Add(folder);
                        if (folder.ParentId > 0)
                        {
                            StoreFolders(folder.ParentId, allFolders);
                        }
                    }
                }
                if (loadHeaders)
                {
                    HeadersLoaded = false;
                    // The header result replaces the scheme result as the return value.
                    result.Success = await LoadHeaders();
                }
                return result.Success;
                }
                finally
                {
                    _loading = false;
                }
            }
            return false;
        }

        /// <summary>
        /// Polls every 200 ms until minimalSchemes is set, so a header load that starts alongside
        /// Load waits for the scheme ids it sends. It keeps waiting for as long as minimalSchemes
        /// stays null. On success it sets loaded to false, so CurrentResponses rebuilds; on failure
        /// the old headers stay.
        /// </summary>
        public async Task<bool> LoadHeaders()
        {
            while (minimalSchemes == null)
            {
                await Task.Delay(200);
            }
            Result result = await Helper.Current.GetSchemeResponseHeadersInProgress(ProjectModel.Current.SelectedProject.Id, MenuItemModel.Current.SelectedMenuItem.Id, minimalSchemes?.Select(x => x.Id).ToList());
            if (result.Success)
            {
                headers = result.Data as List<SchemeResponseHeader>;
                loaded = false;
                HeadersLoaded = true;
            }
            return result.Success;
        }

        /// <summary>
        /// Walks up the parent chain, adding each ancestor. It stops at a parent that cannot be
        /// found or is already stored, so shared ancestors are added once. For example, with C
        /// under B and B under A, storing C's parent adds B and then A.
        /// </summary>
        private void StoreFolders(int parentId, List<SchemeFolder> folderList)
        {
            SchemeFolder folder = folderList.FirstOrDefault(x => parentId == x.Id);
            if (folder == null || schemeFolders.Contains(folder))
            {
                return;
            }
            schemeFolders.Add(folder);
            if (folder.ParentId > 0)
            {
                StoreFolders(folder.ParentId, folderList);
            }
        }

        /// <summary>
        /// Works once: CleanUp keeps selectedScheme while this is true and then resets it to false.
        /// </summary>
        public bool DontCleanSelectedScheme { get; set; }

        /// <summary>
        /// SkipsOnTriggers maps a response value to a target question id. When the last response's
        /// value matches, every question strictly between the current one and the target, by list
        /// index, is auto-answered, and the target's index is returned. For example, current index
        /// 2 and target index 5 answer 3 and 4 and return 5. It returns -1 when nothing matches or
        /// the target is not in the scheme.
        /// </summary>
        public int CheckForSkipEvents()
        {
            var events = SchemeModel.Current.CurrentQuestion.SkipsOnTriggers;
            if (events != null && events.Count > 0)
            {
                var response = QuestionResponseViewModel.Current.LastResponse;
                if (response != null)
                {
                    if (events.ContainsKey(response.Value))
                    {
                        var questionId = events[response.Value];
                        var currentIndex = SelectedScheme.Questions.FindIndex(x => x == Current.CurrentQuestion);
                        var indexOfSkipTo = Current.SelectedScheme.Questions.FindIndex(x => x.Id == questionId);
                        if (indexOfSkipTo == -1)
                        {
                            return indexOfSkipTo;
                        }
                        for (int i = currentIndex + 1; i < indexOfSkipTo; i++)
                        {
                            QuestionResponseViewModel.Current.AnswerQuestionForSkipEvent(SelectedScheme.Questions[i]);
                        }
                        return indexOfSkipTo;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// A skip target with an index above 0 is opened directly. Otherwise it moves forward,
        /// setting each question as current before checking HasResponse, and stops at the first one
        /// without a response. It returns false once the end is passed.
        /// </summary>
        public bool NextQuestion()
        {
            InspectionViewModel.Current.CurrentEquipment = null;
            var indexForSkipEvent = CheckForSkipEvents();
            if (indexForSkipEvent > 0)
            {
                currentQuestion = schemeQuestions[indexForSkipEvent];
                fieldItems = currentQuestion.SchemesQuestionFieldValues.Where(x => x.ShowOnQuestionScreen).Select(x => new FieldItem()
                {
                    Name = x.FieldName,
                    Value = x.Value
                }).ToList();
                TotalFieldItems = currentQuestion.SchemesQuestionFieldValues;
                return true;
            }

            // IndexOf gives -1 when there is no current question, so the search starts at the
            // first question.
            var index = schemeQuestions.IndexOf(currentQuestion) + 1;
            while (index < schemeQuestions.Count)
            {
                if (index < schemeQuestions.Count)
                {
                    currentQuestion = schemeQuestions[index];
                    fieldItems = currentQuestion.SchemesQuestionFieldValues.Where(x => x.ShowOnQuestionScreen).Select(x => new FieldItem()
                    {
                        Name = x.FieldName,
                        Value = x.Value
                    }).ToList();
                    TotalFieldItems = currentQuestion.SchemesQuestionFieldValues;
                    if (QuestionResponseViewModel.Current.HasResponse)
                    {
                        index++;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks the question up in the selected scheme and sets only the current question and its
        /// visible field items; the response and TotalFieldItems are left as they were.
        /// </summary>
        public void SelectQuestionById(int questionId)
        {
            currentQuestion = selectedScheme.Questions.FirstOrDefault(x => x.Id == questionId);
            fieldItems = currentQuestion.SchemesQuestionFieldValues.Where(x => x.ShowOnQuestionScreen).Select(x => new FieldItem()
            {
                Name = x.FieldName,
                Value = x.Value
            }).ToList();
        }

        /// <summary>
        /// Resets the scheme, folder, question and header state to their empty values. The lists
        /// are cleared in place, while ids becomes null, so folder navigation needs Load or
        /// ResetFolderStructure before SelectFolder. Clearing _loading lets a new Load start at
        /// once. PossibleEntreprises is not reset here.
        /// </summary>
        public void CleanUp()
        {
            _loading = false;
            Mode = SchemeMode.Normal;
            currentQuestion = null;
            _hasSkipEvents = null;
            if (schemes != null)
            {
                schemes.Clear();
            }
            _lastSelectedScheme = null;
            if (minimalSchemes != null)
            {
                minimalSchemes.Clear();
            }
            if (filteredSchemes != null)
            {
                filteredSchemes.Clear();
            }
            if (schemeFolders != null)
            {
                schemeFolders.Clear();
            }
            if (fieldItems != null)
            {
                fieldItems.Clear();
            }
            ids = null;
            selectedFolderId = 0;
            selectedQuestionId = 0;
            if (!DontCleanSelectedScheme)
            {
                selectedScheme = null;
            }
            loaded = false;
            _lastFolderId = -1;
            if (_titles != null)
            {
                _titles.Clear();
            }
            if (headerItems != null)
            {
                headerItems.Clear();
            }
            if (headers != null)
            {
                headers.Clear();
            }

            DocumentationModel.Current.CleanUp(true);

            DontCleanSelectedScheme = false;
        }

        /// <summary>
        /// Passes cancellation on to SchemeService.
        /// </summary>
        public void CancelTasks()
        {
            SchemeService.Current.CancelTasks();
        }
    }
}
