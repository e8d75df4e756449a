/*
 * Handles an intent carrying a project id: it shows a spinner, asks UrlSchemeHandler what the id
 * resolves to, and then either opens screens or shows an alert that closes this activity. OnCreate
 * only reads and checks the intent. HandleIdQuery runs asynchronously after OnCreate has returned.
 * For project outcomes, LoginActivity is started first with ClearTop and SingleTop, and the
 * further screens are started after it, in order.
 */
namespace ixdaNix.Activities
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;
    using ixdaNix.Activities.Tasks;

    using AppLibrary.Service;
    using AppLibrary.Util;

    [Activity(Name = "dk.melrotia.branovik.ixdaNix.Activities.ExternalntentActivity")]
    [IntentFilter(new[] { PROJECT_INFO_KEY }, Categories = new[] { Android.Content.Intent.CategoryDefault })]
    public class ExternalntentActivity : BaseActivity
    {
        // Shared by the intent filter and the action check in OnCreate, so both must hold the same
        // string.
        const string PROJECT_INFO_KEY = "dk.branovik.SHOW_PROJECT_INFO";
        const string PROJECT_ID_KEY = "PROJECT_ID";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Spinner, "");
            if (this.Intent.Action.Equals(PROJECT_INFO_KEY))
            {
                // The extra is read as a string, so an id sent as an int extra arrives here as
                // null.
                string id = this.Intent.GetStringExtra(PROJECT_ID_KEY);
                // Without an id no lookup is made and the activity closes at once.
                if(id == null)
                {
                    this.Finish();
                    return;
                }
                this.HandleIdQuery(id);
            }
        }

        // This is async void, so OnCreate returns before the lookup finishes and the spinner stays
        // visible meanwhile.
        async void HandleIdQuery(string id)
        {
            this.StartSpinner();

            var result = await UrlSchemeHandler.HandleProjectIdQuery(id);

            switch (result)
            {
                case UrlSchemeHandler.ActionType.OpenAppFunctions:
                    var appFunctionsLoginIntent = new Intent(this, typeof(LoginActivity));
                    // ClearTop brings an existing LoginActivity to the front and removes the
                    // activities above it, and SingleTop reuses that instance instead of creating
                    // a new one.
                    appFunctionsLoginIntent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    StartActivity(appFunctionsLoginIntent);
                    StartNewActivity(typeof(ProjectActivity));
                    StartNewActivity(typeof(AppFunctionActivity));
                    break;
                case UrlSchemeHandler.ActionType.OpenProject:
                    var projectLoginIntent = new Intent(this, typeof(LoginActivity));
                    projectLoginIntent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    StartActivity(projectLoginIntent);
                    StartNewActivity(typeof(ProjectActivity));
                    break;
                // Opening a task skips the login reset and starts only the task view.
                case UrlSchemeHandler.ActionType.OpenTask:
                    StartNewActivity(typeof(TaskViewActivity));
                    break;
                // Each failure outcome shows its own alert text, and its button closes this
                // activity.
                case UrlSchemeHandler.ActionType.NotFound:
                    ShowAlert(UrlSchemeHandler.AlertNotFound, () =>
                    {
                        Finish();
                    });
                    break;
                case UrlSchemeHandler.ActionType.NoAction:
                    ShowAlert(UrlSchemeHandler.AlertNoAction, () =>
                    {
                        Finish();
                    });
                    break;
                case UrlSchemeHandler.ActionType.NoAccess:
                    ShowAlert(UrlSchemeHandler.AlertNoAccess, () =>
                    {
                        Finish();
                    });
                    break;
            }

            // This runs for every outcome, including the alert cases, where the alert stays open
            // after the spinner stops.
            this.StopSpinner();
        }

        // Returns true without inflating any items.
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }
    }

}
