/*
 * Sends data to the server in two ways: a database payload through the base class's post helper,
 * and a file on disk streamed as the body of an HTTP POST. The file upload builds a Basic
 * authorization value from the credentials held in LoginHelper.Current, so a login must have
 * stored both username and password first; otherwise the header carries an empty value. Upload
 * failures come back as false rather than as exceptions.
 */
using AppLibrary.Model;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace AppLibrary.Service
{
    public class GenerelService:BaseService
    {
        private static GenerelService cCurrentInstance;

        /// <summary>
        /// Created on first access and reused for every later call.
        /// </summary>
        public static GenerelService Current {
            get {
                if (cCurrentInstance == null) { cCurrentInstance = new GenerelService(); }
                return cCurrentInstance;
            }
        }

        public Result UploadDatabase(FileData db)
        {
            string url = Constants.BaseUrl + "Utils/databaseUpload/";
            var result = CreatePost(url, db, Constants.DEFAULT_TIMEOUT);
            return result;
        }
        /// <summary>
        /// Returns the base64 of the UTF-8 text "username:password", the form the Basic scheme
        /// expects; for example "a" and "b" give "YTpi". It returns an empty string if either value
        /// is null or empty.
        /// </summary>
        protected string CheckIfInited()
        {
            string userPassword=string.Empty;
            if (!string.IsNullOrEmpty(LoginHelper.Current.Username) && !string.IsNullOrEmpty(LoginHelper.Current.Password))
            {
                 userPassword = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(LoginHelper.Current.Username + ":" + LoginHelper.Current.Password));

               
            }
            return userPassword;
        }

        public async Task<bool> UploadFileAsync(string path, string url)
        {
            using (var client = new HttpClient())
            {
                var userPassword = CheckIfInited();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",userPassword);

                // 800000 ms is about 13 minutes, well above HttpClient's 100-second default, so
                // that large files have time to finish.
                client.Timeout = TimeSpan.FromMilliseconds(800000);
              
                try
                {
                    using (var fileStream = System.IO.File.OpenRead(path))
                    {

                        // The open file stream is the request body, and the file stays open until
                        // the response has been read.
                        using (var response = await client.PostAsync(url, new StreamContent(fileStream)))
                        {
                            var content = await response.Content.ReadAsStringAsync();
                            // True only for a 2xx status.
                            return response.IsSuccessStatusCode;
                        }
                    }
                }
                catch (Exception e)
                {


                    // Any failure, such as a missing file, a timeout or a network error, is
                    // reported as false.
                    return false;
                }




            }

        }
    }

    


}
