/*
 * A LinearLayout-based view where the user gives a location as typed text, a scanned barcode, a
 * marking on a drawing or a marking on a map, with the shared LocationModel.Current holding the
 * result. The constructor inflates the layout, sets the localized texts and calls Reload, which
 * refreshes icons, row visibility, the continue button and autocomplete suggestions from several
 * shared models. Handlers are attached in OnAttachedToWindow and removed in OnDetachedFromWindow,
 * so they fire only while the view is in a window. Barcode, drawing and map choices start
 * activities through the hosting BaseActivity with the REQUEST_ codes. Continue and Skip both end
 * in Continue_Clicked, which raises ContinueClick only when the model allows it.
 */
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using ixdaNix.Activities;
using ixdaNix.Activities.Cameras;
using ixdaNix.Activities.Documentation;
using ixdaNix.Activities.Drawings;
using System;
using AppLibrary;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewDesign;

namespace ixdaNix.CustomViews
{
    public class SetLocation : LinearLayout
    {
        /// <summary>
        /// Request codes passed to StartNewActivityForResult so that barcode, drawing and map
        /// results can be told apart; only REQUEST_BARCODE is const, so only it can be used as a
        /// switch case label.
        /// </summary>
        public const int REQUEST_BARCODE = 100;
        public static readonly int REQUEST_DRAWING = 200;
        public static readonly int REQUEST_MAP = 201;

        /// <summary>
        /// Raised by Continue_Clicked only when ViewModel.CanContinue is true; the Done button and
        /// the Skip text both lead here, so subscribers can tell them apart only by sender.
        /// </summary>
        public EventHandler ContinueClick;

        private Context _context;
        private AutoCompleteTextView _editPlacement;
        private ImageButton _imgBtnBarcode;
        private DefaultButton _btnDone;
        private TextView _txtSkip;
        private TextView _txtDrawing;
        private TextView _txtMap;
        private LinearLayout _containerDrawing;
        private LinearLayout _containerMap;
        private View _dividerDrawing;
        private View _dividerMap;
        private ImageView _accessoryDrawing;
        private ImageView _accessoryMap;
        private InputMethodManager _imm;

        /// <summary>
        /// Read once when the view is created, while Reload and the handlers mostly read
        /// LocationModel.Current directly, so the two refer to different objects if Current is
        /// replaced later.
        /// </summary>
        private AppLibrary.NewDesign.LocationModel ViewModel = AppLibrary.NewDesign.LocationModel.Current;

        public SetLocation(Context context, IAttributeSet attrs = null) : base(context, attrs)
        {
            // Inflating with this as root attaches the layout's children to this view, which the
            // FindViewById calls below depend on.
            Inflate(context, Resource.Layout.CustomView_SetLocation, this);
            _context = context;

            _editPlacement = FindViewById<AutoCompleteTextView>(Resource.Id.editPlacement);
            _imgBtnBarcode = FindViewById<ImageButton>(Resource.Id.imgBtnBarcode);
            _btnDone = FindViewById<DefaultButton>(Resource.Id.btnDone);
            _txtSkip = FindViewById<TextView>(Resource.Id.txtSkip);
            _txtDrawing = FindViewById<TextView>(Resource.Id.txtDrawing);
            _txtMap = FindViewById<TextView>(Resource.Id.txtMap);
            _containerDrawing = FindViewById<LinearLayout>(Resource.Id.containerDrawing);
            _containerMap = FindViewById<LinearLayout>(Resource.Id.containerMap);
            _dividerDrawing = FindViewById<View>(Resource.Id.dividerDrawing);
            _dividerMap = FindViewById<View>(Resource.Id.dividerMap);
            _accessoryDrawing = FindViewById<ImageView>(Resource.Id.accessoryDrawing);
            _accessoryMap = FindViewById<ImageView>(Resource.Id.accessoryMap);

            _editPlacement.Hint = ViewModel.TextWhereAreYou;
            _btnDone.Text = ViewModel.TextContinue;
            _txtSkip.Text = ViewModel.TextSkip;
            _txtDrawing.Text = ViewModel.TextMarkOnDrawing;
            _txtMap.Text = ViewModel.TextMarkOnMap;
            // Sets only the capitalize-sentences flag, so the keyboard starts each sentence with a
            // capital letter.
            _editPlacement.InputType = InputTypes.TextFlagCapSentences;
            // Initial visibility only; Reload, called at the end of the constructor, recomputes it
            // and also hides both rows when CreateFromDrawing is set.
            _containerDrawing.Visibility = _dividerDrawing.Visibility = ViewModel.HideDrawing ? ViewStates.Gone : ViewStates.Visible;
            _containerMap.Visibility = _dividerMap.Visibility = ViewModel.HideMap ? ViewStates.Gone : ViewStates.Visible;
            // Starts disabled; Reload enables it once ViewModel.HasData is true.
            _btnDone.SetEnabled(false);
            _imm = (InputMethodManager)context.GetSystemService(Context.InputMethodService);

            Reload();
        }

        /// <summary>
        /// Re-reads the shared models and brings the view in line with them; it can be called
        /// repeatedly, and each call builds a new autocomplete adapter.
        /// </summary>
        public void Reload()
        {
            // A MapMarkingId above zero counts as an existing map marking and shows the Accessory
            // icon; zero or below shows Add.
            if (LocationModel.Current.MapMarkingId > 0)
                _accessoryMap.SetImageResource(Resource.Drawable.Accessory);
            else
                _accessoryMap.SetImageResource(Resource.Drawable.Add);

            // The predefined-scheme case also shows Accessory, matching the first branch of
            // Drawing_Click, which opens that drawing read-only.
            if (LocationModel.Current.HasMarking || ((LocationModel.Current.Mode == PlacementMode.Scheme && QuestionResponseViewModel.Current.IsForPredefined)))
                _accessoryDrawing.SetImageResource(Resource.Drawable.Accessory);
            else
                _accessoryDrawing.SetImageResource(Resource.Drawable.Add);

            // When CreateFromDrawing is set, both the drawing and map rows and their dividers are
            // hidden regardless of the Hide flags.
            _containerDrawing.Visibility = _dividerDrawing.Visibility = ViewModel.HideDrawing || DrawingOverviewModel.Current.CreateFromDrawing ? ViewStates.Gone : ViewStates.Visible;
            _containerMap.Visibility = _dividerMap.Visibility = ViewModel.HideMap || DrawingOverviewModel.Current.CreateFromDrawing ? ViewStates.Gone : ViewStates.Visible;

            _btnDone.SetEnabled(ViewModel.HasData);

            // Prefills the text only when an existing record is being edited: old documentation,
            // an old scheme response, or a task opened for edit.
            if ((LocationModel.Current.Mode == PlacementMode.Documentation && DocumentationModel.Current.IsOld)
                || (LocationModel.Current.Mode == PlacementMode.Scheme && QuestionResponseViewModel.Current.IsOld)
                || (LocationModel.Current.Mode == PlacementMode.Task && TaskModel.Current.ForEdit))
                _editPlacement.Text = LocationModel.Current.Text;

            // A pending predefined location text wins over the prefill above and is set to null
            // after use, so it is applied by one Reload only; later calls keep whatever text is
            // current.
            if (!string.IsNullOrEmpty(PredefinedRegistrationModel.LocationText))
            {
                _editPlacement.Text = PredefinedRegistrationModel.LocationText;
                LocationModel.Current.Text = _editPlacement.Text;
                PredefinedRegistrationModel.LocationText = null;
                _btnDone.SetEnabled(ViewModel.HasData);
            }

            _imgBtnBarcode.Visibility = MenuItemModel.Current.AllowBarcodeAsLocation ? ViewStates.Visible : ViewStates.Gone;

            // Null autocompletion data becomes an empty array, giving an adapter with no
            // suggestions.
            var autoAdapter = new ArrayAdapter<string>(
                Context,
                Android.Resource.Layout.SimpleListItem1,
                AppLibrary.NewDesign.LocationModel.Current.AutoCompletionData ?? new string[0]);
            _editPlacement.Adapter = autoAdapter;

        }

        /// <summary>
        /// Each subscription here has a matching removal in OnDetachedFromWindow; adding one
        /// without the other would leave handlers attached across re-attachment and make them fire
        /// twice.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            _editPlacement.TextChanged += Placement_TextChanged;
            _imgBtnBarcode.Click += ImgBtnBarcodeOnClick;
            _editPlacement.EditorAction += OnDoneClicked;
            _btnDone.Click += Continue_Clicked;
            _txtSkip.Click += Continue_Clicked;
            _containerDrawing.Click += Drawing_Click;
            _containerMap.Click += Map_Click;
        }

        private void ImgBtnBarcodeOnClick(object sender, EventArgs eventArgs)
        {
            ((BaseActivity)_context).StartNewActivityForResult(typeof(BarcodeScanner), REQUEST_BARCODE, null);
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            _editPlacement.TextChanged -= Placement_TextChanged;
            _imgBtnBarcode.Click -= ImgBtnBarcodeOnClick;
            _editPlacement.EditorAction -= OnDoneClicked;
            _btnDone.Click -= Continue_Clicked;
            _txtSkip.Click -= Continue_Clicked;
            _containerDrawing.Click -= Drawing_Click;
            _containerMap.Click -= Map_Click;
        }

        /// <summary>
        /// Reacts only to the Done action, and only by hiding the keyboard when something has
        /// focus; it does not continue.
        /// </summary>
        private void OnDoneClicked(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Done)
                if (((BaseActivity)_context).Window.CurrentFocus != null)
                {
                    var imm = (InputMethodManager)_context.GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(((BaseActivity)_context).Window.CurrentFocus.WindowToken, 0);
                }
        }

        /// <summary>
        /// Writes the model directly as well as the field, because Placement_TextChanged, which
        /// would otherwise copy the text, is subscribed only while the view is attached.
        /// </summary>
        public void SetText(string text)
        {
            _editPlacement.Text = text;
            LocationModel.Current.Text = text;
            _btnDone.SetEnabled(ViewModel.HasData);
        }

        private void Placement_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The model follows every keystroke, so the continue button's enabled state always
            // matches the current text.
            LocationModel.Current.Text = e.Text.ToString();
            _btnDone.SetEnabled(ViewModel.HasData);
        }

        private void Drawing_Click(object sender, EventArgs e)
        {
            // Predefined scheme responses open DrawingActivity with editing disabled and without a
            // request code, so no result comes back for it.
            if (LocationModel.Current.Mode == PlacementMode.Scheme && QuestionResponseViewModel.Current.IsForPredefined)
            {
                Android.OS.Bundle bundle = new Android.OS.Bundle();
                bundle.PutBoolean("forScheme", false);
                bundle.PutBoolean("forPredefined", true);
                bundle.PutBoolean("forDocumentation", false);
                bundle.PutBoolean("disableEdit", true);
                ((BaseActivity)_context).StartNewActivity(typeof(DrawingActivity), bundle, false, false);
            }
            else if (LocationModel.Current.HasMarking && !DrawingOverviewModel.Current.CreateFromDrawing)
            {
                // An existing marking shows a list of sheet options instead of opening the drawing
                // directly; the tapped index goes to DrawingOptionPressed.
                var builder = new Android.App.AlertDialog.Builder(Context);
                var adapter = new ArrayAdapter(Context, Android.Resource.Layout.SimpleListItem1, LocationModel.Current.TextDrawingSheetTexts);
                builder.SetAdapter(adapter, (s, clickE) => DrawingOptionPressed(clickE.Which));

                var dialog = builder.Create();
                dialog.Show();
            }
            else
            {
                // With drawing folders the user first picks a drawing; otherwise DrawingActivity
                // opens directly, both under REQUEST_DRAWING.
                if (LocationModel.Current.HasDrawingFolders)
                    ((BaseActivity)_context).StartNewActivityForResult(typeof(SelectDrawingActivity), REQUEST_DRAWING, null);
                else
                    ((BaseActivity)_context).StartNewActivityForResult(typeof(DrawingActivity), REQUEST_DRAWING, null);
            }
        }

        /// <summary>
        /// The model turns the index into a three-way answer: null does nothing, true reopens the
        /// drawing, false deletes the marking and calls Reload so the icon goes back to Add.
        /// </summary>
        private void DrawingOptionPressed(int index)
        {
            var response = LocationModel.Current.DrawingOptionSelected(index);

            if (response.HasValue)
            {
                if (response.Value)
                    ((BaseActivity)_context).StartNewActivityForResult(typeof(DrawingActivity), REQUEST_DRAWING, null);
                else
                {
                    LocationModel.Current.DeleteMarking();
                    Reload();
                }
            }
        }

        /// <summary>
        /// Same pattern as Drawing_Click: an existing map marking shows an options list, otherwise
        /// DrawOnMapActivity opens under REQUEST_MAP.
        /// </summary>
        private void Map_Click(object sender, EventArgs e)
        {
            if (LocationModel.Current.HasMapMarking)
            {
                var builder = new Android.App.AlertDialog.Builder(Context);
                var adapter = new ArrayAdapter(Context, Android.Resource.Layout.SimpleListItem1, LocationModel.Current.TextMapSheetTexts);
                builder.SetAdapter(adapter, (s, clickE) => MapOptionPressed(clickE.Which));

                var dialog = builder.Create();
                dialog.Show();
            }
            else
                ((BaseActivity)_context).StartNewActivityForResult(typeof(DrawOnMapActivity), REQUEST_MAP, null);
        }

        /// <summary>
        /// Null does nothing, true reopens the map, false deletes the map marking and calls Reload
        /// to reset the icon.
        /// </summary>
        private void MapOptionPressed(int index)
        {
            var response = LocationModel.Current.MapOptionSelected(index);
            if (response.HasValue)
            {
                if (response.Value)
                    ((BaseActivity)_context).StartNewActivityForResult(typeof(DrawOnMapActivity), REQUEST_MAP, null);
                else
                {
                    LocationModel.Current.DeleteMapMarking();
                    Reload();
                }
            }
        }

        /// <summary>
        /// Shows the model's error text instead of continuing when CanContinue is false; the
        /// keyboard is hidden in both cases.
        /// </summary>
        private void Continue_Clicked(object sender, EventArgs e)
        {
            if (ViewModel.CanContinue)
                ContinueClick?.Invoke(sender, e);
            else
            {
                ((BaseActivity)_context).ShowAlert(ViewModel.TextError, ViewModel.Error);
            }

            if (((BaseActivity)_context).Window.CurrentFocus != null)
            {
                var imm = (InputMethodManager)_context.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(((BaseActivity)_context).Window.CurrentFocus.WindowToken, 0);
            }
        }
    }
}
