using System.Threading.Tasks;
using AppLibrary.Model;
using AppLibrary.Service;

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
        /// False when the server has no customer for the project or task.
        /// </summary>
        public async Task<bool> GetCustomerInfo(int projectId, int taskId)
        {
            Result result = await ProjectService.Current.GetCustomerInfo(projectId, taskId);
            CustomerInfo = result.Success ? result.Data as CustomerInternal : null;
            return CustomerInfo != null;
        }
    }
}
