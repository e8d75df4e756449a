/*
 * Short form of a scheme response header for lists. The copying constructor takes server id, name,
 * date, scheme id, menu item and unique id. It sets HasAccess to false and leaves SchemeName,
 * StatusColorId and UserId at their defaults. PdfPath builds the PDF address from the API base.
 */
using System;
using AppLibrary.Model;
using Newtonsoft.Json;

namespace AppLibrary.Model
{
    public class SchemeResponseHeaderMinimal
    {
        public SchemeResponseHeaderMinimal()
        {
        }

        public SchemeResponseHeaderMinimal(SchemeResponseHeader header)
        {
            HeaderId = header.ServerId;
            HeaderName = header.Name;
            Date = header.Date;
            SchemeId = header.SchemeId;
            HasAccess = false;
            MenuItemId = header.MenuItemId;
            UniqueId = header.UniqueId;
        }

        public int HeaderId { get; set; }
        public string HeaderName { get; set; }
        public DateTime Date { get; set; }
        public int SchemeId { get; set; }
        public string SchemeName { get; set; }
        public int StatusColorId { get; set; }
        public bool HasAccess { get; set; }
        public int MenuItemId { get; set; }
        public string UniqueId { get; set; }
        public int UserId { get; set; }

        /// <summary>
        /// Constants.BaseUri is formatted with the current API key and the header id is appended as
        /// schemeId. It is rebuilt on each read, needs LoginHelper.Current and is not serialized.
        /// </summary>
        [JsonIgnore]
        public string PdfPath { get { return String.Format(String.Format(Constants.BaseUri, LoginHelper.Current.ApiKey) + "Scheme/GetSchemePdf/?schemeId=" + HeaderId); } }
    }
}
