/*
 * The generic layout keeps one tag view per tag in a container and reads the texts back in child
 * order through ITagView. Subclasses only say how to create a tag view. TagViewLayout fills T with
 * TagView and always shows the header.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace ixdaNix.CustomViews
{
    /// <summary>
    /// A row of tags, optionally under a title with an add button that raises OnAddPressed.
    /// </summary>
    public abstract class TagViewLayout<T> : LinearLayout where T : View, ITagView
    {
        readonly TextView _title;
        readonly LinearLayout _tagContainer;

        public event Action<TagViewLayout<T>> OnAddPressed;

        public string Title
        {
            get { return _title.Text; }
            set { _title.Text = value; }
        }

        /// <summary>
        /// Every child is cast to T, which holds as long as only AddTag puts views into the
        /// container.
        /// </summary>
        public string[] Tags => Enumerable.Range(0, _tagContainer.ChildCount).Select(i => ((T)_tagContainer.GetChildAt(i)).GetText()).ToArray();

        /// <summary>
        /// Example: tags a and b give "a,b"; no tags give an empty string.
        /// </summary>
        public string TagsCommaSeparated => string.Join(",", Tags);

        protected TagViewLayout(Context context, IAttributeSet attrs, bool withHeader) : base(context, attrs)
        {
            Inflate(context, Resource.Layout._TagViewLayout, this);

            _title = FindViewById<TextView>(Resource.Id.title);
            _tagContainer = FindViewById<LinearLayout>(Resource.Id.tagLayout);
            var addButton = FindViewById<Button>(Resource.Id.add);

            // The title and the add button show or hide together.
            _title.Visibility = addButton.Visibility = withHeader ? ViewStates.Visible : ViewStates.Gone;
            addButton.Click += (sender, e) => OnAddPressed?.Invoke(this);
        }

        protected abstract T CreateTagView();

        protected T AddTag(string text)
        {
            var tagView = CreateTagView();
            tagView.SetText(text);
            _tagContainer.AddView(tagView);
            return tagView;
        }

        public void ReplaceTags(string[] tags)
        {
            // All old tags are removed first, so the row matches tags exactly; an empty array
            // clears it.
            _tagContainer.RemoveAllViews();
            foreach (var tag in tags)
            {
                AddTag(tag);
            }
        }
    }

    public class TagViewLayout : TagViewLayout<TagView>
    {
        public TagViewLayout(Context context) : base(context, null, true)
        {
        }

        protected override TagView CreateTagView()
        {
            return new TagView(Context);
        }
    }
}
