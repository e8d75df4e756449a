/*
 * Shows an equipment item's documents of one EquipmentDocumentType as image tiles, optionally led
 * by an add tile at position 0. When that tile is shown, adapter positions are one ahead of
 * indices into Items, so binding converts each position to a row index and stores it in the views'
 * Tags. Thumbnails load asynchronously. A placeholder is drawn first; then CheckForLoad asks the
 * IImageProvider for the bytes and, if the holder still shows the same row, draws the image and
 * shows the video icon when the provider reports a video. Click and long-click events report the
 * row index, or -1 for the add tile.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AppLibrary.Helpers.NewArchitecture;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using FFImageLoading;
using FFImageLoading.Transformations;
using ixdaNix.Adapters.ViewHolders;
using static Android.Support.V7.Widget.RecyclerView;
using FFImageLoading.Work;
using System;
using System.IO;
using System.Threading.Tasks;
using ColorDrawable = Android.Graphics.Drawables.ColorDrawable;
using ImageCircleTransformation = FFImageLoading.Transformations.CircleTransformation;
using Android.Views.InputMethods;

namespace ixdaNix.Adapters
{
    using Task = System.Threading.Tasks.Task;
    public class ManualAndReceiptAdapter : Adapter
    {
        private Context _context;
        private LayoutInflater _inflater;
        EquipmentDocumentType _type;
        /// <summary>
        /// This must be non-null before the list is shown, because ItemCount reads its Length.
        /// </summary>
        private EquipmentDocument[] _items;

        private bool _shouldShowAdd;
        public EquipmentDocument[] Items {
            get => _items;
            set {
                _items = value;
                NotifyDataSetChanged();
            }
        }
        
        public override int ItemCount {
            get {
                if (!_shouldShowAdd) {
                    return _items.Length;
                }
                // The extra cell is the add tile; for example, 3 documents give 4 cells.
                return _items.Length + 1;
            }
        }

        public IImageProvider ImageProvider { get; set; }

        public ManualAndReceiptAdapter(Context context, EquipmentDocumentType type, EquipmentDocument[] items, bool shouldShowAdd = true)
        {
            _context = context;
            _type = type;
            _items = items;
            _inflater = LayoutInflater.From(context);
            _shouldShowAdd = shouldShowAdd;
        }

        public override void OnBindViewHolder(ViewHolder holder, int position)
        {
            if (holder is ManualAndReceiptViewHolder castHolder)
            {
                // With the add tile shown, position 2 maps to row 1; position 0 maps to -1 but
                // returns early below.
                var row = _shouldShowAdd ? position - 1 : position;
                if (position == 0 && _shouldShowAdd) {
                    castHolder.Text.Visibility = ViewStates.Gone;
                    // Tag -1 tells OnItemClick and OnItemLongClick subscribers that the add tile
                    // was tapped.
                    castHolder.ItemView.Tag = -1;
                    castHolder.AddContainer.Visibility = ViewStates.Visible;
                    castHolder.YouTubeIcon.Visibility = ViewStates.Gone;
                    castHolder.Img.Visibility = ViewStates.Gone;
                    castHolder.AddText.Text = EquipmentAdministrationHelper.TextAdd;
                    return;
                }
                
                // These visibilities are reset on every bind because a recycled holder may have
                // been the add tile or a video row.
                castHolder.YouTubeIcon.Visibility = ViewStates.Gone;
                castHolder.AddContainer.Visibility = ViewStates.Gone;
                castHolder.Img.Visibility = ViewStates.Visible;
                
               
                var item = _items[row];
                //Set text
                if (string.IsNullOrWhiteSpace(item.Filename) || (item.Filename.Equals(item.Extension) && string.IsNullOrWhiteSpace(item.VideoLink))) {
                    castHolder.Text.Visibility = ViewStates.Gone;
                }
                else {
                    castHolder.Text.Visibility = ViewStates.Visible;
                    castHolder.Text.Text = item.Filename;
                }
                // The image view's Tag records which row this holder is loading; after its await,
                // CheckForLoad compares against it and drops results for a holder that has since
                // been rebound.
                castHolder.Img.Tag = row;
                //Set Placeholder and image
                Task.Run( () => {
                    ImageService.Instance.LoadFileFromApplicationBundle("imageloading_placeholder.png")
                        .LoadingPlaceholder("imageloading_placeholder.png", ImageSource.CompiledResource)
                        .DownSample(100, 100)
                        .FadeAnimation(false)
                        .Into(castHolder.Img);
                    // This starts the real thumbnail load; CheckForLoad is async void and is not
                    // awaited, so the lambda returns without waiting for the image.
                    CheckForLoad(row , castHolder);
                });
                castHolder.ItemView.Tag = row;
            }
        }

        /// <summary>
        /// With no ImageProvider, the awaited task yields null and nothing further happens. The
        /// provider is checked again after the await in case it was cleared meanwhile. The icon
        /// visibility changes through RunOnUiThread, so _context must be an Activity.
        /// </summary>
        async void CheckForLoad(int position ,ManualAndReceiptViewHolder viewHolder) {
            byte[] bytes = await (ImageProvider?.GetImageForPosition(position, _type) ?? Task.FromResult<byte[]>(null));
            if (bytes != null && (int)viewHolder.Img.Tag == position && ImageProvider != null) {
                bool isVideo = ImageProvider.IsVideo(position, _type);
                ((Activity)_context).RunOnUiThread(() => {
                    viewHolder.YouTubeIcon.Visibility = isVideo ? ViewStates.Visible : ViewStates.Gone;
                });
                // The bytes are wrapped in a MemoryStream that the loader uses as its stream
                // source; DownSample(100, 100) keeps the decoded bitmap small.
                var memoryStream = new MemoryStream(bytes);
                ImageService.Instance.LoadStream(ct => Task.FromResult(memoryStream as Stream))
                    .LoadingPlaceholder("imageloading_placeholder.png", ImageSource.CompiledResource)
                    .DownSample(100, 100)
                    .FadeAnimation(false)
                    .Into(viewHolder.Img);
            }
        }


        public override ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View v = _inflater.Inflate(
                Resource.Layout.element_equipmentadmin_manual_and_receipt_item,
                parent, false);

            // Handlers are attached once per inflated view; the row they report comes from the Tag
            // set on each bind.
            v.Click += ItemClick;
            v.LongClick += ItemLongClick;
            return new ManualAndReceiptViewHolder(v);
        }


        /// <summary>
        /// The owner supplies thumbnails through this interface; position here is the row index
        /// into Items, not the adapter position.
        /// </summary>
        public interface IImageProvider {
            Task<byte[]> GetImageForPosition(int position, EquipmentDocumentType type);
            bool IsVideo(int position, EquipmentDocumentType type);
        }

        public event System.EventHandler<int> OnItemClick;
        public event System.EventHandler<int> OnItemLongClick;

        private void ItemClick(object sender , EventArgs e)
        {
            OnItemClick?.Invoke(sender, (int) (sender as View).Tag);
        }

        private void ItemLongClick(object sender , View.LongClickEventArgs e)
        {
            OnItemLongClick?.Invoke(sender, (int)(sender as View).Tag);
        }
    }
}
