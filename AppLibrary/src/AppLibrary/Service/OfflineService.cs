using System;
using System.Threading.Tasks;
using AppLibrary.Model;
using Task = System.Threading.Tasks.Task;

namespace AppLibrary.Service
{
    /// <summary>
    /// Offline package download: LookForUpdates asks the server to build a package with the chosen
    /// parts, DownloadPackage fetches it.
    /// </summary>
    public class OfflineService : BaseServiceAsync
    {
        private static OfflineService _currentInstance;

        public static OfflineService Current
        {
            get
            {
                if (_currentInstance == null)
                {
                    _currentInstance = new OfflineService();
                }
                return _currentInstance;
            }
        }

        /// <summary>
        /// Blocks until the server answers; null when the call fails.
        /// </summary>
        public OfflineDataInfo LookForUpdates(string versionNr, string phoneBrand, bool entreprises, bool userGroups, bool otherUsers, bool menuItems, bool taskStatus, bool documentationFolders, bool schemes, bool extraModules, bool inputPhrases, bool drawings, bool tasklist, bool products, int timeout)
        {
            var url = Constants.BaseUrl + "Offline/LookForUpdates/?versionNr=" + versionNr + "&phoneBrand=" + phoneBrand
                + "&entreprises=" + entreprises + "&userGroups=" + userGroups + "&otherUsers=" + otherUsers + "&menuItems=" + menuItems
                + "&taskStatus=" + taskStatus + "&documentationFolders=" + documentationFolders + "&schemes=" + schemes + "&extraModules=" + extraModules
                + "&inputPhrases=" + inputPhrases + "&drawings=" + drawings + "&tasklist=" + tasklist + "&products=" + products;
            var result = Task.Run(() => CreateGet<OfflineDataInfo>(url, timeout, _defaultCts.Token)).Result;
            return result.Success ? result.Data as OfflineDataInfo : null;
        }

        /// <summary>
        /// Runs in the background and reports through callback(success, progress in percent, data):
        /// success true ends the download, with data null when it failed.
        /// </summary>
        public async Task DownloadPackage(OfflineDataInfo info, Action<bool, double, OfflineData> callback, int timeout)
        {
            var url = Constants.BaseUrl + "Offline/DownloadPackage/?packageId=" + info.PackageId;
            var result = await Task.Run(() => CreateGet<OfflineData>(url, timeout, _defaultCts.Token));
            callback(true, 100, result.Success ? result.Data as OfflineData : null);
        }
    }
}
