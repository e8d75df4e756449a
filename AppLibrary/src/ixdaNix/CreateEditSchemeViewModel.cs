/*
 * Drives an expandable list of iconified headers whose child rows are two custom views: a location
 * editor and a scheme question list. Items that are CreateEditSchemeViewModel objects get their
 * own view types. OnCreateViewHolder routes those types to a local OnCreateChildViewHolder
 * overload, which builds the view and keeps it in LocationView or QuestionListView so the Reload
 * methods can reach it later. Parent rows are inflated from a header layout and bound from
 * AdapterParent data. When the location view reports Continue and LocationModel allows it, the
 * parent at index 2 is enabled and expanded.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using Android.Support.V7.Widget;
using XamDroid.ExpandableRecyclerView;

using ixdaNix.Activities;
using ixdaNix.Adapters.ViewModels;
using ixdaNix.CustomViews;

using AppLibrary.NewDesign;

namespace ixdaNix
{
	public class CreateEditSchemeAdapter : ExpandableRecyclerAdapter<IconifiedHeaderViewHolder, ChildViewHolder>
	{
		/// <summary>
		/// Child view types checked in OnCreateViewHolder before falling back to the base adapter's
		/// handling.
		/// </summary>
		private const int VIEW_TYPE_LOCATION = 5;
        private const int VIEW_TYPE_QUESTION_LIST = 6;

        public event EventHandler<int> OnItemClick;
        public bool HasItemClickEvent { get { return OnItemClick != null; } }

        /// <summary>
        /// Set when the location row's holder is created and null until then, which is why
        /// ReloadLocationView checks it.
        /// </summary>
        public SetLocation LocationView { get; set; }

        /// <summary>
        /// Same pattern for the question list row; each newly created holder replaces the stored
        /// view.
        /// </summary>
        public SchemeQuestionList QuestionListView { get; set; }

        public Context Context { get; set; }

		LayoutInflater _inflater;

		public CreateEditSchemeAdapter(Context context, List<IParentObject> itemList) : base(context, itemList)
		{
			_inflater = LayoutInflater.From(context);
			Context = context;
		}

		public void ExpandParent(int index)
		{
			// Passes a null view and false to the base overload, for callers that only know the
			// item index.
			ExpandParent(null, index, false);
		}

		public void ReloadLocationView()
		{
			if(LocationView != null)
			{
				LocationView.Reload();
			}
		}

		public void ReloadSchemeListView()
		{
			if(QuestionListView != null)
			{
				QuestionListView.Reload();
			}
		}

		public override void OnBindChildViewHolder(ChildViewHolder childViewHolder, int position, object childObject)
        {
		}

        public override void OnBindParentViewHolder(IconifiedHeaderViewHolder parentViewHolder, int position, object parentObject)
        {
            // Parents are expected to be AdapterParent; the direct cast throws
            // InvalidCastException for any other type.
            var scheme = (AdapterParent)parentObject;

			// Only if there is a resource!
			if (scheme.IconResource > 0)
			{
				parentViewHolder.Icon.Visibility = ViewStates.Visible;
                parentViewHolder.Icon.SetImageResource(scheme.IconResource);
			}
			else
			{
				// A non-positive IconResource hides the icon, and Gone also removes the space it
				// took in the layout.
				parentViewHolder.Icon.Visibility = ViewStates.Gone;
			}

			parentViewHolder.Txt_Title.Text = scheme.Title;

            // Color the parents if they are selected so we can see which one we are looking at 
            if (parentViewHolder.Expanded)
            {
    	        parentViewHolder.SetSelected(parentViewHolder.Expanded);
            }

			if(scheme.Enabled)
			{
				parentViewHolder.SetEnabled(scheme.Enabled);
			}
        }

		public override int GetItemViewType(int position)
		{
			// Parent entries keep the base adapter's type. Only CreateEditSchemeViewModel entries
			// map to the two custom child types, and every non-Location type gives the question
			// list.
			if (((List<object>)_itemList)[position] is IParentObject)
			{
				return base.GetItemViewType(position);
			}
			if (((List<object>)_itemList)[position] != null && ((List<object>)_itemList)[position] is CreateEditSchemeViewModel)
			{
				if (((CreateEditSchemeViewModel)((List<object>)_itemList)[position]).Type == CreateEditSchemeViewModel.ViewModelType.Location)
				{
					return VIEW_TYPE_LOCATION;
				}
				else
				{
					return VIEW_TYPE_QUESTION_LIST;
				}
			}

			// Anything else, including null entries, falls back to the base type.
			return base.GetItemViewType(position);
		}

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup viewGroup, int viewType)
        {
            // Both custom types go to the two-argument OnCreateChildViewHolder below, which needs
            // the view type; the one-argument override returns null.
            if (viewType == VIEW_TYPE_LOCATION)
            {
				return OnCreateChildViewHolder(viewGroup, viewType);
            }
            else if (viewType == VIEW_TYPE_QUESTION_LIST)
            {
                return OnCreateChildViewHolder(viewGroup, viewType);
            }

            return base.OnCreateViewHolder(viewGroup, viewType);
        }

        public ChildViewHolder OnCreateChildViewHolder(ViewGroup childViewGroup, int viewType)
        {
			if (viewType == VIEW_TYPE_LOCATION)
			{
				// Creates the view in code with no attribute set and makes it fill the row's
				// width. The Continue handler is subscribed once per created holder.
				LocationView = new SetLocation(Context, null);
				LocationView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
				LocationView.ContinueClick += LocationView_ContinueClick;
				return new LocationViewHolder(LocationView);
			}
			else if (viewType == VIEW_TYPE_QUESTION_LIST)
            {
                QuestionListView = new SchemeQuestionList(Context, null);
                QuestionListView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
				// The question list is wrapped in the same LocationViewHolder type as the location
				// view.
				return new LocationViewHolder(QuestionListView);
			}

			// Any other view type yields no holder.
			return null;
        }

        public override IconifiedHeaderViewHolder OnCreateParentViewHolder(ViewGroup parentViewGroup)
        {
            // Inflated with attachToRoot false so the RecyclerView attaches the row itself.
            View view = _inflater.Inflate(Resource.Layout.item_iconified_header, parentViewGroup, false);
            return new IconifiedHeaderViewHolder(view);
        }

        public override ChildViewHolder OnCreateChildViewHolder(ViewGroup childViewGroup)
        {
            return null;
        }

        public void LocationView_ContinueClick(object sender, System.EventArgs e)
        {
            // Nothing happens while LocationModel.Current reports that it cannot continue.
            if (LocationModel.Current.CanContinue)
            {
                // Enables the parent at index 2 before expanding it through the one-argument
                // ExpandParent above.
                SetEnabled(true, 2);
                ExpandParent(2);
            }

        }

		void DocumentationView_DocumentationItemChanged(object sender, EventArgs e)
        {
            // Only a CreateDocumentationActivity host is asked to refresh its save button; other
            // contexts are ignored.
            if (Context is CreateDocumentationActivity)
            {
                ((CreateDocumentationActivity)Context).ShowHideSaveButton();
            }
		}
    } // End of class

	/// <summary>
	/// Marker item placed in the item list to request a child row; GetItemViewType reads only its
	/// Type.
	/// </summary>
	public class CreateEditSchemeViewModel
    {
        public enum ViewModelType
        {
            Location,
            QuestionList
        }

        public ViewModelType Type { get; set; }
    }
} // End of namespace
