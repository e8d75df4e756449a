using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace AppLibrary.Model
{
    public class OtherUser
    {
        public enum OtherUserMasterType
        {
            ProjectOrg = 0,
            SubContractor = 1,
            Internal = 2
        }
        /// <summary>
        /// Defaults to Internal, so a contact with no master type in the JSON reads as internal.
        /// </summary>
        public OtherUserMasterType MasterType { get; set; } = OtherUserMasterType.Internal;
        public int Id { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Email { get; set; }
        public string Cellphone { get; set; }
        public List<int> ProjectIds { get; set; }
        /// <summary>
        /// Fullname and Initials are computed and kept out of JSON. A null name part becomes an
        /// extra space in Fullname.
        /// </summary>
        [JsonIgnore]
        public string Fullname => $"{Firstname} {Lastname}";
        /// <summary>
        /// FirstOrDefault on an empty name gives '\0', which lands in the initials; a null
        /// Firstname or Lastname adds nothing.
        /// </summary>
        [JsonIgnore]
        public string Initials => Firstname?.FirstOrDefault().ToString() + Lastname?.FirstOrDefault().ToString();
    }
}
