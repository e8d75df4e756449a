namespace AppLibrary.NewDesign
{
    /// <summary>
    /// Tells whether registrations wait on the device for upload. It is shared through Current.
    /// </summary>
    public class UploadModel
    {
        private static UploadModel _current;

        public static UploadModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new UploadModel();
                }
                return _current;
            }
        }

        private UploadModel()
        {
        }

        public bool HasDataForUpload => Helper.Current.HasContentForSync();

        public System.Threading.Tasks.Task<Model.Result> UploadAll() => Helper.Current.UploadAll();
    }
}
