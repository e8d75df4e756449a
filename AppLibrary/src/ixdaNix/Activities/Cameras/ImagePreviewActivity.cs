/*
 * Displays a documentation image, or a blank white canvas for a new sketch, in a FreehandImageView
 * where the user can zoom, draw freehand or circles, rotate, pick stroke colour and width, add a
 * description, delete or save. OnCreate reads the "forSketch" and "forEdit" extras, takes the
 * selected image from DocumentationModel and fills a bottom action menu; LoadImage then decodes
 * the bytes, baking in any stored rotation on a worker thread. Action-menu clicks are handled only
 * between OnResume and OnPause. Save compresses the current bitmap to JPEG, creates a new media
 * record for sketches or updates the existing one otherwise, and returns the outcome in the result
 * intent; delete returns a "delete" flag instead.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Content.PM;
using Android.Graphics;
using Android.Locations;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Content;
using AppLibrary;
using AppLibrary.Localization;
using System.IO;
using AppLibrary.Model;
using Android.Hardware;
using Android.Util;
using ixdaNix.Widgets;
using Android.Provider;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;

namespace ixdaNix.Activities.Cameras
{
	[Activity(UiOptions=UiOptions.SplitActionBarWhenNarrow)]
	public class ImagePreviewActivity : BaseActivity, IDialogInterfaceOnClickListener, SeekBar.IOnSeekBarChangeListener
	{
		/// <summary>
		/// When true, Save creates a new media record rather than updating one; it is also sent
		/// back with a delete request.
		/// </summary>
		bool mForSketch;
		FreehandImageView mImg;
		Android.Support.V7.Widget.ActionMenuView mActionMenu;
		ColorPickerDialog mColorPickerDialog;
		View mDialogSeek;
		SeekBar mSeek;
		TextView mTxtSeek;
		/// <summary>
		/// Description edited in SetImageText and written to the saved image.
		/// </summary>
		string mImgText = "";
		/// <summary>
		/// Holds the most recently created dialog; ChooseModeClick and OnClick dismiss whichever
		/// one this currently is.
		/// </summary>
		AlertDialog alertDialog;

		AppLibrary.Model.DocumentationImage img;
		Bitmap currentBitmap;

		protected async override void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView(Resource.Layout.image_edit_activity_layout, "");

			if (Intent.HasExtra("forSketch"))
			{
				mForSketch = Intent.GetBooleanExtra("forSketch", false);
			}

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			SupportActionBar.Title = mForSketch ? TextManager.Current.Get("App.Documentation", "TitleSketch") : TextManager.Current.Get("App.DocumentationCamera", "Title");

			img =  AppLibrary.NewDesign.DocumentationModel.Current.GetSelectedImage (mForSketch);

			// A sketch that is already selected but not opened for editing is treated as a normal
			// image, so LoadImage shows its bytes instead of a blank canvas and Save updates it.
			if (mForSketch && !Intent.GetBooleanExtra("forEdit", false) && img != null)
			{
				mForSketch = false;
			}

			mImgText = img != null ? img.Description : "";

			mActionMenu = FindViewById<Android.Support.V7.Widget.ActionMenuView>(Resource.Id.action_menu);

			mActionMenu.SetBackgroundColor(Android.Graphics.Color.ParseColor(ColorThemeConstants.GetForTheme(AppLibrary.LoginHelper.Current.User.ColorTheme).MainColor));

			MenuInflater.Inflate(Resource.Menu.image_edit_edit_menu, mActionMenu.Menu);

			mActionMenu.Menu.FindItem(Resource.Id.btmSign).SetTitle(TextManager.Current.Get("App.ImageText", "ChooseMode"));
			mActionMenu.Menu.FindItem(Resource.Id.btmLeft).SetTitle(TextManager.Current.Get("App.ImageText", "RotateLeft"));
			mActionMenu.Menu.FindItem(Resource.Id.btmRight).SetTitle(TextManager.Current.Get("App.ImageText", "RotateRight"));
			mActionMenu.Menu.FindItem(Resource.Id.btmDelete).SetTitle(TextManager.Current.Get("App.ImageText", "Delete"));

			mImg = FindViewById<FreehandImageView>(Resource.Id.imgImage);

			LoadImage();
		}

		async void LoadImage()
		{
			// The stored rotation is applied to the pixels here; Save then writes Rotation = 0, so
			// the turn is not applied again on the next load.
			if(img != null && img.Rotation != 0)
			{
				StartSpinner();

				// Decoding and rotating run on a thread-pool thread, and the finished bitmap is
				// handed to the view through RunOnUiThread.
				await System.Threading.Tasks.Task.Run(async () => 
				{
					// Rgb565 uses two bytes per pixel instead of four, halving the memory of large
					// photos.
					using (Bitmap image = await BitmapFactory.DecodeByteArrayAsync (img.Content, 0, img.Content.Length, new BitmapFactory.Options(){InPreferredConfig = Bitmap.Config.Rgb565}))
					{
						Matrix matrix = new Matrix ();
						matrix.PreRotate ((float)img.Rotation);

						Bitmap rotatedImg = Bitmap.CreateBitmap (image, 0, 0, image.Width, image.Height, matrix, true);
						{
							RunOnUiThread (() => 
							{
								mImg.DrawBitmap = rotatedImg;
								mImg.Invalidate ();
							});
						}
					}

				});

				StopSpinner();
			}
			else if (mForSketch)
			{
				// Create empty bitmap to sketch on
				using (Bitmap bitmap = Bitmap.CreateBitmap (Resources.DisplayMetrics.WidthPixels, Resources.DisplayMetrics.HeightPixels - 150, Bitmap.Config.Rgb565)) 
				{
					// The sketch canvas is the screen width by the screen height minus 150 pixels,
					// e.g. 1080 x 1770 on a 1080 x 1920 display.
					Canvas canvas = new Canvas (bitmap);
					canvas.DrawColor(Android.Graphics.Color.White);

					mImg.DrawBitmap = bitmap;
					mImg.Invalidate ();
				}
			}
			else
			{
				// Reached when the image has no stored rotation and no blank sketch is needed, so
				// the stored bytes are shown as they are.
				byte[] data = img.Content;

				using (Bitmap image = await BitmapFactory.DecodeByteArrayAsync (data, 0, data.Length, new BitmapFactory.Options (){ InPreferredConfig = Bitmap.Config.Rgb565 }))
				{
					mImg.DrawBitmap = image;
					mImg.Invalidate ();
				}
			}
		}

		protected override void OnResume()
		{
			base.OnResume ();
			// Subscribing here and unsubscribing in OnPause keeps a single handler attached, so
			// repeated resumes do not fire each click more than once.
			mActionMenu.MenuItemClick += OnMenuItemClick;
		}

		protected override void OnPause()
		{
			base.OnPause ();
			mActionMenu.MenuItemClick -= OnMenuItemClick;
		}

		/// <summary>
		/// Replaces whatever is shown with a fresh white canvas of the same size as a new sketch,
		/// discarding all strokes.
		/// </summary>
		void Reset()
		{
			using (Bitmap bitmap = Bitmap.CreateBitmap (Resources.DisplayMetrics.WidthPixels, Resources.DisplayMetrics.HeightPixels - 150, Bitmap.Config.Rgb565)) 
			{
				Canvas canvas = new Canvas (bitmap);
				canvas.DrawColor(Android.Graphics.Color.White);

				mImg.DrawBitmap = bitmap;
				mImg.Invalidate ();
			}
			GC.Collect ();
		}

		async void OnMenuItemClick(object sender, Android.Support.V7.Widget.ActionMenuView.MenuItemClickEventArgs e)
		{
			int itemId = e.Item.ItemId;

			// The colour entries are matched but change nothing; the paint colour is set through
			// ChooseColor.
			switch(itemId)
			{
			case Resource.Id.mnbReset:
				Reset ();
				break;
			case Resource.Id.mnbText:
				SetImageText ();
				break;
			case Resource.Id.btmSign:
				ChooseMode ();
				break;
			case Resource.Id.mnbTool:
				ChooseSizes ();
				break;
			case Resource.Id.mnbColor:
				ChooseColor ();
				break;
			case Resource.Id.mnbSave:
				Save ();
				break;
			case Resource.Id.btmLeft:
				Rotate (-90);
				break;
			case Resource.Id.btmRight:
				Rotate (90);
				break;
			case Resource.Id.btmDelete:
				// Nothing is removed here; the caller receives the delete flag and the sketch mode
				// and decides what to delete.
				Intent i = new Intent ();
				i.PutExtra ("delete", true);
				i.PutExtra ("forSketch", mForSketch);
				SetResult (Android.App.Result.Ok, i);
				Finish ();
				break;
			case Resource.Id.cltRed:
				break;
			case Resource.Id.cltGreen:
				break;
			case Resource.Id.cltYellow:
				break;
			case Resource.Id.cltBlue:
				break;
			case Resource.Id.cltBrown:
				break;
			case Resource.Id.cltBlack:
				break;
			}
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.image_edit_menu, menu);
			return base.OnCreateOptionsMenu (menu);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId)
			{
			case Android.Resource.Id.Home:
				Finish ();
				break;
			case Resource.Id.mnbSave:
				Save ();
				break;
			}
			return base.OnOptionsItemSelected (item);
		}

		/// <summary>
		/// Post-rotates by plus or minus 90 degrees into a new bitmap with width and height
		/// swapped, e.g. 1080 x 1770 becomes 1770 x 1080; any exception leaves the current image
		/// unchanged.
		/// </summary>
		void Rotate(int degress)
		{
			try
			{
				Matrix matrix = new Matrix();
				matrix.PostRotate(degress);
				// Create rotated image and replace drawable in ImageView.
				using (Bitmap image = Bitmap.CreateBitmap (mImg.DrawBitmap, 0, 0, mImg.DrawBitmap.Width, mImg.DrawBitmap.Height, matrix, true))
				{
					RunOnUiThread(() => {

						mImg.DrawBitmap = image;
						image.Recycle();
					});
				}

			}
			catch
			{
			}
			finally 
			{
				GC.Collect ();
			}
		}

		/// <summary>
		/// Only the OK button copies the typed text into mImgText; closing the dialog any other way
		/// keeps the previous description.
		/// </summary>
		void SetImageText()
		{
			var alert = new AlertDialog.Builder (this);
			alert.SetTitle (TextManager.Current.Get ("App.ImageText", "Title"));


			View diaologView = LayoutInflater.Inflate (Resource.Layout.draw_text_edit_dlg, null);

			var et = diaologView.FindViewById<EditText> (Resource.Id.edtPicText);
			et.Text = mImgText;

			alert.SetView (diaologView);

			alert.SetPositiveButton (TextManager.Current.Get ("App.General", "Ok"), (a,b) =>{

				mImgText = et.Text;
			});

			alertDialog = alert.Create();
			alertDialog.Show();

			var inputManager = (Android.Views.InputMethods.InputMethodManager) GetSystemService (Context.InputMethodService);
			// Asks for the soft keyboard so the description field can be typed into at once.
			inputManager.ShowSoftInput (diaologView, Android.Views.InputMethods.ShowFlags.Implicit);
		}

		async void Save()
		{
			StartSpinner ();

			using (Bitmap realImage = mImg.DrawBitmap)
			{
				using (MemoryStream ms = new MemoryStream ())
				{
					// JPEG at quality 80 is what gets stored, whatever the source format was.
					await realImage.CompressAsync (Bitmap.CompressFormat.Jpeg, 80, ms);

					byte[] data = ms.ToArray ();

					DocumentationImage image = new DocumentationImage ();
					// Id 0 is used when no image was selected, which is the case for a new sketch.
					image.Id = img != null ? img.Id : 0;
					image.Type = "image";
					image.Content = data;
					image.Description = mImgText;
					image.IsSketch = mForSketch;

					AppLibrary.Model.Result result = null;

					// Sketches are created under the current documentation header with a jpg
					// extension; other images overwrite the existing record, with rotation cleared
					// because it is already in the pixels.
					if (image.IsSketch)
					{
						image.DocumentationHeaderId = AppLibrary.NewDesign.DocumentationModel.Current.CurrentDocId;
						image.Extension = "jpg";
						result = Helper.Current.DocumentationMediaCreate (image, null);
					}
					else
					{
						image.Rotation = 0;
						result = Helper.Current.DocumentationMediaUpdate (image);
					}

					try
					{
						realImage.Recycle ();
					}
					catch
					{
					}

					Intent i = new Intent ();
					i.PutExtra ("Result", result.Success);
					// The error text is attached whatever the outcome, next to the Success flag
					// stored under "Result".
					i.PutExtra ("Message", TextManager.Current.Get ("App.DocumentationCamera", "AlertErrorSavingImage"));
					SetResult (Android.App.Result.Ok, i);

					StopSpinner ();
					Finish ();
				}

				mImg.DrawBitmap = null;
			}
		}

		void ChooseColor()
		{
			mColorPickerDialog = new ColorPickerDialog(this, mImg.PaintColor);
			mColorPickerDialog.ColorChanged += ColorChanged;
			mColorPickerDialog.Show();
		}

		/// <summary>
		/// The handler unsubscribes itself, so each colour dialog changes the paint colour at most
		/// once.
		/// </summary>
		void ColorChanged (Android.Graphics.Color obj)
		{
			mImg.PaintColor = obj;
			mColorPickerDialog.ColorChanged -= ColorChanged;
		}

		void ChooseSizes()
		{
			var alert = new AlertDialog.Builder (this);
			alert.SetTitle (TextManager.Current.Get ("App.DocumentationCamera", "ToolSizeTitle"));


			mDialogSeek = LayoutInflater.Inflate (Resource.Layout.image_edit_tool_size_dialog, null);
			alert.SetView (mDialogSeek);
			mSeek = mDialogSeek.FindViewById<SeekBar> (Resource.Id.skbTool);
			mTxtSeek = mDialogSeek.FindViewById<TextView> (Resource.Id.txtSeek);
			mSeek.SetOnSeekBarChangeListener (this);

			// Passing this activity as the listener sends the OK press to OnClick, which applies
			// the slider value.
			alert.SetPositiveButton (TextManager.Current.Get ("App.General", "Ok"), this);

			alertDialog = alert.Create();
			// The slider maps to stroke width as (progress + 1) * 5, so this is the inverse: width
			// 15 gives progress 2, and progress 0 means width 5.
			mSeek.Progress = (int)(mImg.StrokeWidth / 5f) - 1;
			alertDialog.Show();
		}

		void ChooseMode()
		{
			var alert = new AlertDialog.Builder (this);

			var arrayAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, new string [] { TextManager.Current.Get ("App.DocumentationCamera", "ToolFunctionZoom"), TextManager.Current.Get ("App.DocumentationCamera", "ToolFunctionDraw"), TextManager.Current.Get ("App.DocumentationCamera", "ToolFunctionCircel") });

			alert.SetAdapter(arrayAdapter, ChooseModeClick);

			alertDialog = alert.Create();
			alertDialog.Show();
		}

		void ChooseModeClick(object sender, DialogClickEventArgs e)
		{
			// Which follows the order of the three labels in ChooseMode's adapter: 0 zoom, 1
			// freehand, 2 circle.
			switch (e.Which) {
			case 0:
				mImg.DrawMode = FreehandImageView.Mode.Zoom;
				break;
			case 1:
				mImg.DrawMode = FreehandImageView.Mode.FreehandDraw;
				break;
			case 2:
				mImg.DrawMode = FreehandImageView.Mode.CircelDraw;
				break;
			}

			if(alertDialog != null && alertDialog.IsShowing)
				alertDialog.Dismiss();

		}

		public void OnClick (IDialogInterface dialog, int which)
		{
			// Converts the slider back to a width in steps of 5, e.g. progress 3 gives 20.
			mImg.StrokeWidth = (mSeek.Progress + 1) * 5;

			if(alertDialog != null && alertDialog.IsShowing)
				alertDialog.Dismiss();
		}

		public void OnProgressChanged (SeekBar seekBar, int progress, bool fromUser)
		{
			// Shows the width that the current position would apply, e.g. progress 0 shows 5.
			mTxtSeek.Text = TextManager.Current.Get ("App.DocumentationCamera", "ToolSizeTitle") + " " + ((progress + 1) * 5).ToString();
		}

		public void OnStartTrackingTouch (SeekBar seekBar)
		{
		}

		public void OnStopTrackingTouch (SeekBar seekBar)
		{
		}
	}
}
