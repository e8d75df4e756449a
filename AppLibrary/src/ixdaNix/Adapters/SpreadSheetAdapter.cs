/*
 * Shows an array of strings as fixed-size cells, one cell per entry, with ItemCount taken straight
 * from the array length.
 */
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;

namespace ixdaNix.Adapters
{
    public class SpreadsheetAdapter : RecyclerView.Adapter
    {
        string[] data;
        Context context;
        LayoutInflater inflater;

        public SpreadsheetAdapter(Context context, string[] data)
        {
            this.context = context;
            this.data = data;
            inflater = LayoutInflater.From(context);
        }

        public override int ItemCount
        {
            get
            {
                return data.Length;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            SpreadsheetViewHolder vh = holder as SpreadsheetViewHolder;

            // Width and height are set on every bind as raw pixels, 200 by 100, not scaled by
            // screen density, overriding the sizes from the layout file.
            ViewGroup.LayoutParams parameters = vh.View.LayoutParameters;
            parameters.Width = 200;
            parameters.Height = 100;
            vh.View.LayoutParameters = parameters;

            string current = data[position];

            // The cell shows the string at the same position, unchanged.
            vh.Txt_Info.Text = current;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.spreadsheet_item, parent, false);

            var viewHolder = new SpreadsheetViewHolder(view);
            return viewHolder;
        }
    }
}
