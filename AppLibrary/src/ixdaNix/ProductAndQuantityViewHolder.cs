/*
 * Holds the views of one product-or-group row, looked up once when the row layout is inflated.
 * Binding code can then reach them directly instead of searching the view tree on every bind.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace ixdaNix
{
    public class ProductAndQuantityViewHolder : Android.Support.V7.Widget.RecyclerView.ViewHolder
    {
        public ImageView Img_Folder { get; set; }
        public TextView Txt_Title { get; set; }
        public LinearLayout Container_Quantity { get; set; }
        public Button Btn_Decrement { get; set; }
        public Button Btn_Increment { get; set; }
        public EditText Txt_Quantity { get; set; }
        public ImageView Img_Accessory { get; set; }

        /// <summary>
        /// Each lookup expects the inflated layout to contain that id. The adapter then sets these
        /// views' text, visibility and tags on every bind.
        /// </summary>
        public ProductAndQuantityViewHolder(View v) : base(v)
        {
            Img_Folder = v.FindViewById<ImageView>(Resource.Id.ProductAndQuantity_Img_Folder);
            Txt_Title = v.FindViewById<TextView>(Resource.Id.ProductAndQuantity_Txt_Title);
            Container_Quantity = v.FindViewById<LinearLayout>(Resource.Id.ProductAndQuantity_Container_Quantity);
            Btn_Decrement = v.FindViewById<Button>(Resource.Id.ProductAndQuantity_Btn_Decrement);
            Btn_Increment = v.FindViewById<Button>(Resource.Id.ProductAndQuantity_Btn_Increment);
            Txt_Quantity = v.FindViewById<EditText>(Resource.Id.ProductAndQuantity_Txt_Quantity);
            Img_Accessory = v.FindViewById<ImageView>(Resource.Id.ProductAndQuantity_Img_Accessory);
        }
    }
}
