/*
 * Lazily creates one TextManager on the first read of Current and returns it as ITextManager; the
 * private constructor blocks creating other instances.
 */
namespace AppLibrary.Localization
{
    public class TextManager : CoreTextManager
    {
        private static TextManager _instance;
        public static ITextManager Current
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TextManager();
                }
                return _instance;
            }
        }

        private TextManager() { }
    }
}
