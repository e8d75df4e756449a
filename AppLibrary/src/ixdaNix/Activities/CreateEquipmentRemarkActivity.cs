/*
 * Collects a free-text remark for the current equipment and saves it with the current inspection
 * response, either locally or to the server. The save button offers the available save options, or
 * skips the choice when there is only one, and the chosen option decides the exit mode. Both save
 * paths write the remark into InspectionViewModel and finish with Result.Ok. Leaving through the
 * home button returns Result.Canceled, so the caller can tell the two apart.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Widget;
using AppLibrary;
using AppLibrary.NewDesign;
using ixdaNix.CustomViews;
using System;
using System.Linq;

namespace ixdaNix.Activities
{
    [Activity(Label = "CreateEquipmentRemarkActivity")]
    public class CreateEquipmentRemarkActivity : BaseActivity
    {
        private TextInputLayout _inputLayoutRemark;
        private EditText _txtRemark;
        private DefaultButton _btnSave;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_remark, InspectionViewModel.Current.TextRemark);
            EnableBackButton();
            _inputLayoutRemark = FindViewById<TextInputLayout>(Resource.Id.input_remark);
            _txtRemark = FindViewById<EditText>(Resource.Id.txtRemark);
            _btnSave = FindViewById<DefaultButton>(Resource.Id.btnSave);

            _inputLayoutRemark.Hint = InspectionViewModel.Current.TextRemark;
            _btnSave.Text = GeneralTexts.TextSave;

            // The field is prefilled only when the current equipment has responses, a remark
            // exists and an inspection task is set; the note shown comes from the response whose
            // TaskId matches that task's Id.
            if (InspectionViewModel.Current.CurrentEquipment != null && InspectionViewModel.Current.CurrentEquipment.CombinedTaskEquipmentResponses.Count > 0 
                && InspectionViewModel.Current.CurrentRemark != null && QuestionResponseViewModel.Current.EquipmentInspectionTask != null)
            {
                _inputLayoutRemark.EditText.Text = InspectionViewModel.Current.CurrentEquipment.CombinedTaskEquipmentResponses.Where(x => x.TaskId == QuestionResponseViewModel.Current.EquipmentInspectionTask.Id).FirstOrDefault().Note;
                _inputLayoutRemark.Hint = "";
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The handler is attached on resume and detached on pause, so each visible period
            // holds exactly one subscription and repeated resumes don't stack up save calls.
            _btnSave.Click += OnSaveRemark_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _btnSave.Click -= OnSaveRemark_Click;
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Canceled tells the starting activity that nothing was saved;
                    // EquipmentActivity acts only on Result.Ok.
                    SetResult(Result.Canceled);
                    Finish();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected void OnSaveRemark_Click(object sender, EventArgs e)
        {
            var options = QuestionResponseViewModel.Current.SaveOptionsForSavingInspection;

            // A single option needs no choice and is run as if list item 0 had been picked; with
            // several options, the list index the user taps reaches OnSaveOption_Clicked as
            // e.Which.
            if (options.Length == 1)
            {
                OnSaveOption_Clicked(null, new DialogClickEventArgs(0));
            }
            else
            {
                var alert = new AlertDialog.Builder(this)
                    .SetTitle(GeneralTexts.TextChooseAction);

                var arrayAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, options);

                alert.SetAdapter(arrayAdapter, OnSaveOption_Clicked);

                alert.Show();
            }
        }

        protected async void OnSaveOption_Clicked(object sender, DialogClickEventArgs e)
        {
            // SaveOptionSelect maps the picked index to an exit mode; any mode other than Local or
            // Server falls through the switch and leaves the activity open.
            var exitMode = QuestionResponseViewModel.Current.SaveOptionSelect(e.Which, true);

            switch (exitMode)
            {
                case ExitMode.Local:
                    StartSpinner();
                    // The remark text and the Done flag are written into the shared view models
                    // before the save call, and the spinner stays up for the whole await.
                    InspectionViewModel.Current.CurrentRemark = _txtRemark.Text;
                    InspectionViewModel.Current.CurrentResponse.Done = true;
                    await QuestionResponseViewModel.Current.SaveLocallyForInspection();
                    StopSpinner();
                    SetResult(Result.Ok);
                    Finish();
                    break;

                case ExitMode.Server:
                    // When a signature is required, the signature screen is started with request
                    // code 10 and this activity stays open without setting a result; the remark is
                    // not written on this path.
                    if (SignatureViewModel.Current.ShouldShowSignatureView)
                    {	
                        StartNewActivityForResult(typeof(SignatureInfoActivity), 10);                        
                    }
                    else
                    {
                        StartSpinner();
                        InspectionViewModel.Current.CurrentRemark = _txtRemark.Text;
                        InspectionViewModel.Current.CurrentResponse.Done = true;
                        await QuestionResponseViewModel.Current.SaveOnlineForInspection();
                        StopSpinner();
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
            }
        }
    }
}
