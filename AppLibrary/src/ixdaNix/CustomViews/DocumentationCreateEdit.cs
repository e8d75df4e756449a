/*
 * Builds an editing panel that adds photos, sketches, a drawing marking, dictations and a text
 * note to the current documentation record held by DocumentationModel.Current. Taps on the section
 * containers start dialogs or activities through the hosting BaseActivity, and their results come
 * back only when the activity forwards them to OnResult, which imports images and then calls
 * ReloadDocumentationData. ReloadDocumentationData redraws the two horizontal lists, the counters
 * and the note from the model, and every redraw or note edit raises DocumentationChanged. Click
 * and text handlers are attached only while the view is in a window, and _outputFileUri carries
 * the target file from a camera launch to its result.
 */
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using ixdaNix.Activities;
using ixdaNix.Activities.Cameras;
using ixdaNix.Adapters;
using ixdaNix.Utils;
using Java.Lang;
using System;
using System.Threading.Tasks;

using AndroidRes = Android;
using Android.Support.V4.Content;
using Java.IO;
using ixdaNix.Activities.Drawings;
using AppLibrary.NewDesign;
using AppLibrary.Localization;
using Android.App;
using Android.Support.V7.Widget;
using Java.Net;
using System.Collections.Generic;
using System.Linq;
using AppLibrary;
using Object = Java.Lang.Object;
using Uri = Android.Net.Uri;

namespace ixdaNix.CustomViews
{
    public class DocumentationCreateEdit : LinearLayout
	{
        /// <summary>
        /// Raised with a null sender and null arguments after every reload and every note edit, so
        /// subscribers must re-read DocumentationModel.Current rather than inspect the event
        /// arguments.
        /// </summary>
        public EventHandler DocumentationChanged;

        /// <summary>
        /// Request codes that OnResult switches on; each must stay distinct, because the hosting
        /// activity hands back the code it was given when the activity was started.
        /// </summary>
        private const int REQUEST_CAPTURE_BRANOVIK_IMAGE = 0;
        private const int REQUEST_CAPTURE_DEFAULT_IMAGE = 4;
		private const int REQUEST_CHOOSE_IMAGE = 3;
		private const int REQUEST_AUDIO = 5;
        public const int REQUEST_EDIT_IMAGE = 10;
        private const int REQUEST_DRAWING = 11;

		private Context _context;
        private LinearLayout _containerphoto, _containerSketches, _containerDrawing, _containerDictation;
        private View _dividerDrawing;
		private RecyclerView _recyclerViewImages, _recyclerViewSketches;
		private AutoCompleteTextView _editNote;
		private TextView _txtPhotos, _txtSketches, _txtDrawing, _txtDictation, _txtNote;
		private TextView _txtPhotosCount, _txtSketchesCount, _txtDictationCount, _txtDrawingCount;
		private DocumentationItemsAdapter _sketchesAdapter;
        private DocumentationItemsAdapter _imagesAdapter;
		/// <summary>
		/// Set before a default-camera launch or while handling a picked image, and read in
		/// OnResult, so it must survive the round trip to the other activity.
		/// </summary>
		private Uri _outputFileUri;
        /// <summary>
        /// Directory for camera output, taken from Storage.GetStoragePath(true) in the constructor
        /// and created on demand before a capture.
        /// </summary>
        private string _imagePath;

		public DocumentationCreateEdit(Context context, IAttributeSet attrs) : base(context, attrs)
		{
            // The layout is inflated into this view first, so every FindViewById below resolves
            // against its children.
            Inflate(context, Resource.Layout.layout_documentation_create_edit, this);

			_context = context;

			_containerphoto = FindViewById<LinearLayout>(Resource.Id.container_photo);
			_containerSketches = FindViewById<LinearLayout>(Resource.Id.container_sketches);
			_containerDrawing = FindViewById<LinearLayout>(Resource.Id.container_drawing);
			_containerDictation = FindViewById<LinearLayout>(Resource.Id.container_dictation);

            _dividerDrawing = FindViewById(Resource.Id.divider_drawing);

			_recyclerViewImages = FindViewById<RecyclerView>(Resource.Id.recycler_images);
			_recyclerViewSketches = FindViewById<RecyclerView>(Resource.Id.recycler_sketches);

			_editNote = FindViewById<AutoCompleteTextView>(Resource.Id.edit_note);
			_txtPhotos = FindViewById<TextView>(Resource.Id.txt_photos);
			_txtPhotosCount = FindViewById<TextView>(Resource.Id.txt_photos_count);
			_txtSketches = FindViewById<TextView>(Resource.Id.txt_sketches);
			_txtSketchesCount = FindViewById<TextView>(Resource.Id.txt_sketches_count);
			_txtDictation = FindViewById<TextView>(Resource.Id.txt_dictation);
			_txtDictationCount = FindViewById<TextView>(Resource.Id.txt_dictation_count);
			_txtDrawing = FindViewById<TextView>(Resource.Id.txt_drawing);
			_txtDrawingCount = FindViewById<TextView>(Resource.Id.txt_drawing_count);
			_txtNote = FindViewById<TextView>(Resource.Id.txt_note);
			_txtPhotos.Text = DocumentationModel.Current.TextPictures;
			_txtSketches.Text = DocumentationModel.Current.TextSketches;
			_txtDrawing.Text = DocumentationModel.Current.TextMarkOnDrawing;
			_txtDictation.Text = DocumentationModel.Current.TextDictations;
			_txtNote.Text = DocumentationModel.Current.TextNote;
			_txtNote.Hint = DocumentationModel.Current.TextAddANote;

			// Only the sentence-capitalisation flag is set, without a class flag.
			_editNote.InputType = InputTypes.TextFlagCapSentences;

            // Suggestions for the note come from the model's AutoCompletionData list.
            var adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleListItem1, DocumentationModel.Current.AutoCompletionData);
            _editNote.Adapter = adapter;

			_recyclerViewImages.SetLayoutManager(new LinearLayoutManager(context, LinearLayoutManager.Horizontal, false));
            _imagesAdapter = new DocumentationItemsAdapter(context, DocumentationItemsAdapter.AdapterMode.Images);
			_recyclerViewImages.SetAdapter(_imagesAdapter);
            _imagesAdapter.OnItemClick += ImagesAdapter_OnItemClick;

            _recyclerViewSketches.SetLayoutManager(new LinearLayoutManager(context, LinearLayoutManager.Horizontal, false));
            _sketchesAdapter = new DocumentationItemsAdapter(context, DocumentationItemsAdapter.AdapterMode.Sketches);
            _recyclerViewSketches.SetAdapter(_sketchesAdapter);
            _sketchesAdapter.OnItemClick += SketchesAdapter_OnItemClick;

            // The drawing section and its divider are hidden for question notes or when the
            // location hides drawings; its click handler is still attached, but a gone view
            // receives no taps.
            if (DocumentationModel.Current.TypeMode == DocumentationType.QuestionNote || LocationModel.Current.HideDrawing)
            {
                _containerDrawing.Visibility = _dividerDrawing.Visibility = ViewStates.Gone;
            }

            _imagePath = Storage.GetStoragePath(true);

            // The returned task is discarded; ReloadDocumentationData contains no await, so it
            // finishes before the constructor returns.
            _ = ReloadDocumentationData();
		}

		/// <summary>
		/// Handlers are attached here rather than in the constructor, so the reload run by the
		/// constructor sets the note text before Note_TextChanged is listening and does not write
		/// the text back to the model.
		/// </summary>
		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();

			_containerphoto.Click += TakePhoto_Click;
			_containerSketches.Click += DrawSketch_Click;
			_containerDrawing.Click += Drawing_Click;
			_containerDictation.Click += AddDictation_Click;

			_editNote.TextChanged += Note_TextChanged;
		}

		/// <summary>
		/// Each handler attached in OnAttachedToWindow is removed here, so attaching the view again
		/// does not subscribe it twice.
		/// </summary>
		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();

			_containerphoto.Click -= TakePhoto_Click;
			_containerSketches.Click -= DrawSketch_Click;
			_containerDrawing.Click -= Drawing_Click;
			_containerDictation.Click -= AddDictation_Click;

			_editNote.TextChanged -= Note_TextChanged;
		}

		private void TakePhoto_Click(object sender, EventArgs e)
		{
			var builder = new AlertDialog.Builder(_context);
			var adapter = new ArrayAdapter(_context, Android.Resource.Layout.SimpleListItem1, DocumentationModel.Current.PhotoTexts);

			// The dialog lists the model's PhotoTexts; the tapped row index is passed to
			// PhotoOptionClicked.
			builder.SetAdapter(adapter, (s, clickE) =>
			{
				PhotoOptionClicked(clickE.Which);
			});
			AlertDialog alert = builder.Create();
			alert.Show();
		}

		private void PhotoOptionClicked(int index)
		{
			// Row 0 takes a photo with a camera, and any other row opens the image picker.
			if (index == 0)
			{
                var manufacturer = Build.Manufacturer;

				// The useDefaultCamera preference defaults to false, in which case the in-app
				// camera activity is started and its result is ignored by OnResult.
				if (((BaseActivity)_context).SharedPreferences.GetBoolean("useDefaultCamera", false))
				{
					File file = new File(_imagePath);
					if (!file.Exists())
					{
						file.Mkdirs();
					}

					// The tick count makes each file name distinct, and any file already at that
					// path is deleted so the camera writes a fresh one.
					File photo = new File(file, "branoVik_" + DateTime.Now.Ticks + ".jpg");
					if (photo.Exists())
					{
						photo.Delete();
					}

					_outputFileUri = Uri.FromFile(photo);

					Intent captureIntent = new Intent(MediaStore.ActionImageCapture);
					List<Intent> cameraIntents = new List<Intent>();
					// One explicit intent is built per activity that can handle image capture,
					// each carrying the same output URI and JPEG format extra.
					var listAllCameraActivities = _context.PackageManager.QueryIntentActivities(captureIntent, 0);

					foreach (var res in listAllCameraActivities)
					{
						string packageName = res.ActivityInfo.PackageName;
						Intent intent = new Intent(captureIntent);
						intent.SetComponent(new ComponentName(res.ActivityInfo.PackageName, res.ActivityInfo.Name));
						intent.SetPackage(packageName);
						intent.PutExtra(MediaStore.ExtraOutput, _outputFileUri);
						intent.PutExtra("outputFormat", Bitmap.CompressFormat.Jpeg.ToString());
						cameraIntents.Add(intent);
					}

					// With no camera activity found, nothing is launched. Otherwise the first
					// intent becomes the chooser's main intent and the rest are offered as initial
					// intents, e.g. three camera apps give a chooser on intent 0 plus an array of
					// length 2 holding intents 1 and 2.
					if (cameraIntents.Count != 0)
					{
						Intent chooserIntent = Intent.CreateChooser(cameraIntents.FirstOrDefault(), TextManager.Current.Get("App.General", "ChooseCamera"));
						var otherIntentsArrays = new Intent[cameraIntents.Count - 1];

						for (var i = 1; i < cameraIntents.Count; i++)
						{
							otherIntentsArrays[i - 1] = cameraIntents[i];
						}

						StrictMode.VmPolicy.Builder builder = new StrictMode.VmPolicy.Builder();
						StrictMode.SetVmPolicy(builder.Build());

						chooserIntent.PutExtra(Intent.ExtraInitialIntents, otherIntentsArrays);

						((BaseActivity)_context).StartActivityForResult(chooserIntent, REQUEST_CAPTURE_DEFAULT_IMAGE);
					}
				}
				else
				{
					((BaseActivity)_context).StartNewActivityForResult(typeof(CameraViewActivity), REQUEST_CAPTURE_BRANOVIK_IMAGE, null);
				}
			}
			else
			{
				// Image picker
				Intent intent = new Intent(Intent.ActionGetContent);
				intent.SetType("image/*");
				// Multiple selection is allowed, so OnResult must handle both a single Data URI
				// and a ClipData list.
				intent.PutExtra(Intent.ExtraAllowMultiple, true);
				intent.SetAction(Intent.ActionGetContent);
				intent.AddCategory(Intent.CategoryOpenable);
				((BaseActivity)_context).StartActivityForResult(Intent.CreateChooser(intent, TextManager.Current.Get("App.General", "ChooseImage")), REQUEST_CHOOSE_IMAGE);
			}
		}

		private void DrawSketch_Click(object sender, EventArgs e)
		{
			// The preview opens in sketch mode to create a sketch, and the selected index passed
			// to the model is int.MaxValue.
			DocumentationModel.Current.SelectImage(int.MaxValue);

			Intent intent = new Intent(_context, typeof(ImagePreviewActivity));
			intent.PutExtra("forSketch", true);
			((BaseActivity)_context).StartActivityForResult(intent, REQUEST_EDIT_IMAGE);
		}

		private async void Drawing_Click(object sender, EventArgs e)
		{
            // If a marking already exists, the user picks an action from a dialog. Otherwise the
            // model switches to scheme-question mode, creates a record for response id 0 and sets
            // up the location before a drawing screen is opened.
            if (LocationModel.Current.HasMarking == true)
            {
                var builder = new AlertDialog.Builder(Context);
                var adapter = new ArrayAdapter(Context, Android.Resource.Layout.SimpleListItem1, LocationModel.Current.TextDrawingSheetTexts);

                builder.SetAdapter(adapter, (s, clickE) =>
                {
                    DrawingOptionPressed(clickE.Which);
                });
                AlertDialog alert = builder.Create();
                alert.Show();
            }
            else
			{
				DocumentationModel.Current.SetToSchemeQuestionMode();
				DocumentationModel.Current.CreateForResponseId(0, AppLibrary.NewDesign.DocumentationType.SchemeQuestion);
				await LocationModel.Current.Setup(PlacementMode.Documentation);
				// With drawing folders, the user first chooses a drawing; without them, the
				// drawing screen opens directly.
				if (LocationModel.Current.HasDrawingFolders == true)
				{
					((BaseActivity)_context).StartNewActivityForResult(typeof(SelectDrawingActivity), REQUEST_DRAWING, null);
				}
				else
				{
					((BaseActivity)_context).StartNewActivityForResult(typeof(DrawingActivity), REQUEST_DRAWING, null);
				}
			}
		}

		private async void DrawingOptionPressed(int index)
		{
			// Null means the option needs no action here, true opens the drawing screen without
			// waiting for a result, and false deletes the marking and redraws the panel so the
			// check mark clears.
			bool? nullableModel = LocationModel.Current.DrawingOptionSelected(index);

			if (nullableModel.HasValue == true)
			{
				bool model = (bool)nullableModel;

				if (model == true)
				{
					((BaseActivity)_context).StartNewActivity(typeof(DrawingActivity), null, false, false);
				}
				else
				{
					LocationModel.Current.DeleteMarking();
					await ReloadDocumentationData();
				}
			}
		}

		private void AddDictation_Click(object sender, EventArgs e)
		{
			Intent intent = new Intent(_context, typeof(DocumentationSoundActivity));
			((BaseActivity)_context).StartActivityForResult(intent, REQUEST_AUDIO);
		}

		private void Note_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Every keystroke writes the full note text to the model and raises
			// DocumentationChanged.
			DocumentationModel.Current.UpdateText(_editNote.Text);
			DocItemChanged();
		}

		/// <summary>
		/// Must be forwarded by the hosting activity, because the activities are started through
		/// the activity, not this view. Any exception inside the switch stops the spinner and is
		/// shown to the user, and the reload after it still runs, so the counts are redrawn even
		/// after a failed import.
		/// </summary>
		public async void OnResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			try
			{
				// The capture, audio and drawing codes need no handling here; the reload after the
				// switch still picks up whatever those activities stored in the model.
				switch (requestCode)
				{
					case REQUEST_CAPTURE_BRANOVIK_IMAGE:
						break;

					case REQUEST_EDIT_IMAGE:
						if (resultCode == Result.Ok)
						{
							// The preview reports a deletion through the delete extra, and the
							// forSketch extra decides whether the selected sketch or the selected
							// image is removed.
							if (data.GetBooleanExtra("delete", false))
							{
								DocumentationModel.Current.DeleteFromSelectedIndex(data.GetBooleanExtra("forSketch", false));
							}
						}

						break;

					case REQUEST_CAPTURE_DEFAULT_IMAGE:
						if (resultCode == Result.Ok)
						{
							// The file written by the external camera at _outputFileUri is loaded
							// and resized, with a different first flag from the picker path.
							await ImageHandling.LoadAndResizeBitmap((BaseActivity)_context, _outputFileUri, false, false, true);
						}

						break;

					case REQUEST_CHOOSE_IMAGE:
						if (resultCode == Result.Ok)
						{
							// Cleared first so a URI left over from an earlier camera capture is
							// not imported again.
							_outputFileUri = null;

							// Some pickers return the URI in the intent's action instead of in
							// Data, and it is parsed from there.
							if (data.Data == null && data.Action != null)
							{
								_outputFileUri = Uri.Parse(data.Action);
							}
							else
							{
								// A multiple selection arrives as ClipData, e.g. picking three
								// images gives ItemCount 3. All of them are imported in one call,
								// and _outputFileUri stays null so the single-image import below
								// is skipped.
								if (data.ClipData != null)
								{
									((BaseActivity)_context).StartSpinner();

									var listOfUris = new List<Uri>();
									for (var i = 0; i < data.ClipData.ItemCount; i++)
									{
										listOfUris.Add(data.ClipData.GetItemAt(i).Uri);
									}

									await ImageHandling.LoadAndResizeMultipleBitmaps((BaseActivity)_context, listOfUris, true);
								}
								else
								{
									_outputFileUri = data.Data;
								}
							}

							// Runs for the single-image cases, meaning a URI from Data or from the
							// action string.
							if (_outputFileUri != null)
							{
								await ImageHandling.LoadAndResizeBitmap((BaseActivity)_context, _outputFileUri, true, false, true);
							}

							((BaseActivity)_context).StopSpinner();
						}

						break;

					case REQUEST_AUDIO:
						break;

					case REQUEST_DRAWING:
						break;
				}

				if (data != null)
				{
					data.Dispose();
					data = null;
				}
			}
			catch (System.Exception ex)
			{
				((BaseActivity)_context).StopSpinner();
				// The exception message is shown as a long toast and the result is not re-thrown.
				Toast.MakeText(_context, ex.Message, ToastLength.Long).Show();
			}

			await ReloadDocumentationData();
		}

		private async Task ReloadDocumentationData()
		{
			// The selected byte array is cleared only when at least one image or sketch exists.
			if (DocumentationModel.Current.ImageCount > 0 || DocumentationModel.Current.SketchCount > 0)
			{
				DocumentationModel.Current.ClearSelectedBytearray();
			}

			// An empty list is hidden entirely rather than shown blank, and the adapter is
			// refreshed only when the list will be visible.
			if (DocumentationModel.Current.ImageCount > 0)
			{
				_recyclerViewImages.GetAdapter().NotifyDataSetChanged();
				_recyclerViewImages.Visibility = ViewStates.Visible;
			}
			else
			{
				_recyclerViewImages.Visibility = ViewStates.Gone;
			}

			if (DocumentationModel.Current.SketchCount > 0)
			{
				_recyclerViewSketches.GetAdapter().NotifyDataSetChanged();
				_recyclerViewSketches.Visibility = ViewStates.Visible;
				
			}
			else
			{
				_recyclerViewSketches.Visibility = ViewStates.Gone;
			}

			// Counters are drawn in parentheses, e.g. an ImageCount of 2 gives "(2)". The drawing
			// shows a check mark only when a marking exists and is otherwise empty.
			_txtPhotosCount.Text = "(" + DocumentationModel.Current.ImageCount.ToString() + ")";
			_txtSketchesCount.Text = "(" + DocumentationModel.Current.SketchCount.ToString() + ")";
			_txtDictationCount.Text = "(" + DocumentationModel.Current.SoundCount.ToString() + ")";
            _txtDrawingCount.Text = DocumentationModel.Current.HasDrawingMarking == true ? "(✓)" : "";

			// Setting the text fires Note_TextChanged while the view is attached, which writes the
			// same text back to the model.
			_editNote.Text = DocumentationModel.Current.Text;
			_editNote.Hint = DocumentationModel.Current.TextAddANote;

			DocItemChanged();
		}

		private void ImagesAdapter_OnItemClick(object sender, int e)
		{
			// The item position is read from the clicked view's Tag, and the preview opens as a
			// photo preview.
			DocumentationModel.Current.SelectImage((int)((View)sender).Tag);

			Intent intent = new Intent(_context, typeof(ImagePreviewActivity));
			intent.PutExtra("forSketch", false);
            ((BaseActivity)_context).StartActivityForResult(intent, REQUEST_EDIT_IMAGE);
		}

		/// <summary>
		/// Sketches open in the preview with both forSketch and forEdit set, so the preview can
		/// offer editing.
		/// </summary>
		private void SketchesAdapter_OnItemClick(object sender, int e)
		{
			DocumentationModel.Current.SelectImage((int)((View)sender).Tag);

			Intent intent = new Intent(_context, typeof(ImagePreviewActivity));
			intent.PutExtra("forSketch", true);
            intent.PutExtra("forEdit", true);
            ((BaseActivity)_context).StartActivityForResult(intent, REQUEST_EDIT_IMAGE);

		}

		private void DocItemChanged()
		{
			DocumentationChanged?.Invoke(null, null);
		}
	}
}
