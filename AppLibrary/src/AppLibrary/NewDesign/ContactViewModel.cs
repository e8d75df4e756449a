using System.Collections.Generic;
using System.Linq;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;

namespace AppLibrary.NewDesign
{
    /// <summary>
    /// Holds the contacts of the project for the signature screen. It is shared through Current.
    /// </summary>
    public class ContactViewModel
    {
        private static ContactViewModel _current;

        public static ContactViewModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new ContactViewModel();
                }
                return _current;
            }
        }

        private ContactViewModel()
        {
        }

        public static string TextTitle => TextManager.Current.Get("App.Signature", "Contacts");

        public List<Contact> Contacts { get; private set; } = new List<Contact>();

        public bool HasContactPersons => Contacts.Any(x => x.ContactPersons != null && x.ContactPersons.Count > 0);

        /// <summary>
        /// Loads the contacts of the selected master project: its external organisations, or its
        /// subcontractors. False when there are none.
        /// </summary>
        public bool LoadContacts(bool subContractors)
        {
            Project project = ProjectModel.Current.SelectedMasterProject ?? ProjectModel.Current.SelectedProject;
            Result result = project == null ? null : ContactManager.Current.GetContact(project.Id, subContractors ? Contact.ContactType.SubContracor : Contact.ContactType.OrganisationExternal);
            Contacts = result?.Data as List<Contact> ?? new List<Contact>();
            return Contacts.Count > 0;
        }
    }
}
