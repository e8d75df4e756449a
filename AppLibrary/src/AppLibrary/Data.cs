/*
 * Holds process-wide static state: an image byte array, offline and local-image flags, and
 * documentation and image ids starting at -1.
 */
namespace AppLibrary
{
    public class Data
    {
        public static byte[] Image;

        public Data()
        {
            
        }

        public static bool OfflineModeEnabled { get; set; }

        public static bool StoreImageLocal { get; set; }
        public static int DocumentationId = -1;
        public static int ImageId = -1;
        

    }
}
