/*
 * Builds the Android form for creating or editing a task, and turns what the user enters back into
 * task values. The constructor inflates the layout, finds each section, and then calls Init. Init
 * reads the shared TaskModel.Current, ResponsibleViewModel.Current and MenuItemModel.Current
 * objects to decide which sections show and, when editing, to pre-fill them. Clicks open dialogs
 * and pickers whose callbacks write the choices straight back into those shared models and refresh
 * the grid and speech-bubble lists. The constructor registers the view as TaskModel's
 * NeedValueDelegate, so the model later calls OnNeedValues to collect text, custom field values
 * and serialized order rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Service;
using AppLibrary.Util;

namespace ixdaNix.CustomViews
{
    /// <summary>
    /// Hosts the whole create-task screen and answers TaskModel's request for the current input
    /// through OnNeedValues.
    /// </summary>
    public class CreateTaskView : LinearLayout, TaskModel.INeedTaskValuesDelegate
    {
        Context _context;
        /// <summary>
        /// Holds the same object as _context when the host is a CreateTaskActivity, and null
        /// otherwise; it is the owner for dialogs, adapters and fragment managers.
        /// </summary>
        ixdaNix.Activities.CreateTaskActivity _activity;
        RelativeLayout _section1;
        RelativeLayout _section2;
        RelativeLayout _section3;
        RelativeLayout _section4;
        /// <summary>
        /// Grid of date and time cells. Its adapter is created in Init, and each cell is addressed
        /// by a GridItem value used as its id.
        /// </summary>
        GridViewAutoHeight _grid;

        LinearLayout _containerAssignee;
        LinearLayout _containerAssigneeSpeechbubble;
        LinearLayout _containerObserver;
        LinearLayout _containerObserverSpeechbubble;
        LinearLayout _containerTaskTextFields;
        /// <summary>
        /// Order-row section, shown only in the Order module. Init sets its Tag to the order-list
        /// field id, so OnNeedValues can store the serialized rows under that field.
        /// </summary>
        private LinearLayout _containerTaskDeal;
        private LinearLayout _containerTaskDealSpeechbubble;



        LinearLayout _priorityContainer;
        /// <summary>
        /// Holds the most recently inflated order-row dialog view, so the product autocomplete
        /// handler can find the price field inside it.
        /// </summary>
        View taskDealView;
        /// <summary>
        /// These localized texts are looked up on each access rather than cached, so they always
        /// come from TextManager's current state.
        /// </summary>
        string _DealNameLabelText => TextManager.Current.Get("App.AddTask", "OrderText");
        string _DealNamePlaceholderText => TextManager.Current.Get("App.AddTask", "OrderText");
        string _DealAmountLabelText => TextManager.Current.Get("App.AddTask", "OrderAmount");
        string _DealAmountPlaceholderText => TextManager.Current.Get("App.AddTask", "OrderAmount");
        string _DealPriceLabelText => TextManager.Current.Get("App.AddTask", "OrderUnitPrice");
        string _DealPricePlaceholderText => TextManager.Current.Get("App.AddTask", "OrderUnitPrice");
        string _DealButtonRemoveText => TextManager.Current.Get("App.General", "Cancel");
        string _DealSpecificationText => TextManager.Current.Get("App.AddTask", "OrderSpecification");
        string _DealAddAgreementRow => TextManager.Current.Get("App.AddTask", "AddAgreementRow");
        string _DealOrderPCS => TextManager.Current.Get("App.AddTask", "OrderPCS");
        private string BuildingParts => TextManager.Current.Get("App.AddTask", "BuildingParts");
        TextView _priorityLabel;
        TextView _priorityNameLabel;
        TextView _priorityStatus;
        TextInputLayout _inputLayoutText1;
        TextInputLayout _inputLayoutText2;
        AutoCompleteTextView _editText1;
        AutoCompleteTextView _editText2;
        AddDocumentation _addDocumentation;

        DateCellType _currentPickerType;

        Button _btnAssignee;
        Button _btnObserver;
        Button _btnTaskDeal;


        RecyclerView _listAssignee;
        RecyclerView _listObserver;
        RecyclerView _listDeals;

        /// <summary>
        /// Holds one view per custom task field that Init renders, in field order, each tagged with
        /// its field id. OnNeedValues walks this list to read the values back.
        /// </summary>
        List<View> _taskTextFields;

        /// <summary>
        /// True only when the selected menu item belongs to the Order module; a null selection
        /// counts as not an order.
        /// </summary>
        bool isAnOrder => MenuItemModel.Current.SelectedMenuItem?.ModuleType == ModuleTypeEnum.Order;
        readonly string ENG_BUILDING_PARTS = "Building parts";
        readonly string DA_BUILDING_PARTS = "Bygningsdel";


        public CreateTaskView(Context context, IAttributeSet attrs = null)
            : base(context, attrs)
        {
            // Inflates the layout with this view as parent, so the FindViewById calls below search
            // the inflated children.
            Inflate(context, Resource.Layout.CreateTask, (ViewGroup)this);
            _context = context;
            _activity = context as ixdaNix.Activities.CreateTaskActivity;

            _section1 = FindViewById<RelativeLayout>(Resource.Id.create_task_section_1);
            _section2 = FindViewById<RelativeLayout>(Resource.Id.create_task_section_2);
            _section3 = FindViewById<RelativeLayout>(Resource.Id.create_task_section_3);
            _section4 = FindViewById<RelativeLayout>(Resource.Id.create_task_section_4);
            _grid = FindViewById<GridViewAutoHeight>(Resource.Id.create_task_grid);
            _inputLayoutText1 = FindViewById<TextInputLayout>(Resource.Id.create_task_text_one_layout);
            _inputLayoutText2 = FindViewById<TextInputLayout>(Resource.Id.create_task_text_two_layout);
            _editText1 = FindViewById<AutoCompleteTextView>(Resource.Id.create_task_text_one);
            _editText2 = FindViewById<AutoCompleteTextView>(Resource.Id.create_task_text_two);

            _containerTaskDeal = FindViewById<LinearLayout>(Resource.Id.create_task_deal_container);
            // The three speech-bubble containers reuse the same child ids. Each child is therefore
            // looked up inside its own container, because a search from the root would return the
            // first match only.
            _containerTaskDealSpeechbubble = _containerTaskDeal.FindViewById<LinearLayout>(Resource.Id.speechbubble_container);
            _btnTaskDeal = _containerTaskDeal.FindViewById<Button>(Resource.Id.speechbubble_btn);
            _listDeals = _containerTaskDeal.FindViewById<RecyclerView>(Resource.Id.speechbubble_recyclerview);

            _containerAssignee = FindViewById<LinearLayout>(Resource.Id.create_task_assignee_container);
            _containerAssigneeSpeechbubble = _containerAssignee.FindViewById<LinearLayout>(Resource.Id.speechbubble_container);
            _btnAssignee = _containerAssignee.FindViewById<Button>(Resource.Id.speechbubble_btn);
            _listAssignee = _containerAssignee.FindViewById<RecyclerView>(Resource.Id.speechbubble_recyclerview);

            _containerObserver = FindViewById<LinearLayout>(Resource.Id.create_task_observer_container);
            _containerObserverSpeechbubble = _containerObserver.FindViewById<LinearLayout>(Resource.Id.speechbubble_container);
            _btnObserver = _containerObserver.FindViewById<Button>(Resource.Id.speechbubble_btn);
            _listObserver = _containerObserver.FindViewById<RecyclerView>(Resource.Id.speechbubble_recyclerview);

            _priorityContainer = FindViewById<LinearLayout>(Resource.Id.create_task_priority_container);
            _priorityLabel = FindViewById<TextView>(Resource.Id.create_task_priority_label);
            _priorityNameLabel = FindViewById<TextView>(Resource.Id.create_task_priority_name_label);
            _priorityStatus = FindViewById<TextView>(Resource.Id.create_task_priority_status);
            _addDocumentation = FindViewById<AddDocumentation>(Resource.Id.create_task_add_documentation);
            _containerTaskTextFields = FindViewById<LinearLayout>(Resource.Id.create_task_text_fields_container);

            _addDocumentation.ShowCameraQuickButton = true;

            _section1.FindViewById<TextView>(Resource.Id.section_header_label).Text = TaskModel.Current.TextDescribeTask;
            _section2.FindViewById<TextView>(Resource.Id.section_header_label).Text = TaskModel.Current.TextSpecifyDeadline;
            _section3.FindViewById<TextView>(Resource.Id.section_header_label).Text = TaskModel.Current.TextSelectAssignee;
            _section4.FindViewById<TextView>(Resource.Id.section_header_label).Text = TaskModel.Current.TextSelectObserver;

            _btnTaskDeal.Text = _DealAddAgreementRow;
            _containerTaskDeal.FindViewById<TextView>(Resource.Id.speechbubble_text).Text = _DealSpecificationText;
            // Each bubble list gets a vertical LinearLayoutManager, since a RecyclerView does not
            // lay out items without a layout manager.
            _listDeals.SetLayoutManager(new LinearLayoutManager(_activity, LinearLayoutManager.Vertical, false));
            // The order-row list is reset each time the view is built, so rows from an earlier
            // screen never carry over; a task opened for editing reads its own rows back below.
            TaskModel.Current.taskDeals = new List<TaskDeal>();

            // In the Order module the assignee button uses the order-specific label; elsewhere it
            // uses the generic select-assignee text.
            if (MenuItemModel.Current.SelectedMenuItem?.ModuleType == ModuleTypeEnum.Order)
            {
                _btnAssignee.Text = TextManager.Current.Get("App.AddTask", "OrderAssignee");
            }
            else
            {
                _btnAssignee.Text = TaskModel.Current.TextSelectAssignee;
            }
            _containerAssignee.FindViewById<TextView>(Resource.Id.speechbubble_text).Text = TaskModel.Current.TextSelectedAssignees;
            _containerAssignee.FindViewById(Resource.Id.speechbubble_img).Visibility = ViewStates.Gone;
            _listAssignee.SetLayoutManager(new LinearLayoutManager(_activity, LinearLayoutManager.Vertical, false));
            _listAssignee.Visibility = ViewStates.Visible;
            _btnAssignee.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.icn_alert_bell, 0, Resource.Drawable.icn_arrow_right, 0);

            _btnObserver.Text = TaskModel.Current.TextSelectObserver;
            _containerObserver.FindViewById<TextView>(Resource.Id.speechbubble_text).Text = TaskModel.Current.TextSelectedObservers;
            _containerObserver.FindViewById(Resource.Id.speechbubble_img).Visibility = ViewStates.Gone;
            _listObserver.SetLayoutManager(new LinearLayoutManager(_activity, LinearLayoutManager.Vertical, false));
            _listObserver.Visibility = ViewStates.Visible;
            _btnObserver.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.icn_function, 0, Resource.Drawable.icn_arrow_right, 0);
            // Init runs only after every view is found and the deal list is reset, because it
            // fills adapters and reads taskDeals.
            Init();

            // Registered last, so TaskModel asks this fully built view for its values through
            // OnNeedValues.
            TaskModel.Current.NeedValueDelegate = this;
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Handlers are added here and removed in OnDetachedFromWindow using the same method
            // groups. A view that is detached and re-attached therefore keeps one subscription per
            // event.
            _editText1.TextChanged += Text_Changed;
            _btnAssignee.Click += Btn_Assignee_Click;
            _btnObserver.Click += Btn_Observer_Click;
            _priorityContainer.Click += PriorityContainer_Click;
            _btnTaskDeal.Click += Btn_Deal_Click;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            _editText1.TextChanged -= Text_Changed;
            _btnAssignee.Click -= Btn_Assignee_Click;
            _btnObserver.Click -= Btn_Observer_Click;
            _priorityContainer.Click -= PriorityContainer_Click;
            _btnTaskDeal.Click -= Btn_Deal_Click;
        }

        public void Init()
        {
            // The task being created or edited. Its Text1, Text2, dates and stored field values
            // seed the form.
            Task _task = TaskModel.Current.Task;

            _inputLayoutText1.Hint = TaskModel.Current.TextOne;
            _inputLayoutText2.Hint = TaskModel.Current.TextTwo;

            _priorityLabel.Text = TaskModel.Current.TextPriority;
            _priorityNameLabel.Text = TaskModel.Current.TextNoneSelected;

            _editText1.Text = _task.Text1;
            _editText2.Text = _task.Text2;

            _inputLayoutText2.Visibility = TaskModel.Current.ShowText2 ? ViewStates.Visible : ViewStates.Gone;

            // Each container shares one visibility with its section header, so hiding the assignee
            // or observer part also hides its heading.
            _containerAssignee.Visibility = _section3.Visibility = TaskModel.Current.ShowAssignedTo ? ViewStates.Visible : ViewStates.Gone;
            _containerObserver.Visibility = _section4.Visibility = TaskModel.Current.ShowObservers ? ViewStates.Visible : ViewStates.Gone;
            _priorityContainer.Visibility = TaskModel.Current.ShowPriority ? ViewStates.Visible : ViewStates.Gone;

            // The order-row controls depend only on whether the current module is Order. The
            // OrderList case in the field loop below sets them again in the same way.
            var showTaskDeals = ShouldShowTaskDeals();
            _containerTaskDeal.Visibility = showTaskDeals ? ViewStates.Visible : ViewStates.Gone;
            _listDeals.Visibility = showTaskDeals ? ViewStates.Visible : ViewStates.Gone;
            _btnTaskDeal.Visibility = showTaskDeals ? ViewStates.Visible : ViewStates.Gone;



            // When a priority is already chosen, its name is shown and the status badge is tinted
            // with its colour string, which Color.ParseColor reads (for example "#FF0000").
            if (TaskModel.Current.SelectedPriority != null)
            {
                _priorityNameLabel.Text = TaskModel.Current.SelectedPriority.Name;
                _priorityStatus.Background.SetColor(Color.ParseColor(TaskModel.Current.SelectedPriority.Color));
            }

            _addDocumentation.Init(_activity, AddDocumentation.AddDocumentationMode.Task);

            // Grid cells are added only for enabled features, in the fixed order Deadline, Time,
            // ScheduledStart, ScheduledEnd. Each Id is a GridItem value, so later SetValue and
            // click lookups find the right cell whichever cells exist.
            var _gridItems = new List<TaskGridAdapter.TaskGridItem>();

            if (TaskModel.Current.ShowRealDeadline)
                _gridItems.Add(new TaskGridAdapter.TaskGridItem() { Id = (int)GridItem.Deadline, Title = TaskModel.Current.TextDeadline, Value = GeneralTexts.TextChooseDate });
            if (TaskModel.Current.ShowEstimatedHours)
                _gridItems.Add(new TaskGridAdapter.TaskGridItem() { Id = (int)GridItem.Time, Title = TaskModel.Current.TextTimeUsed, Value = GeneralTexts.TextChooseTime });
            if (TaskModel.Current.ShowStartTime)
                _gridItems.Add(new TaskGridAdapter.TaskGridItem() { Id = (int)GridItem.ScheduledStart, Title = TaskModel.Current.TextScheduledStart, Value = GeneralTexts.TextChooseDate, SmallText = true });
            // When a start time is also shown, the end cell is titled as a scheduled end and uses
            // small text. Otherwise it is titled as a single scheduled date.
            if (TaskModel.Current.ShowDeadline)
                _gridItems.Add(new TaskGridAdapter.TaskGridItem() { Id = (int)GridItem.ScheduledEnd, Title = TaskModel.Current.ShowStartTime ? TaskModel.Current.TextScheduledEnd : TaskModel.Current.TextScheduledDate, Value = GeneralTexts.TextChooseDate, SmallText = TaskModel.Current.ShowStartTime });

            var adapter = new TaskGridAdapter(this._context, _gridItems);
            _grid.Adapter = adapter;

            // Each list starts empty. The observer adapter is flagged as an observer list and the
            // deals adapter as Order type, and all three adapters receive this view.
            _listAssignee.SetAdapter(new BubbleItemAdapter(_activity, new List<BubbleContentItem>(), this));
            _listObserver.SetAdapter(new BubbleItemAdapter(_activity, new List<BubbleContentItem>(), this) { isObserverList = true });
            _listDeals.SetAdapter(new BubbleItemAdapter(_activity, new List<BubbleContentItem>(), this) { taskType = TaskType.Order });

            // When editing, stored values replace the placeholders. A null value becomes an empty
            // string, so its cell keeps the choose-date or choose-time placeholder.
            if (TaskModel.Current.ForEdit)
            {
                var date2text = _task.RealDeadline == null ? "" : _task.RealDeadline.Value.ToLongDateString();
                var time2text = "";
                if (_task.NumberOfHours != null)
                {
                    // Hours are shown by adding them to a zero DateTime and formatting only the
                    // clock part; for example, 2.5 hours gives 02:30.
                    var timeDate = new DateTime();
                    timeDate = timeDate.AddHours((double)_task.NumberOfHours.Value);
                    time2text = timeDate.ToString("HH\\:mm");
                }
                var date3text = _task.StartDatetime == null ? "" : _task.StartDatetime.Value.ToLongDateString() + " " + _task.StartDatetime.Value.ToShortTimeString();
                // The deadline carries a time only when start times are shown, which matches how
                // the ScheduledEnd picker writes it.
                var date4text = _task.Deadline == null ? "" : !TaskModel.Current.ShowStartTime ? _task.Deadline.Value.ToLongDateString() : _task.Deadline.Value.ToLongDateString() + " " + _task.Deadline.Value.ToShortTimeString();

                if (!string.IsNullOrWhiteSpace(date2text))
                    adapter.SetValue((int)GridItem.Deadline, date2text);
                if (!string.IsNullOrWhiteSpace(time2text))
                    adapter.SetValue((int)GridItem.Time, time2text);
                if (!string.IsNullOrWhiteSpace(date3text))
                    adapter.SetValue((int)GridItem.ScheduledStart, date3text);
                if (!string.IsNullOrWhiteSpace(date4text))
                    adapter.SetValue((int)GridItem.ScheduledEnd, date4text);

                var assignees = ResponsibleViewModel.Current.ResponsibleNames;
                // The speech bubble appears only when at least one assignee is already selected;
                // the list is filled either way.
                _containerAssigneeSpeechbubble.Visibility = assignees.Count() > 0 ? ViewStates.Visible : ViewStates.Gone;
                (_listAssignee.GetAdapter() as BubbleItemAdapter)?.SetData(assignees);

                var observers = ResponsibleViewModel.Current.ObserverNames;
                // The observer bubble needs both the observer feature enabled and at least one
                // stored observer name.
                _containerObserverSpeechbubble.Visibility = TaskModel.Current.ShowObservers && observers.Count() > 0 ? ViewStates.Visible : ViewStates.Gone;
                (_listObserver.GetAdapter() as BubbleItemAdapter)?.SetData(observers);

                // Saved order rows are read back from the order-list field's stored value.
                var orderField = TaskModel.Current.TaskTextFields.FirstOrDefault(x => x.Type == TaskMultiFieldType.OrderList);
                // If there is no order-list field, the lookup id is null and matches no stored
                // value. Orders then stays null and the deal list stays empty.
                var orders = _task.TaskTextFieldValues?.FirstOrDefault(x => x.TaskMultiFieldId == orderField?.Id)?.Value;
                // The JSON holds a RootOrder whose Orders become TaskDeal text, quantity, unit
                // price and amount. This runs before the field loop because the OrderList case
                // reads taskDeals to decide whether to show the speech bubble.
                if (!string.IsNullOrWhiteSpace(orders))
                    TaskModel.Current.taskDeals = Newtonsoft.Json.JsonConvert.DeserializeObject<RootOrder>(orders).Orders.Select(o => new TaskDeal(o.Text, (decimal)o.Quantity, (decimal)o.Unit, (decimal)o.Amount)).ToList();
                (_listDeals.GetAdapter() as BubbleItemAdapter)?.SetData(ConvertTaskDealsToBubbleContentItems());
            }

            // If no date or time cell is enabled, the whole deadline section is hidden.
            if (_gridItems.Count == 0)
                _section2.Visibility = ViewStates.Gone;

            adapter.OnGridItemClick += Adapter_OnGridItemClick;

            // One autocomplete adapter, built from TaskModel's completion data, is shared by every
            // free-text field, including the two main text boxes set at the end.
            var adapterAutocomplete = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, TaskModel.Current.AutoCompletionData);
            _taskTextFields = new List<View>();

            // Each custom field gets a view that is added to _taskTextFields with its id in Tag.
            // The view type chosen here is what OnNeedValues later checks to read the value back.
            foreach (var field in TaskModel.Current.TaskTextFields)
            {
                var value = _task.TaskTextFieldValues?.FirstOrDefault(x => x.TaskMultiFieldId == field.Id);
                switch (field.Type)
                {
                    case TaskMultiFieldType.TextField:
                        var container1 = (TextInputLayout)_activity.LayoutInflater.Inflate(Resource.Layout.AddTaskTextInput, _containerTaskTextFields, false);
                        container1.Hint = field.Name;
                        container1.Tag = field.Id;

                        // On edit, a saved value pre-fills the text.
                        if (value != null)
                            container1.EditText.Text = value.Value;

                        var editText1 = container1.FindViewById<AutoCompleteTextView>(Resource.Id.task_text_input);
                        // Custom text fields also trigger the save-button check, just like the
                        // first main text box.
                        editText1.TextChanged += Text_Changed;
                        editText1.Adapter = adapterAutocomplete;

                        _containerTaskTextFields.AddView(container1);
                        _taskTextFields.Add(container1);
                        break;
                    case TaskMultiFieldType.CheckBox:
                        var container2 = (LinearLayout)_activity.LayoutInflater.Inflate(Resource.Layout.AddTaskBoolean, _containerTaskTextFields, false);
                        container2.Tag = field.Id;
                        container2.FindViewById<TextView>(Resource.Id.text_two_header).Text = field.Name;
                        // Checkbox values are stored as strings. "1" selects the first tab and any
                        // other value selects the second; OnNeedValues maps back, turning tab 0
                        // into "1" and any other tab into "0".
                        if (value != null)
                            container2.FindViewById<TabLayout>(Resource.Id.text_two_reportable_on_web).SelectTab(value.Value == "1" ? 0 : 1);

                        _containerTaskTextFields.AddView(container2);
                        _taskTextFields.Add(container2);
                        break;
                    case TaskMultiFieldType.DropDown:
                        var tagLayout = new TagViewLayout(Context);

                        // A building-part field appears only if it has list options, and then
                        // under the localized building-parts title instead of its own name. Other
                        // dropdowns always appear, titled with the field name.
                        if (field.IsBuildingPartField)
                        {
                            var options = TaskModel.Current.FieldListOptionsForId(field.Id);
                            if (options.Any())
                            {
                                // The add button opens the option picker in
                                // TagLayout_OnAddPressed, which reads the field id from Tag.
                                tagLayout.OnAddPressed += TagLayout_OnAddPressed;
                                tagLayout.Tag = field.Id;
                                tagLayout.Title = BuildingParts;
                                _containerTaskTextFields.AddView(tagLayout);
                                _taskTextFields.Add(tagLayout);
                            }
                        }
                        else
                        {
                            tagLayout.OnAddPressed += TagLayout_OnAddPressed;
                            tagLayout.Tag = field.Id;
                            tagLayout.Title = field.Name;
                            _containerTaskTextFields.AddView(tagLayout);
                            _taskTextFields.Add(tagLayout);
                        }
                        break;
                    // The order-row container is the one view in _taskTextFields that is not added
                    // to _containerTaskTextFields. It is tagged with the field id, and its speech
                    // bubble shows only when rows exist, such as rows loaded above for an edited
                    // order.
                    case TaskMultiFieldType.OrderList:
                        showTaskDeals = ShouldShowTaskDeals();
                        _containerTaskDeal.Visibility = showTaskDeals ? ViewStates.Visible : ViewStates.Gone;
                        _listDeals.Visibility = showTaskDeals ? ViewStates.Visible : ViewStates.Gone;
                        _btnTaskDeal.Visibility = showTaskDeals ? ViewStates.Visible : ViewStates.Gone;
                        _containerTaskDeal.Tag = field.Id;
                        _containerTaskDealSpeechbubble.Visibility = TaskModel.Current.taskDeals.Count() > 0 ? ViewStates.Visible : ViewStates.Gone;
                        _taskTextFields.Add(_containerTaskDeal);
                        break;

                }
            }
            _editText1.Adapter = adapterAutocomplete;
            _editText2.Adapter = adapterAutocomplete;
        }


        /// <summary>
        /// Here e is the grid cell id, a GridItem value. Each case opens a picker seeded from the
        /// cell's or the model's current value; the picker callback then updates both the cell text
        /// and the TaskModel date.
        /// </summary>
        private void Adapter_OnGridItemClick(object sender, int e)
        {
            var text = ((TaskGridAdapter)_grid.Adapter).GetValue(e);
            // If there is no earlier value, the pickers start at today's date at midnight with
            // zero time.
            var date = DateTime.Now.Date;
            var time = new TimeSpan();
            switch ((GridItem)e)
            {
                case GridItem.Deadline:
                    // The cell text is parsed back into a date only when it is not the choose-date
                    // placeholder, since the placeholder is not a date.
                    if (!text.Equals(GeneralTexts.TextChooseDate))
                        date = DateTime.Parse(text);

                    var dateFragment = DatePickerFragment.NewInstance(date, result =>
                    {
                        ((TaskGridAdapter)_grid.Adapter).SetValue(e, result.ToLongDateString());
                        TaskModel.Current.SetDate(DateCellType.RealDeadline, result);
                    });
                    dateFragment.Show(_activity.FragmentManager, DatePickerFragment.TAG);
                    break;
                case GridItem.Time:
                    // Estimated hours seed the picker as a TimeSpan; for example, 1.5 becomes
                    // 01:30.
                    if (TaskModel.Current.EstimatedHours.HasValue)
                        time = TimeSpan.FromHours((double)TaskModel.Current.EstimatedHours.Value);

                    var timeFragment = TimePickerFragment.NewInstance(time, result =>
                    {
                        // The duration is stored as total seconds, so 1:30 saves 5400, and the
                        // cell shows the span's hours and minutes.
                        TaskModel.Current.SetDate(DateCellType.EstimatedHours, DateTime.Now, result.TotalSeconds);
                        ((TaskGridAdapter)_grid.Adapter).SetValue(e, result.ToString("hh\\:mm"));
                    });
                    timeFragment.Show(_activity.FragmentManager, TimePickerFragment.TAG);
                    break;
                case GridItem.ScheduledStart:
                    if (TaskModel.Current.StartDate.HasValue)
                        date = TaskModel.Current.StartDate.Value;

                    // The start is chosen in two steps. The date picker callback opens a time
                    // picker, and only after both does the picked time get added to the picked
                    // date and saved.
                    var scheduledStartDateFragment = DatePickerFragment.NewInstance(date, result =>
                    {
                        var newTimeFrag = TimePickerFragment.NewInstance(date.TimeOfDay, timeResult =>
                        {
                            result += timeResult;
                            ((TaskGridAdapter)_grid.Adapter).SetValue(e, result.ToLongDateString() + " " + result.ToShortTimeString());
                            TaskModel.Current.SetDate(DateCellType.StartTime, result);
                        });
                        newTimeFrag.Show(_activity.FragmentManager, TimePickerFragment.TAG);
                    });
                    scheduledStartDateFragment.Show(_activity.FragmentManager, DatePickerFragment.TAG);
                    break;
                case GridItem.ScheduledEnd:
                    if (TaskModel.Current.Deadline.HasValue)
                        date = TaskModel.Current.Deadline.Value;

                    var scheduledEndDateFragment = DatePickerFragment.NewInstance(date, result =>
                    {
                        // When start times are shown, the end also gets a time picker; otherwise
                        // only the date is displayed and saved.
                        if (TaskModel.Current.ShowStartTime)
                        {
                            var newTimeFrag = TimePickerFragment.NewInstance(date.TimeOfDay, timeResult =>
                            {
                                result += timeResult;
                                ((TaskGridAdapter)_grid.Adapter).SetValue(e, result.ToLongDateString() + " " + result.ToShortTimeString());
                                TaskModel.Current.SetDate(DateCellType.Deadline, result);
                            });
                            newTimeFrag.Show(_activity.FragmentManager, TimePickerFragment.TAG);
                        }
                        else
                        {
                            ((TaskGridAdapter)_grid.Adapter).SetValue(e, result.ToLongDateString());
                            TaskModel.Current.SetDate(DateCellType.Deadline, result);
                        }
                    });
                    scheduledEndDateFragment.Show(_activity.FragmentManager, DatePickerFragment.TAG);
                    break;
            }
        }

        /// <summary>
        /// Opens a searchable picker over the field's options, whose data source also receives the
        /// layout's current tags. When the picker finishes, the layout's tags are replaced with the
        /// selection.
        /// </summary>
        private void TagLayout_OnAddPressed(View sender)
        {
            var tagLayout = sender as TagViewLayout;
            var options = TaskModel.Current.FieldListOptionsForId((int)tagLayout.Tag);
            var fragment = new ixdaNix.Fragments.SearchableListFragment(new SearchableTableViewDataSource(options, tagLayout.Tags));
            // The picker is shown through the support fragment manager, which requires the context
            // to be a BaseActivity.
            fragment.Show(((Context as ixdaNix.Activities.BaseActivity).SupportFragmentManager), "");
            // The handler variable is declared before it is assigned, so the lambda can refer to
            // itself and unsubscribe the first time it runs.
            System.Action<string[]> action = null;
            action = new System.Action<string[]>(selected =>
            {
                fragment.OnFinished -= action;
                tagLayout.ReplaceTags(selected);
            });
            fragment.OnFinished += action;
        }

        /// <summary>
        /// With exactly one responsible option, the chooser is skipped and that option opens
        /// directly. Otherwise a list dialog lets the user pick which option to open, by its index.
        /// </summary>
        private void Btn_Assignee_Click(object sender, EventArgs e)
        {
            var choices = ResponsibleViewModel.Current.ResponsibleOptions;
            if (choices.Length == 1)
            {
                OpenAssigneeOptions(0);
            }
            else
            {
                AlertDialog dialog;
                AlertDialog.Builder alert = new AlertDialog.Builder(_activity);

                var adapter = new ArrayAdapter(_activity, Android.Resource.Layout.SimpleDropDownItem1Line, choices);
                alert.SetAdapter(adapter, (s, clickE) =>
                {
                    OpenAssigneeOptions(clickE.Which);
                });
                dialog = alert.Create();
                dialog.Show();
            }
        }



        /// <summary>
        /// SelectType runs first with the chosen index, and Title and the option lists are read
        /// after it. In the Order module the choices come from ProjectOrg, elsewhere from
        /// ListToShow; each item's Selected flag pre-checks it, and OK hands the checked positions
        /// to AssigneeOptionSelected.
        /// </summary>
        private void OpenAssigneeOptions(int index)
        {
            ResponsibleViewModel.Current.SelectType(index);
            AlertDialog dialog = null;
            AlertDialog.Builder builder = new AlertDialog.Builder(_activity);
            if (MenuItemModel.Current.SelectedMenuItem?.ModuleType == ModuleTypeEnum.Order)
            {
                // The empty multi-choice callback leaves the check state to the dialog's own
                // ListView, which AssigneeOptionSelected reads when OK is pressed.
                builder.SetTitle(ResponsibleViewModel.Current.Title)
               .SetMultiChoiceItems(ResponsibleViewModel.Current.ProjectOrg.Select(x => x.Name).ToArray(), ResponsibleViewModel.Current.ProjectOrg.Select(x => x.Selected).ToArray(), (a, b) =>
               {

               })
               .SetPositiveButton(GeneralTexts.TextOk, AssigneeOptionSelected)
               .SetNegativeButton(GeneralTexts.TextCancel, (s, evt) =>
               {
                   // dialog is assigned only after Create below. The lambda captures the variable,
                   // so by the time Cancel is pressed it refers to the created dialog.
                   dialog.Dismiss();
               });
            }           
            else
            {
                builder.SetTitle(ResponsibleViewModel.Current.Title)
                   .SetMultiChoiceItems(ResponsibleViewModel.Current.ListToShow.Select(x => x.Name).ToArray(), ResponsibleViewModel.Current.ListToShow.Select(x => x.Selected).ToArray(), (a, b) =>
                   {

                   })
                   .SetPositiveButton(GeneralTexts.TextOk, AssigneeOptionSelected)
                   .SetNegativeButton(GeneralTexts.TextCancel, (s, evt) =>
                   {
                       dialog.Dismiss();
                   });
            }
            dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// CheckedItemPositions also keeps entries for items that were toggled off, so only keys
        /// whose value is true are collected. For example, keys 0, 1, 2 with values true, false,
        /// true give the indices [0, 2].
        /// </summary>
        private void AssigneeOptionSelected(object sender, DialogClickEventArgs e)
        {
            var selectedIndices = new List<int>();

            var checkedItems = ((sender as AlertDialog).ListView).CheckedItemPositions;

            for (int a = 0; a < checkedItems.Size(); a++)
            {
                var key = checkedItems.KeyAt(a);
                var value = checkedItems.Get(key);
                if (value)
                    selectedIndices.Add(key);
            }

            // After the selection is stored, the speech bubble shows only if names remain, and the
            // list is refilled from ResponsibleNames.
            ResponsibleViewModel.Current.SetSelectedIndices(selectedIndices.ToArray());
            _containerAssigneeSpeechbubble.Visibility = ResponsibleViewModel.Current.ResponsibleNames.Count() > 0 ? ViewStates.Visible : ViewStates.Gone;
            (_listAssignee.GetAdapter() as BubbleItemAdapter)?.SetData(ResponsibleViewModel.Current.ResponsibleNames);
        }

        /// <summary>
        /// Syncs the assignee bubble's visibility with the current count of ResponsibleNames.
        /// </summary>
        public void ShowHideAssigneeSpeechbubble()
        {
            _containerAssigneeSpeechbubble.Visibility = ResponsibleViewModel.Current.ResponsibleNames.Count() > 0 ? ViewStates.Visible : ViewStates.Gone;

        }

        private void Btn_Observer_Click(object sender, EventArgs e)
        {
            OpenObserverOptions();
        }



        /// <summary>
        /// Observers use the fixed OBSERVER_INDEX type and the Observers list, with the same
        /// pre-checking and OK flow as assignees.
        /// </summary>
        private void OpenObserverOptions()
        {
            ResponsibleViewModel.Current.SelectType(ResponsibleViewModel.OBSERVER_INDEX);

            AlertDialog dialog = null;
            AlertDialog.Builder builder = new AlertDialog.Builder(_activity);
            builder.SetTitle(ResponsibleViewModel.Current.Title)
               .SetMultiChoiceItems(ResponsibleViewModel.Current.Observers.Select(x => x.Name).ToArray(), ResponsibleViewModel.Current.Observers.Select(x => x.Selected).ToArray(), (a, b) =>
               {

               })
               .SetPositiveButton(GeneralTexts.TextOk, ObserverOptionSelected)
               .SetNegativeButton(GeneralTexts.TextCancel, (s, evt) =>
               {
                   dialog.Dismiss();
               });

            dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Applies the same filtering of true entries as AssigneeOptionSelected, but the result
        /// refreshes the observer bubble and list from ObserverNames.
        /// </summary>
        private void ObserverOptionSelected(object sender, DialogClickEventArgs e)
        {
            var selectedIndices = new List<int>();

            var checkedItems = ((sender as AlertDialog).ListView).CheckedItemPositions;

            for (int a = 0; a < checkedItems.Size(); a++)
            {
                var key = checkedItems.KeyAt(a);
                var value = checkedItems.Get(key);
                if (value)
                    selectedIndices.Add(key);
            }

            ResponsibleViewModel.Current.SetSelectedIndices(selectedIndices.ToArray());
            _containerObserverSpeechbubble.Visibility = ResponsibleViewModel.Current.ObserverNames.Count() > 0 ? ViewStates.Visible : ViewStates.Gone;
            (_listObserver.GetAdapter() as BubbleItemAdapter)?.SetData(ResponsibleViewModel.Current.ObserverNames);
        }

        public void ShowHideObserverSpeechbubble()
        {
            _containerObserverSpeechbubble.Visibility = ResponsibleViewModel.Current.ObserverNames.Count() > 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Any text edit lets the activity re-check whether the save button should show. The
        /// null-conditional call skips this when the host is not a CreateTaskActivity.
        /// </summary>
        private void Text_Changed(object sender, TextChangedEventArgs e)
        {
            _activity?.ShowHideSaveButton();
        }

        /// <summary>
        /// Collects the form's current input for TaskModel. Text1 and Text2 come from the two main
        /// boxes. Each custom field adds at most one TaskTextFieldValue keyed by its Tag id, except
        /// that a LinearLayout holding both a tab row and the order container could add two; fields
        /// with no input are left out.
        /// </summary>
        public TaskModel.TaskValues OnNeedValues()
        {
            var res = default(TaskModel.TaskValues);
            res.Text1 = _editText1.Text;
            res.Text2 = _editText2.Text;
            res.TaskTextFieldValues = new List<TaskTextFieldValue>();

            foreach (View view in _taskTextFields)
            {
                // TextInputLayout is tested before LinearLayout because it is itself a
                // LinearLayout subclass; in the other order, text fields would fall into the
                // checkbox branch.
                if (view is TextInputLayout)
                {
                    var editText = view.FindViewById<EditText>(Resource.Id.task_text_input);
                    if (!string.IsNullOrWhiteSpace(editText.Text))
                    {
                        res.TaskTextFieldValues.Add(new TaskTextFieldValue()
                        {
                            TaskMultiFieldId = (int)view.Tag,
                            Value = editText.Text
                        });
                    }
                }
                else if (view is TagViewLayout)
                {
                    var tagLayout = view as TagViewLayout;
                    var tags = tagLayout.Tags;
                    // Tags are joined with commas, so ["Roof","Wall"] becomes "Roof,Wall"; an
                    // empty tag list adds nothing.
                    if (tags.Length > 0)
                    {
                        res.TaskTextFieldValues.Add(new TaskTextFieldValue()
                        {
                            TaskMultiFieldId = (int)view.Tag,
                            Value = string.Join(",", tags)
                        });
                    }
                }
                else if (view is LinearLayout)
                {
                    // Both checkbox rows and the order-row container reach this branch.
                    // FindViewById also matches the view it is called on, so the order container
                    // finds itself by its own id, while a checkbox row finds its TabLayout.
                    var vg = view as LinearLayout;
                    var tabLayout = vg.FindViewById<TabLayout>(Resource.Id.text_two_reportable_on_web);
                    var container = vg.FindViewById<LinearLayout>(Resource.Id.create_task_deal_container);

                    // A position of -1 means no tab is selected, in which case nothing is stored.
                    if (tabLayout != null && tabLayout.SelectedTabPosition != -1)
                    {
                        res.TaskTextFieldValues.Add(new TaskTextFieldValue()
                        {
                            TaskMultiFieldId = (int)view.Tag,
                            Value = tabLayout.SelectedTabPosition == 0 ? "1" : "0"
                        });
                    }
                    // The order rows are stored as one serialized value, and only while the
                    // container is visible, which is the case in the Order module.
                    if (container != null && container.Visibility == ViewStates.Visible)
                    {
                        res.TaskTextFieldValues.Add(new TaskTextFieldValue()
                        {
                            TaskMultiFieldId = (int)view.Tag,
                            Value = TaskModel.Current.SerializeTaskDeals()
                        });
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Shows the priority list with a "None" entry added at position 0, so each adapter
        /// position is one higher than its PriorityColors index.
        /// </summary>
        private void PriorityContainer_Click(object sender, EventArgs e)
        {
            AlertDialog alertDialog = null;
            AlertDialog.Builder alert = new AlertDialog.Builder(_context);

            var priorityList = new List<ServicePriorityColor>();
            priorityList.Add(new ServicePriorityColor()
            {
                Color = "#FFFFFF",
                Id = -1,
                Name = GeneralTexts.TextNone
            });
            priorityList.AddRange(TaskModel.Current.PriorityColors);

            var priorityAdapter = new PriorityAdapter(_context, priorityList);

            priorityAdapter.Click += (args) =>
            {
                var index = args.Index;

                // Position 0 clears the priority and restores the dotted placeholder badge. Any
                // other valid position n selects PriorityColors[n - 1], so position 3 selects
                // index 2. The dialog is dismissed after any click.
                if (index == 0)
                {
                    TaskModel.Current.ClearPriority();
                    _priorityNameLabel.Text = TaskModel.Current.TextNoneSelected;
                    _priorityStatus.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.dottedline));
                }
                else if (index >= 0 && index - 1 < TaskModel.Current.PriorityColors.Count)
                {
                    TaskModel.Current.SelectPriorityByIndex(index - 1);
                    _priorityNameLabel.Text = TaskModel.Current.SelectedPriority.Name;
                    _priorityStatus.Background.SetColor(Color.ParseColor(TaskModel.Current.SelectedPriority.Color));
                }
                alertDialog.Dismiss();
            };

            // The dialog's own item callback is empty because clicks are handled by
            // priorityAdapter's Click event.
            alert.SetAdapter(priorityAdapter,
                          (s, evt) =>
                          {

                          });

            alertDialog = alert.Create();
            alertDialog.Show();
        }

        /// <summary>
        /// Passes activity results on to the documentation section. Because the method is async
        /// void, the caller does not wait for that work to finish.
        /// </summary>
        public async void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            await _addDocumentation.OnActivityResult(requestCode, resultCode, data);
        }

        private void Btn_Deal_Click(object sender, EventArgs e)
        {
            OpenCreateDealDialog();
        }
        /// <summary>
        /// Opens the order-row dialog. With no arguments it creates a new row. With a taskDeal and
        /// its index, it pre-fills the name, quantity and unit price, and on OK TaskDealCreated
        /// replaces the row at that index.
        /// </summary>
        public void OpenCreateDealDialog(TaskDeal taskDeal = null, int index = -1)
        {
            var inflater = LayoutInflater.From(_context);
            taskDealView = inflater.Inflate(Resource.Layout.orderRowDialogLayout, null);

            TextInputLayout taskNameField = (TextInputLayout)taskDealView.FindViewById(Resource.Id.taskNameDialog);
            TextInputLayout taskAmountField = (TextInputLayout)taskDealView.FindViewById(Resource.Id.taskAmountDialog);
            TextInputLayout taskPriceField = (TextInputLayout)taskDealView.FindViewById(Resource.Id.taksPriceDialog);

            TextView numberLabel = (TextView)taskDealView.FindViewById(Resource.Id.editDialogNumber);
            TextView nameLabel = (TextView)taskDealView.FindViewById(Resource.Id.editDialogName);
            TextView priceLabel = (TextView)taskDealView.FindViewById(Resource.Id.editDialogPrice);

            numberLabel.Text = _DealAmountLabelText;
            nameLabel.Text = _DealNameLabelText;
            priceLabel.Text = _DealPriceLabelText;

            // Product names from TaskModel feed the name field's autocomplete, and picking one
            // fills in the unit price through autoTextView_ItemClick.
            var products = TaskModel.Current.GetProductListForOrder();
            var adapterNames = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, products);
            var autoTextView = ((View)taskNameField).FindViewById<AutoCompleteTextView>(Resource.Id.editTaskName);
            autoTextView.ItemClick += autoTextView_ItemClick;
            autoTextView.Adapter = adapterNames;
            var taskAmount = ((View)taskAmountField).FindViewById<AutoCompleteTextView>(Resource.Id.editTaskAmount);
            var taskPrice = ((View)taskAmountField).FindViewById<AutoCompleteTextView>(Resource.Id.editTaskPrice);

            if (taskDeal != null)
            {
                taskNameField.EditText.Text = taskDeal.Text;
                taskAmountField.EditText.Text = taskDeal.Quantity.ToString();
                taskPriceField.EditText.Text = taskDeal.Unit.ToString();
            }

            AlertDialog alert = null;

            AlertDialog.Builder alertDialog = new AlertDialog.Builder(_activity);

            // The OK handler passes the raw strings and the index captured from the call, so
            // parsing and the choice between adding and replacing happen in TaskDealCreated.
            alertDialog.SetPositiveButton(GeneralTexts.TextOk, (sender, evt) =>
            {
                //save OrderRow...
                TaskDealCreated(taskNameField.EditText.Text, taskAmountField.EditText.Text, taskPriceField.EditText.Text, index);
                alert.Dismiss();
            });
            alertDialog.SetNegativeButton(GeneralTexts.TextCancel, (sender, evt) =>
            {
                alert.Dismiss();
            });

            alertDialog.SetView(taskDealView);
            alert = alertDialog.Create();
            alert.Show();

        }
        /// <summary>
        /// Looks up the chosen product by name and writes its price into the unit-price field of
        /// the open dialog. If no product matches, the price stays as typed.
        /// </summary>
        void autoTextView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            AutoCompleteTextView textview = (AutoCompleteTextView)sender;
            string name = textview.Text;
            var ordernumber = ProductManager.Current.GetProductFromName(name);
            if (ordernumber != null)
            {
                TextInputLayout taskPriceField = (TextInputLayout)taskDealView.FindViewById(Resource.Id.taksPriceDialog);
                taskPriceField.EditText.Text = ordernumber.Price.ToString();
            }
        }

        public void ShowHideTaskDealSpeechbubble()
        {
            _containerTaskDealSpeechbubble.Visibility = TaskModel.Current.taskDeals.Count() > 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Turns the dialog's raw text into a row. Commas become dots and both numbers are parsed
        /// with en-US rules, so "2,5" and "40" give quantity 2.5, unit price 40 and amount 100.
        /// Text that does not parse counts as 0.
        /// </summary>
        private void TaskDealCreated(string nameField, string quantityField, string unitField, int index = -1)
        {

            TaskDeal taskDeal = null;
            string name = nameField;

            quantityField = quantityField.Replace(",", ".");
            decimal number;
            if (!decimal.TryParse(quantityField, System.Globalization.NumberStyles.Number, new System.Globalization.CultureInfo("en-US"), out number))
                number = 0.0m;
            else
                number = System.Convert.ToDecimal(quantityField, new System.Globalization.CultureInfo("en-US"));

            unitField = unitField.Replace(",", ".");
            decimal price;
            if (!decimal.TryParse(unitField, System.Globalization.NumberStyles.Number, new System.Globalization.CultureInfo("en-US"), out price))
                price = 0.0m;
            else
                price = System.Convert.ToDecimal(unitField, new System.Globalization.CultureInfo("en-US"));

            // A row is created only if it has a name, a non-zero quantity or a non-zero price. An
            // entirely empty dialog adds nothing and leaves the list unchanged.
            if (!String.IsNullOrWhiteSpace(name) || number != 0.0m || price != 0.0m)
            {
                taskDeal = new TaskDeal(name, number, price, number * price);
            }

            if (taskDeal != null)
            {
                // An index of -1 appends a new row; any other index overwrites the row at that
                // position.
                if (index == -1)
                    TaskModel.Current.taskDeals.Add(taskDeal);
                else
                    TaskModel.Current.taskDeals[index] = taskDeal;


                // After the change, the bubble is rebuilt from the full row list, so both edits
                // and additions appear.
                var tempData = ConvertTaskDealsToBubbleContentItems();
                _containerTaskDealSpeechbubble.Visibility = TaskModel.Current.taskDeals.Count() > 0 ? ViewStates.Visible : ViewStates.Gone;
                var adapter = _listDeals.GetAdapter() as BubbleItemAdapter;
                adapter.taskType = TaskType.Order;
                adapter?.SetData(tempData);
            }

        }

        /// <summary>
        /// Builds one bubble line per order row from the name, a space, the quantity and the
        /// localized pieces suffix appended directly; for example, name "Screws" and quantity 4
        /// start with "Screws 4".
        /// </summary>
        private List<BubbleContentItem> ConvertTaskDealsToBubbleContentItems()
        {
            var BubbleContenItem = new List<BubbleContentItem>();

            foreach (var taskDeal in TaskModel.Current.taskDeals)
            {
                var bubbleItem = new BubbleContentItem();
                bubbleItem.LeftText = taskDeal.Text + " " + taskDeal.Quantity.ToString() + _DealOrderPCS;
                BubbleContenItem.Add(bubbleItem);
            }

            return BubbleContenItem;
        }

        /// <summary>
        /// Uses the same test as isAnOrder and decides the visibility of every order-row control.
        /// </summary>
        private bool ShouldShowTaskDeals()
        {
            return MenuItemModel.Current.SelectedMenuItem?.ModuleType == ModuleTypeEnum.Order;
        }

        /// <summary>
        /// Ids of the date and time cells. Their numeric values 0 to 3 are what TaskGridAdapter
        /// receives for SetValue, GetValue and click events.
        /// </summary>
        private enum GridItem
        {
            Deadline,
            Time,
            ScheduledStart,
            ScheduledEnd
        }
    }
}
