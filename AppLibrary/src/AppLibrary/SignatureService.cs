/*
 * Uploads signature images to the server. The image bytes form the request body, sent through the
 * inherited PostWithProgress, which receives the caller's UploadState; the other fields go in the
 * query. One CancellationTokenSource is created per instance and shared by every upload.
 */
using AppLibrary.Service;
using Newtonsoft.Json;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace AppLibrary
{
    public class SignatureService : BaseServiceNew
    {
        internal readonly CancellationTokenSource DefaultCts;
        private static SignatureService cCurrentInstance;

        public static SignatureService Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new SignatureService();
                }

                return cCurrentInstance;
            }
        }

        private SignatureService()
        {
            DefaultCts = new CancellationTokenSource();
        }

        public async Task<bool> CreateSignature(Signature signature, UploadState state)
        {
            // The path is relative here, and Person is URL-encoded: "A@B" becomes "A%40B".
            var url = "Signature/CreateSignature/?signatureRuleId=" + signature.SignatureRuleId.ToString() +
                "&schemeResponseHeaderId=" + signature.SchemeResponseHeaderId.ToString() + "&person=" + HttpUtility.UrlEncode(signature.Person) + "&crc32=" + Crc32.Compute(signature.Image).ToString();
            var result = await PostWithProgress(url, signature.Image, state, DefaultCts.Token);
            return result;
        }
    }
}
