/*
 * One signer's image and person text for a signature rule on a response header.
 */
using AppLibrary.SignatatureRule;
using Newtonsoft.Json;

namespace AppLibrary
{
    public class Signature
    {
        public int SignatureRuleId { get; set; }
        public int SchemeResponseHeaderId { get; set; }
        public string Person { get; set; }
        public byte[] Image { get; set; }

        /// <summary>
        /// A local flag kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public bool CanBeUploadedSeparately { get; set; }
    }
}
