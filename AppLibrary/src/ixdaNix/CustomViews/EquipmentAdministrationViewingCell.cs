using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace ixdaNix.CustomViews
{
    /// <summary>
    /// Label and value row of an equipment's info, with an optional status colour circle.
    /// </summary>
    public class EquipmentAdministrationViewingCell : LinearLayout
    {
        public TextView LeftText { get; private set; }

        public TextView RightText { get; private set; }

        public View ColorCircle { get; private set; }

        public EquipmentAdministrationViewingCell(Context context) : base(context)
        {
            Inflate(context, Resource.Layout._EquipmentAdministrationViewingCell, this);

            LeftText = FindViewById<TextView>(Resource.Id.leftText);
            RightText = FindViewById<TextView>(Resource.Id.rightText);
            ColorCircle = FindViewById(Resource.Id.colorCircle);

            // The fragment tints the circle through DrawableExtensions.SetColor, which needs a
            // GradientDrawable.
            var circle = new GradientDrawable();
            circle.SetShape(ShapeType.Oval);
            ColorCircle.Background = circle;
        }
    }
}
