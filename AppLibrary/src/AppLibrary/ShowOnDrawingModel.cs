/*
 * Builds the marking overlay for one drawing. Load reads the saved task-list filters, fetches the
 * minimal tasks tied to the drawing's UId, fetches the marked drawings for those task ids and
 * pairs each with its task. It then turns them into MarkingData with a letter, colour, id and
 * points. GetDrawingData separately fills the image bytes that DrawingImage exposes. DataMarkings
 * is only meaningful after Load, because the colour step depends on menuItems and _loadApproved,
 * which only Load sets.
 */
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Util;
using SharedModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace AppLibrary
{
    public class ShowOnDrawingModel
    {
        public static string Title => TextManager.Current.Get("App.DrawingOverview", "ShowOnDrawing");
        public static string TextShowApproved => TextManager.Current.Get("App.TaskList", "ShowApproved");
        public List<Marking> Markings { get; private set; }
        public List<MarkingData> DataMarkings { get; private set; }

        Drawing drawing;

        /// <summary>
        /// Project menu items loaded in Load. GetMarkingData looks up each task's MenuItemId here.
        /// </summary>
        List<MenuItem> menuItems;

        bool isInited = false;

        /// <summary>
        /// Copied from Load's argument. When true, markings whose colour equals lowerColor are kept
        /// instead of dropped.
        /// </summary>
        bool _loadApproved;

        public byte[] DrawingImage => drawing.Image;
        public Drawing Drawing => drawing;

        public ShowOnDrawingModel(Drawing drawing)
        {
            this.drawing = drawing;
        }

        public async Task Load(bool loadApproved)
        {
            // Markings is replaced on every Load. DataMarkings is reassigned only when both
            // fetches succeed and keeps its earlier value otherwise.
            Markings = new List<Marking>();
            _loadApproved = loadApproved;

            isInited = true;

            TaskListSettings settings = PrefUtil.Get<TaskListSettings>(TaskListHelper.TASK_LIST_SETTINGS_KEY);

            // Project filter: 0 in Global mode, otherwise the long-pressed project's Id when one
            // is set, otherwise SelectedProjectId.
            var project = MenuItemModel.Current.Mode == MenuItemModelMode.Global ? 0 : ProjectModel.Current.LongPressProject != null ? ProjectModel.Current.LongPressProject.Id : ProjectModel.Current.SelectedProjectId;

            // Filters come from the settings InitFilters saved. guid narrows the tasks to this
            // drawing, and the range 0 to int.MaxValue takes them all in one call.
            Result result = await TaskListHelper.GetMinimalTasks(projectId: project, entrepriseIds: settings.EntrepriseIds, priorityIds: settings.PriorityIds, statusIds: settings.StatusIds, scheduled: settings.ScheduledTypes, taskListId: settings.TaskListId, showAll: settings.ShowAll, from: 0, to: int.MaxValue, guid:drawing.UId);

            if (result.Success)
            {
                var taskMinimals = result.GetData<List<MinimalTaskData>>();

                List<MarkedDrawing> markings = await Helper.Current.GetMarkedDrawingByResponseIdsAndType(taskMinimals.Select(x => x.Id).ToArray(), 400, false, true);
                if (markings != null)
                {
                    foreach (MarkedDrawing marking in markings)
                    {
                        // Task is matched by Id against the marking's RowId and stays null when no
                        // fetched task matches.
                        Markings.Add(new Marking() { MarkedDrawing = marking, Task = taskMinimals.FirstOrDefault(x => x.Id == marking.RowId) });
                    }

                    menuItems = ProjectMenuManager.ProjectMenuGet().Data as List<MenuItem>;

                    DataMarkings = GetMarkingData(Markings);
                }
            }
        }

        public async Task<bool> GetDrawingData()
        {
            // If the first fetch fails, HasImage is cleared and the fetch is tried once more. Only
            // a successful result's Data is stored as the image, and the return value reports the
            // last attempt.
            Result result = await Helper.Current.GetDrawingDataAsync(drawing, false);
            if (!result.Success)
            {
                drawing.HasImage = false;
                result = await Helper.Current.GetDrawingDataAsync(drawing, false);
            }

            if (result.Success)
            {
                drawing.Image = (byte[])result.Data;
            }

            return result.Success;
        }

        private List<MarkingData> GetMarkingData(List<Marking> markings)
        {
            List<MarkingData> list = new List<MarkingData>();

            // A marking whose resolved colour is exactly this value is added only when
            // _loadApproved is true; any other marking is always added.
            var lowerColor = "00A2D1";

            foreach (Marking marking in markings)
            {
                var markdata = new MarkingData();
                var skip = false;

                // Without a task or a matching menu item, the marking gets no letter and the
                // default Color, and it is never skipped.
                if (marking.Task != null && menuItems.FirstOrDefault(x => x.Id == marking.Task.MenuItemId) is MenuItem menuitem)
                {
                    markdata.Letter = menuitem.Name.Substring(0, 1);
                    // The # is stripped so the value can be compared with lowerColor; a null or
                    // empty result leaves Color unset.
                    var hexColor = GetStatusColor(marking.Task, menuitem.ColoringMode)?.Replace("#", "");
                    if (!string.IsNullOrEmpty(hexColor))
                        markdata.Color = HexToRgb(hexColor);

                    if(hexColor == lowerColor)
                    {
                       skip = true;
                    }

                } //hardcoded semi bug in api... for example defects are sometimes 'marking.Task' = null... so a quick fix to correct this'

                markdata.Id = marking.Task?.Id ?? 0;
                markdata.DrawLines = marking.MarkedDrawing.WithLines;
                markdata.Points = marking.MarkedDrawing.Points;

                if(_loadApproved && skip)
                {
                    list.Add(markdata);
                }
                else if (!skip)
                {
                    list.Add(markdata);
                }
            }

            return list;
        }

        /// <summary>
        /// Priority mode with PriorityId above 0 uses the priority colour list. Status mode, or any
        /// task with PriorityId 0, uses the first status of the task's menu item whose StatusId
        /// matches. Any other combination returns the empty string, and a missing match returns
        /// null.
        /// </summary>
        private string GetStatusColor(MinimalTaskData task, ColoringMode coloringMode)
        {
            string hexCode = "";

            if (coloringMode == ColoringMode.FromPriority && task.PriorityId > 0)
            {
                ServicePriorityColor temp = TaskManager.Current.GetPriorityColors().FirstOrDefault(x => x.Id == task.PriorityId);
                hexCode = temp?.Color;
            }
            else if (coloringMode == ColoringMode.FromStatus || task.PriorityId == 0)
            {
                List<AppLibrary.Model.TaskStatus> statuses = Helper.Current.TaskStatusGetByMenuItemId(task.MenuItemId);
                AppLibrary.Model.TaskStatus status = null;

                foreach (AppLibrary.Model.TaskStatus ts in statuses)
                {
                    if (ts.StatusId == task.StatusId)
                    {
                        status = ts;
                        break;
                    }
                }

                hexCode = status?.Color;
            }

            return hexCode;
        }

        /// <summary>
        /// Six hex digits give an opaque colour, e.g. "FF8800" becomes alpha 255, red 255, green
        /// 136, blue 0. Any other length is read as eight digits in alpha, red, green, blue order.
        /// </summary>
        private Color HexToRgb(string colorcode)
        {
            colorcode = colorcode.TrimStart('#');

            Color color;

            if (colorcode.Length == 6)
                color = Color.FromArgb(255,
                    int.Parse(colorcode.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),
                    int.Parse(colorcode.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),
                    int.Parse(colorcode.Substring(4, 2), System.Globalization.NumberStyles.HexNumber)
                );
            else
                color = Color.FromArgb(
                    int.Parse(colorcode.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),
                    int.Parse(colorcode.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),
                    int.Parse(colorcode.Substring(4, 2), System.Globalization.NumberStyles.HexNumber),
                    int.Parse(colorcode.Substring(6, 2), System.Globalization.NumberStyles.HexNumber)
                );

            return color;
        }
    }
}
