/*
 * Creates its own SendMailModel, initializes it asynchronously and fills the subject from it. The
 * send button handler, attached only while resumed, parses and validates the recipients through
 * the model and then takes the first matching route: the for_new_response flag, a report held by
 * the model, or a mail composed in a chosen mail app. Both Home and Back end the screen with
 * Canceled.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using AppLibrary.NewDesign;
using ixdaNix.CustomViews;

namespace ixdaNix.Activities
{
    /// <summary>
    /// Takes the recipients of a mail. A downloaded file is attached to a mail sent from the device,
    /// reports are mailed by the server, and with the "for_new_response" extra the addresses are
    /// stored on the scheme response being saved and Ok is returned.
    /// </summary>
    [Activity(Label = "SendMailActivity")]
    public class SendMailActivity : BaseActivity
    {
        private SendMailModel _viewModel;
        private EditText _editRecipients, _editSubject, _editMessage;
        private DefaultButton _btnSend;
        private bool _forNewResponse;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivitySendMail, SendMailModel.TextTitle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Read before the views are set up, because it decides the button text and whether the
            // subject and message fields are shown.
            _forNewResponse = Intent.GetBooleanExtra("for_new_response", false);
            _viewModel = new SendMailModel();

            _editRecipients = FindViewById<EditText>(Resource.Id.edittext_mailaddress);
            _editSubject = FindViewById<EditText>(Resource.Id.edittext_subject);
            _editMessage = FindViewById<EditText>(Resource.Id.edittext_message);
            _btnSend = FindViewById<DefaultButton>(Resource.Id.btn_send);

            _editRecipients.Hint = SendMailModel.TextRecipients;
            _editSubject.Hint = SendMailModel.TextSubject;
            _editMessage.Hint = SendMailModel.TextMessage;
            _btnSend.Text = _forNewResponse ? GeneralTexts.TextSave : GeneralTexts.TextSend;

            // Field visibility and the default subject are set only after initialization, since
            // FileName comes from the initialized model. A null FileName leaves the subject empty.
            await _viewModel.Initialize();

            // A response only needs the addresses; the server sends the mail when it is uploaded.
            _editSubject.Visibility = _editMessage.Visibility = _forNewResponse ? ViewStates.Gone : ViewStates.Visible;
            _editSubject.Text = _viewModel.FileName ?? "";
        }

        protected override void OnResume()
        {
            base.OnResume();
            _btnSend.Click += BtnSend_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _btnSend.Click -= BtnSend_Click;
        }

        private async void BtnSend_Click(object sender, EventArgs e)
        {
            // If AreValid rejects the parsed list, nothing is stored or sent and the invalid-email
            // alert shows.
            List<string> recipients = _viewModel.ParseRecipients(_editRecipients.Text);
            if (!_viewModel.AreValid(recipients))
            {
                ShowAlert(GeneralTexts.TextError, SendMailModel.TextInvalidEmail);
                return;
            }

            // A new response takes precedence over a report or a file. The addresses are only
            // stored through the model, and Ok tells the caller to go on saving.
            if (_forNewResponse)
            {
                _viewModel.SetResponseRecipients(recipients);
                SetResult(Result.Ok);
                Finish();
            }
            else if (_viewModel.HasReport)
            {
                // Server route. The spinner covers the request. On success, dismissing the alert
                // closes the screen; on failure the screen stays open with the entered text for
                // another try.
                StartSpinner();
                bool sent = await _viewModel.SendReport(recipients, _editSubject.Text, _editMessage.Text);
                StopSpinner();
                if (sent)
                {
                    ShowAlert(SendMailModel.TextSent, Finish);
                }
                else
                {
                    ShowAlert(GeneralTexts.TextError, SendMailModel.TextNotSent);
                }
            }
            else
            {
                // Device route. The rfc822 type limits the chooser to mail apps, and the addresses
                // are passed as a string array, the form ExtraEmail takes.
                var intent = new Intent(Intent.ActionSend);
                intent.SetType("message/rfc822");
                intent.PutExtra(Intent.ExtraEmail, recipients.ToArray());
                intent.PutExtra(Intent.ExtraSubject, _editSubject.Text);
                intent.PutExtra(Intent.ExtraText, _editMessage.Text);
                if (_viewModel.HasFile)
                {
                    // The attachment is shared as a FileProvider content URI with a read grant,
                    // the same way OpenReport shares PDFs.
                    var file = new Java.IO.File(_viewModel.FilePath);
                    file.SetReadable(true);
                    intent.PutExtra(Intent.ExtraStream, FileProvider.GetUriForFile(this, "dk.melrotia.branovik.fileprovider", file));
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                }
                StartActivity(Intent.CreateChooser(intent, SendMailModel.TextTitle));
                // The screen finishes right after launching the chooser, so it never learns
                // whether the mail was actually sent.
                Finish();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Home goes through OnBackPressed, so both exits report Canceled.
                OnBackPressed();
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            SetResult(Result.Canceled);
            Finish();
        }
    }
}
