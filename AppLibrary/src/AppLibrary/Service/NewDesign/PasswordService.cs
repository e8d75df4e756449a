using System.Threading.Tasks;
using AppLibrary.Model;

namespace AppLibrary.Service.NewDesign
{
    /// <summary>
    /// Password calls made before anyone is logged in, so like the login they go to the "api"
    /// segment instead of a user's api key and send no credentials.
    /// </summary>
    public class PasswordService : BaseServiceAsync
    {
        private static PasswordService _currentInstance;

        public static PasswordService Current
        {
            get
            {
                if (_currentInstance == null)
                {
                    _currentInstance = new PasswordService();
                }
                return _currentInstance;
            }
        }

        /// <summary>
        /// Asks the server to send the user a one-time password for a login that is locked after
        /// too many failed attempts.
        /// </summary>
        public Task<Result> SendOneTimePassword(string companyId, string userName)
        {
            string url = string.Format(Constants.BaseUri, "api") + "Password/SendOneTimePassword/?companyid=" + System.Web.HttpUtility.UrlEncode(companyId) + "&userName=" + System.Web.HttpUtility.UrlEncode(userName);
            return CreateGet<bool>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, true);
        }
    }
}
