/*
 * Builds a read-only view of the task currently held in TaskViewModel.Current and offers one
 * action button for it. OnCreateView reads every value from that shared view model once: it shows
 * or hides optional rows, fills captions and values, adds a row for each custom field that has a
 * stored value, and sets canAnswer to choose the button's mode. OnResume and OnPause attach and
 * detach the button handler. BtnAnswer_Click either opens the answer options, which lead to the
 * comment, checklist or missing-fields screens, or takes the task over directly or through a date
 * screen. Screens opened for a result report back to the host activity under the request codes
 * below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewDesign;
using Android.Content;
using Android.Graphics.Drawables;
using AppLibrary.Helpers;
using ixdaNix.Activities;
using ixdaNix.Activities.Tasks;
using ixdaNix.CustomViews;
using Newtonsoft.Json;

namespace ixdaNix.Fragments.Tasks
{
    /// <summary>
    /// Shows a task's fields and custom fields, and a single button that either answers the task or
    /// takes it over.
    /// </summary>
    public class TaskViewFragment : Fragment
    {
        /// <summary>
        /// Request codes the host activity uses to tell which started screen is returning a result.
        /// </summary>
        public static int REQUEST_TAKE_TASK = 0;
        /// <summary>
        /// Every screen that can follow a status change uses this one code: the checklist
        /// selection, the comment screen with a status, and the missing-fields screen.
        /// </summary>
        public static int REQUEST_ANSWER = 1;
        /// <summary>
        /// Used only when the user chooses a plain comment without a status change.
        /// </summary>
        public static int REQUEST_COMMENT = 2;

        /// <summary>
        /// Caption views, filled from the view model's label texts so localisation is handled
        /// there.
        /// </summary>
        TextView lblProject;
        TextView lblLocation;
        TextView lblPriority;
        TextView lblPriorityColor;
        TextView lblScheduled;
        TextView lblDeadline;
        TextView lblText1;
        TextView lblText2;
        TextView lblObserver;
        TextView lblResponsible;
        /// <summary>
        /// Value views that sit next to the matching caption views above.
        /// </summary>
        TextView txtProject;
        TextView txtLocation;
        TextView txtPriority;
        TextView txtScheduled;
        TextView txtDeadline;
        TextView txtText1;
        TextView txtText2;
        TextView txtObserver;
        TextView txtResponsible;

        /// <summary>
        /// Row wrappers whose visibility is switched once in OnCreateView from the view model's
        /// Show flags.
        /// </summary>
        LinearLayout containerLocation;
        LinearLayout containerPriority;
        LinearLayout containerScheduled;
        LinearLayout containerDeadline;
        LinearLayout containerText2;
        LinearLayout containerButton;
        /// <summary>
        /// Starts empty and gets one inflated InputField row for each custom field that has a
        /// stored value.
        /// </summary>
        LinearLayout mContainer_taskTextFields;
        LinearLayout containerObserver;
        LinearLayout containerResponsible;

        /// <summary>
        /// Displays the task's current status entry and is initialised from model.CurrentStatus.
        /// </summary>
        TaskHistoryItem currentStatusItem;
        DefaultButton btnAnswer;

        /// <summary>
        /// Set in OnCreateView and read by BtnAnswer_Click. It is set to true only on the owner's
        /// path; in every other case it keeps the default false, and the click handler then takes
        /// the task.
        /// </summary>
        bool canAnswer;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Values are copied into the views once, so later changes to the view model appear
            // only when the view is created again.
            var model = TaskViewModel.Current;
            var view = inflater.Inflate(Resource.Layout.Tasks_TaskView, container, false);

            containerLocation = view.FindViewById<LinearLayout>(Resource.Id.containerLocation);
            containerPriority = view.FindViewById<LinearLayout>(Resource.Id.containerPriority);
            containerScheduled = view.FindViewById<LinearLayout>(Resource.Id.containerScheduled);
            containerDeadline = view.FindViewById<LinearLayout>(Resource.Id.containerDeadline);
            containerText2 = view.FindViewById<LinearLayout>(Resource.Id.containerText2);
            containerButton = view.FindViewById<LinearLayout>(Resource.Id.containerButton);
            containerResponsible = view.FindViewById<LinearLayout>(Resource.Id.containerResponsible);
            containerObserver = view.FindViewById<LinearLayout>(Resource.Id.containerObserver);

            lblProject = view.FindViewById<TextView>(Resource.Id.lblProject);
            lblLocation = view.FindViewById<TextView>(Resource.Id.lblLocation);
            lblPriority = view.FindViewById<TextView>(Resource.Id.lblPriority);
            lblPriorityColor = view.FindViewById<TextView>(Resource.Id.lblPriorityColor);
            lblScheduled = view.FindViewById<TextView>(Resource.Id.lblScheduled);
            lblDeadline = view.FindViewById<TextView>(Resource.Id.lblDeadline);
            lblText1 = view.FindViewById<TextView>(Resource.Id.lblText1);
            lblText2 = view.FindViewById<TextView>(Resource.Id.lblText2);
            lblResponsible = view.FindViewById<TextView>(Resource.Id.lblResponsible);
            lblObserver = view.FindViewById<TextView>(Resource.Id.lblObserver);

            txtProject = view.FindViewById<TextView>(Resource.Id.txtProject);
            txtLocation = view.FindViewById<TextView>(Resource.Id.txtLocation);
            txtPriority = view.FindViewById<TextView>(Resource.Id.txtPriority);
            txtScheduled = view.FindViewById<TextView>(Resource.Id.txtScheduled);
            txtDeadline = view.FindViewById<TextView>(Resource.Id.txtDeadline);
            txtText1 = view.FindViewById<TextView>(Resource.Id.txtText1);
            txtText2 = view.FindViewById<TextView>(Resource.Id.txtText2);
            txtResponsible = view.FindViewById<TextView>(Resource.Id.txtResponsible);
            txtObserver = view.FindViewById<TextView>(Resource.Id.txtObserver);

            mContainer_taskTextFields = view.FindViewById<LinearLayout>(Resource.Id.container_taskTextFields);

            // Each optional row is hidden together with its divider line so hidden rows leave no
            // extra separators.
            containerLocation.Visibility = model.ShowLocation ? ViewStates.Visible : ViewStates.Gone;
            // Divider views are looked up only to set their visibility, so no field keeps them.
            view.FindViewById(Resource.Id.lineViewLocation).Visibility = model.ShowLocation ? ViewStates.Visible : ViewStates.Gone;

            containerPriority.Visibility = model.ShowPriority ? ViewStates.Visible : ViewStates.Gone;
            view.FindViewById(Resource.Id.lineViewPriority).Visibility = model.ShowPriority ? ViewStates.Visible : ViewStates.Gone;

            containerScheduled.Visibility = model.ShowScheduledDate ? ViewStates.Visible : ViewStates.Gone;
            view.FindViewById(Resource.Id.lineViewScheduled).Visibility = model.ShowScheduledDate ? ViewStates.Visible : ViewStates.Gone;

            containerDeadline.Visibility = model.ShowDeadline ? ViewStates.Visible : ViewStates.Gone;
            view.FindViewById(Resource.Id.lineViewDeadline).Visibility = model.ShowDeadline ? ViewStates.Visible : ViewStates.Gone;

            containerText2.Visibility = model.ShowText2 ? ViewStates.Visible : ViewStates.Gone;

            // Responsible and Observer each switch their own row and divider independently of each
            // other.
            containerResponsible.Visibility = model.ShowResponsible ? ViewStates.Visible : ViewStates.Gone;
            containerObserver.Visibility = model.ShowObserver ? ViewStates.Visible : ViewStates.Gone;
            view.FindViewById(Resource.Id.lineViewResponsible).Visibility = model.ShowResponsible ? ViewStates.Visible : ViewStates.Gone;
            view.FindViewById(Resource.Id.lineViewObserver).Visibility = model.ShowObserver ? ViewStates.Visible : ViewStates.Gone;

            lblProject.Text = model.TxtLblProject;
            lblLocation.Text = model.TxtLblLocation;
            lblPriority.Text = model.TxtLblPriority;
            lblScheduled.Text = model.TxtLblScheduled;
            lblDeadline.Text = model.TxtLblDeadline;
            lblText1.Text = model.Text1Label;
            lblText2.Text = model.Text2Label;
            lblResponsible.Text = model.ResponsibleLabel;
            lblObserver.Text = model.ObserverLabel;

            txtProject.Text = model.Project;
            txtLocation.Text = model.Location;
            txtPriority.Text = model.PriorityLabel;
            // The priority colour is applied only when one is set; Color.ParseColor throws on text
            // it cannot parse.
            if (!string.IsNullOrWhiteSpace(model.PriorityColor))
            {
                // Color.ParseColor accepts forms such as "#RRGGBB" or "#AARRGGBB", so "#FF0000"
                // tints the marker red.
                lblPriorityColor.Background.SetColor(Color.ParseColor(model.PriorityColor));
            }
            txtScheduled.Text = model.ScheduledDate;
            txtDeadline.Text = model.Deadline;
            txtText1.Text = model.Text1;
            txtText2.Text = model.Text2;
            txtResponsible.Text = model.Responsible;
            txtObserver.Text = model.Observer;

            currentStatusItem = view.FindViewById<TaskHistoryItem>(Resource.Id.currentStatusItem);
            // The host is cast with "as", so a host that is not a BaseActivity passes null to
            // Init.
            currentStatusItem.Init(model.CurrentStatus, Activity as BaseActivity);

            btnAnswer = view.FindViewById<DefaultButton>(Resource.Id.btnAnswer);

            // Only custom fields that have a stored value for this task get a row; fields with no
            // value are skipped.
            foreach (var field in TaskViewModel.Current.MenuItem.TaskTextFields)
            {
                // When TaskTextFieldValues is null, value is null for every field and no rows are
                // added. When several values share a field id, only the first one is shown.
                var value = TaskViewModel.Current.TaskTextFieldValues?.FirstOrDefault(x => x.TaskMultiFieldId == field.Id);
                if (value != null)
                {
                    // The row is not attached during inflation. It is filled and its divider set
                    // first, then added explicitly further down.
                    LinearLayout child = (LinearLayout)Activity.LayoutInflater.Inflate(Resource.Layout.InputField, mContainer_taskTextFields, false);

                    switch (field.Type)
                    {
                        case TaskMultiFieldType.OrderList:
                            // Order-list values are stored as JSON and shown as one block per
                            // order line followed by the total.
                            RootOrder order = JsonConvert.DeserializeObject<RootOrder>(value.Value);
                            // Trace for one order line with Text "Bolt", Quantity 2, Unit 5,
                            // Amount 10 and Total 10: the text becomes "\nBolt: \n<amount
                            // caption>: 2\n<unit price caption>: 5\n<price caption>: 10\n\nTotal:
                            // 10". The leading newline of each block leaves a blank line between
                            // blocks. With no order lines, only "\nTotal: " and the total remain.
                            // Unlike the other captions, "Total" is literal text.
                            var valueString = "";
                            foreach (var o in order.Orders)
                            {
                                valueString += $"\n{o.Text}: \n{TextManager.Current.Get("App.AddTask", "OrderAmount")}: {o.Quantity}\n{TextManager.Current.Get("App.AddTask", "OrderUnitPrice")}: {o.Unit}\n{TextManager.Current.Get("App.EquipmentAdministration", "Price")}: {o.Amount}\n";
                            }
                            valueString = valueString + "\nTotal: " + order.Total;
                            child.FindViewById<TextView>(Resource.Id.lblTitle).Text = field.Name;
                            child.FindViewById<TextView>(Resource.Id.txtValue).Text = valueString;
                            break;
                        default:
                            // Every type other than OrderList shows the stored string exactly as
                            // it is saved.
                            child.FindViewById<TextView>(Resource.Id.lblTitle).Text = field.Name;
                            child.FindViewById<TextView>(Resource.Id.txtValue).Text = value.Value;
                            break;
                    }

                    // The last defined field hides its divider, but when that field has no value
                    // the last row shown keeps its line.
                    if (field == TaskViewModel.Current.MenuItem.TaskTextFields.LastOrDefault())
                        child.FindViewById(Resource.Id.lineView).Visibility = ViewStates.Gone;
                    // The row is added in the order of MenuItem.TaskTextFields, so that list sets
                    // the display order.
                    mContainer_taskTextFields.AddView(child);
                }
            }

            // The task's owner may answer it; anyone else may only take it when allowed, and on
            // Order modules never.
            if (TaskViewModel.Current.IsMine)
            {
                // The owner gets the answer caption, and the click handler then offers answer
                // options instead of taking the task.
                canAnswer = true;
                btnAnswer.Text = TaskViewModel.Current.TxtAnswer;
            }
            else
            {
                // Taking a task needs CanTakeTask on a task with no deadline, or CanTakeAllTasks
                // regardless of deadline.
                if ((TaskViewModel.Current.CanTakeTask && TaskViewModel.Current.DeadlineDate == null) || TaskViewModel.Current.CanTakeAllTasks)
                {
                    // A non-owner allowed to take the task still gets no button in Order modules.
                    if (TaskViewModel.Current.MenuItem.ModuleType != ModuleTypeEnum.Order)
                    {
                        canAnswer = false;
                        btnAnswer.Text = TaskViewModel.Current.TxtTakeTask;
                    }
                    else
                    {
                        // The whole button row is removed rather than disabled, so no action is
                        // left for this user.
                        containerButton.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    // Non-owners without the needed take permission see the task with no button
                    // row.
                    containerButton.Visibility = ViewStates.Gone;
                }
            }

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Subscribing here and unsubscribing in OnPause keeps one handler attached while the
            // fragment is resumed, so a repeated resume does not fire the action twice.
            btnAnswer.Click += BtnAnswer_Click;
        }

        public override void OnPause()
        {
            base.OnPause();
            // Without this removal, each later resume would add another handler to the same
            // button.
            btnAnswer.Click -= BtnAnswer_Click;
        }

        /// <summary>
        /// canAnswer decides the button's action: answer options for the owner, otherwise take the
        /// task.
        /// </summary>
        private async void BtnAnswer_Click(object sender, EventArgs e)
        {
            // Owner path: the view model supplies the option texts and later resolves the chosen
            // index, so both must use the same option order.
            if (canAnswer == true)
            {
                // Awaited before the dialog is shown, so the dialog always lists the options the
                // view model currently provides.
                var items = await TaskViewModel.Current.AnswerOptions();

                // The options are copied to a list here and passed to the dialog as an array.
                List<string> AnswerItems = items.ToList();
                (Activity as BaseActivity).ShowOptionDialog(async index =>
                {
                    // The chosen index is resolved by the view model into either a plain comment
                    // or a status change.
                    TaskViewModel.AnswerOption result = await TaskViewModel.Current.SelectAnsweringOption(index);
                    // Only Comment and ChangeStatus lead anywhere; any other result closes the
                    // dialog with no further step.
                    switch (result)
                    {
                        case TaskViewModel.AnswerOption.Comment:
                            Bundle bundle1 = new Bundle();
                            // A plain comment uses status id 0 and the onlyComment flag so the
                            // comment screen does not change the status.
                            bundle1.PutInt("statusId", 0);
                            bundle1.PutBoolean("onlyComment", true);
                            (Activity as BaseActivity).StartNewActivityForResult(typeof(TaskCommentActivity), REQUEST_COMMENT, bundle1);
                            break;
                        case TaskViewModel.AnswerOption.ChangeStatus:
                            // The index is mapped to a status again here. A null status ends the
                            // handling silently.
                            TaskStatus status = TaskViewModel.Current.StatusIdForIndex(index);
                            if (status != null)
                            {
                                (bool isOk, string[] missing) = await TaskViewModel.Current.CanChangeToStatus(status);
                                if (isOk)
                                {
                                    TaskCommentModel commentModel = new TaskCommentModel();
                                    // Init loads the comment model for the chosen status id, and
                                    // HasScheme below depends on it.
                                    await commentModel.Init(TaskViewModel.Current.StatusIdForIndex(index).StatusId);
                                    // A checklist is picked instead of a comment only when the
                                    // status asks for neither a comment nor documentation.
                                    if (commentModel.HasScheme && !status.RequireComment && !status.RequireDocumentation)
                                    {
                                        Bundle bundle = new Bundle();
                                        // The checklist screen receives the status id so it can
                                        // apply that status after a checklist is chosen.
                                        bundle.PutInt("statusId", TaskViewModel.Current.StatusIdForIndex(index).StatusId);
                                        (Activity as BaseActivity).StartNewActivityForResult(typeof(SelectSchemeFromTaskActivity), REQUEST_ANSWER, bundle);
                                    }
                                    else
                                    {
                                        Bundle bundle2 = new Bundle();
                                        // The comment screen receives the same status id, and
                                        // onlyComment false tells it a status change goes with the
                                        // comment.
                                        bundle2.PutInt("statusId", TaskViewModel.Current.StatusIdForIndex(index).StatusId);
                                        bundle2.PutBoolean("onlyComment", false);
                                        (Activity as BaseActivity).StartNewActivityForResult(typeof(TaskCommentActivity), REQUEST_ANSWER, bundle2);
                                    }
                                }
                                else if (missing != null && missing.Length > 0)
                                {
                                    (Activity as BaseActivity).ShowAlert(GeneralTexts.TextInfo, TaskViewModel.TextMissingFieldsWithoutPermission + ": '" + string.Join(", ", missing) + "'");
                                }
                                else
                                {
                                    (Activity as BaseActivity).StartNewActivityForResult(typeof(MissingTextFieldsActivity), REQUEST_ANSWER);
                                }
                            }
                            break;
                    }
                }, AnswerItems.ToArray());
            }
            else
            {
                // With no deadline or start date to set, the task is taken right away and the
                // screen closes; otherwise dates are asked for first.
                if (!TaskViewModel.Current.DeadlineVisible && !TaskViewModel.Current.StartDateVisible)
                {
                    (Activity as BaseActivity).StartSpinner();
                    // The spinner started above covers the awaited take-over call.
                    await TaskViewModel.Current.TakeTask();
                    // Finish is called before StopSpinner, so the spinner is stopped on an
                    // activity that is already finishing.
                    Activity.Finish();
                    (Activity as BaseActivity).StopSpinner();
                }
                else
                {
                    // The "take" flag tells ChangeDateActivity the dates are for taking the task.
                    // Its result returns under REQUEST_TAKE_TASK. Here the host is cast to
                    // TaskViewActivity rather than BaseActivity.
                    Bundle bundle = new Bundle();
                    bundle.PutBoolean("take", true);
                    (Activity as TaskViewActivity).StartNewActivityForResult(typeof(ChangeDateActivity), REQUEST_TAKE_TASK, bundle);
                }
            }
        }
    }
}
