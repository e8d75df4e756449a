/*
 * Holds the shared state of the drawing overview screen in one lazily created instance reached
 * through Current: the chosen drawing, menu item and scheme, filter lists whose items carry an On
 * flag, and the markings placed on drawings. GetMarkings is the main loader. It reads scheme
 * response headers for each enabled scheme menu item and joins them with marked drawings from
 * Helper and DrawingManager. It stores the results in AllSchemeResponseHeaders and Markings and
 * returns the markings on ChosenDrawing grouped by menu item. The header counts,
 * DeleteSchemeHeader and CloseHeader then work on those loaded lists, so MenuItems, Schemes and
 * ChosenDrawing must be set before loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Model;
using SharedModel;
using AppLibrary.NewDesign;

namespace AppLibrary
{
    public class DrawingOverviewModel
    {
        private List<MarkingData> currentPoints;
        private bool createFromDrawing;
        private MenuItem mChosenMenuItem;
        private bool mShowAllTasks;
        private static DrawingOverviewModel cCurrentInstance;

        /// <summary>
        /// Created empty on first read, so callers can add points without checking for null.
        /// </summary>
        public List<MarkingData> CurrentPoints
        {
            get
            {
                if (currentPoints == null)
                {
                    currentPoints = new List<MarkingData>();
                }

                return currentPoints;
            }
            set { currentPoints = value; }
        }

        public Drawing CurrentDrawing { get; set; }
        public enum CreateMultipleMode
        {
            None, Scheme, Documentation, Task
        }

        public MarkingData CurrentMarking { get; set; }
        public SchemeShowingMode SchemeMode;

        public CreateMultipleMode MultipleMode { get; set; }

        public bool CreateFromDrawing
        {
            get { return createFromDrawing; }
            // Switching the create-from-drawing mode discards the points and drawing collected so
            // far, so each new session starts empty.
            set
            {
                createFromDrawing = value;
                CurrentPoints.Clear();
                CurrentDrawing = null;
            }
        }

        public event Action OnHasLoaded;

        public bool HasLoaded { get; set; }

        public bool IsActive { get; set; }
        public OverviewMode OverviewMode { get; set; }
        public Marking ChosenMarking { get; set; }

        /// <summary>
        /// Null is ignored. Id 0 switches every menu item On and clears the choice. Any other Id
        /// switches On only the item with that Id and stores the choice; for example, choosing Id 4
        /// leaves only item 4 On.
        /// </summary>
        public MenuItem ChosenMenuItem
        {
            get => mChosenMenuItem;
            set
            {
                if (value != null)
                {
                    if (MenuItems != null)
                    {
                        if (value.Id == 0)
                        {
                            foreach (var item in MenuItems)
                            {
                                item.On = true;
                            }

                            mChosenMenuItem = null;
                        }
                        else
                        {
                            foreach (var item in MenuItems)
                            {
                                item.On = item.MenuItem.Id == value.Id;
                            }
                        }
                    }

                    // Reached even when MenuItems is null, so a nonzero choice is stored without
                    // touching any toggles.
                    if (value != null && value.Id != 0) mChosenMenuItem = value;
                }
            }
        }

        public Drawing ChosenDrawing { get; set; }
        public Scheme CurrentScheme { get; set; }
        public bool ShowAll { get; set; }
        public List<EntrepriseItem> Entreprises { get; set; }
        public List<AppFunctionItem> MenuItems { get; set; }
        public Dictionary<int, List<StatusItem>> Statuses { get; set; }
        public List<PriorityItem> Priorities { get; set; }
        public List<SchemeItem> Schemes { get; set; }
        public List<ProgressItem> ProgressTypes { get; set; }

        public List<Marking> Markings { get; set; }
        public List<ScheduledItem> ScheduledItems { get; set; }
        public List<ListModeItem> ListModeItems { get; set; }

        /// <summary>
        /// Backed by the first ListModeItems entry, an All item created on first access. The getter
        /// seeds it Off, and the setter seeds it On but then overwrites On with the given value.
        /// </summary>
        public bool ShowAllTasks
        {
            get
            {
                if (ListModeItems == null)
                {
                    ListModeItems = new List<ListModeItem>();
                    ListModeItems.Add(new ListModeItem()
                    {
                        On = false, ListMode = ListMode.All
                    });
                }

                return ListModeItems[0].On;
            }
            set
            {
                if (ListModeItems == null)
                {
                    ListModeItems = new List<ListModeItem>();
                    ListModeItems.Add(new ListModeItem()
                    {
                        On = true, ListMode = ListMode.All
                    });
                }

                ListModeItems[0].On = value;
                mShowAllTasks = value;
            }
        }


        public List<SchemeResponseHeader> AllSchemeResponseHeaders { get; set; }

        /// <summary>
        /// Keeps headers in the selected project that have a nonzero Id, have no Marking pointing
        /// at them, and whose scheme is present in Schemes with its item switched On.
        /// </summary>
        public List<SchemeResponseHeader> HeadersWithNoMarkings
        {
            get
            {
                return (from x in AllSchemeResponseHeaders
                        where x.Id != 0
                        where Markings.FirstOrDefault(m => m.SchemeHeader.Id == x.Id) == null
                        where x.ProjectId == ProjectModel.Current.SelectedProject.Id
                        where x.Id != 0
                        where Schemes.FirstOrDefault(s =>
                                  s != null && s.Scheme.Id == x.SchemeId) != null
                        where Schemes.FirstOrDefault(s => s.Scheme.Id == x.SchemeId).On
                        select x).ToList();
            }
        }

        /// <summary>
        /// Applies the same filter as HeadersWithNoMarkings but skips null headers and markings
        /// without a SchemeHeader. It returns 0 when Markings is null or when any step throws.
        /// </summary>
        public int HeadersWithNoMarkingsCount
        {
            get
            {
                try
                {
                    return Markings == null ? 0 : (from x in AllSchemeResponseHeaders
                        where x != null
                        where x.Id != 0
                        where Markings.FirstOrDefault(m => m.SchemeHeader != null && m.SchemeHeader.Id == x.Id) == null
                        where x.ProjectId == ProjectModel.Current.SelectedProject.Id
                        where x.Id != 0
                        where Schemes.FirstOrDefault(s =>
                                  s != null && s.Scheme.Id == x.SchemeId) != null
                        where Schemes.FirstOrDefault(s => s != null && s.Scheme.Id == x.SchemeId).On
                        select x).ToList().Count;
                }
                catch
                {
                    return 0;
                }
            }
        }

        public SettingsState State { get; set; }

        /// <summary>
        /// Created on first read and reused afterwards; the constructor is private, so this is the
        /// only way to get an instance.
        /// </summary>
        public static DrawingOverviewModel Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new DrawingOverviewModel();
                }

                return cCurrentInstance;
            }
        }

        private DrawingOverviewModel()
        {
        }

        public void Init(SettingsState state = null)
        {
        }

        public async Task<Dictionary<int, List<Marking>>> GetMarkings()
        {
            var result = new Dictionary<int, List<Marking>>();
            var headers = new List<SchemeResponseHeader>();

            // Only enabled menu items of the two scheme types contribute headers.
            foreach (var menuItem in MenuItems.Where(menu => menu.On)
                .Select(x => x.MenuItem)
                .Where(x => x.Type == MenuItemType.Scheme || x.Type == MenuItemType.SchemeWithDescription)
                .ToList())
            {
                if (CurrentScheme == null)
                {
                    foreach (var schemeId in Schemes.Select(x => x.Scheme.Id))
                    {
                    }
                }

                var headersInProgress = await Helper.Current.GetSchemeResponseHeadersInProgress(
                    ProjectModel.Current.SelectedProject.Id,
                    menuItem.Id);
                if (headersInProgress.Success)
                {
                    foreach (var header in (List<SchemeResponseHeaderMinimal>)headersInProgress.Data)
                    {
                    }
                }

                var getResult = SchemeManager.Current.GetSchemeResponseHeaderBySchemeType(
                    ProjectModel.Current.SelectedProject.Id,
                    menuItem.Id, new List<int>());

                if (getResult.Success)
                {
                    foreach (var sh in (List<SchemeResponseHeader>)getResult.Data)
                    {
                        // Headers are matched on a nonzero ServerId. A repeat copies the newer
                        // fields onto the stored header and sets its Id to the ServerId, while a
                        // new header is tagged with the menu item it came from.
                        if (headers.Where(h => h.ServerId != 0).Select(x => x.ServerId).Contains(sh.ServerId))
                        {
                            var head = headers.FirstOrDefault(h => h.ServerId != 0 && h.ServerId == sh.ServerId);

                            head.Date = sh.Date;
                            head.GpsX = sh.GpsX;
                            head.GpsY = sh.GpsY;
                            head.Name = sh.Name;
                            head.ProjectId = sh.ProjectId;
                            head.Questions = sh.Questions;
                            head.SchemeId = sh.SchemeId;
                            head.StatusId = sh.StatusId;
                            head.TaskCommentId = sh.TaskCommentId;
                            head.TaskId = sh.TaskId;
                            head.UserId = sh.UserId;
                            
                            if (head.ServerId != 0)
                            {
                                head.Id = head.ServerId;
                            }
                        }
                        else
                        {
                            sh.MenuItemId = menuItem.Id;
                            headers.Add(sh);
                        }
                    }
                }
            }
            
            var noIdheader = headers.FirstOrDefault(x => x.Id == 0);

            // With no headers, AllSchemeResponseHeaders and Markings keep their previous values
            // and an empty dictionary is returned.
            if (headers.Count != 0)
            {
                AllSchemeResponseHeaders = headers;

                var markedDrawings = await Helper.Current.GetMarkedDrawingByResponseIdsAndType(
                    headers.Select(x => x.Id).ToArray(),
                    1, false, true);

                if (markedDrawings != null)
                {
                    // Only entries on the chosen drawing are kept from this lookup, so
                    // ChosenDrawing must be set.
                    var drawingHeaders = markedDrawings.Where(x => x.DrawingUId == ChosenDrawing.UId).ToList();
                    
                    foreach (var h in headers)
                    {
                        // A header whose scheme is missing from Schemes throws here. The exception
                        // is logged, that header gets no question count or local drawing, and the
                        // loop goes on.
                        try
                        {
                            h.QuestionCount = Schemes.FirstOrDefault(x => x.Scheme.Id == h.SchemeId).Scheme.Questions.Count;

                            var localDrawing = DrawingManager.Current.GetMarkedDrawingByResponse(h.Id, 1);
                            // A locally stored marked drawing is added only if no drawing with the
                            // same RowId came back from the lookup.
                            if (localDrawing.Success && localDrawing.Data != null &&
                                drawingHeaders.FirstOrDefault(x => x.RowId == h.Id) == null)
                            {
                                drawingHeaders.Add((MarkedDrawing)localDrawing.Data);
                            }
                        }
                        catch (NullReferenceException e)
                        {
                            Console.WriteLine(e.Message);
                        }
                    }
                    
                    List<Marking> markingList = new List<Marking>();

                    foreach (var header in headers)
                    {
                        // Builds at most one Marking per header, and only for headers that have a
                        // drawing.
                        if (markingList.FirstOrDefault(x => x.MarkedDrawing.RowId == header.Id) == null &&
                            drawingHeaders.FirstOrDefault(x => x.RowId == header.Id) != null)
                            markingList.Add(new Marking()
                            {
                                SchemeHeader = header,
                                MarkedDrawing = drawingHeaders.FirstOrDefault(x => x.RowId == header.Id)
                            });
                    }

                    // Markings gets every built marking, including local drawings not on
                    // ChosenDrawing, before the list is narrowed.
                    Markings = markingList;

                    // Sorting by MenuItemId makes each menu item's markings consecutive, so each
                    // key is added to result only once; unsorted, a repeated id would make
                    // Dictionary.Add throw. Example: MenuItemIds 5, 3, 5 become 3, 5, 5 and give
                    // {3: [b], 5: [a, c]}.
                    markingList = markingList.Where(x => x.MarkedDrawing.DrawingUId == ChosenDrawing.UId)
                        .OrderBy(x => x.SchemeHeader.MenuItemId)
                        .ToList();

                    // -1 means no group has been opened yet.
                    var id = -1;
                    foreach (var marking in markingList)
                    {
                        if (id == -1 || id != marking.SchemeHeader.MenuItemId)
                        {
                            id = marking.SchemeHeader.MenuItemId;
                            result.Add(id, new List<Marking>());
                        }

                        result[id].Add(marking);
                    }
                }
            }

            // Set whether or not anything was found.
            HasLoaded = true;

            return result;
        }

        /// <summary>
        /// Removes the first loaded header with the given local Id.
        /// </summary>
        public void DeleteSchemeHeader(int id)
        {
            if (AllSchemeResponseHeaders != null)
            {
                AllSchemeResponseHeaders.Remove(
                    AllSchemeResponseHeaders.FirstOrDefault(x => x.Id == id));
            }
        }

        /// <summary>
        /// Marks the loaded header with the given ServerId as Done; a header with that ServerId is
        /// expected to be loaded.
        /// </summary>
        public void CloseHeader(int serverId)
        {
            if (AllSchemeResponseHeaders != null)
            {
                AllSchemeResponseHeaders.FirstOrDefault(x => x.ServerId == serverId)
                    .Done = true;
            }
        }
    }
}
