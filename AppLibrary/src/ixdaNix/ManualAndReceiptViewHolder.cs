/*
 * Caches the views of a manual or receipt cell: an upload area with its text, an image loaded
 * through FFImageLoading's ImageViewAsync, a YouTube marker icon and a caption.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content.Res;

using FFImageLoading.Views;
using Android.Support.V4.Content;
using Android.Text;
using Android.Graphics.Drawables;
using FFImageLoading.Work;
using FFImageLoading.Transformations;

namespace ixdaNix
{
	namespace Adapters.ViewHolders
	{
		public class ManualAndReceiptViewHolder : RecyclerView.ViewHolder
		{
			public LinearLayout AddContainer { get; private set; }

			public TextView AddText { get; private set; }

			public ImageViewAsync Img { get; private set; }

			public ImageView YouTubeIcon { get; private set; }

			public TextView Text { get; private set; }

			/// <summary>
			/// Each view is looked up once by id. The casts on the generic lookups return the same
			/// reference and do not change the result.
			/// </summary>
			public ManualAndReceiptViewHolder(View v) : base(v)
			{
				AddContainer = (LinearLayout)v.FindViewById(Resource.Id.manualandreceipt_uploadlayout);
                AddText = (TextView)v.FindViewById(Resource.Id.manualandreceipt_txtupload);
				Img = (ImageViewAsync)v.FindViewById<ImageViewAsync>(Resource.Id.manualandreceipt_image);
				YouTubeIcon = (ImageView)v.FindViewById<ImageView>(Resource.Id.manualandreceipt_youtubebeImage);
				Text = (TextView)v.FindViewById<TextView>(Resource.Id.text);
			}
		}
	}
}
