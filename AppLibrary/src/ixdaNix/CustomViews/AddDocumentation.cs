/*
 * Adds documentation through one of two screens started for result, the documentation screen or
 * the camera, and shows the total count of images, sketches and sounds from DocumentationModel on
 * the add button. Init must run before a button is tapped, because both click handlers start the
 * screen through _activity. After either screen returns, OnActivityResult only redraws the count;
 * it looks at neither the request code nor the result.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AppLibrary.NewDesign;
using ixdaNix.Activities;

namespace ixdaNix.CustomViews
{
    /// <summary>
    /// Button row that adds documentation to the task or comment whose documentation
    /// DocumentationModel holds: the documentation screen, or straight to the camera. The host
    /// activity forwards its results to OnActivityResult.
    /// </summary>
    public class AddDocumentation : LinearLayout
    {
        public enum AddDocumentationMode
        {
            Task,
            TaskComment
        }

        /// <summary>
        /// Request codes the host receives in its own result callback before forwarding the result
        /// here.
        /// </summary>
        const int REQUEST_DOCUMENTATION = 20;
        const int REQUEST_CAMERA = 21;

        readonly Button _btnAdd;
        readonly Button _btnCamera;
        BaseActivity _activity;

        public bool ShowCameraQuickButton
        {
            get { return _btnCamera.Visibility == ViewStates.Visible; }
            set { _btnCamera.Visibility = value ? ViewStates.Visible : ViewStates.Gone; }
        }

        public AddDocumentation(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Inflate(context, Resource.Layout._AddDocumentation, this);

            _btnAdd = FindViewById<Button>(Resource.Id.btn_add_documentation);
            _btnCamera = FindViewById<Button>(Resource.Id.btn_camera_quick);
            _btnCamera.Text = DocumentationModel.Current.TextAddAPhoto;

            _btnAdd.Click += (sender, e) => _activity.StartNewActivityForResult(typeof(SchemeDocumentationViewActivity), REQUEST_DOCUMENTATION);
            _btnCamera.Click += (sender, e) => _activity.StartNewActivityForResult(typeof(CameraViewActivity), REQUEST_CAMERA);
        }

        public void Init(BaseActivity activity, AddDocumentationMode mode)
        {
            _activity = activity;
            UpdateText();
        }

        public Task OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            UpdateText();
            return Task.CompletedTask;
        }

        void UpdateText()
        {
            var count = DocumentationModel.Current.ImageCount + DocumentationModel.Current.SketchCount + DocumentationModel.Current.SoundCount;
            // Example: 2 images, 1 sketch and no sounds give the add text followed by " (3)"; a
            // count of 0 shows the text alone.
            _btnAdd.Text = DocumentationModel.Current.TextAddDocumentation + (count > 0 ? $" ({count})" : "");
        }
    }
}
