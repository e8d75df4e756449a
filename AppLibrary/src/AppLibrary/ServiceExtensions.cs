/*
 * Adds cancellation to HttpWebRequest.GetResponseAsync by aborting the request when the token
 * fires.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Threading;

namespace AppLibrary
{
    public static class ServiceExtensions
    {
        public static async Task<HttpWebResponse> GetResponseAsync(this HttpWebRequest request, CancellationToken ct)
        {
            // The registration ends once the response has arrived, so a later cancellation cannot
            // abort the request.
            using (ct.Register(request.Abort, false))
            {
                var response = await request.GetResponseAsync();
                ct.ThrowIfCancellationRequested();
                return (HttpWebResponse)response;
            }
        }
    }
}
