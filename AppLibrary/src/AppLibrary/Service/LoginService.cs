/*
 * Wraps the server's login endpoints as async calls made through one shared instance. Each method
 * puts all its inputs in the query string of a request URL and hands that URL to an inherited GET
 * or POST helper with the default timeout and a null body, returning the helper's task without
 * awaiting it. Login builds its base from a formatted URI, while the other methods use a fixed
 * base URL.
 */
using System.Threading.Tasks;
using AppLibrary.Model;
using System.Web;
namespace AppLibrary.Service
{
    public class LoginService : BaseServiceAsync
    {
        /// <summary>
        /// Created on the first read of Current and then reused.
        /// </summary>
        private static LoginService cCurrentInstance;

        public static LoginService Current
        {
            get
            {
                if (cCurrentInstance == null) { cCurrentInstance = new LoginService(); }
                return cCurrentInstance;
            }
        }

        /// <summary>
        /// Private, so instances come only from Current.
        /// </summary>
        private LoginService()
        {
        }

        public Task<Result> Login(string companyId, string userName, string password, string phoneBrand, string phoneModel, string versionNr, string phoneOS, string deviceIdentifier, string firebaseDeviceToken)
        {
            string url = string.Format(Constants.BaseUri, "api");
            // Each value is URL-encoded so that & or = inside it cannot split the query; for
            // example "a&b" is sent as "a%26b".
            string requestUrl = url + "Login/Login/?companyid=" + HttpUtility.UrlEncode(companyId) + "&userName=" + HttpUtility.UrlEncode(userName) + "&password=" + HttpUtility.UrlEncode(password)
               + "&phonebrand=" + HttpUtility.UrlEncode(phoneBrand) + "&phonemodel=" + HttpUtility.UrlEncode(phoneModel) + "&versionNr=" + HttpUtility.UrlEncode(versionNr) + "&phoneOsVersion=" + HttpUtility.UrlEncode(phoneOS)
               + "&deviceIdentifier=" + HttpUtility.UrlEncode(deviceIdentifier) + "&firebaseToken=" + HttpUtility.UrlEncode(firebaseDeviceToken);

            // The response is parsed as LoginResult, and the shared cancellation token is passed,
            // so cancelling that source also cancels a login in progress.
            var result = CreateGet<LoginResult>(requestUrl, Constants.DEFAULT_TIMEOUT,_defaultCts.Token,true);
            return result;
        }

        internal Task<Result> Logout(string deviceIdentifier)
        {
            return CreatePost(Constants.BaseUrl + "Login/Logout/?deviceIdentifier=" + deviceIdentifier, null, Constants.DEFAULT_TIMEOUT);
        }

        internal Task<Result> UpdateTokenOnServer(string deviceIdentifier, string firebaseToken)
        {
            return CreatePost(Constants.BaseUrl + "Login/UpdateFirebaseToken/?deviceIdentifier=" + deviceIdentifier + "&firebaseToken=" + firebaseToken, null, Constants.DEFAULT_TIMEOUT);
        }

        public Task<Result> UpdatePassword(string newPassword)
        {
            string url = Constants.BaseUrl + "Login/UpdatePassword/?password=" + HttpUtility.UrlEncode(newPassword);
            var result = CreatePost<Result>(url, null, Constants.DEFAULT_TIMEOUT);
            return result;
        }
    }




}
