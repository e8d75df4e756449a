/*
 * Wraps calls to a JSON web service for use by subclasses. The GET and POST helpers each build an
 * HttpWebRequest, add a Basic Authorization header from the username and password on
 * LoginHelper.Current, read the whole response body and deserialize it with Newtonsoft.Json into
 * either a Model.Result envelope or a type the caller picks. Errors never reach the caller: each
 * helper catches them and returns a Result holding the exception message, default(T) or false, and
 * a 401 response clears the stored login. Each HttpWebRequest helper installs Validator as the
 * process-wide certificate callback before it sends. A CancellationTokenSource is kept here;
 * CancelToken trips it and RefreshToken replaces it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using Newtonsoft.Json;
using System.Text;
using System.Threading.Tasks;
using System.Threading;



namespace AppLibrary.Service
{

    public class BaseServiceAsync
    {
        /// <summary>
        /// Read by IsCancelled, cancelled by CancelToken and swapped for a new source by
        /// RefreshToken.
        /// </summary>
        protected System.Threading.CancellationTokenSource _defaultCts;

        public BaseServiceAsync()
        {

            _defaultCts = new System.Threading.CancellationTokenSource();
        }

        /// <summary>
        /// Reads only the current source, so after RefreshToken this is false again even if the
        /// previous source was cancelled.
        /// </summary>
        public bool IsCancelled
        {
            get { return _defaultCts.IsCancellationRequested; }
        }
        /// <summary>
        /// Accepts a server certificate only when the platform reported no SSL policy errors. A
        /// name mismatch, an untrusted chain or a missing certificate makes the request fail with a
        /// WebException.
        /// </summary>
        public bool Validator(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
        /// <summary>
        /// Returns the Model.Result envelope. Data is turned back into text and parsed again as
        /// object. If that second parse throws, Data keeps the value from the first parse. On
        /// failure the caller gets a Result whose Message is the exception text instead of an
        /// exception.
        /// </summary>
        public async Task<Model.Result> CreateGet(string url, object postDate, int timeout, bool disableAuth = false)
        {
            Model.Result responseData = null;
            try
            {
                // ServicePointManager.ServerCertificateValidationCallback is static and shared by
                // the whole process. Assigning it here applies Validator to every later
                // HttpWebRequest, not just this one.
                ServicePointManager.ServerCertificateValidationCallback = Validator;
               
                var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                request.Method = "GET";
                request.Timeout = timeout;
                request.ContentType = "application/json";
                // A GET request carries no body, so postDate is written only for other verbs. Once
                // GetRequestStream has been called, some WebRequest implementations reject further
                // header changes.
                if (request.Method != "GET")
                {
                    AddObjectToRequestStream(postDate, request);
                }

                if (!disableAuth)
                {
                    // Also leaves the header off when no username or password is stored, so the
                    // request then goes out without credentials.
                    SetBasicAuthHeader(request);
                }

               
                using (WebResponse response = await request.GetResponseAsync())
                {
                    using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                    {
                        var content = reader.ReadToEnd();
                        // An empty body or the literal null gives a null Result. The next line
                        // then throws NullReferenceException, and the general catch below turns
                        // that into a Result carrying its message.
                        responseData = JsonConvert.DeserializeObject<Model.Result>(content);
                        if (responseData.Data != null)
                        {
                            try
                            {
                                // For an object or array token, ToString gives JSON text that
                                // parses again. For a string token it gives unquoted text, which
                                // usually fails to parse; the swallowed exception leaves the
                                // original token in Data.
                                string data = responseData.Data.ToString();
                                responseData.Data = JsonConvert.DeserializeObject<object>(data);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        reader.Dispose();
                    }
                    response.Dispose();
                }
                

            }
            catch (WebException we)
            {
                // we.Response is set only when the server answered. For timeouts, name resolution
                // or TLS failures it is null, and only the message is kept.
                var response = (HttpWebResponse)we.Response;
                if (response != null)
                {
                    if ((int)response.StatusCode == 401)
                    {
                        // A 401 status clears the stored login on LoginHelper.Current. Other
                        // status codes only produce the message Result below.
                        LoginHelper.Current.ClearStoredLogin();
                    }
                }

                Console.WriteLine(we);

                responseData = new Model.Result
                {
                    Message = we.Message
                };

            }
            catch (Exception ex)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>();
                attributes.Add("Url", url);
                Console.WriteLine(ex.ToString());
                responseData = new Model.Result
                {
                    Message = ex.Message
                };
            }
            return responseData;
        }

        /// <summary>
        /// Parses the envelope, then parses its Data again as T. Any failure returns default(T),
        /// including a null envelope or null Data, which throw NullReferenceException. Callers
        /// therefore cannot tell an error from a real default value.
        /// </summary>
        public async Task<T> GetAsObject<T>(string url, int timeout, CancellationToken cts, bool disableAuth = false)
        {
            T result = default(T);
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = Validator;


                var request = (HttpWebRequest)System.Net.WebRequest.Create(url);
                request.Method = "GET";
                request.Timeout = timeout;
                request.ContentType = "application/json";

                if (!disableAuth)
                {
                    SetBasicAuthHeader(request);
                }


                using (var response = await request.GetResponseAsync())
                {
                    using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                    {
                        var content = reader.ReadToEnd();
                        var data = JsonConvert.DeserializeObject<Model.Result>(content);
                        // Data.ToString() must produce JSON text for T. For an object or array
                        // token it does. A bare string value yields its unquoted text, which is
                        // the result itself when T is string.
                        result = typeof(T) == typeof(string) ? (T)(object)data.Data.ToString() : JsonConvert.DeserializeObject<T>(data.Data.ToString());
                    }
                }


            }
            catch (WebException we)
            {
                // Unlike CreateGet, this path does not log the WebException; only the 401 handling
                // runs before default(T) is returned.
                var response = (HttpWebResponse)we.Response;
                if (response != null)
                {
                    if ((int)response.StatusCode == 401)
                    {
                        LoginHelper.Current.ClearStoredLogin();
                    }
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>();
                attributes.Add("Url", url);
                Console.WriteLine(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Uses the synchronous GetResponse, so the calling thread waits for the response or the
        /// timeout. Only the two deserializations run on the thread pool through Task.Run.
        /// </summary>
        public async Task<Model.Result> CreateGet<T>(string url, int timeout, CancellationToken cts, bool disableAuth = false)
        {
            Model.Result result = null;
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = Validator;


                var request = (HttpWebRequest)System.Net.WebRequest.Create(url);
                request.Method = "GET";
                request.Timeout = timeout;
                request.ContentType = "application/json";

                if (!disableAuth)
                {
                    SetBasicAuthHeader(request);
                }


                using (var response = request.GetResponse())
                {
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        var content = reader.ReadToEnd();
                       
                        try
                        {
                            // If the body fails to parse, the exception is swallowed and result
                            // stays null. It is then replaced with an empty Result, so a readable
                            // response always yields a non-null envelope.
                            result = await Task.Run(() => JsonConvert.DeserializeObject<Model.Result>(content));
                            content = null;
                        }
                        catch(Exception)
                        {
                        }

                        if (result == null)
                        {
                            result = new Model.Result();
                        }
                        if (result.Data != null)
                        {
                            try
                            {
                                string data = result.Data.ToString();

                                // When T is bool and Data's text is blank, the envelope's Success
                                // flag is used as the value. For example,
                                // {"Success":true,"Data":""} leaves Data as true.
                                if (string.IsNullOrWhiteSpace(data) && typeof(T) == typeof(bool))
                                {
                                    result.Data = result.Success; 
                                }
                                else
                                {
                                    // For example, {"Data":{"Id":5}} with a T that has an Id
                                    // property gives a typed instance with Id 5. A string Data
                                    // yields unquoted text, which usually fails here and lands in
                                    // the catch.
                                    result.Data = await Task.Run(() => JsonConvert.DeserializeObject<T>(data));
                                }

                                data = null;
                            }
                            catch (Exception) 
                            {
                                // default(T) is null for reference types and the zero value,
                                // boxed, for value types.
                                result.Data = default(T);
                            }
                        }
                      
                    }
                }


            }
            catch (WebException we)
            {
                var response = (HttpWebResponse)we.Response;
                if (response != null)
                {
                    if ((int)response.StatusCode == 401)
                    {
                        LoginHelper.Current.ClearStoredLogin();
                    }
                }
                // Only Message is set; Data and Success keep their default values.
                result = new Model.Result
                {
                    Message = we.Message
                };

            }
            catch (Exception ex)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>();
                attributes.Add("Url", url);
                Console.WriteLine(ex.ToString());
                result = new Model.Result()
                {
                    Message = ex.Message
                };
            }
            return result;
        }
        /// <summary>
        /// Parses the whole body as T, with no envelope. A WebException with no response returns
        /// default(T) at once. With a response the method falls through with result still default,
        /// so both paths give default(T). Other exceptions are swallowed without logging.
        /// </summary>
        public async Task<T> Get<T>(string url, int timeout, CancellationToken cts, bool disableAuth = false)
        {
            T result = default(T);
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = Validator;


                var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                request.Method = "GET";
                request.Timeout = timeout;
                request.ContentType = "application/json";

                if (!disableAuth)
                {
                    SetBasicAuthHeader(request);
                }


                using (WebResponse response = await request.GetResponseAsync())
                {
                    using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                    {
                        var content = reader.ReadToEnd();
                        // The body has already been read fully into memory, so only parsing runs
                        // on the thread pool.
                        result = await Task.Run(() => JsonConvert.DeserializeObject<T>(content));

                        reader.Dispose();
                    }
                    response.Dispose();
                }


            }
            catch (WebException we)
            {
                var response = (HttpWebResponse)we.Response;
                if (response != null)
                {
                    if ((int)response.StatusCode == 401)
                    {
                        LoginHelper.Current.ClearStoredLogin();
                    }
                }
                else
                    return default(T);
            }
            catch (Exception ex)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>();
                attributes.Add("Url", url);
            }
            return result;
        }

        /// <summary>
        /// Adds the auth header whenever credentials are stored, with no opt-out.
        /// AddObjectToRequestStream writes the body synchronously before the response is awaited.
        /// Any failure returns default(T).
        /// </summary>
        public async Task<T> CreatePost<T>(string url, object postDate, int timeout)
        {
            T result = default(T);
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = Validator;

                var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);

                request.Method = "POST";
                request.ContentType = "application/json";
                request.Timeout = timeout;
                SetBasicAuthHeader(request);
                // Must follow the header and ContentType setup, because opening the request stream
                // starts the send and fixes the headers.
                AddObjectToRequestStream(postDate, request);
                using (var response = await request.GetResponseAsync())
                {
                    using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                    {
                        var content = reader.ReadToEnd();
                        result = JsonConvert.DeserializeObject<T>(content);
                        reader.Dispose();
                    }
                    response.Dispose();
                }


            }

            catch (WebException we)
            {
                var response = (HttpWebResponse)we.Response;
                if (response != null)
                {
                    if ((int)response.StatusCode == 401)
                    {
                        LoginHelper.Current.ClearStoredLogin();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return result;
        }


        /// <summary>
        /// Same POST path as the generic overload but returns the envelope. A body of null gives a
        /// null Result, which is returned as is because nothing here dereferences it.
        /// </summary>
        public async Task<Model.Result> CreatePost(string url, object postDate, int timeout)
        {
            Model.Result responseData = null;
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = Validator;

                var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);

                request.Method = "POST";
                request.ContentType = "application/json";
                request.Timeout = timeout;
                SetBasicAuthHeader(request);
                AddObjectToRequestStream(postDate, request);

                using (WebResponse response = await request.GetResponseAsync())
                {
                    using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                    {
                        var content = reader.ReadToEnd();
                        responseData = JsonConvert.DeserializeObject<Model.Result>(content);
                        reader.Dispose();
                    }
                    response.Dispose();
                }


            }
            catch (WebException webEx)
            {
                var response = (HttpWebResponse)webEx.Response;

                if (response != null)
                {
                    if ((int)response.StatusCode == 401)
                    {
                        LoginHelper.Current.ClearStoredLogin();
                    }
                }
                // Logs the exception, then returns a Result carrying only its message.
                Console.WriteLine(webEx.ToString());
                responseData = new Model.Result
                {
                    Message = webEx.Message
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                responseData = new Model.Result()
                {
                    Message = ex.Message
                };
            }
            return responseData;
        }

        /// <summary>
        /// url is relative and is appended to Constants.BaseUrl. Returns true only for a 2xx
        /// status. If ct is cancelled, PostAsync throws; that exception is caught and gives false,
        /// like any other failure.
        /// </summary>
        protected async Task<bool> PostWithProgress(
        string url, byte[] postdata, UploadState state, CancellationToken ct, bool enableAuth = true)
        {
            string token = string.Empty;
            if (enableAuth)
                token = CheckIfInited();
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    if (enableAuth)
                        client.DefaultRequestHeaders.Authorization =
                            new AuthenticationHeaderValue("Basic", token);
                    using (var stream = new MemoryStream(postdata))
                    {
                        // The payload goes through ProgressableStreamContent, which is given state
                        // along with the buffer stream.
                        var content = new ProgressableStreamContent(stream, state);
                        var fullUrl = Constants.BaseUrl + url;
                        var result = await client.PostAsync(fullUrl, content, ct);
                        var rs = await result.Content.ReadAsStringAsync();
                        return result.IsSuccessStatusCode;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return false;
        }
        /// <summary>
        /// Builds a Basic credential: Base64 of the UTF-8 text "username:password". For example,
        /// "user:pw" becomes dXNlcjpwdw==. Returns an empty string when either value is missing.
        /// </summary>
        protected string CheckIfInited()
        {
            string token = string.Empty;

            if (!string.IsNullOrEmpty(LoginHelper.Current.Username) && !string.IsNullOrEmpty(LoginHelper.Current.Password))
            {
                token = Convert.ToBase64String(
                Encoding.UTF8.GetBytes(LoginHelper.Current.Username + ":" + LoginHelper.Current.Password));
            }
            return token;

        }

        /// <summary>
        /// Uses the same encoding as CheckIfInited but writes it straight into the Authorization
        /// header. Leaves the header unset when either credential is empty.
        /// </summary>
        public void SetBasicAuthHeader(WebRequest request)
        {
            if (!string.IsNullOrEmpty(LoginHelper.Current.Username) && !string.IsNullOrEmpty(LoginHelper.Current.Password))
            {
                string token = Convert.ToBase64String(
                Encoding.UTF8.GetBytes(LoginHelper.Current.Username + ":" + LoginHelper.Current.Password));
                request.Headers["Authorization"] = "Basic " + token;
            }

        }
        /// <summary>
        /// A byte[] is sent unchanged. Anything else is serialized to JSON with
        /// IsoDateTimeConverter, so DateTime values go out as ISO 8601 text. A null obj is sent as
        /// the text null.
        /// </summary>
        private void AddObjectToRequestStream(object obj, HttpWebRequest request)
        {
            byte[] postdata = null;

            if (obj is byte[])
            {
                postdata = (byte[])obj;
            }
            else
            {
                string objectJson = JsonConvert.SerializeObject(obj, new JsonConverter[] { new Newtonsoft.Json.Converters.IsoDateTimeConverter() });
                postdata = Encoding.UTF8.GetBytes(objectJson);
            }
            // ContentLength is set before GetRequestStream, because the length must be fixed
            // before the body stream opens.
            request.ContentLength = postdata.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(postdata, 0, postdata.Length);
                stream.Dispose();
            }

            postdata = null;
        }

        /// <summary>
        /// Cancellation cannot be undone on this source; RefreshToken has to run before IsCancelled
        /// reads false again.
        /// </summary>
        public void CancelToken()
        {
            _defaultCts.Cancel();
        }
        public void RefreshToken()
        {
            // The old source is neither cancelled nor disposed, so tokens already taken from it
            // keep their current state.
            _defaultCts = new CancellationTokenSource();
        }



    }

}
