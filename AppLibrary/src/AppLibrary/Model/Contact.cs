/*
 * Holds one contact record with its address fields and contact persons. The kind of contact is
 * stored as the integer TypeId and read or written as the nested ContactType enum through Type.
 */
using System;
using System.Collections.Generic;

namespace AppLibrary.Model
{
    public class Contact
    {
        public int Id { get; set; }
        public int TypeId { get; set; }
        public string TypeName { get; set; }
        public string Name { get; set; }
        public string Adress { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public List<ContactPerson> ContactPersons { get; set; }

        public bool Selected = false;

        public ContactType Type
        {
            // Enum.Parse also accepts a number that has no named member, so a TypeId of 5 yields
            // (ContactType)5 instead of throwing.
            get { return (ContactType)Enum.Parse(typeof(ContactType), TypeId.ToString()); }
            set { TypeId = (int)value; }
        }

        public Contact()
        {
            ContactPersons = new List<ContactPerson>();
        }

        public enum ContactType
        {
            OrganisationExternal = 0,
            SubContracor = 1,
        }
    }
}
