/*
 * Builds drawing-related URLs under Constants.BaseUrl and either runs them through the
 * BaseServiceAsync helpers or downloads raw bytes with WebClient. The raw downloads catch every
 * exception inside their try and turn it into a Result with Success false and a fixed message. On
 * success, Data holds the byte array. One shared instance is reached through Current.
 */
using AppLibrary.Model;
using AppLibrary.NewDesign;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace AppLibrary.Service
{
    public class DrawingService : BaseServiceAsync
    {
        private static DrawingService _currentInstance;

        /// <summary>
        /// Format string whose {0} takes a drawing Guid; DownloadImage and DownloadImageAsync fill
        /// it with string.Format.
        /// </summary>
        public string Url
        {
            get
            {
                return Constants.BaseUrl + "Drawing/GetDrawing?drawingGuid={0}";
            }
        }

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public static DrawingService Current
        {
            get
            {
                if (_currentInstance == null)
                {
                    _currentInstance = new DrawingService();
                }
                return _currentInstance;
            }
        }

        internal async Task<Result> GetDrawing(int id, bool isRevId = true)
        {
            var url = "";
            // The id fills whichever query parameter isRevId selects and the other is sent as 0,
            // so id 5 with isRevId false requests revId=0&drawingId=5.
            if (isRevId)
            {
                url = Constants.BaseUrl + $"Drawing/GetDrawingPDF/?revId={id}&drawingId=0";
            }
            else
            {
                url = Constants.BaseUrl + $"Drawing/GetDrawingPDF/?revId=0&drawingId={id}";
            }
            var res = new Result();
            try
            {
                using (WebClient client = new WebClient())
                {
                    var bytes = await client.DownloadDataTaskAsync(url);
                    res.Success = true;
                    res.Data = bytes;
                }
            }
            catch (Exception)
            {
                res.Success = false;
                res.Message = "Kunne ikke downloade billede. Tjek om du evt. har forbindelse til internettet.";
            }

            return res;
        }

        internal Task<Result> GetDrawings(int masterProjectId, int subProjectId, int schemeId)
        {
            // A schemeId of 0 leaves the schemeId parameter out entirely, so 3, 4, 0 gives a query
            // ending in masterProjectId=3&subProjectId=4.
            var url = Constants.BaseUrl + "DrawingFolders/GetByMasterProjectId/?masterProjectId=" + masterProjectId + "&subProjectId=" + subProjectId + (schemeId == 0 ? "" : "&schemeId=" + schemeId);

            var result = CreateGet<DrawingFolder>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token);
            return result;
        }

        public Task<Result<List<MarkedDrawing>>> GetDrawingMarkings(int[] ids, int typeId)
        {
            var url = Constants.BaseUrl + "DrawingMarking/GetDrawingMarkingsByRowIds/?typeId=" + typeId;

            // The ids array is posted as the body, while typeId goes in the query string.
            var result = CreatePost<Result<List<MarkedDrawing>>>(url, ids, Constants.DEFAULT_TIMEOUT);
            return result;
        }

        public Task<Result> GetDrawingMarkingsCount(int[] menuItems, int projectId, string drawingUid, int schemeId, bool showAll)
        {
            // Each menu item adds its own appFunctionIds[] pair, so {3, 7} yields
            // appFunctionIds[]=3&appFunctionIds[]=7, and showAll is sent as True or False.
            var url = Constants.BaseUrl + "Drawing/CountReportingsOnProject?" +
                "projectId=" + projectId + "&drawingUId=" + drawingUid + "&appFunctionIds[]=" + string.Join("&appFunctionIds[]=", menuItems) +
                "&all=" + showAll.ToString() + "&schemeId=" + schemeId;

            var result = CreateGet<Dictionary<int, int>>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token);
            return result;
        }

        internal Task<Result> PostDrawingNew(MarkedDrawing drawing)
        {
            var url = Constants.BaseUrl + "Drawing/UploadMarking/";

            return CreatePost(url, drawing, Constants.DEFAULT_TIMEOUT);
        }

        internal Result DownloadImage(Guid drawingUId)
        {
            var res = new Result();
            try
            {
                using (WebClient client = new WebClient())
                {
                    // Synchronous, so the calling thread waits until the download finishes or
                    // fails.
                    var bytes = client.DownloadData(string.Format(Url, drawingUId));
                    res.Success = true;
                    res.Data = bytes;
                }
            }
            catch (Exception)
            {
                res.Success = false;
                res.Message = "Kunne ikke downloade billede. Tjek om du evt. har forbindelse til internettet.";
            }

            return res;
        }

        internal async Task<Result> DownloadImageAsync(Guid drawingUId)
        {
            var res = new Result();
            try
            {
                var bytes = await new WebClient().DownloadDataTaskAsync(string.Format(Url, drawingUId));
                res.Success = true;
                res.Data = bytes;
            }
            catch (Exception)
            {
                res.Success = false;
                res.Message = "Kunne ikke downloade billede. Tjek om du evt. har forbindelse til internettet.";
            }

            return res;
        }

        public async Task<bool> UploadImageAsDrawing(byte[] data, int projectId)
        {
            // The name joins "Uploaded " with the local time in ddMMyyyy_HH_mm form, and the CRC32
            // of the bytes is sent along; the outcome comes back as a bool from PostWithProgress.
            var url = "Drawing/UploadImageAsDrawing/?projectId=" + projectId + "&ext=jpeg&name=Uploaded " +
                    DateTime.Now.ToString("ddMMyyyy_HH_mm") + "&crc32=" + Crc32.Compute(data).ToString() + "&sendPush=false";

            bool result = await PostWithProgress(url, data, new UploadState(), _defaultCts.Token, true);
            return result;
        }
    }
}
