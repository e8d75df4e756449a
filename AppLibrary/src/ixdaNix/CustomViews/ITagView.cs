/*
 * Tag view contract to read and set text and to set an optional color.
 */
using Android.Graphics;

namespace ixdaNix.CustomViews
{
    public interface ITagView
    {
        string GetText();

        void SetText(string text);

        void SetColor(Color? color);
    }
}
