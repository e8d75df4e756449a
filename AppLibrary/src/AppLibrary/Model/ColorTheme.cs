/*
 * Named color themes, with Standard as the zero default followed by two others.
 */
namespace AppLibrary.Model
{
    public enum ColorTheme
    {
        Standard,
        TALBEVIA,
        NWP
    }
}
