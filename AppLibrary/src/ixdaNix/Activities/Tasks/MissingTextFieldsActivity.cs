/*
 * Screen that asks the user to fill the task fields MissingTaskTextFieldsViewModel reports as
 * missing, then saves them and moves on. Initialize awaits the view model and builds one input per
 * field: a text input, a two-tab choice for a checkbox, or a tag layout for a drop-down filled
 * from a searchable list. _fieldViews stays index-aligned with MissingFields, and both the save
 * handler and the tag picker depend on this. After a successful save it opens scheme selection or
 * the comment screen, then passes that screen's result on and finishes.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.NewDesign;
using AppLibrary.SignatatureRule;
using AppLibrary.ViewModels.NewArchitecture.Task;
using ixdaNix.CustomViews;
using ixdaNix.Fragments;
using Uri = Android.Net.Uri;

namespace ixdaNix.Activities.Tasks
{
    [Activity(Label = "")]
    public class MissingTextFieldsActivity : BaseActivity
    {
        private MissingTaskTextFieldsViewModel _viewModel;

        /// <summary>
        /// Parallel to _viewModel.MissingFields: entry i is the view for field i, or null for a
        /// field type with no case in BuildFields.
        /// </summary>
        private View[] _fieldViews;
        private LinearLayout _fieldContainer;
        private DefaultButton _saveButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.GeneralRecyclerView, MissingTaskTextFieldsViewModel.TextTitle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _fieldContainer = FindViewById<LinearLayout>(Resource.Id.container);
            _saveButton = FindViewById<DefaultButton>(Resource.Id.editButton);
            _saveButton.Text = GeneralTexts.TextSave;
            _viewModel = new MissingTaskTextFieldsViewModel();

            Initialize();
        }

        /// <summary>
        /// The spinner covers the view model's initialization. On a false result no fields are
        /// built, so _fieldViews stays null and the save handler returns at once.
        /// </summary>
        private async void Initialize()
        {
            StartSpinner();

            var initResult = await _viewModel.Initialize();

            if (initResult)
            {
                BuildFields();
            }


            StopSpinner();
        }

        private void BuildFields()
        {
            // Sized to every missing field, so the types without a case (Number, OrderList,
            // DropDownMulti) leave null slots at their index.
            _fieldViews = new View[_viewModel.MissingFields.Length];

            for (int i = 0; i < _viewModel.MissingFields.Length; i++)
            {
                var field = _viewModel.MissingFields[i];

                switch (field.Type)
                {
                    case TaskMultiFieldType.TextField:
                        var view = (TextInputLayout)LayoutInflater.Inflate(Resource.Layout.FormFieldText, _fieldContainer, false);

                        view.Hint = field.Name;
                        view.Tag = field.FieldId;
                        if (field.DefaultValue != null)
                        {
                            view.EditText.Text = field.DefaultValue;
                        }

                        var editText = view.FindViewById<AutoCompleteTextView>(Resource.Id.limitEditText);

                        _fieldContainer.AddView(view);
                        _fieldViews[i] = view;
                        break;
                    case TaskMultiFieldType.CheckBox:
                        var view2 = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.FormFieldTab, _fieldContainer, false);

                        view2.Tag = field.FieldId;
                        if (field.DefaultValue != null)
                        {
                            // A default of "1" selects tab 0, and any other default selects tab 1.
                            // SaveButton_Click maps this back, so tab 1 yields "0" and any other
                            // tab yields "1".
                            view2.FindViewById<TabLayout>(Resource.Id.tabs).SelectTab(field.DefaultValue.Equals("1") ? 0 : 1);
                        }

                        _fieldContainer.AddView(view2);
                        _fieldViews[i] = view2;
                        break;
                    case TaskMultiFieldType.DropDown:
                        // Drop-down fields use a tag layout whose add button opens the searchable
                        // picker in TagLayout_OnAddPressed.
                        var view3 = new TagViewLayout(this);
                        view3.OnAddPressed += TagLayout_OnAddPressed;
                        view3.Tag = field.FieldId;
                        _fieldContainer.AddView(view3);
                        _fieldViews[i] = view3;
                        break;
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Click is attached on resume and detached on pause, so repeated resumes do not stack
            // handlers and a paused screen cannot start a save.
            _saveButton.Click += SaveButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _saveButton.Click -= SaveButton_Click;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Returns true for every item, so the base class never sees menu selections.
            if (item.ItemId == Android.Resource.Id.Home) OnBackPressed();

            return true;
        }

        private void TagLayout_OnAddPressed(TagViewLayout<TagView> sender)
        {
            var tagLayout = sender as TagViewLayout;
            // The layout's position in _fieldViews identifies its field, which relies on the two
            // arrays staying index-aligned.
            var dataItems = _viewModel.MissingFields[Array.IndexOf(_fieldViews, tagLayout)].Options;
            
            // The data source receives the field's options along with the layout's current tags.
            var fragment = new SearchableListFragment(new SearchableTableViewDataSource(dataItems, tagLayout.Tags));
            fragment.Show(SupportFragmentManager, "");

            // The handler unsubscribes itself on its first call, so each add press applies exactly
            // one selection.
            Action<string[]> action = null;
            action = selected =>
            {
                fragment.OnFinished -= action;
                tagLayout.ReplaceTags(selected);
            };

            fragment.OnFinished += action;
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // Before initialization succeeds there are no field views, so a tap does nothing.
            if (_fieldViews == null) return;

            StartSpinner();
            
            // Holds one string per field in MissingFields order; slots for types without a case
            // stay null and go to Save that way.
            string[] result = new string[_viewModel.MissingFields.Length];

            for (int i = 0; i < _fieldViews.Length; i++)
            {
                var view = _fieldViews[i];
                var field = _viewModel.MissingFields[i];

                switch (field.Type)
                {
                    case TaskMultiFieldType.TextField:
                        result[i] = view.FindViewById<AutoCompleteTextView>(Resource.Id.limitEditText).Text;
                        break;
                    case TaskMultiFieldType.CheckBox:
                        var view2 = (LinearLayout)view;
                        result[i] = view2.FindViewById<TabLayout>(Resource.Id.tabs).SelectedTabPosition == 1 ? "0" : "1";
                        break;
                    case TaskMultiFieldType.DropDown:
                        result[i] = (view as TagViewLayout).TagsCommaSeparated;
                        break;
                }
            }

            var saveResult = await _viewModel.Save(result);

            // When the save fails, the user sees an error alert and stays on this screen with the
            // entered values.
            if (!saveResult)
            {
                ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextError);
                StopSpinner();
                return;
            }

            // The follow-up action and the comment model are fetched only after saving; both
            // branches pass the model's StatusId under the statusId key.
            var (action, commentModel) = await _viewModel.PrepareAndGetModel();

            switch (action)
            {
                // AutoClose leads to scheme selection; any other action opens the comment screen
                // with onlyComment set to false.
                case MissingTaskTextFieldsViewModel.ActionType.AutoClose:
                    var bundle = new Bundle();
                    bundle.PutInt("statusId", commentModel.StatusId);
                    StartNewActivityForResult(typeof(SelectSchemeFromTaskActivity), 0, bundle);
                    break;
                default:
                    var bundle2 = new Bundle();
                    bundle2.PutInt("statusId", commentModel.StatusId);
                    bundle2.PutBoolean("onlyComment", false);
                    StartNewActivityForResult(typeof(TaskCommentActivity), 0, bundle2);
                    break;
            }
            
            // The spinner stops once the next activity has been started, not when it returns.
            StopSpinner();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Whatever the request code, the child screen's result, including a cancel, is
            // forwarded to the caller and this screen closes.
            SetResult(resultCode);
            Finish();
        }
    }
}
