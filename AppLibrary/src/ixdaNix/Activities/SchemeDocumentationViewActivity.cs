/*
 * Hosts a DocumentationCreateEdit view that holds the documentation for a question, under the
 * title text TextDocOnQuestion. Every child activity result is passed on to that view through
 * OnResult, so the view can start its own child screens with this activity as host. The Up arrow
 * simply closes the screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary.Localization;
using AppLibrary.NewDesign;
using ixdaNix.CustomViews;

namespace ixdaNix.Activities
{
	[Activity(Label = "SchemeDocumentationViewActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class SchemeDocumentationViewActivity : BaseActivity
	{
		DocumentationCreateEdit _mCreateEditComponent;
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.layout_scheme_documentation_view, QuestionResponseViewModel.Current.TextDocOnQuestion);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			_mCreateEditComponent = FindViewById<DocumentationCreateEdit>(Resource.Id.documentationCreateEdit);
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			_mCreateEditComponent.OnResult(requestCode, resultCode, data);
		}

		/// <summary>
		/// Returning true without inflating anything leaves the options menu empty; the Up arrow
		/// still comes from the action bar.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			var id = item.ItemId;
			if (id == global::Android.Resource.Id.Home)
			{
				Finish();
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
