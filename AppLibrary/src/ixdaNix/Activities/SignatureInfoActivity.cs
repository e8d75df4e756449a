/*
 * Collects the signer's name and company for each signature rule in SignatureViewModel and opens
 * SignatureActivity to draw the signature. Rules are handled one at a time. SetupCurrentRule loads
 * contacts, shows the rule's person and pre-fills the fields. After a signature is saved or a rule
 * skipped, the view model reports whether more rules remain: if so the screen loops back to
 * SetupCurrentRule, otherwise it closes with Ok. A contact picker can fill both fields. Back and
 * Up always return Canceled.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;

using AppLibrary;
using AppLibrary.Localization;
using AppLibrary.NewDesign;
using ixdaNix.CustomViews;

namespace ixdaNix.Activities
{
	[Activity(Label = "SignatureInfoActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SignatureInfoActivity : BaseActivity
	{
		const int REQUEST_SIGNATURE = 10;
		const int REQUEST_CONTACT = 11;
		TextView _txtHeader;
		EditText _editUser;
		EditText _editCompany;
		DefaultButton _btnSign;
		DefaultButton _btnSkip;
		DefaultButton _btnContact;
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.layout_signature_info, QuestionResponseViewModel.Current.TextSign);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			_txtHeader = FindViewById<TextView>(Resource.Id.txtHeader);
			_editUser = FindViewById<EditText>(Resource.Id.inputUser);
			_editCompany = FindViewById<EditText>(Resource.Id.inputCompany);
			_btnSign = FindViewById<DefaultButton>(Resource.Id.btnSign);
			_btnSkip = FindViewById<DefaultButton>(Resource.Id.btnSkip);
			_btnContact = FindViewById<DefaultButton>(Resource.Id.btnContact);
			_btnContact.Text = TextManager.Current.Get("App.ChooseContact", "BtnSeeContacts");

			_editUser.Hint = SignatureViewModel.Current.TextUserName;
			_editCompany.Hint = SignatureViewModel.Current.TextCompany;
			_btnSign.Text = SignatureViewModel.Current.TextBtnSign;
			_btnSkip.Text = SignatureViewModel.Current.TextBtnSkip;


			if (SignatureViewModel.Current.CurrentRule != null)
			{
				// The skip button is shown only for rules that are not required.
				_btnSkip.Visibility = (!SignatureViewModel.Current.CurrentRule.Required) ? ViewStates.Visible : ViewStates.Gone;
				SetupCurrentRule();
			}
		}

		protected override void OnResume()
		{
			base.OnResume();

			_btnSign.Click += BtnSign_Click;
			_btnSkip.Click += BtnSkip_Click;
			_btnContact.Click += BtnContact_Click;
		}

		protected override void OnPause()
		{
			base.OnPause();

			_btnSign.Click -= BtnSign_Click;
			_btnSkip.Click -= BtnSkip_Click;
			_btnContact.Click -= BtnContact_Click;
		}

		void BtnSign_Click(object sender, System.EventArgs e)
		{
			// The name is mandatory; the company may be left blank.
			if (string.IsNullOrWhiteSpace(_editUser.Text))
			{
				ShowAlert(SignatureViewModel.Current.TextUserMandatory);
				return;
			}

			// Stored on the view model so SignatureActivity can show them as the pad's caption.
			SignatureViewModel.Current.CurrentName = _editUser.Text;
			SignatureViewModel.Current.CurrentCompany = _editCompany.Text;
			StartNewActivityForResult(typeof(SignatureActivity), REQUEST_SIGNATURE);
		}

		void BtnSkip_Click(object sender, System.EventArgs e)
		{
			// SkipRule returns whether another rule follows; the last skip closes the screen with
			// Ok just as a last signature does.
			var more = SignatureViewModel.Current.SkipRule();
			if (more)
			{
				SetupCurrentRule();
			}
			else
			{
				SetResult(Result.Ok);
				Finish();
			}
		}

		void BtnContact_Click(object sender, System.EventArgs e)
		{
			var args = new Bundle();
			// The "selectable" flag opens the contact list for picking; the choice comes back in
			// the "user" and "company" extras.
			args.PutBoolean("selectable", true);

			StartNewActivityForResult(typeof(ContactListActivity), REQUEST_CONTACT, args);
		}

		/// <summary>
		/// async void with a spinner: contacts load on a background thread, and the view updates
		/// after the await run once loading is done. The contact button appears only when contact
		/// persons exist.
		/// </summary>
		async void SetupCurrentRule()
		{
			StartSpinner();
			await Task.Run(() =>
			{
				return ContactViewModel.Current.LoadContacts(false);
			});

			_btnContact.Visibility = ContactViewModel.Current.HasContactPersons ? ViewStates.Visible : ViewStates.Gone;
			_txtHeader.Text = SignatureViewModel.Current.CurrentRule.Person;

			// For logged-in-user rules the fields are pre-filled from the login. Otherwise they
			// are cleared so the previous signer's entries do not carry over to the next rule.
			if (SignatureViewModel.Current.CurrentRule.AutoFillMode == AppLibrary.SignatatureRule.AutoFillModes.LoggedInUser)
			{
				_editUser.Text = LoginHelper.Current.User.Name;
				_editCompany.Text = LoginHelper.Current.User.CompanyName;
			}
			else
			{
				_editUser.Text = "";
				_editCompany.Text = "";
			}
			StopSpinner();
		}

		protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			switch (requestCode)
			{
				case REQUEST_SIGNATURE:
					if (resultCode == Result.Ok)
					{
						var img = data.GetByteArrayExtra("data");
						// Saves the drawn JPEG with the name and company currently in the fields.
						// The result says whether another rule still needs a signature.
						var more = await SignatureViewModel.Current.SaveSignature(_editUser.Text, _editCompany.Text, img);
						if (more)
						{
							SetupCurrentRule();
						}
						else
						{
							SetResult(Result.Ok);
							Finish();
						}
					}
					break;
				case REQUEST_CONTACT:
					if (resultCode == Result.Ok)
					{
						var username = data.GetStringExtra("user");
						_editUser.Text = username;

						var usercompany = data.GetStringExtra("company");
						_editCompany.Text = usercompany;
					}
					break;
			}
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			var id = item.ItemId;
			if (id == global::Android.Resource.Id.Home)
			{
				OnBackPressed();
			}

			return base.OnOptionsItemSelected(item);
		}

		public override void OnBackPressed()
		{
			// Canceled is returned whatever has been signed so far; CreateEditSchemeActivity then
			// only refreshes its menu and does not save.
			SetResult(Result.Canceled);
			Finish();
		}
	}
}
