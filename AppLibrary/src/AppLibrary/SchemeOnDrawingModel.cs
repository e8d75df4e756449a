using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;
using Android.Content;
using System.Net.Http.Headers;
using Android.App;
using System.Drawing;
using AppLibrary.Database;
using SharedModel;
using AppLibrary.NewDesign;
using AppLibrary.Model;

namespace AppLibrary
{
    /// <summary>
    /// Loads a drawing's image and the inspection responses marked on it, and pairs each response
    /// header with its marked points for display.
    /// </summary>
    public class SchemeOnDrawingModel
    {
        /// <summary>
        /// Static, so a list set here is shared by every instance; the finalizer of the last live
        /// instance clears it.
        /// </summary>
        public static List<SchemeResponseHeaderMinimal> MinimalHeaders { private get; set; }
        private static int liveInstances;
        private List<Marking> markings;
        public List<Marking> Markings
        {
            get { return markings; }
        }

        private List<MarkingData> dataMarkings;
        public List<MarkingData> DataMarkings{ get { return dataMarkings; } }

        private List<Scheme> schemes;
        private List<SchemeResponseHeader> headers;

        private Drawing drawing;
        public Drawing Drawing
        {
            get { return drawing; }
        }

        public byte[] DrawingImage { get { return drawing.Image; } }

        public SchemeOnDrawingModel(Drawing drawing)
        {           
            this.drawing = drawing;
            System.Threading.Interlocked.Increment(ref liveInstances);
        }
        
        /// <summary>
        /// The shared static list is only cleared here once no other instance is still alive.
        /// </summary>
        ~SchemeOnDrawingModel()
        {
            if (System.Threading.Interlocked.Decrement(ref liveInstances) == 0)
            {
                MinimalHeaders = null;
            }
        }

        /// <summary>
        /// gibt bool zurück ob die Zeichnung geladen wurde
        /// </summary>
        public async Task<bool> GetDrawingData()
        {


            var drawingResult = await Helper.Current.GetDrawingDataAsync(drawing);

            // On failure the lookup is repeated with HasImage set to false, so the stored image in
            // the database is not overwritten.
            if (!drawingResult.Success)
            {
                //Image hier auf false setzen, damit das DB Image nicht überschrieben wird
                drawing.HasImage = false;
                drawingResult = await Helper.Current.GetDrawingDataAsync(drawing);
            }

            if (drawingResult.Success)
            {
                // The image is only replaced when a load succeeded; otherwise it keeps its
                // previous value.
                drawing.Image = (byte[])drawingResult.Data;
            }     
            return drawingResult.Success;
        }

        

        private List<MarkingData> GetMarkingData(List<Marking> markings)
        {
            List<MarkingData> datas = new List<MarkingData>();

            foreach (var item in markings)
            {
                MarkingData data = new MarkingData();
                // Every marking gets the same fixed green, whatever its scheme.
                data.Color = Color.FromArgb(145, 190, 6);
                data.Id = item.SchemeHeader.Id;
                data.DrawLines = item.MarkedDrawing.WithLines;
                data.Points = item.MarkedDrawing.Points;
                datas.Add(data);
            }
            return datas;
        }

        /// <summary>
        /// Markings and DataMarkings are only rebuilt when at least one response loads and marked
        /// drawings come back; otherwise Markings is left empty and DataMarkings keeps its previous
        /// value.
        /// </summary>
        public async System.Threading.Tasks.Task InitializeForDrawing(List<SchemeResponseHeaderMinimal> minimalHeaders = null, bool fromStaticHeaders = false)
        {
            markings = new List<Marking>();
            var schemeResult = await Helper.Current.GetSchemes(ProjectModel.Current.SelectedProject.Id, MenuItemModel.Current.SelectedMenuItem.Id);
            if (schemeResult.Success)
            {
                schemes = schemeResult.Data as List<Scheme>;
            }

            headers = new List<SchemeResponseHeader>();

            var menuResult = ProjectMenuManager.ProjectMenuGet();

            if (fromStaticHeaders)
            {
                // With fromStaticHeaders set, the shared static list replaces any list passed in.
                minimalHeaders = SchemeOnDrawingModel.MinimalHeaders;
            }

            if (minimalHeaders != null)
            {
                foreach (var response in minimalHeaders)
                {
                    // A response that fails to load is skipped, so it gets no marking.
                    var responseResult = await Helper.Current.SchemeLoadOnlineResponse(response);
                    if (responseResult.Success)
                    {
                        var fullResponse = (SchemeResponseForEdit)responseResult.Data;
                        fullResponse.Header.MenuItemId = MenuItemModel.Current.SelectedMenuItem.Id;
                        // The server id is copied from Id before the header is used further.
                        fullResponse.Header.ServerId = fullResponse.Header.Id;
                        headers.Add(fullResponse.Header);
                    }
                }
            }

            if (headers.Count != 0)
            {
                // The lookup covers all loaded headers together; results are then narrowed to this
                // drawing by UId.
                var markedDrawigs = await Helper.Current.GetMarkedDrawingByResponseIdsAndType(headers.Select(x=>x.Id).ToArray(), 1, false);

                if (markedDrawigs != null)
                {
                    List<MarkedDrawing> drawingMarkings = markedDrawigs.Where(x => x.DrawingUId == drawing.UId).ToList();

                    foreach (var header in headers)
                    {
                        // A missing scheme for a header throws here; it is only logged, so that
                        // header keeps its old QuestionCount and gets no locally cached drawing.
                        // When schemes never loaded, the old QuestionCount is kept.
                        try
                        {
                            header.QuestionCount = schemes?.FirstOrDefault(x => x.Id == header.SchemeId).Questions.Count() ?? header.QuestionCount;
                            // gucken ob header.Id im DB Cache ist
                            //wenn header.Id im DB Cache ist, gibt es einen lokal offline gespeicherte Version von der Zeichnung vorhanden. Die wird von drawingResult.Data reingeladen
                            var drawingResult = DrawingManager.Current.GetMarkedDrawingByResponse(header.Id, 1);
                            if (drawingResult.Success)
                            {
                                if (drawingResult.Data != null)
                                {
                                    // A locally cached drawing is only added when the server
                                    // returned none for this response, so server data takes
                                    // precedence.
                                    if (drawingMarkings.FirstOrDefault(x => x.RowId == header.Id) == null)
                                    {
                                        drawingMarkings.Add((MarkedDrawing)drawingResult.Data);
                                    }
                                }
                            }
                        }
                        catch (NullReferenceException excp)
                        {
                            Console.WriteLine(excp.Message);
                        }
                    }

                    var resultMarkings = new List<Marking>();

                    // hier werden die Daten von header und MarkedDrawings in "Markings" gelegt und für die OnMarking() UI entwicklung bereitgestellt
                    foreach (var header in headers)
                    {
                        // At most one marking per header id; headers with no marked drawing are
                        // left out.
                        if (resultMarkings.FirstOrDefault(x => x.MarkedDrawing.RowId == header.Id) == null && drawingMarkings.FirstOrDefault(x => x.RowId == header.Id) != null)
                        {
                            resultMarkings.Add(new Marking()
                            {
                                SchemeHeader = header,
                                MarkedDrawing = drawingMarkings.FirstOrDefault(x => x.RowId == header.Id),
                                Scheme = schemes?.FirstOrDefault(x => x.Id == header.SchemeId)
                            });
                        }
                    }

                    // The filter catches cached drawings added above for another drawing; the
                    // result is ordered by MenuItemId.
                    resultMarkings = resultMarkings.Where(x => x.MarkedDrawing.DrawingUId == drawing.UId).OrderBy(x => x.SchemeHeader.MenuItemId).ToList();

                    markings = resultMarkings;
                    dataMarkings = GetMarkingData(markings);
                }
            }
        }
    }
}
