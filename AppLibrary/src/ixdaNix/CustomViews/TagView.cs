using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace ixdaNix.CustomViews
{
    /// <summary>
    /// One tag: a text on a coloured background; a null colour gives the plain grey tag.
    /// </summary>
    public class TagView : TextView, ITagView
    {
        public TagView(Context context) : base(context)
        {
            SetPadding(16, 8, 16, 8);
            SetColor(null);
        }

        public string GetText()
        {
            return Text;
        }

        public void SetText(string text)
        {
            Text = text;
        }

        public void SetColor(Color? color)
        {
            SetBackgroundColor(color ?? Color.LightGray);
            SetTextColor(color.HasValue ? Color.White : Color.Black);
        }
    }
}
