using System.Collections.Generic;

namespace AppLibrary.Model
{
    /// <summary>
    /// User group with its role names; Me is set on the device when the user belongs to it.
    /// </summary>
    public class UserGroup
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Me { get; set; }
        public List<string> Roles { get; set; }
    }
}
