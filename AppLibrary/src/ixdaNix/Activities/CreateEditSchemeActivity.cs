/*
 * Runs the screen where the user answers a scheme's questions and saves the response. OnCreate
 * binds the views and starts Init. Init closes the screen when no scheme is selected; otherwise it
 * prepares location placement and builds an expandable list with an optional location section and
 * a question-list section. Pressing save picks an ExitMode, through a dialog when there are
 * several options. SaveAndExit may first go through a note prompt, an email screen or a signature
 * screen, storing the mode in _exitModeOnReturn so OnActivityResult can resume it. All response
 * state lives in shared singletons such as QuestionResponseViewModel.Current and
 * SchemeModel.Current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using ixdaNix.Adapters;
using ixdaNix.Adapters.ViewModels;
using ixdaNix.CustomViews;
using ixdaNix.Fragments.Schemes;
using AlertDialog = Android.App.AlertDialog;
using Path = Android.Graphics.Path;
using Result = Android.App.Result;

namespace ixdaNix.Activities
{
	using Task = System.Threading.Tasks.Task;
	[Activity(Label = "CreateEditSchemeActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class CreateEditSchemeActivity : BaseActivity
	{
		/// <summary>
		/// Request codes that tell child results apart in OnActivityResult. If one equalled
		/// SetLocation.REQUEST_DRAWING or REQUEST_MAP, both the switch and the trailing check there
		/// would handle the same result.
		/// </summary>
		const int REQUEST_SIGNATURE = 10;
		const int REQUEST_EQUIPMENT_REMARK = 20;
		const int REQUEST_EMAIL = 30;

		/// <summary>
		/// Save mode to resume once the signature or email screen returns Ok. Cancel means that on
		/// return only the menu is refreshed and nothing is saved.
		/// </summary>
		ExitMode _exitModeOnReturn;
		ProgressBar _topLoader;
		RecyclerView _recyclerView;
		LinearLayout _containerBtnSave;
		DefaultButton _btnSave;
		Space _spaceBtnSave;
		TextView _txtSchemeName;
		
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.layout_scheme_create_edit, SchemeModel.Current.TextTitle);
			_recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
			_topLoader = FindViewById<ProgressBar>(Resource.Id.topLoader);
			_containerBtnSave = FindViewById<LinearLayout>(Resource.Id.containerBtnSave);
			_btnSave = FindViewById<DefaultButton>(Resource.Id.btnSave);
			_spaceBtnSave = FindViewById<Space>(Resource.Id.spaceBtnSave);
			_txtSchemeName = FindViewById<TextView>(Resource.Id.txtSchemeName);
			
			_recyclerView.SetLayoutManager(new LinearLayoutManager(this));
			// A cache size of 0 keeps no off-screen rows bound, so rows scrolled back into view
			// are rebound from current state.
			_recyclerView.SetItemViewCacheSize(0);

			_btnSave.Text = SchemeModel.Current.TextSaveResponse;

			// The Up arrow arrives as Android.Resource.Id.Home and is routed to OnBackPressed, so
			// it follows the same save, delete or confirm rules.
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			Init();
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Sets the shared placement mode each time the screen comes to the front, before the
			// adapter reloads its location view.
			LocationModel.Current.Mode = PlacementMode.Scheme;

			// The adapter can still be null here, because Init sets it only after awaiting
			// LocationModel setup; the null-conditional calls then skip the reload.
			var adapter = _recyclerView.GetAdapter() as CreateEditSchemeAdapter;
			adapter?.ReloadLocationView();
			adapter?.ReloadSchemeListView();
			// Subscribing here and unsubscribing in OnPause keeps exactly one handler attached
			// while the screen is visible, so repeated resumes do not stack clicks.
			_btnSave.Click += BtnSave_Click;
			ShowHideSaveButton();
		}

		protected override void OnPause()
		{
			base.OnPause();
			_btnSave.Click -= BtnSave_Click;
		}

		/// <summary>
		/// This is async void, so OnCreate does not wait for it; the top loader stays visible and
		/// the list hidden until the adapter is built.
		/// </summary>
		async void Init()
		{
			// Without a selected scheme there is nothing to answer, so the screen closes before
			// touching any views that depend on it.
			if (SchemeModel.Current.SelectedScheme == null)
			{
				Finish();
				return;
			}

			_txtSchemeName.Text = SchemeModel.Current.SelectedScheme.Name;
			_topLoader.Visibility = ViewStates.Visible;
			_recyclerView.Visibility = ViewStates.Gone;
			
			await LocationModel.Current.Setup(PlacementMode.Scheme);
			var parents = new List<XamDroid.ExpandableRecyclerView.IParentObject>();
			var hasLocation = MenuItemModel.Current.HasDescription;

			// The location section is added only when the menu item has a description and the
			// scheme was not started from a task.
			if (hasLocation && SchemeModel.Current.Mode != SchemeMode.FromTask)
			{
				var locationParent = new global::ixdaNix.Adapters.ViewModels.AdapterParent
				{
					Title = LocationModel.Current.TextDescribeLocation,
					IconResource = Resource.Drawable.location_32,
					Expanded = true,
				};
				locationParent.ChildObjectList.Add(new CreateEditSchemeViewModel
				{
					Type = CreateEditSchemeViewModel.ViewModelType.Location
				});
				parents.Add(locationParent);
			}
			
			var questionsParent = new ixdaNix.Adapters.ViewModels.AdapterParent { Title = SchemeModel.Current.TextAnswerQuestions, IconResource = Resource.Drawable.answer_32 };
			questionsParent.ChildObjectList.Add(new CreateEditSchemeViewModel { Type = CreateEditSchemeViewModel.ViewModelType.QuestionList });
			parents.Add(questionsParent);

			var adapter = new CreateEditSchemeAdapter(this, parents);
			adapter.AllowOnlyOneExpanded = true;

			_recyclerView.SetAdapter(adapter);
			// Uses the same condition as the location section, so these expand and enable calls
			// only run when that extra parent is in the list. For a new response (IsOld false) the
			// parent at index 2 is also disabled.
			if (hasLocation && SchemeModel.Current.Mode != SchemeMode.FromTask)
			{
				adapter.ExpandParent(2);
				if (!QuestionResponseViewModel.Current.IsOld)
				{
					adapter.SetEnabled(false, 2);
				}
				else
				{
					adapter.ExpandParent(2);
				}
			}

			_topLoader.Visibility = ViewStates.Gone;
			_recyclerView.Visibility = ViewStates.Visible;
		}

		public void ShowHideSaveButton()
		{
			// The save bar and its spacer are both shown only once the response header has
			// answers.
			_containerBtnSave.Visibility = _spaceBtnSave.Visibility = QuestionResponseViewModel.Current.HeaderHasResponses ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// With more than one save option the user picks from a list, and the tapped index goes to
		/// SaveOptionSelect, which maps it to an ExitMode. With zero or one option, index 0 is used
		/// without a dialog.
		/// </summary>
		async void BtnSave_Click(object sender, EventArgs e)
		{
			var items = QuestionResponseViewModel.Current.SaveOptions;

			if (items.Count() > 1)
			{
				var builder = new AlertDialog.Builder(this);
				var itemsAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, items);

				builder.SetAdapter(itemsAdapter, async (s, clickE) =>
				{
					await SaveAndExit(QuestionResponseViewModel.Current.SaveOptionSelect(clickE.Which));
				});

				AlertDialog diag = builder.Create();
				diag.Show();
			}
			else
			{
				await SaveAndExit(QuestionResponseViewModel.Current.SaveOptionSelect(0));
			}
		}

		/// <summary>
		/// Cancel does nothing. The note mode asks for text, stores it, then reruns the save-option
		/// step. ShowInspectionNote opens the remark screen, and its Ok result closes this screen.
		/// Every other mode goes through the email and signature checks before the actual local or
		/// online save.
		/// </summary>
		async Task SaveAndExit(ExitMode savemode)
		{
			if (savemode != ExitMode.Cancel)
			{
				if (savemode == ExitMode.AddEquipmentAdministrationInspectionNote)
				{
					ShowTextAlert("Note", (texts) =>
					{
						QuestionResponseViewModel.Current.EquipmentAdministrationAddNote(texts[0]);
						BtnSave_Click(null, null);
					});
				}
				else if(savemode == ExitMode.ShowInspectionNote)
				{
					StartSpinner();
					// A first PredefinedData value above 0 marks a response tied to predefined
					// data. The static ShouldUpdate flags are then set so the drawing selection
					// and scheme list refresh.
					var forPredefined = QuestionResponseViewModel.Current.PredefinedData.Item1 > 0;

					if (forPredefined)
					{
						SelectDrawingActivity.ShouldUpdate = true;
						SchemeListFragment.ShouldUpdate = true;
					}
					StopSpinner();
					StartActivityForResult(typeof(CreateEquipmentRemarkActivity), REQUEST_EQUIPMENT_REMARK);
				}
				else
				{
					// The email prompt appears only when all three conditions hold. Yes stores the
					// mode and opens SendMailActivity; an Ok result resumes SaveAndExit. No turns
					// the prompt off for the header and retries, which then falls through to the
					// signature or save branch.
					if (SchemeModel.Current.SelectedScheme.AssignRecipientsWhenAnswered && QuestionResponseViewModel.Current.AllQuestionsAnswered && QuestionResponseViewModel.Current.ShouldShowEmailPrompt)
					{
						ShowConfirm(GeneralTexts.TextInfo, SchemeModel.TextAlertSendEmail, GeneralTexts.TextYes, GeneralTexts.TextNo,                         (sender, e) =>
						{
							_exitModeOnReturn = savemode;
							var args = new Bundle();
							args.PutBoolean("for_new_response", true);
							StartNewActivityForResult(typeof(SendMailActivity), REQUEST_EMAIL, args);
						}, 
						async (sender, e) =>
						{
							QuestionResponseViewModel.Current.TurnOffEmailPromptForHeader("");
							await SaveAndExit(savemode);
						}, false);
					}
					else if (SignatureViewModel.Current.ShouldShowSignatureView)
					{
						// SignatureInfoActivity returning Ok reruns SaveAndExit with this mode.
						// Because the checks are repeated, the save itself runs only once
						// ShouldShowSignatureView is false.
						_exitModeOnReturn = savemode;
						StartNewActivityForResult(typeof(SignatureInfoActivity), REQUEST_SIGNATURE);
					}
					else
					{
						StartSpinner();
						var forPredefined = QuestionResponseViewModel.Current.PredefinedData.Item1 > 0;
						if (savemode == ExitMode.Local)
						{
							await QuestionResponseViewModel.Current.SaveLocally();
							if (forPredefined)
							{
								SelectDrawingActivity.ShouldUpdate = true;
								SchemeListFragment.ShouldUpdate = true;
							}
						}
						else
						{
							// The progress handler is attached only for the duration of
							// SaveOnline, so upload messages reach this screen's progress display
							// while uploading.
							QuestionResponseViewModel.Current.OnUploadState += OnUploadState;
							await QuestionResponseViewModel.Current.SaveOnline();
							// Online saves always flag the scheme list for refresh; local saves do
							// so only for predefined data.
							SchemeListFragment.ShouldUpdate = true;
							if (forPredefined)
							{
								SelectDrawingActivity.ShouldUpdate = true;
								SchemeListFragment.ShouldUpdate = true;
							}
							QuestionResponseViewModel.Current.OnUploadState -= OnUploadState;
						}

						DocumentationModel.Current.CleanUp();
						StopSpinner();
						// Ok tells the caller the response was saved; every save path ends by
						// closing this screen.
						SetResult(Result.Ok);
						Finish();
					}
				}
			}
		}

		/// <summary>
		/// Forwards each upload message's progress, title and text to the base activity's progress
		/// display.
		/// </summary>
		void OnUploadState(UploadMessage obj)
		{
			SetProgress(obj.Progress, obj.Title, obj.Message);
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.scheme_create_edit, menu);

			// Menu items are hidden per scheme. Default answer is hidden when not allowed,
			// signature when the scheme locks on signature or none remain, and further details
			// when every scheme field value is blank.
			if (!SchemeModel.Current.ShouldShowDefaultAnswerIconForScheme)
			{
				menu.FindItem(Resource.Id.defaultAnswer).SetVisible(false);
			}

			if (SchemeModel.Current.LockOnSignature || !SignatureViewModel.Current.HasRemainingSignatures)
			{
				menu.FindItem(Resource.Id.signature).SetVisible(false);
			}

			if (SchemeModel.Current.SelectedScheme.SchemeFieldValues.Count(x => !string.IsNullOrWhiteSpace(x.Value)) == 0)
			{
				menu.FindItem(Resource.Id.schemeFurther).SetVisible(false);
			}

			return true;
		}
		
		/// <summary>
		/// Default answer fills in defaults, reloads the question list, hides itself and shows the
		/// save bar directly. Signature sets the mode to Cancel, so its return only refreshes the
		/// menu through InvalidateOptionsMenu.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			var id = item.ItemId;
			switch (id)
			{
				case global::Android.Resource.Id.Home:
					OnBackPressed();
					break;
				case Resource.Id.defaultAnswer:
					QuestionResponseViewModel.Current.AnswerWithDefaultValue();
					(_recyclerView.GetAdapter() as CreateEditSchemeAdapter)?.QuestionListView?.Reload();
					item.SetVisible(false);
					_containerBtnSave.Visibility = _spaceBtnSave.Visibility = ViewStates.Visible;
					break;
				case Resource.Id.signature:
					_exitModeOnReturn = ExitMode.Cancel;
					StartNewActivityForResult(typeof(SignatureInfoActivity), REQUEST_SIGNATURE);
					break;
				case Resource.Id.schemeFurther:
					StartNewActivity(typeof(SchemeFurtherDetailsActivity), null, false, false);
					break;
			}
			
			return base.OnOptionsItemSelected(item);
		}

		/// <summary>
		/// Back has three outcomes. With nothing new to save it cleans up and closes without a
		/// result. If the header has responses it asks before deleting the header and returning
		/// Canceled; No leaves the screen open. Otherwise it deletes the header silently and
		/// returns Canceled.
		/// </summary>
		public override async void OnBackPressed()
		{
			if (QuestionResponseViewModel.Current.CanSave && !QuestionResponseViewModel.Current.HasNewResponses)
			{
				QuestionResponseViewModel.Current.ExitLogEntryModeIfNeeded();
				QuestionResponseViewModel.Current.CleanUp(!QuestionResponseViewModel.Current.InInspectionMode);
				Finish();
			}else if (QuestionResponseViewModel.Current.HeaderHasResponses)
			{
				ShowConfirm(DocumentationModel.Current.TextAlertInfo, DocumentationModel.Current.TextAlertAbort, GeneralTexts.TextYes, GeneralTexts.TextNo, async (a, b) =>
				{
					QuestionResponseViewModel.Current.ExitLogEntryModeIfNeeded();
					await QuestionResponseViewModel.Current.DeleteHeader();
					SetResult(Result.Canceled);
					Finish();
				}, null, true);
			}
			else
			{
				
				QuestionResponseViewModel.Current.ExitLogEntryModeIfNeeded();
				await QuestionResponseViewModel.Current.DeleteHeader();
				SetResult(Result.Canceled);
				Finish();
			}
		}

		protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			switch (requestCode)
			{
				// A barcode scanned from the location view comes back in the "data" extra and is
				// written into that view.
				case ixdaNix.CustomViews.SetLocation.REQUEST_BARCODE:
					if (resultCode == Result.Ok)
					{
						string value = data.GetStringExtra("data");
						(_recyclerView.GetAdapter() as CreateEditSchemeAdapter)?.LocationView.SetText(value);
					}
					break;
				case REQUEST_SIGNATURE:
					if (resultCode == Result.Ok && _exitModeOnReturn != ExitMode.Cancel)
					{
						await SaveAndExit(_exitModeOnReturn);
					}
					else
					{
						// Reached after a signature started from the menu, or when signing was not
						// completed. The menu is rebuilt so the signature item's visibility
						// reflects the remaining signatures.
						InvalidateOptionsMenu();
					}
					break;
				case REQUEST_EQUIPMENT_REMARK:
					if (resultCode == Result.Ok)
					{
						SetResult(Result.Ok);
						Finish();
					}
					break;
				case REQUEST_EMAIL:
					if (resultCode == Result.Ok && _exitModeOnReturn != ExitMode.Cancel)
					{
						await SaveAndExit(_exitModeOnReturn);
					}
					break;
			}

			// An Ok result from the drawing or map picker continues the location step as if its
			// continue button had been tapped.
			if (requestCode == SetLocation.REQUEST_DRAWING || requestCode == SetLocation.REQUEST_MAP)
			{
				if (resultCode == Result.Ok)
				{
					(_recyclerView.GetAdapter() as CreateEditSchemeAdapter)?.LocationView_ContinueClick(null, null);
				}
			}
		}
	}
}
