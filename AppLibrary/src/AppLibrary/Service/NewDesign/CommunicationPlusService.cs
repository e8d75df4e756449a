using System.Threading.Tasks;

namespace AppLibrary.Service.NewDesign
{
    /// <summary>
    /// Client for the Communication+ (chat) messages of the logged in user.
    /// </summary>
    public class CommunicationPlusService : BaseServiceAsync
    {
        private static CommunicationPlusService _currentInstance;

        public static CommunicationPlusService Current
        {
            get
            {
                if (_currentInstance == null)
                {
                    _currentInstance = new CommunicationPlusService();
                }
                return _currentInstance;
            }
        }

        /// <summary>
        /// Number of unread messages; 0 when the call fails.
        /// </summary>
        public async Task<int> GetUnreadCount()
        {
            var url = Constants.BaseUrl + "CommunicationPlus/GetUnreadCount/";
            return await GetAsObject<int>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token);
        }
    }
}
