using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;

namespace AppLibrary.NewDesign
{
    /// <summary>
    /// Holds the customer of a project or task, fetched from the server for the customer info
    /// screen. It is shared through Current.
    /// </summary>
    public class CustomerInfoViewModel
    {
        private static CustomerInfoViewModel _current;

        public static CustomerInfoViewModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new CustomerInfoViewModel();
                }
                return _current;
            }
        }

        private CustomerInfoViewModel()
        {
        }

        public CustomerInternal CustomerInfo { get; private set; }

        /// <summary>
        /// The web API has no customer call: the customer is the project's external organisation
        /// contact stored locally. False when the project has none.
        /// </summary>
        public async Task<bool> GetCustomerInfo(int projectId, int taskId)
        {
            var c = ProjectManager.Current.GetEntireProjectById(projectId)?.Contacts?.FirstOrDefault();
            CustomerInfo = c == null ? null : new CustomerInternal { Name = c.Name, Address = c.Adress, Zip = c.Zip, City = c.City, Phone = c.Phone, Email = c.Email,
                ContactPersons = c.ContactPersons?.Select(p => new CustomerInternalContactPerson { Name = p.Name, Phone = p.Phone, Email = p.Email }).ToList() };
            return CustomerInfo != null;
        }
    }
}
