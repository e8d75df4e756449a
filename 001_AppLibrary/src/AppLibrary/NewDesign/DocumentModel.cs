namespace AppLibrary.NewDesign
{
    /// <summary>
    /// Holds the document folders and the document the user opened. It is shared through Current.
    /// </summary>
    public class DocumentModel
    {
        private static DocumentModel _current;

        public static DocumentModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new DocumentModel();
                }
                return _current;
            }
        }

        private DocumentModel()
        {
        }
    }
}
