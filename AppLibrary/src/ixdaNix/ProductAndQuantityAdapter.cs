/*
 * Binds the current inspection view model's items to a RecyclerView, with groups first and then
 * products ordered by name. Binding and both button handlers each rebuild the same sorted list, so
 * a row position and an index found by product id agree. View tags carry ids: group rows hold the
 * negated group id and product views hold the product id. Quantity edits and button presses go to
 * the view model, and group clicks select that group and rebind every row.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.NewDesign;
using Newtonsoft.Json;
using System;
using System.Linq;
using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace ixdaNix
{
    public class ProductAndQuantityAdapter : Android.Support.V7.Widget.RecyclerView.Adapter
    {
        /// <summary>
        /// Last state reported by ScrollListener; the quantity handler treats 0 (idle) as the only
        /// state in which edits are written back.
        /// </summary>
        int scrollState = 0;
        /// <summary>
        /// True only while OnBindViewHolder assigns the quantity text, so the TextChanged event
        /// that assignment raises is not written back.
        /// </summary>
        bool isBinding;
        Context context;
        LayoutInflater inflater;
        bool hasBadges;
        public event EventHandler<int> OnItemClick;
        public bool HasItemClickEvent
        {
            get { return OnItemClick != null; }
        }
        public ScrollListener ScrollListener { get; private set; }
        int padding_16dp;

        public ProductAndQuantityAdapter(Context context)
        {
            this.context = context;
            inflater = LayoutInflater.From(context);

            float scale = context.Resources.DisplayMetrics.Density;
            // Density rounding: at density 3.0, 16 * 3 + 0.5 = 48.5, stored as 48.
            padding_16dp = (int)(16 * scale + 0.5f);

            ScrollListener = new ScrollListener();
            ScrollListener.ScrollStateChanged += OnScrollStateChanged;
        }

        protected void OnScrollStateChanged(int state)
        {
            scrollState = state;
        }

        public override int ItemCount
        {
            // Counts the unsorted collection; binding sorts the same collection, so every position
            // below this count is valid.
            get { return InspectionViewModel.Current.CurrentProducts.Count; }
        }

        public override void OnBindViewHolder(Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position)
        {
            // Since false sorts before true, ordering by !IsGroup puts groups ahead of products,
            // and the rest are ordered by Product?.Name. The list is rebuilt for every bind.
            var item = InspectionViewModel.Current.CurrentProducts.OrderBy(x => !x.IsGroup).ThenBy(x => x.Product?.Name).ToList()[position];
            var viewholder= holder as ProductAndQuantityViewHolder;
            if (item.IsGroup)
            {
                viewholder.Txt_Title.Text = item.Group.Name;
                viewholder.Img_Folder.Visibility = ViewStates.Visible;
                viewholder.Img_Accessory.Visibility = ViewStates.Visible;
                viewholder.Container_Quantity.Visibility = ViewStates.Gone;

                viewholder.ItemView.Clickable = true;
                viewholder.ItemView.Focusable = true;
                // The id is negated so ItemClick can tell a group row, with a tag below zero, from
                // a product row.
                viewholder.ItemView.Tag = -item.Group.Id;
            }
            else
            {
                double count = 0;
                // A product with no recorded count shows 0.
                if (InspectionViewModel.Current.ProductCounts.ContainsKey(item.Product.Id))
                {
                    count = InspectionViewModel.Current.ProductCounts[item.Product.Id];
                }
                Console.WriteLine(count);
                viewholder.Txt_Title.Text = item.Product.Name;
                viewholder.Txt_Quantity.Tag = item.Product.Id;
                isBinding = true;
                viewholder.Txt_Quantity.Text = count.ToString() ?? "";
                isBinding = false;
                viewholder.Img_Folder.Visibility = ViewStates.Gone;
                viewholder.Img_Accessory.Visibility = ViewStates.Gone;
                viewholder.Container_Quantity.Visibility = ViewStates.Visible;

                // A product row is not clickable as a whole; only its buttons and quantity field
                // act.
                viewholder.ItemView.Clickable = false;
                viewholder.ItemView.Focusable = false;

                viewholder.ItemView.Tag = item.Product.Id;
                // The shared click handlers read these tags to know which product to change.
                viewholder.Btn_Decrement.Tag = item.Product.Id;
                viewholder.Btn_Increment.Tag = item.Product.Id;
            }
        }

        public override Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = inflater.Inflate(Resource.Layout.item_list_product_and_quantity, parent, false);
            var vh = new ProductAndQuantityViewHolder(view);

            // Removing before adding means each handler is attached at most once to these views.
            vh.ItemView.Click -= ItemClick;
            vh.Btn_Decrement.Click -= Btn_Decrement_Click;
            vh.Btn_Increment.Click -= Btn_Increment_Click;
            vh.Txt_Quantity.TextChanged -= Txt_Quantity_TextChanged;

            vh.ItemView.Click += ItemClick;
            vh.Btn_Decrement.Click += Btn_Decrement_Click;
            vh.Btn_Increment.Click += Btn_Increment_Click;
            vh.Txt_Quantity.TextChanged += Txt_Quantity_TextChanged;
            return vh;
        }

        void Btn_Decrement_Click(object sender, EventArgs e)
        {
            int productId = (int)((View)sender).Tag;
            InspectionViewModel.Current.OnDecrement(productId);
            // Uses the sorted order from binding to find the product's row and rebinds only that
            // row.
            NotifyItemChanged(InspectionViewModel.Current.CurrentProducts.OrderBy(x => !x.IsGroup).ThenBy(x => x.Product?.Name).ToList().FindIndex(x => x.Product?.Id == productId));
        }

        void Btn_Increment_Click(object sender, EventArgs e)
        {
            int productId = (int)((View)sender).Tag;
            InspectionViewModel.Current.OnIncrement(productId);
            NotifyItemChanged(InspectionViewModel.Current.CurrentProducts.OrderBy(x => !x.IsGroup).ThenBy(x => x.Product?.Name).ToList().FindIndex(x => x.Product?.Id == productId));
        }

        /// <summary>
        /// Binding sets the quantity text too, which fires this handler. Acting only when idle and
        /// not binding skips those rebinds.
        /// </summary>
        void Txt_Quantity_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (scrollState == 0 && !isBinding)
            {
                int productId = (int)((View)sender).Tag;
                // Tags at or below zero are ignored.
                if (productId > 0)
                {
                    string text = e.Text.ToString();
                    // Empty or unparseable text sets the quantity to 0. For example, "2.5" sets
                    // 2.5 and "abc" sets 0.
                    if (String.IsNullOrWhiteSpace(text))
                    {
                        InspectionViewModel.Current.OnSetValue(productId, 0);
                    }
                    else if (Double.TryParse(text, out double newValue))
                    {
                        InspectionViewModel.Current.OnSetValue(productId, newValue);
                    }
                    else
                    {
                        InspectionViewModel.Current.OnSetValue(productId, 0);
                    }
                }
            }
        }

        public void ItemClick(object sender, EventArgs e)
        {
            // Only group rows respond. The group is selected by its positive id, then the whole
            // list is rebound.
            if ((int)((View)sender).Tag < 0)
            {
                InspectionViewModel.Current.SelectGroup(-(int)((View)sender).Tag, true);
                NotifyDataSetChanged();
            }
        }
    }
}
