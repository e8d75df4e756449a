// Stand-in for the Android platform: Android.Graphics.Drawables (drawables remember what they show; nothing is drawn).
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public int ResourceId { get; internal set; }

        public virtual void SetColorFilter(Color color, PorterDuff.Mode mode) { }

        public void SetColorFilter(ColorFilter colorFilter) { }

        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;

        internal static Drawable FromResource(Context context, int id)
        {
            var key = context.Resources.GetKey(id);
            if (key != null && key.StartsWith("color/"))
                return new ColorDrawable(context.Resources.GetColor(id)) { ResourceId = id };
            var dir = System.IO.Path.Combine(Application.AppDirectory, "Resources");
            var file = key == null || !Directory.Exists(dir) ? null : Directory.GetFiles(dir, key.Substring(key.IndexOf('/') + 1) + ".xml", SearchOption.AllDirectories)
                .FirstOrDefault(f => System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(f)).StartsWith(key.Substring(0, key.IndexOf('/'))));
            switch (file == null ? null : XDocument.Load(file).Root.Name.LocalName)
            {
                case "shape": return new GradientDrawable { ResourceId = id };
                case "transition": return new TransitionDrawable { ResourceId = id };
                default: return new Drawable { ResourceId = id };
            }
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }

        public ColorDrawable(Color color) { Color = color; }

        public Color Color { get; set; }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }

        public Bitmap Bitmap { get; }
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
    }

    public enum ShapeType { Rectangle = 0, Oval = 1 }

    public class GradientDrawable : Drawable
    {
        public ShapeType Shape { get; private set; }
        public Color Color { get; private set; }

        public void SetShape(ShapeType shape) => Shape = shape;

        public void SetColor(int argb) => Color = new Color(argb);

    }

    public class TransitionDrawable : Drawable
    {
        public bool Transitioned { get; private set; }

        public void StartTransition(int durationMillis) => Transitioned = true;

        public void ReverseTransition(int duration) => Transitioned = !Transitioned;
    }
}
