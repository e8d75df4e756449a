/*
 * Pages documentation headers for the selected project and menu item into Headers, with one
 * display row per header in Items, and pairs those headers with their markings on a given drawing.
 * The `mine` flag picks whether Load asks for the user's own documentation or for all of it. Load
 * appends up to 30 headers per call and fetches the enterprise list once for row subtitles.
 * SetSelectedHeader publishes the chosen header through the static CurrentHeader. An instance
 * built without arguments takes its headers from the static DocumentationHeaders, which must be
 * set before InitializeForDrawing runs.
 */
using AppLibrary.Model;
using AppLibrary.ViewModels;
using AppLibrary.ViewModels.NewDesign;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static AppLibrary.NewDesign.TaskCommentModel;

namespace AppLibrary.NewDesign
{
    using Task = System.Threading.Tasks.Task;
    public class DocumentationListModel
    {
        public bool IsLoaded { get; private set; }
        /// <summary>
        /// Set after a full page to three rows before the end of the loaded headers. For example,
        /// with 30 headers loaded and 30 more returned, it becomes 57.
        /// </summary>
        public int ReloadAtIndex { get; private set; }

        public static string TextTitle => Localization.TextManager.Current.Get("App.DocumentationList", "Title");
        public static string TextAlertDelete => Localization.TextManager.Current.Get("App.Documentation", "SureToDeleteDocumentation");
        public static string TextNoDocumentation => Localization.TextManager.Current.Get("App.DocumentationList", "NoDocumentation");

        private bool mine;
        /// <summary>
        /// A returned page shorter than this marks the list as fully loaded in IsLoaded.
        /// </summary>
        private const int PAGE_SIZE = 30;

        private List<Marking> markings;
        public List<Marking> Markings => markings;

        private List<SharedModel.MarkingData> dataMarkings;
        public List<SharedModel.MarkingData> DataMarkings => dataMarkings;

        /// <summary>
        /// These static fields pass a selection to other screens. The finalizer clears them only if
        /// they still hold what this instance set or took.
        /// </summary>
        public static DocumentationHeader CurrentHeader;
        private DocumentationHeader ownHeader;
        public static List<DocumentationHeader> DocumentationHeaders { private get; set; }

        private List<Entreprise> entreprises;

        public List<ShowResponseItem> Items { get; private set; }
        public List<DocumentationHeader> Headers { get; private set; }
        public List<DocumentationHeader> Selectableheaders { get; set; }

        /// <summary>
        /// Creates both lists here because Load reads Headers.Count and appends to Items.
        /// </summary>
        public DocumentationListModel(bool mine)
        {
            this.mine = mine;
            Headers = new List<DocumentationHeader>();
            Items = new List<ShowResponseItem>();
        }

        /// <summary>
        /// Leaves Headers and Items null, so Load cannot run on this instance. InitializeForDrawing
        /// fills Headers from the static DocumentationHeaders.
        /// </summary>
        public DocumentationListModel()
        {
        }

        /// <summary>
        /// ReferenceEquals leaves the statics alone when another instance has since replaced them.
        /// </summary>
        ~DocumentationListModel()
        {
            if (ownHeader != null && ReferenceEquals(CurrentHeader, ownHeader))
                CurrentHeader = null;
            if (Items != null && ReferenceEquals(DocumentationHeaders, Headers))
                DocumentationHeaders = null;
        }

        /// <summary>
        /// Asks for the range after what is loaded. With 30 headers loaded it passes 31 and 60;
        /// with loadAll the end is int.MaxValue.
        /// </summary>
        public async Task Load(bool loadAll = false)
        {
            // The enterprise list is fetched once. If the fetch fails it stays null, is tried
            // again on the next Load, and subtitles get an empty enterprise name meanwhile.
            if (entreprises == null)
            {
                await Task.Run(() =>
                {
                    Result r = Database.EntrepriseManager.Current.EntrepriseGet(0);
                    if (r.Success)
                        entreprises = r.Data as List<Entreprise>;
                });
            }

            Result result;
            if (mine)
                result = await DocumentationHelper.Current.DocumentationGetMyForShow(ProjectModel.Current.SelectedProjectId, MenuItemModel.Current.SelectedMenuItem.Id, Headers.Count + 1, loadAll ? int.MaxValue : Headers.Count + PAGE_SIZE);
            else
                result = await DocumentationHelper.Current.DocumentationGetAllForShow(ProjectModel.Current.SelectedProjectId, MenuItemModel.Current.SelectedMenuItem.Id, Headers.Count + 1, loadAll ? int.MaxValue : Headers.Count + PAGE_SIZE);

            if (result.Success)
            {
                List<DocumentationHeader> newHeaders = (List<DocumentationHeader>)result.Data;
                // If the last page holds exactly 30 rows, IsLoaded stays false. The next call then
                // returns 0 rows and sets it.
                if (newHeaders.Count == 0 || newHeaders.Count < PAGE_SIZE)
                    IsLoaded = true;
                else
                    ReloadAtIndex = Headers.Count + newHeaders.Count - 3;
                Headers.AddRange(newHeaders);

                // Items grows in step with Headers, so each row maps back to its header by Id. The
                // title puts the unique id above the name.
                Items.AddRange(newHeaders.Select(x => new ShowResponseItem
                {
                    Id = x.Id,
                    Title = x.UniqueId + "\n" + x.DocumentationName,
                    Subtitle = x.Datetime.ToString("dd-MM-yyyy HH:mm") + " - " + GetEntrepriseName(x.EntrepriseId)
                }).ToList());  
            }
        }

        /// <summary>
        /// Keeps only the marked drawings on drawingUid and takes the first one whose RowId matches
        /// each header. Headers without a match get no marking. If the call does not return a list,
        /// Markings and DataMarkings keep their earlier values, which are null on a first call.
        /// </summary>
        public async Task InitializeForDrawing(Guid drawingUid)
        {
            if(Headers == null)
                Headers = DocumentationHeaders;

            if (await Helper.Current.GetMarkedDrawingByResponseIdsAndType(Headers.Select(x => x.Id).ToArray(), 100, false, true) is List<MarkedDrawing> drawings)
            {
                List<MarkedDrawing> markedDrawings = drawings?.Where(x => x.DrawingUId == drawingUid).ToList();

                markings = new List<Marking>();
                dataMarkings = new List<SharedModel.MarkingData>();
                foreach (var header in Headers)
                {
                    MarkedDrawing md = markedDrawings.FirstOrDefault(x => x.RowId == header.Id);
                    if (md != null)
                    {
                        markings.Add(new Marking
                        {
                            MarkedDrawing = md,
                            DocumentationHeader = header,
                            MenuItem = MenuItemModel.Current.SelectedMenuItem
                        });

                        dataMarkings.Add(new SharedModel.MarkingData
                        {
                            Color = System.Drawing.Color.Red,
                            Id = header.Id,
                            Letter = "",
                            Points = md.Points,
                            DrawLines = md.WithLines
                        });
                    }
                }
            }            
        }

        /// <summary>
        /// If the first fetch fails, HasImage is cleared and the fetch is tried once more. Image is
        /// set only when a fetch succeeds.
        /// </summary>
        public async Task<bool> GetDrawingData(Drawing drawing)
        {
            Result result = await Helper.Current.GetDrawingDataAsync(drawing, false);
            if (!result.Success)
            {
                drawing.HasImage = false;
                result = await Helper.Current.GetDrawingDataAsync(drawing, false);
            }

            if(result.Success)
                drawing.Image = (byte[])result.Data;

            return result.Success;
        }

        public DocumentationHeader GetSelectedHeader(int id) => Headers.FirstOrDefault(x => x.Id == id);

        /// <summary>
        /// Stores the header in both fields so the finalizer can tell whether CurrentHeader is
        /// still this instance's. An unknown id stores null.
        /// </summary>
        public void SetSelectedHeader(int id) => CurrentHeader = ownHeader = GetSelectedHeader(id);

        /// <summary>
        /// Id 0 and ids not in the loaded list both give an empty name.
        /// </summary>
        private string GetEntrepriseName(int entrepriseId)
        {
            if (entrepriseId == 0)
                return "";
            Entreprise entreprise = entreprises?.FirstOrDefault(x => x.Id == entrepriseId);
            if (entreprise != null)
                return entreprise.Name;
            return "";
        }
    }
}
