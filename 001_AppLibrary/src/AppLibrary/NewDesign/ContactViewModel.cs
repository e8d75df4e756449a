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
    }
}
