/*
 * Lets the user delete the current equipment with an optional comment. The delete button hands the
 * comment and a callback to InspectionViewModel.DeleteEquipment. On success the activity returns
 * Result.Ok with a "deleted" extra so the caller can close as well; on failure it shows an error
 * and stays open.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Widget;
using AppLibrary;
using AppLibrary.Localization;
using AppLibrary.NewDesign;
using ixdaNix.CustomViews;
using System;

namespace ixdaNix.Activities
{
    [Activity(Label = "DeleteEquipmentActivity")]
    public class DeleteEquipmentActivity : BaseActivity
    {
        TextInputLayout mInputLayoutComment;
        EditText mTxtComment;
        DefaultButton mBtnDelete;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_delete, InspectionViewModel.Current.TextDeleteEquipment);
            EnableBackButton();

            mInputLayoutComment = FindViewById<TextInputLayout>(Resource.Id.input_Comment);
            mTxtComment = FindViewById<EditText>(Resource.Id.txtComment);
            mBtnDelete = FindViewById<DefaultButton>(Resource.Id.btnDelete);

            mInputLayoutComment.Hint = InspectionViewModel.Current.TextCommentOnDeletion;
            mBtnDelete.Text = GeneralTexts.TextDelete;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Subscribed on resume and removed on pause, so the button reacts only while the
            // activity is in the foreground and never holds two subscriptions.
            mBtnDelete.Click += BtnDelete_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            mBtnDelete.Click -= BtnDelete_Click;
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void BtnDelete_Click(object sender, EventArgs e)
        {
            // The spinner stays up until OnEquipmentDeleted runs, which stops it on both outcomes.
            StartSpinner();            

            InspectionViewModel.Current.DeleteEquipment(mTxtComment.Text, OnEquipmentDeleted);
        }

        protected void OnEquipmentDeleted(bool result)
        {
            // The callback may arrive off the UI thread, so all view work and Finish are posted to
            // it.
            RunOnUiThread(() =>
            {
                StopSpinner();
                if(result)
                {
                    var intent = new Intent();
                    // EquipmentActivity checks this extra for REQUEST_DELETE and finishes only
                    // when it is true.
                    intent.PutExtra("deleted", true);
                    SetResult(Result.Ok, intent);
                    Finish();
                }
                else
                {
                    ShowAlert(TextManager.Current.Get("App.General", "Error"), TextManager.Current.Get("App.Inspection", "CouldNotDelete"));
                }
            });            
        }
    }
}
