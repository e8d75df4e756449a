using System.Collections.Generic;
using AppLibrary.Model.TimeRegModel;

namespace AppLibrary.Model
{
    /// <summary>
    /// The logged-in user as the server sends it at login, with the entreprises and user groups
    /// the user belongs to.
    /// </summary>
    public class User
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool OneTimePassword { get; set; }
        public TimeRegSetting.TimeRegMode TimeRegMode { get; set; }
        public List<int> EntrepriseIds { get; set; }
        public List<int> UserGroupIds { get; set; }
    }
}
