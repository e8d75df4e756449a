/*
 * Captures a handwritten signature full screen in reverse landscape. OnCreate builds a
 * SignaturePadView in code, styled black on white, with a caption made of the signer's name and
 * company from SignatureViewModel. Save and Back buttons sit on top of the pad. Save returns the
 * drawing as JPEG bytes in the "data" extra with Result.Ok. Back closes without setting a result,
 * which Android delivers to the caller as Canceled.
 */
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using AppLibrary;
using AppLibrary.Localization;
using AppLibrary.NewDesign;
using Xamarin.Controls;

namespace ixdaNix.Activities
{
	[Activity(Label = "branoVik", ScreenOrientation = ScreenOrientation.ReverseLandscape)]
	public class SignatureActivity : Activity
	{
		SignaturePadView _signatureView;
		Button _btnSave;
		Button _btnBack;
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			_signatureView = new SignaturePadView(this);
			_signatureView.StrokeWidth = 4f;
			_signatureView.BackgroundImageView.SetBackgroundColor(Color.White);
			_signatureView.BackgroundColor = Color.White;
			_signatureView.StrokeColor = Color.Black;
			_signatureView.ClearLabel.SetTextColor(Color.Black);
			_signatureView.Caption.Text = SignatureViewModel.Current.CurrentName + "\n" + SignatureViewModel.Current.CurrentCompany;
			_signatureView.Caption.SetTextColor(Color.Black);
			_signatureView.Caption.TextAlignment = TextAlignment.Center;
			_signatureView.Caption.Gravity = GravityFlags.CenterHorizontal;
			// SetY works in pixels, so the signature line and caption both move up by 60 pixels
			// together.
			_signatureView.SignatureLine.SetY(_signatureView.SignatureLine.GetY() - 60);
			_signatureView.Caption.SetY(_signatureView.Caption.GetY() - 60);
			_signatureView.ClearLabel.TextSize = 18;
			var buttonClear = _signatureView.ClearLabel.LayoutParameters;
			// Doubles the clear label's layout width and height; RequestLayout then applies the
			// changed layout params.
			buttonClear.Width = buttonClear.Width * 2;
			buttonClear.Height = buttonClear.Height * 2;
			_signatureView.ClearLabel.LayoutParameters = buttonClear;
			_signatureView.RequestLayout();
			AddContentView(_signatureView, new ViewGroup.LayoutParams(
				ViewGroup.LayoutParams.MatchParent,
				ViewGroup.LayoutParams.MatchParent));

			// This layout is added as a second content view over the pad. A LinearLayout is
			// horizontal by default, so Save and Back sit side by side.
			var layout = new LinearLayout(this);
			_btnSave = new Button(this);
			_btnSave.Text = TextManager.Current.Get("App.General", "Save");
			_btnBack = new Button(this);
			_btnBack.Text = TextManager.Current.Get("App.General", "Back");
			layout.AddView(_btnSave, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));
			layout.AddView(_btnBack, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));
			AddContentView(layout, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));
		}

		protected override void OnResume()
		{
			base.OnResume();
			_btnSave.Click += OnSaveClicked;

			_btnBack.Click += OnBackClicked;
		}

		protected override void OnPause()
		{
			base.OnPause();
			_btnSave.Click -= OnSaveClicked;

			_btnBack.Click -= OnBackClicked;
		}

		void OnBackClicked(object sender, System.EventArgs evt)
		{
			Finish();
		}

		void OnSaveClicked(object sender, System.EventArgs evt)
		{
			// The image is taken with black strokes on a white background, matching the colors set
			// in OnCreate.
			var bitmap = _signatureView.GetImage(Color.Black, Color.White, true, false);
			byte[] data;
			using (var stream = new MemoryStream())
			{
				// Quality 100 is the top JPEG quality. The bytes are collected in memory and read
				// back by SignatureInfoActivity with GetByteArrayExtra("data").
				bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
				data = stream.ToArray();
			}
			
			var intent = new Intent();
			intent.PutExtra("data", data);
			
			SetResult(Result.Ok, intent);
			Finish();
		}
	}
}
