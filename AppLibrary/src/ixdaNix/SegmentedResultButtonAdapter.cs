/*
 * Shows thumbnails of documentation images or sketches from DocumentationModel.Current in a
 * RecyclerView, depending on the adapter mode. Binding tags the image view with its position and
 * loads the bytes on a background task. It then passes them to FFImageLoading, downsampled to
 * 100x100 and turned by the image's rotation. While an image is still rotating, a placeholder is
 * shown and CheckForLoad polls until rotation ends before loading the real content. The position
 * Tag lets late loads detect a recycled holder and lets ItemClick report the tapped index.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using AppLibrary.Localization;
using AppLibrary.NewDesign;
using FFImageLoading;
using FFImageLoading.Transformations;


namespace ixdaNix
{
	public class DocumentationItemsAdapter : RecyclerView.Adapter
	{
		Context _context;
		LayoutInflater _inflater;
		AdapterMode _mode;

		public DocumentationItemsAdapter (Context context, AdapterMode mode)
		{
            _context = context;
			_inflater = LayoutInflater.From (context);
			_mode = mode;
        }

		public override int ItemCount
		{
			get 
			{ 
				// The mode selects which count is read; any other value gives an empty list.
				if(_mode == AdapterMode.Images)
				{
					return DocumentationModel.Current.ImageCount;
				}
				if(_mode == AdapterMode.Sketches)
				{
					return DocumentationModel.Current.SketchCount;
				}
                return 0;
			}
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			if(holder is DocumentationItemViewHolder)
			{
				var documentationItemViewHolder = (DocumentationItemViewHolder)holder;

				// Set before the background work starts, so a later bind of the same holder
				// overwrites it and the earlier task can detect the mismatch.
				documentationItemViewHolder.mImg.Tag = position;

				// An invalid model leaves the image view as it was; only the item Tag is updated.
				if(!DocumentationModel.Current.IsInvalid)
				{
					Task.Factory.StartNew(() =>
					{
						System.IO.MemoryStream stream;
						// Sketches keep a zero rotation; only Images take the stored rotation.
						var rotation = new RotateTransformation(0);

						if(_mode == AdapterMode.Images)
						{
							AppLibrary.Model.DocumentationImage image = DocumentationModel.Current.GetFullDocumentationImageFromIndex(position, false);
							rotation = new RotateTransformation(image.Rotation);
							stream = new System.IO.MemoryStream(image.Content);
						}
						else
						{
							stream = new System.IO.MemoryStream(DocumentationModel.Current.ImageForIndex(position, true));
						}

						// A rotating image gets the bundled placeholder now, and CheckForLoad
						// swaps in the real image once rotation finishes.
						if(DocumentationModel.Current.ImageCurrentlyRotating(position))
						{
							ImageService.Instance.LoadFileFromApplicationBundle("imageloading_placeholder.png").
	                                LoadingPlaceholder("imageloading_placeholder.png", FFImageLoading.Work.ImageSource.ApplicationBundle).
	                                DownSample(100,100).
	                                Transform(rotation).
	                                FadeAnimation(false).
	                                Into(documentationItemViewHolder.mImg);

							CheckForLoad(position, documentationItemViewHolder.mImg);
							return;
						}

						// The holder was rebound to another position while loading, so this result
						// is dropped.
						if((int)documentationItemViewHolder.mImg.Tag != position)
						{
							return;
						}

						// The stream is handed over as an already completed task.
						ImageService.Instance.LoadStream(cancel => Task.FromResult<System.IO.Stream>(stream)).
	                                LoadingPlaceholder("imageloading_placeholder.png", FFImageLoading.Work.ImageSource.ApplicationBundle).
	                                DownSample(100,100).
	                                Transform(rotation).
	                                FadeAnimation(false).
	                                Into(documentationItemViewHolder.mImg);
					});
				}

				documentationItemViewHolder.ItemView.Tag = position;
			}
		}

		private async void CheckForLoad(int position, FFImageLoading.Views.ImageViewAsync imageView)
		{
			// Polls every 200 ms up to 100 times, so it waits about 20 seconds at most before
			// loading anyway.
			int maxCount = 100;
			for(int count = 0; DocumentationModel.Current.ImageCurrentlyRotating(position) && count < maxCount; count++)
			{
				await System.Threading.Tasks.Task.Delay(200);
			}

			if(imageView == null)
			{
				return;
			}

			// Rechecks after the wait, because the model may have become invalid or the view may
			// now show another position.
			if(DocumentationModel.Current.IsInvalid || (int)imageView.Tag != position)
			{
				return;
			}

			AppLibrary.Model.DocumentationImage i = DocumentationModel.Current.GetFullDocumentationImageFromIndex(position, false);
			// A missing image or missing content leaves the placeholder in place.
			if(i == null)
			{
                return;
			}

			if (i.Content == null)
            {
                return;
            }

			var stream = new System.IO.MemoryStream(i.Content);

			ImageService.Instance.
				                LoadStream(cancel => Task.FromResult<System.IO.Stream>(stream)).
				                LoadingPlaceholder("imageloading_placeholder.png", FFImageLoading.Work.ImageSource.ApplicationBundle).
				                DownSample(100, 100).
				                Transform(new RotateTransformation(i.Rotation)).
				                    FadeAnimation(false).
				                    Into(imageView);
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			View itemHolder = _inflater.Inflate(Resource.Layout.item_documentation_list, parent, false);
			// The click handler is attached once per created view; the position comes from the
			// ItemView.Tag set in OnBindViewHolder.
			itemHolder.Click += ItemClick;

			return new DocumentationItemViewHolder(itemHolder);
		}

		public event EventHandler<int> OnItemClick;
		void ItemClick(object sender, EventArgs e)
        {
            if (OnItemClick != null)
			{
				OnItemClick(sender, (int)((View)sender).Tag);
			}
		}

		public enum AdapterMode
		{
			Images,
			Sketches
		}
	}

	public class DocumentationItemViewHolder : RecyclerView.ViewHolder
	{
		public FFImageLoading.Views.ImageViewAsync mImg { get; set; }
		public DocumentationItemViewHolder(View v) : base(v)
		{
			mImg = v.FindViewById<FFImageLoading.Views.ImageViewAsync>(Resource.Id.img);
		}
    } // End of class
    } // End of namespace
