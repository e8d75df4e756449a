/*
 * Sends JSON requests with HttpWebRequest and reads each reply into a Result envelope. Every
 * request method installs Validator as the certificate callback, builds the request, adds a Basic
 * Authorization header via SetBasicAuthHeader from LoginHelper.Current (CreateGet skips it when
 * disableAuth is true), and for POST writes the body via AddObjectToRequestStream before reading
 * the response. The generic overloads then parse Result.Data a second time as T. Failures are not
 * thrown: they come back as a Result whose Message holds the error, and a 401 reply also clears
 * the stored login.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Text;


using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using AppLibrary.Model;

namespace AppLibrary.Service
{
	public class BaseService
	{
		/// <summary>
		/// Accepts a server certificate only when the platform reported no SSL policy errors, so a
		/// name mismatch or an untrusted chain fails the request.
		/// </summary>
		public Boolean Validator(Object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
		}

		/// <summary>
		/// Returns a Result on every path; on failure Data is unset and Message carries the error
		/// text, so callers check the Result instead of catching exceptions.
		/// </summary>
		public Result CreateGet<T>(string url, object postDate, int timeout, bool disableAuth = false)
		{
			Result res = null;
			try
			{
				// ServicePointManager is static, so this assignment sets the callback for every
				// HttpWebRequest in the process, not only this one.
				System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(Validator);

				var request = (HttpWebRequest)WebRequest.Create(url);
				request.Method = "GET";
				request.Timeout = timeout;
				request.ContentType = "application/json";
				// A GET request carries no body, so postDate is written only for other verbs.
				if (request.Method != "GET")
				{
					AddObjectToRequestStream(postDate, request);
				}

				if (!disableAuth)
				{
					SetBasicAuthHeader(request);
				}

				// GetResponse throws WebException for non-success status codes such as 401 or 500,
				// so those replies go to the catch below and are never parsed.
				using (HttpWebResponse response = (HttpWebResponse)(request.GetResponse()))
				{
					using (StreamReader reader = new StreamReader(response.GetResponseStream()))
					{
						var json = reader.ReadToEnd();
						// An empty body deserializes to null, so res.Data then throws and the
						// general catch turns it into an error Result.
						res = JsonConvert.DeserializeObject<Result>(json);

						if (res.Data != null)
						{
							try
							{
								// Data first comes back untyped from the envelope; its JSON text
								// is parsed again as T, and if that fails Data becomes default(T),
								// null for reference types, while Message keeps what the server
								// sent.
								res.Data = JsonConvert.DeserializeObject<T>(res.Data.ToString());
							}
							catch (Exception e)
							{
								res.Data = default(T);
							}
						}

						reader.Dispose();
					}

					response.Dispose();
				}
			}
			catch (WebException web)
			{
				var httpResponse = web.Response as HttpWebResponse;
				// A 401 means the saved credentials were rejected, so they are cleared; other
				// status codes and connection failures only produce an error Result.
				if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
				{
					LoginHelper.Current.ClearStoredLogin();
				}

				Console.WriteLine(web.ToString());
				res = new Result { Message = web.Message };
			}
			catch (Exception e)
			{
				Dictionary<string, string> p = new Dictionary<string, string>();
				p.Add("Url", url);
				Console.WriteLine(e.ToString());
				res = new Result { Message = e.Message };
			}

			return res;
		}

		public Result CreateGet<T>(string url, int timeout, bool disableAuth = false)
		{
			Result res = null;
			try
			{
				System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(Validator);

				var request = (HttpWebRequest)WebRequest.Create(url);
				request.Method = "GET";
				request.Timeout = timeout;
				request.ContentType = "application/json";

				if (!disableAuth)
				{
					SetBasicAuthHeader(request);
				}

				using (HttpWebResponse response = (HttpWebResponse)(request.GetResponse()))
				{
					using (StreamReader reader = new StreamReader(response.GetResponseStream()))
					{
						var json = reader.ReadToEnd();
						res = JsonConvert.DeserializeObject<Result>(json);

						if (res.Data != null)
						{
							try
							{
								res.Data = JsonConvert.DeserializeObject<T>(res.Data.ToString());
							}
							catch (Exception e)
							{
								res.Data = default(T);
							}
						}

						reader.Dispose();
					}

					response.Dispose();
				}
			}
			catch (WebException web)
			{
				var httpResponse = web.Response as HttpWebResponse;
				if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
				{
					LoginHelper.Current.ClearStoredLogin();
				}

				Console.WriteLine(web.ToString());
				res = new Result { Message = web.Message };
			}
			catch (Exception e)
			{
				Dictionary<string, string> p = new Dictionary<string, string>();
				p.Add("Url", url);
				Console.WriteLine(e.ToString());
				res = new Result { Message = e.Message };
			}

			return res;
		}

		/// <summary>
		/// Unlike CreateGet, there is no flag to skip the Authorization header here.
		/// </summary>
		public Result CreatePost<T>(string url, object postDate, int timeout)
		{
			Result res = null;
			try
			{
				System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(Validator);

				var request = (HttpWebRequest)WebRequest.Create(url);
				request.Method = "POST";
				request.ContentType = "application/json";
				request.Timeout = timeout;
				// The header must be set before AddObjectToRequestStream opens the request stream,
				// since HttpWebRequest headers cannot change once writing has started.
				SetBasicAuthHeader(request);

				AddObjectToRequestStream(postDate, request);

				using (HttpWebResponse response = (HttpWebResponse)(request.GetResponse()))
				{
					using (StreamReader reader = new StreamReader(response.GetResponseStream()))
					{
						var json = reader.ReadToEnd();
						res = JsonConvert.DeserializeObject<Result>(json);

						if (res.Data != null)
						{
							try
							{
								res.Data = JsonConvert.DeserializeObject<T>(res.Data.ToString());
							}
							catch
							{
								res.Data = default(T);
							}
						}

						reader.Dispose();
					}

					response.Dispose();
				}
			}
			catch (WebException web)
			{
				var httpResponse = web.Response as HttpWebResponse;
				if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
				{
					LoginHelper.Current.ClearStoredLogin();
				}

				Console.WriteLine(web.Message);
				res = new Result { Message = web.Message };
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				res = new Result { Message = e.Message };
			}

			return res;
		}

		/// <summary>
		/// Untyped variant: Data stays as parsed from the envelope, with no second conversion.
		/// </summary>
		public Result CreatePost(string url, object postDate, int timeout)
		{
			Result res = null;
			try
			{
				System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(Validator);

				var request = (HttpWebRequest)WebRequest.Create(url);
				request.Method = "POST";
				request.ContentType = "application/json";
				request.Timeout = timeout;
				SetBasicAuthHeader(request);

				AddObjectToRequestStream(postDate, request);

				using (HttpWebResponse response = (HttpWebResponse)(request.GetResponse()))
				{
					using (StreamReader reader = new StreamReader(response.GetResponseStream()))
					{
						var json = reader.ReadToEnd();
						res = JsonConvert.DeserializeObject<Result>(json);

						reader.Dispose();
					}

					response.Dispose();
				}
			}
			catch (WebException web)
			{
				var httpResponse = web.Response as HttpWebResponse;
				if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
				{
					LoginHelper.Current.ClearStoredLogin();
				}
				Console.WriteLine(web.ToString());
				res = new Result { Message = web.Message };
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				res = new Result { Message = e.Message };
			}

			return res;
		}

		/// <summary>
		/// Adds the header only when both username and password are non-empty; otherwise the
		/// request goes out without credentials. Example: username a and password b give a:b, sent
		/// as Basic YTpi.
		/// </summary>
		public void SetBasicAuthHeader(WebRequest request)
		{
			if (!String.IsNullOrEmpty(LoginHelper.Current.Username) && !String.IsNullOrEmpty(LoginHelper.Current.Password))
			{
				var cred = Convert.ToBase64String(Encoding.UTF8.GetBytes(LoginHelper.Current.Username + ":" + LoginHelper.Current.Password));
				request.Headers["Authorization"] = "Basic " + cred;
			}
		}

		/// <summary>
		/// Writes obj as the UTF-8 JSON request body, with dates in ISO 8601 form through
		/// IsoDateTimeConverter.
		/// </summary>
		private void AddObjectToRequestStream(object obj, HttpWebRequest request)
		{
			// Serialize the json string as bytes
			string json = JsonConvert.SerializeObject(obj, new IsoDateTimeConverter());
			byte[] body = Encoding.UTF8.GetBytes(json);

			// Write bytes to the stream
			request.ContentLength = body.Length;
			// ContentLength counts bytes, not characters (é adds 2), and must be set before
			// GetRequestStream opens the stream.
			using (Stream stream = request.GetRequestStream())
			{
				stream.Write(body, 0, body.Length);
				stream.Dispose();
			}

			body = null;
		}
	}
}
