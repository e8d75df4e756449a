/*
 * Downloads a document over HTTP through one shared static WebClient and hands the result to a
 * caller's delegate, either as a saved file path or as raw bytes. GetDownloadFile builds the
 * target path in app storage, removes any old file there, subscribes OnDocumentDownloadCompleted
 * and starts the async download. GetDownloadBytes sets bytes mode and reuses that path with no
 * file delegate. All state is static, so one download runs at a time: a call made while
 * _isDownloading is set returns without doing anything. The completion handler writes the file or
 * passes the bytes, then resets the delegates, the mode and the busy flag.
 */
using System;
using System.Net;
using AppLibrary;
using Java.IO;

namespace ixdaNix.Utils
{
    public class DocumentDownloader
    {
        private static WebClient _webClient = new MyWebClient();
        private static bool _isDownloading = false;
        private static bool _forBytes = false;

        public delegate void DownloadComplete(string path);

        public delegate void DownloadCompleteWithBytes(byte[] bytes);

        public static async void GetDownloadFile(string path, string uniqueName, DownloadComplete del, string extension = "pdf")
        {
            if (!_isDownloading)
            {
                _isDownloading = true;
                Uri url;
                try
                {
                    _downloadComplete = del;
                    var storagePath = Storage.GetStoragePath(false);

                    // Slashes in uniqueName become underscores and backslashes are removed, so
                    // "a/b" with extension "pdf" gives storagePath followed by "a_b.pdf".
                    _pdfFilePath = storagePath + uniqueName.Replace("/", "_").Replace("\\", "") + "." + extension;

                    if (System.IO.File.Exists(_pdfFilePath))
                        System.IO.File.Delete(_pdfFilePath);

                    _webClient.DownloadDataCompleted += OnDocumentDownloadCompleted;
                    url = new Uri(path);
                }
                catch (Exception)
                {
                    _webClient.DownloadDataCompleted -= OnDocumentDownloadCompleted;
                    _forBytes = false;
                    _isDownloading = false;
                    _downloadComplete = null;
                    // A setup failure, such as a malformed url, reports an empty path so the file
                    // caller still gets a callback.
                    del?.Invoke("");
                    return;
                }

                try
                {
                    await _webClient.DownloadDataTaskAsync(url);
                }
                catch (Exception)
                {
                    // The completed handler reports the failure and clears the state.
                }
            }
        }

        private static string _pdfFilePath;
        private static DownloadComplete _downloadComplete;
        private static DownloadCompleteWithBytes _downloadCompleteWithBytes;

        public static void GetDownloadBytes(string path, string uniqueName, DownloadCompleteWithBytes del, string extension = "pdf")
        {
            if (_isDownloading)
                return;
            _forBytes = true;
            _downloadCompleteWithBytes = del;
            GetDownloadFile(path, uniqueName, null, extension);
        }

        private static void OnDocumentDownloadCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                // Reading e.Result throws when the download failed, which sends control to the
                // catch that reports an empty path or null bytes.
                byte[] bytes = e.Result;

                if (_forBytes)
                {
                    _downloadCompleteWithBytes(bytes);
                }
                else
                {
                    System.IO.File.WriteAllBytes(_pdfFilePath, bytes);
                    _downloadComplete(_pdfFilePath);
                }

                _downloadComplete = null;
                _downloadCompleteWithBytes = null;
                // A fresh client replaces the old one, which also drops the handler subscribed for
                // this download.
                _webClient = new MyWebClient();
                _forBytes = false;

            }
            catch (Exception)
            {
                _downloadComplete?.Invoke("");
                _downloadCompleteWithBytes?.Invoke(null);
                _forBytes = false;
            }

            _isDownloading = false;
        }
    }
}
