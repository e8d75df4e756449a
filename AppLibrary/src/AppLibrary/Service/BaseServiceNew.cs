/*
 * Sends JSON-based HTTP requests for derived service classes and turns responses into typed
 * results or exceptions. Each helper rebuilds the absolute address from Constants.BaseUrl plus a
 * relative path. When enableAuth is true it gets a Basic credential from CheckIfInited, and it
 * opens a fresh HttpClient that is disposed when the call ends. Typed helpers deserialize a
 * success body into T with Json.NET; on a non-success status they parse the body as a ServiceError
 * and throw it inside a ServiceException. The byte-array bool helpers differ: they report any
 * failure as false and swallow every exception.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AppLibrary.Model;
using Newtonsoft.Json;

namespace AppLibrary.Service
{
    public class BaseServiceNew
    {
        /// <summary>
        /// Prefix for every relative url. Each helper and CheckIfInited reassign it from
        /// Constants.BaseUrl before use, so a value a subclass sets between calls does not carry
        /// into the next request.
        /// </summary>
        protected string _baseUrl = Constants.BaseUrl;

        protected async Task<T> Get<T>(string url, CancellationToken ct, bool enableAuth = true)
        {
            _baseUrl = Constants.BaseUrl;
            string authKey = string.Empty;

            // Credentials are read only when authentication is requested; with enableAuth false no
            // Authorization header is set at all.
            if (enableAuth)
            {
                authKey = CheckIfInited();
            }

            try
            {
                // A new client is created and disposed per call, so no default headers carry over
                // from one request to the next.
                using (var client = new HttpClient())
                {
                    if (enableAuth)
                    {
                        // Basic scheme with the Base64 key from CheckIfInited; when no username or
                        // password is stored, that key is an empty string.
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authKey);
                    }
                    // url is appended to _baseUrl with no separator added, so it must be a
                    // relative path. Cancelling ct ends this await with a cancellation exception,
                    // which the catch rethrows.
                    var response = await client.GetAsync(_baseUrl + url, ct);
                    if (response.IsSuccessStatusCode)
                    {
                        var data = await response.Content.ReadAsStringAsync();
                        return JsonConvert.DeserializeObject<T>(data);
                    }

                    // Non-success bodies are expected to be ServiceError JSON; if the body is not
                    // valid JSON, the Json.NET exception propagates instead of a ServiceException.
                    var serverErrorJson = await response.Content.ReadAsStringAsync();
                    var serverError = JsonConvert.DeserializeObject<ServiceError>(serverErrorJson);
                    throw new ServiceException(serverError);
                }
            }
            catch
            {
                // Rethrows unchanged, so ServiceException, HttpRequestException and cancellation
                // all reach the caller with their original stack.
                throw;
            }
        }

        /// <summary>
        /// Same flow as Get&lt;T&gt; but with a JSON body. Because byte[] is more specific than
        /// object, a byte[] or a null literal argument binds to the byte[] overload instead of this
        /// one.
        /// </summary>
        protected async Task<T> Post<T>(string url, object postdata, CancellationToken ct, bool enableAuth = true)
        {
            _baseUrl = Constants.BaseUrl;
            string authKey = string.Empty;

            if (enableAuth)
            {
                authKey = CheckIfInited();
            }

            try
            {
                using (var client = new HttpClient())
                {
                    if (enableAuth)
                    {
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authKey);
                    }
                    
                    // Json.NET serializes postdata and StringContent encodes it as UTF-8; the
                    // replaced header is plain application/json with no charset parameter.
                    var content = new StringContent(JsonConvert.SerializeObject(postdata));
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    var response = await client.PostAsync(_baseUrl + url, content, ct);

                    if (response.IsSuccessStatusCode)
                    {
                        var data = await response.Content.ReadAsStringAsync();
                        return JsonConvert.DeserializeObject<T>(data);
                    }
                    
                    var serverErrorJson = await response.Content.ReadAsStringAsync();
                    var serverError = JsonConvert.DeserializeObject<ServiceError>(serverErrorJson);
                    throw new ServiceException(serverError);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends raw bytes with no Content-Type set on the body, and otherwise follows the typed
        /// error handling of the JSON overloads. A null array makes the MemoryStream constructor
        /// throw ArgumentNullException, which the catch rethrows.
        /// </summary>
        protected async Task<T> Post<T>(string url, byte[] postdata, CancellationToken ct, bool enableAuth = true)
        {
            _baseUrl = Constants.BaseUrl;
            string authKey = string.Empty;

            if (enableAuth)
            {
                authKey = CheckIfInited();
            }

            try
            {
                using (var client = new HttpClient())
                {
                    if (enableAuth)
                    {
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authKey);
                    }

                    using (var stream = new MemoryStream(postdata))
                    {
                        HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, _baseUrl + url);
                        requestMessage.Content = new StreamContent(stream);
                        var response = await client.SendAsync(requestMessage, ct);
                        // The body is read before the status check, so one string serves both the
                        // success value and the ServiceError.
                        var data = await response.Content.ReadAsStringAsync();
                        if (response.IsSuccessStatusCode)
                        {
                            return JsonConvert.DeserializeObject<T>(data);
                        }

                        var serverError = JsonConvert.DeserializeObject<ServiceError>(data);
                        throw new ServiceException(serverError);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true on any 2xx status. Every other outcome throws, either a ServiceException
        /// built from the error body or the exception that ended the request, so callers never
        /// receive false.
        /// </summary>
        protected async Task<bool> Post(string url, object postdata, CancellationToken ct, bool enableAuth = true)
        {
            _baseUrl = Constants.BaseUrl;
            string authKey = string.Empty;

            if (enableAuth)
            {
                authKey = CheckIfInited();
            }

            bool retVal = false;

            try
            {
                using (var client = new HttpClient())
                {
                    if (enableAuth)
                    {
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authKey);
                    }

                    var content = new StringContent(JsonConvert.SerializeObject(postdata));
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    var response = await client.PostAsync(_baseUrl + url, content, ct);
                    if (response.IsSuccessStatusCode)
                    {
                        retVal = response.IsSuccessStatusCode;
                    }
                    else
                    {
                        var serverErrorJson = await response.Content.ReadAsStringAsync();
                        var serverError = JsonConvert.DeserializeObject<ServiceError>(serverErrorJson);
                        throw new ServiceException(serverError);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return retVal;
        }

        /// <summary>
        /// Unlike the other helpers, every failure becomes false. A non-success status is not
        /// parsed, and the catch turns network errors, cancellation and a null array into false as
        /// well.
        /// </summary>
        protected async Task<bool> Post(string url, byte[] postdata, CancellationToken ct, bool enableAuth = true)
        {
            _baseUrl = Constants.BaseUrl;
            string authKey = string.Empty;

            if (enableAuth)
            {
                authKey = CheckIfInited();
            }

            try
            {
                using (var client = new HttpClient())
                {
                    if (enableAuth)
                    {
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authKey);
                    }

                    using (var stream = new MemoryStream(postdata))
                    {
                        HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, _baseUrl + url);
                        requestMessage.Content = new StreamContent(stream);
                        var response = await client.SendAsync(requestMessage, ct);
                        var data = await response.Content.ReadAsStringAsync();
                        return response.IsSuccessStatusCode;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Hands state to ProgressableStreamContent together with the stream wrapping the bytes.
        /// Results and failures are handled as in the bool byte[] Post: false on a non-success
        /// status or on any exception.
        /// </summary>
        protected async Task<bool> PostWithProgress(string url, byte[] postdata, UploadState state, CancellationToken ct, bool enableAuth = true)
        {
            _baseUrl = Constants.BaseUrl;
            string authKey = string.Empty;

            if (enableAuth)
            {
                authKey = CheckIfInited();
            }

            try
            {
                using (var client = new HttpClient())
                {
                    if (enableAuth)
                    {
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authKey);
                    }

                    using (var stream = new MemoryStream(postdata))
                    {
                        var length = postdata.Length;
                        var streamLength = stream.Length;
                        var content = new ProgressableStreamContent(stream, state);
                        var response = await client.PostAsync(_baseUrl + url, content, ct);
                        var data = await response.Content.ReadAsStringAsync();
                        return response.IsSuccessStatusCode;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same JSON body, Basic header and ServiceError handling as Post&lt;T&gt; with an object,
        /// sent as PUT.
        /// </summary>
        protected async Task<T> Put<T>(string url, object postdata, CancellationToken ct, bool enableAuth = true)
        {
            _baseUrl = Constants.BaseUrl;
            string authKey = string.Empty;

            if (enableAuth)
            {
                authKey = CheckIfInited();
            }

            try
            {
                using (var client = new HttpClient())
                {
                    if (enableAuth)
                    {
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authKey);
                    }
                    var content = new StringContent(JsonConvert.SerializeObject(postdata));
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    var response = await client.PutAsync(_baseUrl + url, content, ct);
                    if (response.IsSuccessStatusCode)
                    {
                        var data = await response.Content.ReadAsStringAsync();
                        return JsonConvert.DeserializeObject<T>(data);
                    }
                    
                    var serverErrorJson = await response.Content.ReadAsStringAsync();
                    var serverError = JsonConvert.DeserializeObject<ServiceError>(serverErrorJson);
                    throw new ServiceException(serverError);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// DELETE with no body; a success body is deserialized into T and any other status throws a
        /// ServiceException.
        /// </summary>
        protected async Task<T> Delete<T>(string url, CancellationToken ct, bool enableAuth = true)
        {
            _baseUrl = Constants.BaseUrl;
            var authKey = string.Empty;

            if (enableAuth)
            {
                authKey = CheckIfInited();
            }

            try
            {
                using (var client = new HttpClient())
                {
                    if (enableAuth)
                    {
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authKey);
                    }
                    var response = await client.DeleteAsync(_baseUrl + url, ct);
                    if (response.IsSuccessStatusCode)
                    {
                        var data = await response.Content.ReadAsStringAsync();
                        return JsonConvert.DeserializeObject<T>(data);
                    }
                    
                    var serverErrorJson = await response.Content.ReadAsStringAsync();
                    var serverError = JsonConvert.DeserializeObject<ServiceError>(serverErrorJson);
                    throw new ServiceException(serverError);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Bool form of Delete&lt;T&gt;: true on a 2xx status and an exception otherwise, as with
        /// the bool JSON Post.
        /// </summary>
        protected async Task<bool> Delete(string url, CancellationToken ct, bool enableAuth = true)
        {
            _baseUrl = Constants.BaseUrl;
            var authKey = string.Empty;

            if (enableAuth)
            {
                authKey = CheckIfInited();
            }

            bool retVal = false;

            try
            {
                using (var client = new HttpClient())
                {
                    if (enableAuth)
                    {
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authKey);
                    }
                    var response = await client.DeleteAsync(_baseUrl + url, ct);
                    if (response.IsSuccessStatusCode)
                    {
                        retVal = response.IsSuccessStatusCode;
                    }
                    else
                    {
                        var serverErrorJson = await response.Content.ReadAsStringAsync();
                        var serverError = JsonConvert.DeserializeObject<ServiceError>(serverErrorJson);
                        throw new ServiceException(serverError);
                    }
                }
            }
            catch
            {
                throw;
            }

            return retVal;
        }

        /// <summary>
        /// Builds the HTTP Basic credential by joining username and password with ':', encoding the
        /// result as UTF-8 and then as Base64, so 'user' and 'pw' give 'dXNlcjpwdw=='. If either
        /// value is null or empty it returns an empty string, and callers still send a Basic header
        /// carrying that empty key.
        /// </summary>
        protected string CheckIfInited()
        {
            _baseUrl = Constants.BaseUrl;
            var authKey = string.Empty;

            if (!string.IsNullOrEmpty(LoginHelper.Current.Username) && !string.IsNullOrEmpty(LoginHelper.Current.Password))
            {
                authKey = Convert.ToBase64String(Encoding.UTF8.GetBytes(LoginHelper.Current.Username + ":" + LoginHelper.Current.Password));
            }
            return authKey;
        }


    }
}
