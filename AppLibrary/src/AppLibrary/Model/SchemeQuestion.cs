/*
 * Models one scheme question for the app: its text, answer type, comment rules, answer options,
 * default comments and key-value settings. Two parts load on demand through
 * Database.SchemeManager: the stored answers, appended on the first read of LatestAnswers, and the
 * help content, fetched by HasHelp while Help is null. The latest-answer helpers pick a project's
 * stored answer and, when EnableKeepLatestAnswer is set, format it or insert it into the title.
 * The copy constructor shares the source's lists and help object instead of cloning them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
namespace AppLibrary.Model
{
	public class SchemeQuestion
	{
		private string mCommentPlaceholder;
		public int Id { get; set; }
		public int SchemeId { get; set; }
		public string QuestionTxt { get; set; }
		public string DescriptionApp { get; set; }
		public bool CommentRequired { get; set; }
		public bool CommentShow { get; set; }
		public bool EnableNotRelevantOption { get; set; }
		public string PreferredAnswer { get; set; }
		public int QuestionNo { get; set; }
		public string CommentPlaceholder
		{
			get
			{
				// Once a non-blank view model text is stored here, later changes to that text no
				// longer reach this question.
				if (string.IsNullOrWhiteSpace(mCommentPlaceholder))
				{
					mCommentPlaceholder = NewDesign.QuestionResponseViewModel.Current.TextCommentPlaceHolder;
				}
				return mCommentPlaceholder;
			}
			set { mCommentPlaceholder = value; }
		}
		public string AutoTaskText1 { get; set; }
		public bool AllowMultipleChoice { get; set; }
		public bool AllowMultipleAnswers { get; set; }
		public string DefaultValue { get; set; }
		public int SchemeValidationRuleId { get; set; }
        public bool EnableTextMultiline { get; set; }
        public bool HideDocButton { get; set; }
		public bool EnableBarcode { get; set; }

        public int SkipExitQuestionId { get; set; }

        public List<int> ProductGroupIds { get; set; }
        public SchemeQuestionHelp Help { get; set; }
		public List<SchemeQuestionsDefaultCommentCategory> DefaultCommentsCategories { get; set; }
		public List<SchemeQuestionsDefaultComment> DefaultComments { get; set; }

		#region AnswerType
		public int AnswerTypeId { get; set; }
		public AnswerTypeEnum AnswerType
		{
			get
			{
				// A plain cast, so an AnswerTypeId outside 1–15 gives an undefined enum value, not
				// an error.
				return (AnswerTypeEnum)AnswerTypeId;
			}
		}
		public enum AnswerTypeEnum
		{
			YesNo = 1,
			OkNotOk = 2,
			List = 3,
			Integer = 4,
			Decimal = 5,
			Text = 6,
			TakeImage = 7,
			Date = 8,
			Signature = 9,
			RegisterEquipment = 10,
			ChooseEquipment = 11,
			ChooseMultipleProducts = 12,
			Time = 13,
			ChooseProduct = 14,
			KeyValue = 15,
        }
		#endregion

		public List<SchemeQuestionAnswerOption> AnswerList { get; set; }
		/// <summary>
		/// The setter replaces this list without touching latestAnswersLoaded, so a list set before
		/// the first read still gets the stored answers appended.
		/// </summary>
		private List<SchemeStoredAnswer> latestAnswers;
		private bool latestAnswersLoaded;
		public List<SchemeStoredAnswer> LatestAnswers {
			// The first read appends the stored answers once; the list must be non-null before
			// the first read.
			get
			{
				if (!latestAnswersLoaded)
				{
					latestAnswers.AddRange(Database.SchemeManager.Current.GetSchemeStoredAnswer(Id));
					latestAnswersLoaded = true;
				}
				return latestAnswers;
			}
			set
			{
				latestAnswers = value;
			}
		}
		public bool AutoFillLatestAnswer { get; set; }
		public bool EnableKeepLatestAnswer { get; set; }
		public bool IsAnswered { get; set; }
		public int SchemeQuestionResponseId { get; set; }
		public bool ShowCheckmark { get; set; }
		public int SectionId { get; set; }

        public List<SchemesQuestionFieldValue> SchemesQuestionFieldValues { get; set; }
        public Dictionary<string, int> SkipsOnTriggers{ get; set; }

        public class SchemeQuestionKeyValueOption
        {
            public bool AllowUserDefined { get; set; }
            public List<KeyValueItem> Items { get; set; }
        }
        public struct KeyValueItem
        {
            public int OrderBy;
            public string Key;
            public KeyValueType ValueType;
        }

        public enum KeyValueType
        {
            YesNo=1,
            Number=2,
            Text=3
        }

        public SchemeQuestionKeyValueOption KeyValueOption{ get; set; }

        /// <summary>
        /// Queries the data layer only while Help is null; because help found to be empty is
        /// cleared back to null, such a question queries again on every call.
        /// </summary>
        public bool HasHelp(int projectId)
        {

            if (Help == null)
            {
                var res = Database.SchemeManager.Current.GetSchemeQuestionHelp(projectId, Id);
                if (res.Success && res.Data != null)
                    Help = (SchemeQuestionHelp)res.Data;
            }
            // tom hjælpetekst, ingen billede eller pdf = ingen hjælp
            if (Help != null && String.IsNullOrWhiteSpace(Help.HelpText) && String.IsNullOrWhiteSpace(Help.HelpImage) && Help.Docs.Count == 0)
                Help = null;

            return Help != null;
        }

        /// <summary>
        /// Assigning via the setter keeps the loaded flag false, so the first read appends stored
        /// answers to this empty list.
        /// </summary>
        public SchemeQuestion()
        {
            LatestAnswers = new List<SchemeStoredAnswer>();
			SchemesQuestionFieldValues = new List<SchemesQuestionFieldValue>();
		}

		/// <summary>
		/// AnswerList, LatestAnswers, Help, field values, default comments and product group ids
		/// are shared with sq, so changes show in both. ShowCheckmark, SkipExitQuestionId and
		/// KeyValueOption are not copied.
		/// </summary>
		public SchemeQuestion(SchemeQuestion sq)
		{
			this.Id = sq.Id;
			this.SchemeId = sq.SchemeId;
			this.QuestionTxt = sq.QuestionTxt;
            this.DescriptionApp = sq.DescriptionApp;
			this.CommentRequired = sq.CommentRequired;
			this.CommentShow = sq.CommentShow;
			this.EnableNotRelevantOption = sq.EnableNotRelevantOption;
			this.PreferredAnswer = sq.PreferredAnswer;
			this.QuestionNo = sq.QuestionNo;
			// Reading sq.CommentPlaceholder resolves its fallback, so the copy stores concrete
			// text.
			this.CommentPlaceholder = sq.CommentPlaceholder;
			this.AllowMultipleChoice = sq.AllowMultipleChoice;
			this.AllowMultipleAnswers = sq.AllowMultipleAnswers;
			this.Help = sq.Help;
			this.AnswerTypeId = sq.AnswerTypeId;
			this.AnswerList = sq.AnswerList;
			// This read loads the source's answers if needed, so the flag copied next is true and
			// the copy never loads again.
			this.LatestAnswers = sq.LatestAnswers;
			this.latestAnswersLoaded = sq.latestAnswersLoaded;
			this.AutoFillLatestAnswer = sq.AutoFillLatestAnswer;
			this.EnableKeepLatestAnswer = sq.EnableKeepLatestAnswer;
			this.IsAnswered = sq.IsAnswered;
			this.SchemeQuestionResponseId = sq.SchemeQuestionResponseId;
			this.SchemeValidationRuleId = sq.SchemeValidationRuleId;
			this.SectionId = sq.SectionId;
			this.SchemesQuestionFieldValues = sq.SchemesQuestionFieldValues;
            this.EnableTextMultiline = sq.EnableTextMultiline;
            this.DefaultComments = sq.DefaultComments;
            this.DefaultCommentsCategories = sq.DefaultCommentsCategories;
            this.HideDocButton = sq.HideDocButton;
			this.DefaultValue = sq.DefaultValue;
            
			this.AutoTaskText1 = sq.AutoTaskText1;
			this.ProductGroupIds = sq.ProductGroupIds;
			this.EnableBarcode = sq.EnableBarcode;
            this.SkipsOnTriggers = sq.SkipsOnTriggers;

        }

        public SchemeStoredAnswer GetLatestAnswer(int projectId)
		{
			// First match in list order; dates and EnableKeepLatestAnswer are ignored.
			return LatestAnswers.FirstOrDefault(x => x.ProjectId == projectId);
		}

		public String GetLastestAnswerValue(int projectId)
		{
			if (this.EnableKeepLatestAnswer)
			{
				// Picks the newest dated answer of the given project, and undated answers are
				// ignored.
				var answer = LatestAnswers.Where(y => y.ProjectId == projectId && y.Date.HasValue).OrderByDescending(x => x.Date.Value.Ticks).FirstOrDefault();
				if (answer != null)
				{
					String value = answer.Value;
					bool BoolTry;
					// Only YesNo and OkNotOk values that parse as booleans are reworded: "True" on
					// a YesNo question becomes "Ja", "false" on OkNotOk becomes "Ej OK"; anything
					// else is returned as stored.
					switch (AnswerTypeId)
					{
						case 1:
							if (Boolean.TryParse(value, out BoolTry))
							{
								if (BoolTry)
									value = "Ja";
								else
									value = "Nej";
							}
							break;
						case 2:
							if (Boolean.TryParse(value, out BoolTry))
							{
								if (BoolTry)
									value = "OK";
								else
									value = "Ej OK";
							}
							break;
					}

					return value;
				}
			}
			// "NaN" is returned when keeping latest answers is off or the project has no dated
			// answer.
			return "NaN";
		}

		public String GetLastestRawAnswerValue(int projectId)
		{
			if (this.EnableKeepLatestAnswer)
			{
				// Unlike GetLastestAnswerValue, takes the first match in list order, dated or not,
				// and returns it unformatted.
				var answer = LatestAnswers.FirstOrDefault(x => x.ProjectId == projectId);
				if (answer != null)
				{
					return answer.Value;
				}
			}
			return string.Empty;
		}

        public string GetTitleWithLastestAnswer(int projectId)
        {
            if (EnableKeepLatestAnswer)
            {
                var value = GetLastestAnswerValue(projectId);
                // Every {senesteVærdi} token becomes the formatted value, or "NaN" without a dated
                // answer; when the setting is off the token stays in the text.
                return QuestionTxt.Replace("{senesteVærdi}", value);
            }
            return QuestionTxt;
        }
    }
}
