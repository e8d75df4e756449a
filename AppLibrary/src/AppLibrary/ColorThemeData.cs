/*
 * Holds three color strings for a theme: main, menu text and darker.
 */
namespace AppLibrary {
    public struct ColorThemeData
    {
        public string MainColor;
        public string MenuTextColor;
        public string DarkerColor;
    }
}
