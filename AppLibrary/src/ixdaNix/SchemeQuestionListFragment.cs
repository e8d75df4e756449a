/*
 * A list fragment that shows scheme questions in one of two modes through
 * SchemeQuestionListAdapter. Clicks on a question or a response select it in the shared scheme and
 * response models, then open QuestionResponseActivity or show an alert. The host activity has to
 * be a BaseActivity, because every navigation casts Context to it.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary.Model;
using ixdaNix.Activities;
using System.Linq;
using AppLibrary.NewDesign;

namespace ixdaNix
{
    public class SchemeQuestionListFragment : Fragment
    {
        private Modes _mode;
        private RecyclerView _recyclerView;
        private SchemeQuestionListAdapter _adapter;

        /// <summary>
        /// Valid only after OnCreateView has created the adapter.
        /// </summary>
        public int BadgeCount => _adapter.BadgeCount;

        /// <summary>
        /// Needed when the system re-creates the fragment; the mode then comes from Arguments.
        /// </summary>
        public SchemeQuestionListFragment()
        {
        }

        public SchemeQuestionListFragment(Modes mode)
        {
            _mode = mode;
            var args = new Bundle();
            // Stored as an int in Arguments so it survives re-creation, and read back in
            // OnCreateView.
            args.PutInt("mode", (int)mode);
            Arguments = args;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (Arguments != null)
                _mode = (Modes)Arguments.GetInt("mode", (int)_mode);
            View view = inflater.Inflate(Resource.Layout.fragment_scheme_responses, container, false);
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _adapter = new SchemeQuestionListAdapter(Context, _mode);
            _recyclerView.SetAdapter(_adapter);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            _adapter.OnQuestionClick += OnQuestionClick;
            _adapter.OnResponseClick += OnResponseClick;
        }

        public override void OnPause()
        {
            base.OnPause();
            _adapter.OnQuestionClick -= OnQuestionClick;
            _adapter.OnResponseClick -= OnResponseClick;
        }

        /// <summary>
        /// Null-conditional, so it is harmless before the view exists.
        /// </summary>
        public void Reload()
        {
            _adapter?.NotifyDataSetChanged();
            _recyclerView?.RequestLayout();
        }

        private void OnQuestionClick(object sender, int questionId)
        {
            SchemeModel.Current.SelectQuestion(questionId);
            // For single-answer questions that already have a response, the first existing
            // response is opened instead of starting another one.
            if (!SchemeModel.Current.CurrentQuestion.AllowMultipleAnswers)
            {
                var responses = QuestionResponseViewModel.Current.ResponsesForQuestionId(questionId);
                if (responses.Count > 0)
                {
                    OnResponseClick(null, responses.FirstOrDefault().Id);
                    return;
                }
            }

            ((BaseActivity)Context).StartNewActivity(typeof(QuestionResponseActivity));
        }

        private void OnResponseClick(object sender, int responseId)
        {
            var resp = QuestionResponseViewModel.Current.ResponseById(responseId);
            // Editing is allowed when server-side editing is enabled or the response has not
            // reached the server (ServerId 0). The second argument of SelectResponse tells whether
            // it is already on the server.
            if (QuestionResponseViewModel.Current.CanEditSchemeHeadersOnServer || QuestionResponseViewModel.Current.ResponseById(resp.Id).ServerId == 0)
            {
                QuestionResponseViewModel.Current.SelectResponse(responseId, QuestionResponseViewModel.Current.ResponseById(resp.Id).ServerId != 0);
                ((BaseActivity)Context).StartNewActivity(typeof(QuestionResponseActivity));
            }
            else
            {
                ((BaseActivity)Context).ShowAlert(QuestionResponseViewModel.Current.TextQuestionAlreadyOnline);
            }
        }

        public enum Modes
        {
            Unanswered,
            Answered
        }
    }
}
