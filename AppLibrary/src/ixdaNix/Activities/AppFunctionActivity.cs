/*
 * Shows an Android list of app functions grouped into up to three expandable sections
 * (documentation, scheme, task), built from the shared MenuItemModel.Current state. OnCreate reads
 * intent extras, sets the title and can jump straight to the scheme overview. OnResume reattaches
 * the adapter's click handlers and calls Refresh, which awaits a model refresh and then rebuilds
 * the adapter. A tap or long press maps the item id back to a section and an index, selects that
 * item in the model, and then navigates directly or offers a dialog whose choice goes to
 * OptionPressed. The adapter asks this activity for badge counts through IBadgeListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewDesign;
using ixdaNix.Activities.Drawings;
using ixdaNix.Activities.Tasks;
using ixdaNix.Adapters;
using ixdaNix.Adapters.ViewModels;
using XamDroid.ExpandableRecyclerView;

namespace ixdaNix.Activities
{
    using Task = System.Threading.Tasks.Task;
    [Activity(Label = "AppFunctionActivity")]
    public class AppFunctionActivity : BaseActivity, NameAndBadgesExpandableAdapter.IBadgeListener
    {
        /// <summary>
        /// Comes from the "readoutTasks" extra. When true, the documentation and scheme sections
        /// are left out, a tap on a task opens DownloadTasksActivity, and long presses are ignored.
        /// </summary>
        bool _fromReadoutTasks;
        /// <summary>
        /// Comes from the "mode" int extra, which defaults to 0 and is cast to the enum. Global
        /// mode adds a "show all" task row with id 0, hides menu item 1 and disables long press.
        /// </summary>
        MenuItemModelMode _mode;

        RecyclerView _recyclerView;
        ProgressBar _topLoader;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _fromReadoutTasks = Intent.GetBooleanExtra("readoutTasks", false);
            _mode = (MenuItemModelMode)Intent.GetIntExtra("mode", 0);

            // The title is the menu title in Global mode. Otherwise it is the selected project's
            // name, falling back to the menu title when no project is selected.
            SetContentView(Resource.Layout.activity_base_list,
                _mode == MenuItemModelMode.Global ? MenuItemModel.Current.TextTitle : ProjectModel.Current.SelectedProject != null ?
                    ProjectModel.Current.SelectedProject.Name : MenuItemModel.Current.TextTitle);
            // Writes the mode back to the shared model, because OnCreateOptionsMenu and
            // Adapter_OnItemLongClick read MenuItemModel.Current.Mode rather than _mode.
            MenuItemModel.Current.Mode = _mode;

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.list);
            _topLoader = FindViewById<ProgressBar>(Resource.Id.loader_top);

            // Set layout manager
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Scheme state is reset on entry unless the task model is in Scheme mode, in which
            // case it is kept.
            if (TaskModel.Current.Mode != TaskMode.Scheme)
            {
                SchemeModel.Current.CleanUp();
            }

            // This shortcut applies only when the project is set to skip, the model's Count is 1
            // and there is exactly one scheme item. That item is selected and its overview opens
            // without user interaction, but this screen still stays under it.
            if (ProjectModel.Current.SkipSchemeAppFunctions &&
                MenuItemModel.Current.Count == 1 &&
                MenuItemModel.Current.SchemeItems.Count == 1)
            {
                MenuItemModel.Current.SelectForSkip();

                StartNewActivity(typeof(SchemeOverviewActivity), null, false, false);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Clears the shared drawing points each time the screen comes back to the foreground,
            // as the tap handler also does.
            DrawingOverviewModel.Current.CurrentPoints.Clear();

            // The adapter is null on the first resume, because it is only created by
            // LoadAppFunctions, which runs later in Refresh.
            var adapter = _recyclerView.GetAdapter() as NameAndBadgesExpandableAdapter;
            if (adapter != null)
            {
                // HasItemClickEvent prevents a double subscription. This pairs with OnPause, which
                // detaches the same two handlers.
                if (!adapter.HasItemClickEvent)
                {
                    adapter.OnItemClick += Adapter_OnItemClick;
                    adapter.OnItemLongClick += Adapter_OnItemLongClick;
                }
            }

            // LoadBadges only rebuilds the adapter from the current model data. Refresh below
            // rebuilds it again after the model has reloaded.
            if (MenuItemModel.Current.ShouldRefresh)
            {
                LoadBadges();
            }

            Refresh();
        }
        
        protected override void OnPause()
        {
            base.OnPause();

            // Detaches the handlers while paused, so the next OnResume can attach them again
            // without stacking duplicates.
            var adapter = _recyclerView.GetAdapter() as NameAndBadgesExpandableAdapter;
            if (adapter != null)
            {
                if (adapter.HasItemClickEvent)
                {
                    adapter.OnItemClick -= Adapter_OnItemClick;
                    adapter.OnItemLongClick -= Adapter_OnItemLongClick;
                }
            }
        }

        /// <summary>
        /// Builds the section list in a fixed order (documentation, scheme, task) and omits empty
        /// sections. The sectionContentIndex calculation in both click handlers relies on this
        /// order and on the omissions.
        /// </summary>
        void LoadAppFunctions()
        {
            var dataItems = new List<IParentObject>();

            // In readout mode only the task section can appear.
            if (!_fromReadoutTasks)
            {
                if (MenuItemModel.Current.HasDocumentationMenuItems)
                {
                    AdapterParent parentObject = new AdapterParent()
                    {
                        Title = GeneralTexts.TextDocumentation,
                    };

                    foreach (var docItem in MenuItemModel.Current.DocumentationItems)
                    {
                        parentObject.ChildObjectList.Add(new NameAndBadgesExpandableAdapter.NameAndBadgeItem()
                        {
                            Id = docItem.Id,
                            Name = docItem.Name,
                        });
                    }

                    dataItems.Add(parentObject);
                }

                if (MenuItemModel.Current.HasSchemeMenuItems)
                {
                    AdapterParent parentObject = new AdapterParent()
                    {
                        Title = GeneralTexts.TextScheme,
                    };

                    foreach (var schemeItem in MenuItemModel.Current.SchemeItems)
                    {
                        parentObject.ChildObjectList.Add(new NameAndBadgesExpandableAdapter.NameAndBadgeItem()
                        {
                            Id = schemeItem.Id,
                            Name = schemeItem.Name,
                        });
                    }

                    dataItems.Add(parentObject);
                }
            }

            if (MenuItemModel.Current.HasTaskMenuItems)
            {
                AdapterParent parentObject = new AdapterParent()
                {
                    Title = GeneralTexts.TextTask,
                };

                // The extra "show all" row uses id 0. GetBadgeCount treats id 0 as a task item,
                // and the click handlers route it to the task branch because no documentation or
                // scheme item matches.
                if (_mode == MenuItemModelMode.Global)
                {
                    parentObject.ChildObjectList.Add(new NameAndBadgesExpandableAdapter.NameAndBadgeItem()
                    {
                        Id = 0,
                        Name = MenuItemModel.Current.TextShowAll,
                    });
                }

                foreach (var taskItem in MenuItemModel.Current.TaskItems)
                {
                    parentObject.ChildObjectList.Add(new NameAndBadgesExpandableAdapter.NameAndBadgeItem()
                    {
                        Id = taskItem.Id,
                        Name = taskItem.Name,
                    });
                }

                dataItems.Add(parentObject);
            }
            
            // The old adapter loses its handlers before it is replaced, so it can no longer
            // trigger navigation.
            var existingAdapter = _recyclerView.GetAdapter() as NameAndBadgesExpandableAdapter;

            if (existingAdapter != null)
            {
                if (existingAdapter.HasItemClickEvent)
                {
                    existingAdapter.OnItemClick -= Adapter_OnItemClick;
                    existingAdapter.OnItemLongClick -= Adapter_OnItemLongClick;
                }
            }

            // Creating and assigning the adapter is posted to the UI thread, because this method
            // is also reached from Refresh after an await. The local is reassigned to the new
            // adapter, and this activity is passed as the badge listener.
            RunOnUiThread(() =>
            {
                existingAdapter = new NameAndBadgesExpandableAdapter(this, dataItems, this, true);
                existingAdapter.OnItemClick += Adapter_OnItemClick;
                existingAdapter.OnItemLongClick += Adapter_OnItemLongClick;
                _recyclerView.SetAdapter(existingAdapter);
            });
        }

        void LoadBadges()
        {
            LoadAppFunctions();
        }

        /// <summary>
        /// Hides the list behind the top loader, awaits the model refresh, rebuilds the sections,
        /// and then shows the list again. The method is async void, so callers such as OnResume and
        /// the refresh menu item do not wait for it.
        /// </summary>
        public async void Refresh()
		{
			RunOnUiThread(() =>
			{
				_topLoader.Visibility = ViewStates.Visible;
				_recyclerView.Visibility = ViewStates.Gone;
			});

            await MenuItemModel.Current.Refresh();

            LoadAppFunctions();

            RunOnUiThread(() =>
            {
                _topLoader.Visibility = ViewStates.Gone;
                _recyclerView.Visibility = ViewStates.Visible;
            });
		}

        /// <summary>
        /// Runs on a background task and waits there for the model's badge load before reading the
        /// badges for this id. Task items and the id 0 row take their badges from
        /// FilteredTaskCounts. Any other item gets three fixed-color badges, or none when it has no
        /// badge data or all three counts are zero.
        /// </summary>
        public Task<BadgeContainer> GetBadgeCount(int itemId)
        {
            return Task.Factory.StartNew(() =>
            {
                var badgeContainer = new BadgeContainer();

                var hasBadges = MenuItemModel.Current.LoadBadges().Result;
                var badgesForId = MenuItemModel.Current.BadgesForId(itemId);

                if (MenuItemModel.Current.TaskItems.Any(x => x.Id == itemId) || itemId == 0)
                {
                    var badges = new List<Badge>();

                    if (badgesForId != null && badgesForId.FilteredTaskCounts != null)
                    {
                        // Each filtered count becomes one badge titled with its BlueHeader. Its
                        // color is parsed from the color string, or is gray when that string is
                        // null or empty.
                        badgeContainer.LeftBadges = badgesForId.FilteredTaskCounts.Select(x => new Badge()
                        {
                            Color = string.IsNullOrEmpty(x.Color) ? Android.Graphics.Color.Gray : Android.Graphics.Color.ParseColor(x.Color),
                            Title = x.BlueHeader,
                            Count = x.Count,
                        }).ToList();
                    }

                    return badgeContainer;
                }

                // Example: awaiting 2, overdue 0 and partial 0 passes this check, so all three
                // badges are created with counts 2, 0 and 0. A zero count is still included once
                // any count is nonzero.
                if (badgesForId == null || (badgesForId.PredefinedCheckPointsOverdue == 0 && badgesForId.PredefinedCheckPointsAwaiting == 0 && badgesForId.PartialSchemeHeaders == 0))
                {
                    return badgeContainer;
                }

                // The badge order is awaiting, overdue, then partial scheme headers, each with its
                // own fixed RGB color.
                badgeContainer.LeftBadges = new List<Badge>
                {
                    new Badge
                    {
                        Color = Android.Graphics.Color.Rgb(247, 148, 20),
                        Count = badgesForId.PredefinedCheckPointsAwaiting,
                    },
                    new Badge
                    {
                        Color = Android.Graphics.Color.Rgb(237, 28, 36),
                        Count = badgesForId.PredefinedCheckPointsOverdue,
                    },
                    new Badge
                    {
                        Color = Android.Graphics.Color.Rgb(79, 193, 233),
                        Count = badgesForId.PartialSchemeHeaders,
                    },
                };

                return badgeContainer;
            });
        }

        /// <summary>
        /// The menu items are hidden by position. Item 0 is hidden in offline mode and item 1 in
        /// Global mode, so these indices depend on the order in app_function_menu. The project
        /// switch is found by id and hidden when the project has only one layer.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.app_function_menu, menu);
            if (AppLibrary.SettingsHelper.Current.OfflineModeEnabled)
            {
                menu.GetItem(0).SetVisible(false);
            }

            if (MenuItemModel.Current.Mode == MenuItemModelMode.Global)
            {
                menu.GetItem(1).SetVisible(false);
            }

            if (!ProjectModel.Current.HasMoreThanOneLayer)
            {
                menu.FindItem(Resource.Id.switch_project).SetVisible(false);
            }

            return true;
        }

        /// <summary>
        /// Every case falls through to the base implementation, whose result is returned.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    break;
                case Resource.Id.refresh:
                    Refresh();
                    break;
                case Resource.Id.switch_project:
                    // Resets the project navigation to its root before reopening ProjectActivity.
                    // ClearTop brings back an existing ProjectActivity and removes the activities
                    // above it.
                    ProjectModel.Current.PopBackToRoot();
                    var projectIntent = new Intent(this, typeof(ProjectActivity));
                    projectIntent.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(projectIntent);
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// sectionIndex is fixed by item kind (0 documentation, 1 scheme, 2 task).
        /// sectionContentIndex is the position of that section among those actually shown. An id
        /// found in the documentation list is not checked against the later lists. Any id matching
        /// neither documentation nor scheme items goes to the task branch.
        /// </summary>
        async void Adapter_OnItemClick(object sender, int appFunctionId)
        {
            DrawingOverviewModel.Current.CurrentPoints.Clear();
            MenuItemModel.Current.ClearSelected();

            int sectionIndex = 0;
            int sectionContentIndex;
            int itemIndex;

            if (MenuItemModel.Current.DocumentationItems.Any(x => x.Id == appFunctionId))
            {
                sectionIndex = 0;
                sectionContentIndex = 0;
                itemIndex = MenuItemModel.Current.DocumentationItems.FindIndex(x => x.Id == appFunctionId);
            }
            else if (MenuItemModel.Current.SchemeItems.Any(x => x.Id == appFunctionId))
            {
                sectionIndex = 1;

                if (MenuItemModel.Current.HasDocumentationMenuItems)
                {
                    sectionContentIndex = 1;
                }
                else
                {
                    sectionContentIndex = 0;
                }

                itemIndex = MenuItemModel.Current.SchemeItems.FindIndex(x => x.Id == appFunctionId);
            }
            else
            {
                sectionIndex = 2;

                // Example: with no documentation items but with scheme and task items, a task gets
                // sectionIndex 2 and sectionContentIndex 1, matching its position in
                // LoadAppFunctions.
                if (MenuItemModel.Current.HasDocumentationMenuItems && MenuItemModel.Current.HasSchemeMenuItems)
                {
                    sectionContentIndex = 2;
                }
                else if (MenuItemModel.Current.HasSchemeMenuItems || MenuItemModel.Current.HasDocumentationMenuItems)
                {
                    sectionContentIndex = 1;
                }
                else
                {
                    sectionContentIndex = 0;
                }

                // For the "show all" row (id 0), FindIndex finds no task and returns -1, so the
                // selection cleared above stays empty.
                itemIndex = MenuItemModel.Current.TaskItems.FindIndex(x => x.Id == appFunctionId);
            }

            // The model is updated only when the id was found. OptionPressed reads this selection
            // later.
            if (itemIndex != -1)
            {
                MenuItemModel.Current.Select(sectionContentIndex, itemIndex);
            }

            var options = new string[] { };

            // A documentation tap starts creation at once, and a scheme tap opens the overview. A
            // task tap either prepares options for the dialog below or, in readout mode, opens the
            // download screen and leaves options empty.
            if (sectionIndex == 0)
            {
                await OnCreateDocumentationClicked();
            }
            else if (sectionIndex == 1)
            {
                StartNewActivity(typeof(SchemeOverviewActivity), null, false, false);
            }
            else
            {
                if (_fromReadoutTasks == false)
                {
                    // Global mode and inspection-type items use the global option set. Every other
                    // task item uses TaskOptions.
                    if (_mode == MenuItemModelMode.Global || MenuItemModel.Current.SelectedMenuItem.ModuleType == ModuleTypeEnum.Inspection)
                    {
                        options = MenuItemModel.Current.GlobalTaskOptions;
                    }
                    else
                    {
                        options = MenuItemModel.Current.TaskOptions;
                    }
                }
                else
                {
                    StartNewActivity(typeof(DownloadTasksActivity), null, false, false);
                }
            }

            // With more than one option the user picks one from a dialog, and the chosen position
            // is passed to OptionPressed. A single option runs immediately as index 0. No options
            // means nothing more happens.
            if (options.Count() > 1)
            {
                var builder = new AlertDialog.Builder(this);
                var adapter = new ArrayAdapter(this, Android.Resource.Layout.SelectDialogItem, options.ToArray());

                builder.SetAdapter(adapter, (s, e) => {
                    OptionPressed(e.Which);
                });

                var dialog = builder.Create();
                dialog.Show();
            } 
            else if(options.Count() > 0)
            {
                OptionPressed(0);
            }
        }

        /// <summary>
        /// Long press has no effect in Global mode or readout mode. It resolves the section and
        /// selection exactly as a tap does, but then offers each section's long-press options.
        /// </summary>
        async void Adapter_OnItemLongClick(object sender, int appFunctionId)
        {
            if (MenuItemModel.Current.Mode == MenuItemModelMode.Global)
            {
                return;
            }

			if (_fromReadoutTasks)
			{
				return;
			}

            int sectionIndex = 0;
            int sectionContentIndex;
            int itemIndex;

            if (MenuItemModel.Current.DocumentationItems.Any(x => x.Id == appFunctionId))
            {
                sectionIndex = 0;
                sectionContentIndex = 0;
                itemIndex = MenuItemModel.Current.DocumentationItems.FindIndex(x => x.Id == appFunctionId);
            }
            else if (MenuItemModel.Current.SchemeItems.Any(x => x.Id == appFunctionId))
            {
                sectionIndex = 1;

                if (MenuItemModel.Current.HasDocumentationMenuItems)
                {
                    sectionContentIndex = 1;
                }
                else
                {
                    sectionContentIndex = 0;
                }

                itemIndex = MenuItemModel.Current.SchemeItems.FindIndex(x => x.Id == appFunctionId);
            }
            else
            {
                sectionIndex = 2;

                if (MenuItemModel.Current.HasDocumentationMenuItems && MenuItemModel.Current.HasSchemeMenuItems)
                {
                    sectionContentIndex = 2;
                }
                else if (MenuItemModel.Current.HasSchemeMenuItems || MenuItemModel.Current.HasDocumentationMenuItems)
                {
                    sectionContentIndex = 1;
                }
                else
                {
                    sectionContentIndex = 0;
                }

                itemIndex = MenuItemModel.Current.TaskItems.FindIndex(x => x.Id == appFunctionId);
            }

            if (itemIndex != -1)
            {
                MenuItemModel.Current.Select(sectionContentIndex, itemIndex);
            }

            var options = new string[] { };

            if (sectionIndex == 0)
            {
                options = MenuItemModel.Current.DocumentationLongPressOptions;
            }
            else if (sectionIndex == 1)
            {
                options = MenuItemModel.Current.SchemeLongPressOptions;
            }
            else
            {
                if (_mode == MenuItemModelMode.Global)
                {
                    options = MenuItemModel.Current.GlobalTaskOptions;
                }else{
                    options = MenuItemModel.Current.TaskOptions;
                }
            }

            // Unlike a tap, a single long-press option is not run automatically, because only a
            // list of two or more opens the dialog.
            if (options.Count() > 1)
            {
                var builder = new AlertDialog.Builder(this);
                var adapter = new ArrayAdapter(this, Android.Resource.Layout.SelectDialogItem, options.ToArray());

                builder.SetAdapter(adapter, (s, e) =>
                {
                    OptionPressed(e.Which);
                });

                var dialog = builder.Create();
                dialog.Show();
            }
        }

        /// <summary>
        /// index is the position chosen in the option list that was shown. The branch depends on
        /// the selected item's type, which defaults to Assignment when nothing is selected, as
        /// after tapping the "show all" row.
        /// </summary>
        public async void OptionPressed(int index)
        {
            var itemType = MenuItemModel.Current.SelectedMenuItem != null ?
                MenuItemModel.Current.SelectedMenuItem.Type : MenuItemType.Assignment;

            // For inspection items the menu id is stored in TaskViewModel.Current, whichever
            // option was chosen.
            if (MenuItemModel.Current.SelectedMenuItem != null && MenuItemModel.Current.SelectedMenuItem.ModuleType == ModuleTypeEnum.Inspection)
            {
                TaskViewModel.Current.MenuItemId = MenuItemModel.Current.SelectedMenuItem.Id;
            }

            if (itemType == MenuItemType.Assignment)
            {
                // Inspection items skip SelectTaskOption. When the global option set has more than
                // one entry, index 0 loads the task list with the second InitFilters argument
                // false and any other index loads it with true. Otherwise the flag is false.
                if (MenuItemModel.Current.SelectedMenuItem != null && MenuItemModel.Current.SelectedMenuItem.ModuleType == ModuleTypeEnum.Inspection)
                {
                    if (MenuItemModel.Current.GlobalTaskOptions.ToArray().Length > 1)
                    {
                        if (index == 0)
                        {
                            await TaskListHelper.InitFilters(MenuItemModel.Current.SelectedMenuItem != null ? 
                                MenuItemModel.Current.SelectedMenuItem.Id : -1, false);
                            StartNewActivity(typeof(NewTaskListActivity), null, false, false);
                        }
                        else
                        {
                            await TaskListHelper.InitFilters(MenuItemModel.Current.SelectedMenuItem != null ? 
                                MenuItemModel.Current.SelectedMenuItem.Id : -1, true);
                            StartNewActivity(typeof(NewTaskListActivity), null, false, false);
                        }
                        return;
                    }

                    await TaskListHelper.InitFilters(MenuItemModel.Current.SelectedMenuItem != null ? 
                        MenuItemModel.Current.SelectedMenuItem.Id : -1, false);
                    StartNewActivity(typeof(NewTaskListActivity), null, false, false);
                    return;
                }

                // The chosen position is turned into an event by the model, using the option set
                // that is currently active.
                var option = MenuItemModel.Current.SelectTaskOption(index);

                switch (option)
                {
                    case MenuItemEvent.Create:
                        // Task creation starts from a task list when any exist, and otherwise from
                        // a blank task.
                        TaskModel.Current.Mode = TaskMode.Normal;
                        if (TaskModel.Current.TaskLists.Count > 0)
                        {
                            StartNewActivity(typeof(CreateTaskListActivity), null, false, false);
                        }
                        else
                        {
                            StartNewActivity(typeof(CreateTaskActivity), null, false, false);
                        }

                        break;
                    case MenuItemEvent.ShowLocal:
                        StartNewActivity(typeof(LocalTaskActivity), null, false, false);
                        break;
                    case MenuItemEvent.CreateFromDrawing:
                        // The drawing flags and the awaited location setup come before navigation,
                        // because HasDrawingFolders is read after that setup. An existing task
                        // list still takes priority over the drawing screens.
                        DrawingOverviewModel.Current.CreateFromDrawing = true;
                        DrawingOverviewModel.Current.MultipleMode = DrawingOverviewModel.CreateMultipleMode.Task;
                        await LocationModel.Current.Setup(PlacementMode.Task);
                        TaskModel.Current.Mode = TaskMode.Normal;
                        if (TaskModel.Current.TaskLists.Count > 0)
                        {
                            StartNewActivity(typeof(CreateTaskListActivity), null, false, false);
                        }
                        else if (LocationModel.Current.HasDrawingFolders)
                        {
                            StartNewActivity(typeof(SelectDrawingActivity), null, false, false);
                        }
                        else
                        {
                            StartNewActivity(typeof(DrawingActivity), null, false, false);
                        }
                        break;
                    case MenuItemEvent.ReadOut:
                        StartNewActivity(typeof(DownloadTasksActivity), null, false, false);
                        break;
                    case MenuItemEvent.SeeOwn:
                        // SeeOwn and SeeAll differ only in the second InitFilters argument (false
                        // and true). Both then open the same task list screen.
                        await TaskListHelper.InitFilters(MenuItemModel.Current.SelectedMenuItem != null ?
                        MenuItemModel.Current.SelectedMenuItem.Id : -1, false);
                        StartNewActivity(typeof(NewTaskListActivity), null, false, false);
                        break;
                    case MenuItemEvent.SeeAll:
                        await TaskListHelper.InitFilters(MenuItemModel.Current.SelectedMenuItem != null ? 
                            MenuItemModel.Current.SelectedMenuItem.Id : -1, true);
                        StartNewActivity(typeof(NewTaskListActivity), null, false, false);
                        break;
                }
            }
            else if (itemType == MenuItemType.Scheme || itemType == MenuItemType.SchemeWithDescription)
            {
                // Both scheme item types share one option mapping. The list screens receive
                // "showOnlyMine" to choose between own and all responses.
                var option = MenuItemModel.Current.SelectLongPressOption(index, DocumentationType.Scheme);

                switch (option)
                {
                    case MenuItemEvent.Create:
                        StartNewActivity(typeof(SchemeOverviewActivity), null, false, false);
                        break;
                    case MenuItemEvent.CreateFromDrawing:
                        DrawingOverviewModel.Current.CreateFromDrawing = true;
                        DrawingOverviewModel.Current.MultipleMode = DrawingOverviewModel.CreateMultipleMode.Scheme;
                        await LocationModel.Current.Setup(PlacementMode.Scheme);
                        if (LocationModel.Current.HasDrawingFolders)
                        {
                            StartNewActivity(typeof(SelectDrawingActivity), null, false, false);
                        }
                        else
                        {
                            StartNewActivity(typeof(DrawingActivity), null, false, false);
                        }
                        break;
                    case MenuItemEvent.SeeOwn:
                        var ownBundle = new Bundle();
                        ownBundle.PutBoolean("showOnlyMine", true);
                        StartNewActivity(typeof(SchemeResponseListActivity), ownBundle, false, false);
                        break;
                    case MenuItemEvent.SeeAll:
                        var allBundle = new Bundle();
                        allBundle.PutBoolean("showOnlyMine", false);
                        StartNewActivity(typeof(SchemeResponseListActivity), allBundle, false, false);
                        break;
                }
            }
            else
            {
                // Any other item type is treated as documentation. Both create options go through
                // OnCreateDocumentationClicked, and the list options use DocumentationListActivity
                // with the same "showOnlyMine" extra.
                var option = MenuItemModel.Current.SelectLongPressOption(index, DocumentationType.Documentation);

                switch (option)
                {
                    case MenuItemEvent.Create:
                        await OnCreateDocumentationClicked();
                        break;
                    case MenuItemEvent.CreateFromDrawing:
                        await OnCreateDocumentationClicked(true);
                        break;
                    case MenuItemEvent.SeeOwn:
                        var ownBundle = new Bundle();
                        ownBundle.PutBoolean("showOnlyMine", true);
                        StartNewActivity(typeof(DocumentationListActivity), ownBundle, false, false);
                        break;
                    case MenuItemEvent.SeeAll:
                        var allBundle = new Bundle();
                        allBundle.PutBoolean("showOnlyMine", false);
                        StartNewActivity(typeof(DocumentationListActivity), allBundle, false, false);
                        break;
                }
            }
        }

        /// <summary>
        /// Resets the documentation model first. Without a drawing, in-progress documentation takes
        /// the user to ExistingDocumentationActivity. Otherwise the folder count, fetched
        /// asynchronously, decides between folder selection and direct creation. Creating from a
        /// drawing skips the in-progress check.
        /// </summary>
        async Task OnCreateDocumentationClicked(bool fromDrawing = false)
        {
			DocumentationModel.Current.CleanUp(false);

            if (DocumentationModel.Current.HasItemsInProgress && !fromDrawing)
            {
                StartNewActivity(typeof(ExistingDocumentationActivity), null, false, false);
            }
            else
            {
                var hasMultipleFolders = await DocumentationModel.Current.HasMultipleFolders();

                if(hasMultipleFolders)
                {
                    // The drawing flags are set before the folder selection opens, so the shared
                    // model already records a drawing-based documentation.
                    if (fromDrawing)
                    {
                        DrawingOverviewModel.Current.CreateFromDrawing = true;
                        DrawingOverviewModel.Current.MultipleMode = DrawingOverviewModel.CreateMultipleMode.Documentation;
                    }

                    StartNewActivity(typeof(SelectDocumentationFolderActivity), null, false, false);
                }
                else
                {
                    // With a single folder, a plain create sets the type, creates the
                    // documentation in the model and opens the editor.
                    if (!fromDrawing)
                    {
                        DocumentationModel.Current.TypeMode = DocumentationType.Documentation;
                        DocumentationModel.Current.Create();
                        StartNewActivity(typeof(CreateDocumentationActivity), null, false, false);
                    }
                    else
                    {
                        DrawingOverviewModel.Current.CreateFromDrawing = true;
                        DrawingOverviewModel.Current.MultipleMode = DrawingOverviewModel.CreateMultipleMode.Documentation;
                        // The location setup is awaited before HasDrawingFolders is read. That
                        // check decides between drawing selection and opening the drawing
                        // directly.
                        await LocationModel.Current.Setup(PlacementMode.Documentation);

                        if (LocationModel.Current.HasDrawingFolders)
                        {
                            StartNewActivity(typeof(SelectDrawingActivity), null, false, false);
                        }
                        else
                        {
                            StartNewActivity(typeof(DrawingActivity), null, false, false);
                        }
                    }
                }
            }
        }
    }
}
