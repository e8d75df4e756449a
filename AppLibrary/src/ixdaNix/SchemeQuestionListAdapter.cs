/*
 * Lists scheme sections and their questions for one mode, answered or unanswered, and shows each
 * question's recorded responses as speech bubbles. Items come from SchemeModel.Current when the
 * adapter is built and on NotifyDataSetChanged. Response texts and labels come from
 * QuestionResponseViewModel.Current at bind time. An empty list becomes a single placeholder row,
 * so ItemCount, GetItemViewType and OnBindViewHolder all check _isEmpty first. Question and bubble
 * views carry ids in their Tag, and the click handlers raise these through OnQuestionClick and
 * OnResponseClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using AppLibrary.Localization;
using AppLibrary.NewDesign;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ixdaNix
{
	public class SchemeQuestionListAdapter : RecyclerView.Adapter
	{
		private const int VIEWTYPE_SECTION = 1;
		private const int VIEWTYPE_QUESTION_ITEM = 2;
		private const int VIEWTYPE_EMPTY = 3;

		/// <summary>
		/// 16dp converted to pixels once, used for the question title padding.
		/// </summary>
		private int _padding16dp;
		private Context _context;
		private LayoutInflater _inflater;
		private SchemeQuestionListFragment.Modes _mode;
		private List<QuestionListItem> _items;
		private bool _isEmpty;

		public event EventHandler<int> OnQuestionClick;
		public event EventHandler<int> OnResponseClick;

		public int BadgeCount
		{
			// Counts questions only, so section headers do not add to the badge.
			get { return _items.Count(x => x is QuestionItem); }
		}

		public SchemeQuestionListAdapter(Context context, SchemeQuestionListFragment.Modes mode)
		{
			_context = context;
			_mode = mode;
			_inflater = LayoutInflater.From(context);

			float density = context.Resources.DisplayMetrics.Density;
			// Rounds to the nearest pixel: at density 2.625, 16 * 2.625 + 0.5 = 42.5, which
			// truncates to 42.
			_padding16dp = (int)(16f * density + 0.5f);

			_items = SchemeModel.Current.SectionItemsForMode(mode == SchemeQuestionListFragment.Modes.Answered);
			_isEmpty = _items.Count == 0;
		}

		/// <summary>
		/// Reloads the items before notifying. Because this hides rather than overrides the base
		/// method, a call through a RecyclerView.Adapter reference skips the reload.
		/// </summary>
		public new void NotifyDataSetChanged()
		{
			_items = SchemeModel.Current.SectionItemsForMode(_mode == SchemeQuestionListFragment.Modes.Answered);
			_isEmpty = _items.Count == 0;
			base.NotifyDataSetChanged();
		}

		public override int ItemCount
		{
			get
			{
				if (_isEmpty)
				{
					// A single row for the empty message.
					return 1;
				}
				return _items.Count;
			}
		}

		public override int GetItemViewType(int position)
		{
			if (_isEmpty)
			{
				return VIEWTYPE_EMPTY;
			}
			if (_items[position] is SchemeSection)
			{
				return VIEWTYPE_SECTION;
			}
			return VIEWTYPE_QUESTION_ITEM;
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var responses = QuestionResponseViewModel.Current;

			if (_isEmpty)
			{
				var emptyHolder = holder as EmptyViewHolder;
				emptyHolder.Title.Text = _mode == SchemeQuestionListFragment.Modes.Answered ? responses.TextNoAnswered : responses.TextNoUnanswered;
				return;
			}

			QuestionListItem listItem = _items[position];

			if (listItem is SchemeSection)
			{
				var sectionHolder = holder as SectionViewHolder;
				var section = (SchemeSection)listItem;
				sectionHolder.TxtTitle.Text = section.Title;
				return;
			}

			var questionHolder = holder as SchemeQuestionItemViewHolder;
			var question = (QuestionItem)listItem;

			questionHolder.TxtName.Text = question.Text;
			// The question id in the Tag is what QuestionClick reports.
			questionHolder.Container_Question.Tag = question.Id;
			questionHolder.Container_Question.Enabled = question.Selectable;
			questionHolder.TxtName.Enabled = question.Selectable;
			questionHolder.TxtName.SetTextColor(question.Selectable ? Color.Black : Color.Gray);

			// Questions with responses get one bubble per response. The bubble container is
			// cleared first because holders are reused and would otherwise keep bubbles from an
			// earlier bind.
			if (responses.ResponsesCountForQuestionId(question.Id, true) > 0)
			{
				questionHolder.TxtAddNew.Visibility = question.AllowMultiple ? ViewStates.Visible : ViewStates.Gone;
				questionHolder.Speechbubble.RemoveAllViews();

				bool skipped = false;

				foreach (var response in responses.ResponsesForQuestionId(question.Id))
				{
					var bubble = (LinearLayout)_inflater.Inflate(Resource.Layout.item_speechbubble_response, questionHolder.Speechbubble, false);
					var txtAnswer = bubble.FindViewById<TextView>(Resource.Id.txt_answer);
					var txtEdit = bubble.FindViewById<TextView>(Resource.Id.txt_edit);

					string answer = response.Answer;

					// A skipped response gets no bubble; it only sets the flag that is handled
					// after the loop.
					if (answer == responses.TextSkipped)
					{
						skipped = true;
						continue;
					}

					if (string.IsNullOrWhiteSpace(answer))
					{
						answer = responses.TextNotRelevant;
					}

					// Only JSON objects pass TryParseJSON, and each key becomes its own key: value
					// line, so {"Done":true,"Note":"x"} gives Done with the localized Yes, then
					// Note: x. Anything else is shown as written.
					if (TryParseJSON(answer))
					{
						// DateParseHandling.None keeps date-like strings as written instead of
						// converting them, and FloatParseHandling.Decimal reads numbers as
						// decimal.
						var values = JsonConvert.DeserializeObject<Dictionary<string, JToken>>(answer, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal });
						string text = "";

						foreach (var pair in values)
						{
							// Plain values are cast to string, while objects and arrays are
							// written as compact JSON.
							string value = pair.Value is JValue ? (string)pair.Value : pair.Value?.ToString(Formatting.None);
							// Null values and nested objects or arrays are shown without the Yes/No mapping.
							if (string.Equals(value, "true", StringComparison.InvariantCultureIgnoreCase))
							{
								value = TextManager.Current.Get("App.General", "Yes");
							}
							else if (string.Equals(value, "false", StringComparison.InvariantCultureIgnoreCase))
							{
								value = TextManager.Current.Get("App.General", "No");
							}
							// Each pair starts with a newline, so the first pair already begins on
							// a new line after the answer label.
							text = text + "\n" + pair.Key + ": " + value;
						}

						txtAnswer.Text = responses.TextAnswer + ": " + text + "\n" + response.DateString;
					}
					else
					{
						txtAnswer.Text = responses.TextAnswer + ": " + answer + "\n" + response.DateString;
					}

					txtEdit.Text = responses.TextEdit;

					questionHolder.Speechbubble.AddView(bubble);
					// The response id in the Tag is what SpeechbubbleItem_Click reports. Bubbles
					// are inflated fresh on each bind, so each bubble gets the Click handler only
					// once.
					bubble.Tag = response.Id;
					bubble.Click += SpeechbubbleItem_Click;
				}

				// Top padding only, since the bubbles follow below the title.
				questionHolder.TxtName.SetPadding(0, _padding16dp, 0, 0);
				questionHolder.Container_Speechbubble.Visibility = ViewStates.Visible;
				questionHolder.Container_Speechbubble.Enabled = question.Selectable;
				questionHolder.Speechbubble.Enabled = question.Selectable;

				// Any skipped response overrides the rest: the title turns red with full padding,
				// and the bubbles and add-new label are hidden, even if other responses built
				// bubbles.
				if (skipped)
				{
					questionHolder.TxtName.SetPadding(0, _padding16dp, 0, _padding16dp);
					questionHolder.TxtName.SetTextColor(Color.Red);
					questionHolder.Container_Speechbubble.Visibility = ViewStates.Gone;
					questionHolder.TxtAddNew.Visibility = ViewStates.Gone;
				}
			}
			else
			{
				// No responses: the title stands alone with padding on both sides.
				questionHolder.TxtAddNew.Visibility = ViewStates.Gone;
				questionHolder.TxtName.SetPadding(0, _padding16dp, 0, _padding16dp);
				questionHolder.Container_Speechbubble.Visibility = ViewStates.Gone;
			}

			// No divider before a new section or after the last item
			bool isLastInSection = _items.Count <= position + 1 || _items[position + 1] is SchemeSection;
			// With items [section, question, question], position 2 has no next item, so its
			// divider is hidden.
			questionHolder.Divider.Visibility = isLastInSection ? ViewStates.Gone : ViewStates.Visible;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			if (viewType == VIEWTYPE_EMPTY)
			{
				View emptyView = _inflater.Inflate(Resource.Layout.item_empty, parent, false);
				return new EmptyViewHolder(emptyView);
			}

			if (viewType == VIEWTYPE_SECTION)
			{
				View sectionView = _inflater.Inflate(Resource.Layout.item_scheme_section, parent, false);
				return new SectionViewHolder(sectionView);
			}

			View questionView = _inflater.Inflate(Resource.Layout.item_scheme_question, parent, false);
			var questionHolder = new SchemeQuestionItemViewHolder(questionView);
			// The handler is attached once when the holder is created, not on each bind; the
			// current question comes from the Tag at click time.
			questionHolder.Container_Question.Click += QuestionClick;
			return questionHolder;
		}

		void QuestionClick(object sender, EventArgs e)
		{
			if (OnQuestionClick != null)
			{
				// Unboxes the Tag set during binding; the sender is the tapped view.
				OnQuestionClick(sender, (int)((View)sender).Tag);
			}
		}

		void SpeechbubbleItem_Click(object sender, EventArgs e)
		{
			if (OnResponseClick != null)
			{
				OnResponseClick(sender, (int)((View)sender).Tag);
			}
		}

		private bool TryParseJSON(string json)
		{
			try
			{
				// JObject.Parse only accepts a JSON object, so arrays, numbers or plain text such
				// as "42" throw and yield false.
				JObject.Parse(json);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	} // End of class

	public class SchemeQuestionItemViewHolder : RecyclerView.ViewHolder
	{
		public View Divider { get; set; }
		public TextView TxtName { get; set; }
		public TextView TxtAddNew { get; set; }
		public LinearLayout Container_Question { get; set; }
		public LinearLayout Container_Speechbubble { get; set; }
		public LinearLayout Speechbubble { get; set; }

		public SchemeQuestionItemViewHolder(View v) : base(v)
		{
			TxtName = v.FindViewById<TextView>(Resource.Id.txt_name);
			TxtAddNew = v.FindViewById<TextView>(Resource.Id.txt_add_new);
			Container_Question = v.FindViewById<LinearLayout>(Resource.Id.container_question);
			Container_Speechbubble = v.FindViewById<LinearLayout>(Resource.Id.container_speechbubble);
			Speechbubble = v.FindViewById<LinearLayout>(Resource.Id.speechbubble);
			Divider = v.FindViewById(Resource.Id.divider);

			// The add-new label is set once per holder from the current view model.
			TxtAddNew.Text = QuestionResponseViewModel.Current.TextAddNew;
		}
	}

	public class SectionViewHolder : RecyclerView.ViewHolder
	{
		public TextView TxtTitle { get; set; }

		public SectionViewHolder(View v) : base(v)
		{
			TxtTitle = v.FindViewById<TextView>(Resource.Id.txt_section_title);
		}
	}
} // End of namespace
