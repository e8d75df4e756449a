namespace AppLibrary.NewDesign
{
    /// <summary>
    /// Texts and switches of the navigation drawer. It is shared through Current.
    /// </summary>
    public class NavigationMenuModel
    {
        private static NavigationMenuModel _current;

        public static NavigationMenuModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new NavigationMenuModel();
                }
                return _current;
            }
        }

        private NavigationMenuModel()
        {
        }
    }
}
