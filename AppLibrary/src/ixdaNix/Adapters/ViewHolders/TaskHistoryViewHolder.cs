/*
 * Holds the views of one task history row and fills in its fixed labels once, when the holder is
 * created.
 */
using Android.Views;
using Android.Widget;
using AppLibrary.ViewModels.NewDesign;
using static Android.Support.V7.Widget.RecyclerView;

namespace ixdaNix.Adapters.ViewHolders
{
    public class TaskHistoryViewHolder : ViewHolder
    {
        public TextView TxtDocCount { get; set; }
        public TextView TxtStatus { get; set; }
        public TextView TxtComment { get; set; }
        public TextView TxtByUser { get; set; }
        public ImageView AccessoryView { get; set; }

        public TaskHistoryViewHolder(View v) : base(v) {
            TxtDocCount = v.FindViewById<TextView>(Resource.Id.txt_theDocCount);
            TxtStatus = v.FindViewById<TextView>(Resource.Id.txt_Status);
            TxtComment = v.FindViewById<TextView>(Resource.Id.txt_Comment);
            TxtByUser = v.FindViewById<TextView>(Resource.Id.txt_ByUser);
            AccessoryView = v.FindViewById<ImageView>(Resource.Id.accessory_imgview);

            // The label texts come from TaskViewModel.Current, so it must be set before any holder
            // is constructed; the per-entry fields are left for the adapter to fill.
            v.FindViewById<TextView>(Resource.Id.txt_lblStatus).Text = TaskViewModel.Current.TxtLblStatus;
            v.FindViewById<TextView>(Resource.Id.txt_lblComment).Text = TaskViewModel.Current.TxtLblComment;
        }
    }
}
