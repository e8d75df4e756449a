/*
 * Uploads drawn map images with progress reporting through a single lazily created instance. Each
 * upload is tagged with its type, row id and a CRC32 checksum of the image bytes.
 */
using AppLibrary.Model;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AppLibrary.Service
{
    public class MapDrawingService : BaseServiceAsync
    {
        /// <summary>
        /// Shared by every upload and never replaced, so cancelling it affects all later uploads as
        /// well.
        /// </summary>
        internal readonly CancellationTokenSource DefaultCts = new CancellationTokenSource();


        /// <summary>
        /// Format template in which {0} takes the drawing guid.
        /// </summary>
        public string Url { get { return Constants.BaseUrl + "Drawing/GetDrawing?drawingGuid={0}"; } }

        private static MapDrawingService _currentInstance;
        public static MapDrawingService Current
        {
            get
            {
                if (_currentInstance == null)
                {
                    _currentInstance = new MapDrawingService();

                }
                return _currentInstance;
            }
        }

        private MapDrawingService()
        {
        }

        async public Task<bool> CreateMapDrawing(int responseId, int typeId, byte[] image, UploadState state)
        {
           
            // responseId is sent as rowId, and the path is relative, unlike Url, which starts with
            // BaseUrl.
            string url = String.Format("MapDrawing/Upload/?typeId={0}&rowId={1}&crc32={2}",  typeId, responseId, Crc32.Compute(image));
            var result = await PostWithProgress(url, image, state,DefaultCts.Token, true);
            return result;
            
            

        }

    }
}
