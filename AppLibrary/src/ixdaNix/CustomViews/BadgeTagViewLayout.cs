using Android.Content;
using Android.Graphics;
using Android.Util;

namespace ixdaNix.CustomViews
{
    /// <summary>
    /// Coloured badges of a list row, without title or add button.
    /// </summary>
    public class BadgeTagViewLayout : TagViewLayout<TagView>
    {
        public BadgeTagViewLayout(Context context, IAttributeSet attrs) : base(context, attrs, false)
        {
        }

        protected override TagView CreateTagView()
        {
            return new TagView(Context);
        }

        public void AddTagView(string text, Color color)
        {
            AddTag(text).SetColor(color);
        }
    }
}
