/*
 * Shows folders and schemes from the shared SchemeModel in an expandable list with up to two
 * sections, and sends taps to folder navigation, response creation or long-press actions.
 * ShowSchemesInList rebuilds both sections and a new adapter each time, while keeping the scroll
 * position. Item ids encode the kind of row: 0 is Back, negative ids are folders and positive ids
 * are schemes. OnItemClick and GetBadgeCount decode these ids. The mode returned by
 * SchemeModel.SelectScheme decides which dialog or screen follows a tap. The static ShouldUpdate
 * flag makes the next OnResume reload the list.
 */
namespace ixdaNix.Fragments.Schemes
{
    using Activities;
    using Adapters;
    using Adapters.ViewModels;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Support.V4.App;
    using Android.Support.V7.Widget;
    using Android.Text;
    using Android.Text.Style;
    using Android.Views;
    using Android.Widget;
    using AppLibrary;
    using AppLibrary.Model;
    using AppLibrary.NewDesign;
    using AppLibrary.ViewModels.NewDesign;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using XamDroid.ExpandableRecyclerView;
    using branoVik;

    using Math = System.Math;
    using Result = AppLibrary.Model.Result;
    using Resource = ixdaNix.Resource;

    public class SchemeListFragment : Android.Support.V4.App.Fragment, NameAndBadgesExpandableAdapter.IBadgeListener
    {
        /// <summary>
        /// Static, so it is shared by all instances; OnResume reloads the list when it is set and
        /// then clears it.
        /// </summary>
        public static bool ShouldUpdate;

        private RecyclerView mRecyclerView;
        private ProgressBar mTopLoader;
        private TextView mTxt_no_schemes;
        /// <summary>
        /// Stays false until the first OnResume, so the resume that follows OnCreateView does not
        /// run a second Refresh on top of the initial load.
        /// </summary>
        private bool hasLoaded;

        private Color mRed;
        private Color mGreen;
        private Color mYellow;

        public bool FromDrawing { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.FragmentSchemeList, container, false);

            this.mRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.list);
            this.mTopLoader = view.FindViewById<ProgressBar>(Resource.Id.progress);
            this.mTxt_no_schemes = view.FindViewById<TextView>(Resource.Id.txt_no_schemes);
            this.mTxt_no_schemes.Text = SchemeModel.Current.TextNoSchemes;
            this.mRed = new Color(237, 28, 36);
            this.mGreen = new Color(128, 176, 2);
            this.mYellow = new Color(247, 148, 20);

            this.mRecyclerView.SetLayoutManager(new LinearLayoutManager(this.Activity));

            // default to no item. Therefore, only load item when with items.
            this.mTxt_no_schemes.Visibility = ViewStates.Gone;

            // From a drawing, the model is reloaded before items are shown; otherwise the list is
            // built at once from the model's current data, with the loader visible meanwhile.
            if (this.FromDrawing)
            {
                this.Refresh();
            }
            else
            {
                this.LoadSchemes();
            }

            return view;
        }

        public void LoadItems()
        {
            // When there are neither folders nor schemes, both the list and the loader are hidden
            // and the empty-state text is shown instead.
            if (SchemeModel.Current.HasFolders || SchemeModel.Current.HasSchemes)
            {
                this.ShowSchemesInList();
                this.mTxt_no_schemes.Visibility = ViewStates.Gone;
            }
            else
            {
                this.mRecyclerView.Visibility = ViewStates.Gone;
                this.mTopLoader.Visibility = ViewStates.Gone;
                this.mTxt_no_schemes.Visibility = ViewStates.Visible;
            }

            if (SchemeModel.Current.ShouldShowDefaultAnswerIcon)
            {
                (this.Activity as SchemeOverviewActivity)?.DefaultValueMenuItem.SetVisible(true);
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // A requested reload runs first. From the second resume onward, Refresh also runs,
            // reloading the model and rebuilding the list.
            if (ShouldUpdate)
            {
                this.LoadSchemes();
            }

            ShouldUpdate = false;

            if (this.hasLoaded)
            {
                this.Refresh();
            }

            this.hasLoaded = true;
        }

        public override void OnPause()
        {
            base.OnPause();
        }

        private async void Refresh()
        {
            // The model load is awaited before LoadItems, so the list reflects the freshly loaded
            // folders and schemes.
            await SchemeModel.Current.Load(true, false);
            this.LoadItems();
        }

        public void LoadSchemes()
        {
            // The loader stays visible until the UI-thread block in ShowSchemesInList hides it.
            this.mRecyclerView.Visibility = ViewStates.Gone;
            this.mTopLoader.Visibility = ViewStates.Visible;
            this.mTxt_no_schemes.Visibility = ViewStates.Gone;

            this.ShowSchemesInList();

            // At the pager's first layout the options menu is not created yet; LoadItems shows the
            // item once loading ends.
            if (SchemeModel.Current.ShouldShowDefaultAnswerIcon)
            {
                (this.Activity as SchemeOverviewActivity).DefaultValueMenuItem?.SetVisible(true);
            }
        }

        private void ShowSchemesInList()
        {
            List<IParentObject> parentList = new List<IParentObject>();

            if (SchemeModel.Current.HasFolders)
            {
                AdapterParent folderParent = new AdapterParent { Title = SchemeModel.Current.TextSchemeFolders };

                // The Back row, with id 0, appears only below the folder root; at the root the
                // folder section holds folders alone.
                if (!SchemeModel.Current.IsInFolderRoot)
                {
                    folderParent.ChildObjectList.Add(new NameAndBadgesExpandableAdapter.NameAndBadgeItem
                    {
                        Id = 0,
                        Name = SchemeModel.Current.TextBack,
                        IconResource = Resource.Drawable.arrowMedium
                    });
                }

                // Folder ids count down from -1. OnItemClick maps id n back to folder index -n-1;
                // for example the third folder gets id -3, which leads to SelectFolder(2).
                int indexcounter = -1;
                foreach (var folder in SchemeModel.Current.FolderTitles)
                {
                    folderParent.ChildObjectList.Add(new NameAndBadgesExpandableAdapter.NameAndBadgeItem
                    {
                        Id = indexcounter,
                        Name = folder,
                        IconResource = Resource.Drawable.drawing_folder
                    });

                    indexcounter--;
                }

                parentList.Add(folderParent);
            }

            if (SchemeModel.Current.HasSchemes)
            {
                AdapterParent scheme = new AdapterParent { Title = SchemeModel.Current.TextSchemes };

                // Scheme ids are the zero-based position plus one, so 0 stays reserved for Back.
                // For example j = 0 gives id 1, and a tap on it calls SelectScheme(0).
                int i = 1;
                for (int j = 0; j < SchemeModel.Current.SchemeTitles.Count; j++)
                {
                    var desc = SchemeModel.Current.SchemeDescriptions[j];

                    var effectiveAnswerCountAndLimit = SchemeModel.Current.GetControlAmountData(j);
                    var effectiveAnswerCount = effectiveAnswerCountAndLimit.Item1;
                    var effectiveAnswerLimit = effectiveAnswerCountAndLimit.Item2;

                    var frequencyLimitAndUnit = SchemeModel.Current.GetFrequencyData(j);
                    var frequencyUnit = frequencyLimitAndUnit.Item1;
                    var frequencyUnitText = frequencyLimitAndUnit.Item2;

                    // A limit of 0 means no control amount applies, and the row shows only the
                    // plain description as its detail.
                    if (effectiveAnswerLimit != 0)
                    {
                        string text_control_amount = $"{SchemeModel.Current.TextControlAmount}: ";

                        // A line break goes before the label only when there is a description to
                        // separate it from.
                        if (!string.IsNullOrEmpty(desc))
                        {
                            text_control_amount = $"\n{SchemeModel.Current.TextControlAmount}: ";
                        }

                        Color effectiveAnswerColor = Color.Black;
                        string onAMonthString = string.Empty;

                        // When there is frequency text and a positive frequency unit, the count is
                        // compared with the frequency unit, not the limit. For example count 3,
                        // unit 4, text "month" and limit 10 give "3 / 4 month (max 10)" in red,
                        // because 3 < 4.
                        if (!string.IsNullOrWhiteSpace(frequencyUnitText) && frequencyUnit > 0)
                        {
                            onAMonthString = $"{effectiveAnswerCount} / {frequencyUnit} {frequencyUnitText} (max {effectiveAnswerLimit})";

                            if (effectiveAnswerCount >= frequencyUnit)
                            {
                                effectiveAnswerColor = new Color(146, 190, 54);
                            }
                            else
                            {
                                effectiveAnswerColor = new Color(255, 0, 0);
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(frequencyUnitText) && (frequencyUnit == 0))
                        {
                            onAMonthString = $"{effectiveAnswerCount} / {effectiveAnswerLimit} {frequencyUnitText}";

                            if (effectiveAnswerCount >= effectiveAnswerLimit)
                            {
                                effectiveAnswerColor = new Color(146, 190, 54);
                            }
                            else
                            {
                                effectiveAnswerColor = new Color(255, 0, 0);
                            }
                        }
                        else
                        {
                            // Without frequency text, the row shows count against limit; for
                            // example 2 / 6 is shown in red.
                            onAMonthString = $"{effectiveAnswerCount} / {effectiveAnswerLimit}";

                            if (effectiveAnswerCount >= effectiveAnswerLimit)
                            {
                                effectiveAnswerColor = new Color(146, 190, 54);
                            }
                            else
                            {
                                effectiveAnswerColor = new Color(255, 0, 0);
                            }
                        }

                        // Make the answer count numbers for effective answers have different colors. (green when good, red when low on answers)
                        desc = desc ?? string.Empty;
                        // The spannable text is the description, then the label, then the counts;
                        // span offsets are measured against this concatenation.
                        SpannableString spannable_detail_scheme = new SpannableString(desc + text_control_amount + onAMonthString);
                        // A null description is treated as empty here. Bold covers everything
                        // after the description.
                        spannable_detail_scheme.SetSpan(new StyleSpan(TypefaceStyle.Bold), desc.Length, desc.Length + text_control_amount.Length + onAMonthString.Length, SpanTypes.ExclusiveExclusive);
                        // The colour span starts after the label and so covers only the counts.
                        // For example, description "Ab" (2 characters), label "\nAmount: " (9
                        // characters) and counts "3 / 5" (5 characters) give bold over 2–16 and
                        // colour over 11–16.
                        spannable_detail_scheme.SetSpan(new ForegroundColorSpan(effectiveAnswerColor), desc.Length + text_control_amount.Length, desc.Length + text_control_amount.Length + onAMonthString.Length, SpanTypes.ExclusiveExclusive);

                        scheme.ChildObjectList.Add(new NameAndBadgesExpandableAdapter.NameAndBadgeItem { Id = i, Name = SchemeModel.Current.SchemeTitles[j], SpannableDetailText = spannable_detail_scheme });
                    }
                    else
                    {
                        scheme.ChildObjectList.Add(new NameAndBadgesExpandableAdapter.NameAndBadgeItem { Id = i, Name = SchemeModel.Current.SchemeTitles[j], Detail = desc });
                    }

                    i++;
                }

                parentList.Add(scheme);
            }

            // With no folders and no schemes, the empty state is shown on the UI thread instead of
            // an adapter.
            if (parentList.Count > 0)
            {
                // The handlers are removed from the adapter being replaced, so the discarded
                // adapter no longer raises clicks into this fragment.
                NameAndBadgesExpandableAdapter adapter = (NameAndBadgesExpandableAdapter)this.mRecyclerView.GetAdapter();
                if (adapter != null)
                {
                    adapter.OnItemClick -= this.OnItemClick;
                    adapter.OnItemLongClick -= this.OnItemLongClick;
                }

                // The layout manager's state is saved before the adapter is swapped and restored
                // afterwards, so rebuilding the list keeps the scroll position.
                var bundle = this.mRecyclerView.GetLayoutManager().OnSaveInstanceState();

                // Without an attached activity no adapter is built, and the list and loader keep
                // their current visibility.
                if (this.Activity != null)
                {
                    var scheme_adapter = new NameAndBadgesExpandableAdapter(this.Activity, parentList, this, true);
                    scheme_adapter.SetParentClickableViewAnimationDefaultDuration();
                    scheme_adapter.ParentAndIconExpandOnClick = true;
                    scheme_adapter.OnItemClick += this.OnItemClick;
                    scheme_adapter.OnItemLongClick += this.OnItemLongClick;
                    scheme_adapter.CustomParentAnimationViewId = Resource.Id.parent_list_item_expand_arrow;

                    // The adapter swap and visibility changes run on the UI thread, because
                    // ShowSchemesInList is also reached from async continuations.
                    this.Activity.RunOnUiThread(() =>
                    {
                        this.mRecyclerView.SetAdapter(scheme_adapter);

                        this.mRecyclerView.GetLayoutManager().OnRestoreInstanceState(bundle);

                        this.mRecyclerView.Visibility = ViewStates.Visible;
                        this.mTopLoader.Visibility = ViewStates.Gone;
                    });
                }
            }
            else if (this.Activity != null)
            {
                this.Activity.RunOnUiThread(() =>
                    {
                        this.mRecyclerView.Visibility = ViewStates.Gone;
                        this.mTopLoader.Visibility = ViewStates.Gone;
                        this.mTxt_no_schemes.Visibility = ViewStates.Visible;
                    });
            }
        }

        private async void OnItemClick(object sender, int index)
        {
            // The id is decoded here: 0 steps back one folder level, a negative id opens a folder,
            // and a positive id selects scheme id - 1. Folder navigation rebuilds the list in
            // place.
            if (index == 0)
            {
                SchemeModel.Current.BackInFolderStructure();
                this.ShowSchemesInList();
            }
            else if (index < 0)
            {
                SchemeModel.Current.SelectFolder(-index - 1);
                this.ShowSchemesInList();
            }
            else
            {
                // The mode returned for the selected scheme decides the next step; modes not
                // listed here produce no action.
                switch (await SchemeModel.Current.SelectScheme(index - 1, false))
                {
                    case SchemeCreateMode.NoQuestions:
                        (this.Activity as BaseActivity).ShowAlert(QuestionResponseViewModel.TextNoQuestions);
                        break;
                    case SchemeCreateMode.Normal:
                        this.CreateSchemeResponse();
                        break;
                    // For predefined schemes, option 0 shows the predefined registrations on
                    // drawings, option 1 creates a new response, and any other choice clears the
                    // predefined settings.
                    case SchemeCreateMode.Predefined:
                        (this.Activity as BaseActivity).ShowOptionDialog(async (pressed) =>
                        {
                            if (pressed == 0)
                            {
                                SchemeModel.Current.SelectedPredefined();
                                (this.Activity as BaseActivity).StartSpinner();

                                var drawingFolder = new DrawingFolder();
                                drawingFolder.MasterProjectId = ProjectModel.Current.SelectedProject.MasterProjectId;
                                drawingFolder.Id = 0;

                                // The drawings are requested for folder id 0 of the selected
                                // project's master project, with a project id of 0 when no project
                                // is selected.
                                Result res = await Helper.Current.GetDrawings(drawingFolder, ProjectModel.Current.SelectedProject?.Id ?? 0);

                                (this.Activity as BaseActivity).StopSpinner();

                                if (res.Success)
                                {
                                    drawingFolder = (DrawingFolder)res.Data;

                                    // The drawing picker opens only when the returned folder holds
                                    // drawings or subfolders; a failed or empty result closes the
                                    // spinner and does nothing more.
                                    if (drawingFolder != null && (drawingFolder.Drawings.Count > 0 || drawingFolder.Folders.Count > 0))
                                    {
                                        var startParams = new Bundle();
                                        startParams.PutBoolean("overview", true);
                                        startParams.PutBoolean("forPredefined", true);
                                        // The folder is passed to the next activity as a JSON
                                        // string in the bundle.
                                        startParams.PutString("drawingFolder", JsonConvert.SerializeObject(drawingFolder));
                                        (this.Activity as BaseActivity).StartNewActivity(typeof(SelectDrawingActivity), startParams);
                                    }
                                }
                            }
                            else if (pressed == 1)
                            {
                                SchemeModel.Current.SelectedPredefined();

                                // After SelectedPredefined, the scheme is selected again; any mode
                                // other than Error clears the predefined settings and starts a new
                                // response.
                                switch (await SchemeModel.Current.SelectScheme(index - 1, false))
                                {
                                    case SchemeCreateMode.Error:
                                        break;
                                    default:
                                        SchemeModel.Current.ClearPredefinedSettings();
                                        this.CreateSchemeResponse();
                                        break;
                                }
                            }
                            else
                            {
                                SchemeModel.Current.ClearPredefinedSettings();
                            }
                        }, PredefinedRegistrationModel.TextShowPredefined, PredefinedRegistrationModel.TextCreateNew);
                        break;
                    // The pressed position indexes PossibleEntreprises, the same order in which
                    // the names were listed in the dialog.
                    case SchemeCreateMode.SelectEntreprise:
                        (this.Activity as BaseActivity).ShowOptionDialog((pressed) =>
                        {
                            SchemeModel.Current.SelectEntreprise(pressed);
                            this.CreateSchemeResponse();
                        }, SchemeModel.Current.PossibleEntreprises.Select(x => x.Name).ToArray());
                        break;
                    // Both control-amount modes show the same confirm dialog; the flag only
                    // chooses which alert text appears.
                    case SchemeCreateMode.ControlAmountReached:
                        this.ShowControlAmountAlert(index);
                        break;
                    case SchemeCreateMode.ControlAmountReachedWithLocal:
                        this.ShowControlAmountAlert(index, true);
                        break;
                }
            }
        }

        private async void ShowControlAmountAlert(int index, bool withLocal = false)
        {
            (this.Activity as BaseActivity).ShowConfirm(GeneralTexts.TextInfo,
                                                        withLocal ? SchemeModel.Current.TextAlertControlAmountReachedWithLocal
                                                                  : SchemeModel.Current.TextAlertControlAmountReached,
                                                        GeneralTexts.TextYes, GeneralTexts.TextNo,
                                                        (sender, e) =>
                                                        {
                                                            // Yes runs OnItemClick again with the same id, which
                                                            // repeats the selection; No clears the model's
                                                            // control amount check instead.
                                                            this.OnItemClick(null, index);
                                                        },
                                                        (sender, e) =>
                                                        {
                                                            SchemeModel.Current.ClearControlAmountCheck();
                                                        });
        }

        private async void CreateSchemeResponse()
        {
            if (this.Activity is BaseActivity activity)
            {
                // The response is begun before the edit screen opens. When coming from a drawing,
                // the marking is also created first, but only if the host is a
                // SchemeFromDrawingActivity.
                await QuestionResponseViewModel.Current.Begin(0);

                if (this.FromDrawing)
                {
                    if (activity is SchemeFromDrawingActivity)
                    {
                        (this.Activity as SchemeFromDrawingActivity).CreateMarking();
                    }
                }

                activity.StartNewActivity(typeof(CreateEditSchemeActivity));
            }
        }

        private async void OnItemLongClick(object sender, int index)
        {
            // Passing true selects the scheme for a long press; the options shown in the dialog
            // are then read from the model.
            await SchemeModel.Current.SelectScheme(index - 1, true);

            AlertDialog alert;
            AlertDialog.Builder builder = new AlertDialog.Builder(this.Activity);

            var adapter = new ArrayAdapter(this.Activity, Android.Resource.Layout.SimpleListItem1, SchemeModel.Current.SchemeLongPressOptions as System.Collections.IList);

            builder.SetAdapter(adapter, (s, clickE) =>
                {
                    // Which is the tapped option's position, and the model turns it into a
                    // SchemeLongPressOption.
                    this.LongPressOptionClicked(clickE.Which);
                });

            alert = builder.Create();
            alert.Show();
        }

        private void LongPressOptionClicked(int index)
        {
            switch (SchemeModel.Current.SelectedSchemeLongPressOption(index))
            {
                case SchemeLongPressOption.SeeOwn:
                    SchemeModel.Current.ShowAll = false;
                    var bundle_own = new Bundle();
                    bundle_own.PutBoolean("showOnlyMine", true);
                    // Both response-list options pass the selected scheme's id, or 0 when no
                    // scheme is selected, together with whether to show only the user's own
                    // responses.
                    bundle_own.PutInt("schemeId", SchemeModel.Current.SelectedScheme != null ? SchemeModel.Current.SelectedScheme.Id : 0);
                    bundle_own.PutBoolean("fromLongPress", true);
                    (this.Activity as BaseActivity).StartNewActivity(typeof(SchemeResponseListActivity), bundle_own);

                    break;
                case SchemeLongPressOption.SeeAll:
                    SchemeModel.Current.ShowAll = true;
                    var bundle_all = new Bundle();
                    bundle_all.PutBoolean("showOnlyMine", false);
                    bundle_all.PutInt("schemeId", SchemeModel.Current.SelectedScheme != null ? SchemeModel.Current.SelectedScheme.Id : 0);
                    bundle_all.PutBoolean("fromLongPress", true);
                    (this.Activity as BaseActivity).StartNewActivity(typeof(SchemeResponseListActivity), bundle_all);

                    break;
                case SchemeLongPressOption.FurtherDetails:
                    (this.Activity as BaseActivity).StartSpinner();

                    Scheme scheme = SchemeModel.Current.SelectedScheme;

                    (this.Activity as BaseActivity).StopSpinner();
                    // Further details open only when at least one field value is not blank;
                    // otherwise an alert says there are none.
                    if (scheme.SchemeFieldValues.Where(x => !string.IsNullOrWhiteSpace(x.Value)).Count() > 0)
                    {
                        (this.Activity as BaseActivity).StartNewActivity(typeof(SchemeFurtherDetailsActivity));
                    }
                    else
                    {
                        (this.Activity as BaseActivity).ShowAlert(SchemeModel.Current.TextNoFurtherDetails);
                    }

                    break;
                case SchemeLongPressOption.ShowOnDrawing:
                    this.LoadForDrawing(SchemeModel.Current.SelectedScheme.Id);
                    break;
            }
        }

        private async void LoadForDrawing(int selectedId)
        {
            (this.Activity as BaseActivity).StartSpinner();

            // The scheme's headers are loaded and stored in the static MinimalHeaders before the
            // drawings load. The drawing folder is then passed as JSON to the drawing picker.
            SchemeHeaderListModel model = new SchemeHeaderListModel(selectedId, true, false);

            await model.Load();

            SchemeOnDrawingModel.MinimalHeaders = model.Headers;

            await DrawingModel.Current.LoadDrawings(true);

            Bundle bundle = new Bundle();
            bundle.PutBoolean("overview", true);
            bundle.PutBoolean("forScheme", true);
            bundle.PutBoolean("forDocumentation", false);
            bundle.PutString("drawingFolder", JsonConvert.SerializeObject(DrawingModel.Current.DrawingFolder));

            (this.Activity as BaseActivity).StopSpinner();
            (this.Activity as BaseActivity).StartNewActivity(typeof(SelectDrawingActivity), bundle);
        }

        public async Task<AppLibrary.Model.BadgeContainer> GetBadgeCount(int itemIndex)
        {
            AppLibrary.Model.BadgeContainer badgeContainer = new AppLibrary.Model.BadgeContainer();

            // Back (id 0) and folder rows (negative ids) get an empty container. Scheme rows get
            // two left badges: Item1 as the awaiting count in orange and Item2 as the overdue
            // count in red.
            if (itemIndex > 0)
            {
                var badgeValues = SchemeModel.Current.GetBadgesForScheme(itemIndex - 1);

                if (badgeContainer.LeftBadges == null)
                {
                    badgeContainer.LeftBadges = new List<AppLibrary.Model.Badge>();
                }

                badgeContainer.LeftBadges.Add(new AppLibrary.Model.Badge
                {
                    Count = badgeValues.Item1,
                    Color = Color.Rgb(247, 148, 20),
                    Title = PredefinedRegistrationModel.TextAwaiting
                });

                badgeContainer.LeftBadges.Add(new AppLibrary.Model.Badge
                {
                    Count = badgeValues.Item2,
                    Color = Color.Rgb(237, 28, 36),
                    Title = PredefinedRegistrationModel.TextOverdue
                });
            }

            return badgeContainer;
        }
    }
}
