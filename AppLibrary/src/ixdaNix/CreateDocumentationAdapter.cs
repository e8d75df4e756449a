/*
 * Drives an expandable list whose parent rows are icon headers and whose child rows are one of two
 * custom views. The custom view for a child is chosen by the view type that its
 * CreateDocumentationViewModel's Type maps to. Creating a child view also stores it in a public
 * property and subscribes the adapter to its events. Pressing continue in the location view
 * enables and expands the parent at index 2. A documentation change asks the hosting activity to
 * refresh its save button.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using ixdaNix.Adapters.ViewModels;
using XamDroid.ExpandableRecyclerView;

namespace ixdaNix
{
    public class CreateDocumentationAdapter : ExpandableRecyclerAdapter<IconifiedHeaderViewHolder, ChildViewHolder>
    {
        /// <summary>
        /// Used to build the custom child views and, when documentation changes, to reach the
        /// hosting activity.
        /// </summary>
        public Context context = null;
        LayoutInflater inflater;
        /// <summary>
        /// View-type codes used only for child rows; GetItemViewType returns them and
        /// OnCreateViewHolder handles them before falling back to the base adapter.
        /// </summary>
        private const int ViewTypeLocation = 5;
		private const int ViewTypeDocumentation = 6;

        /// <summary>
        /// Hold the most recently created child views; each new location or documentation holder
        /// overwrites the matching property.
        /// </summary>
        public CustomViews.SetLocation mLocationView { get; set; }
		public CustomViews.DocumentationCreateEdit mDocumentationView { get; set; }

        public event EventHandler<int> OnItemClick;
        public bool HasItemClickEvent => OnItemClick != null;

        public CreateDocumentationAdapter(Context context, List<IParentObject> itemList) : base(context, itemList)
        {
            this.inflater = LayoutInflater.From(context);
            this.context = context;
        }


        /// <summary>
        /// Forwards to the base overload with no view holder and a false flag, so callers need only
        /// the index.
        /// </summary>
        public void ExpandParent(int index)
        {
            ExpandParent(null, index, false);
        }

        /// <summary>
        /// Reloads only the last location view created, and does nothing before one exists.
        /// </summary>
        public void ReloadLocationView()
        {
            if (mLocationView != null)
            {
                mLocationView.Reload();
            }
        }


        public override void OnBindChildViewHolder(ChildViewHolder childViewHolder, int position, object childObject)
        {
            if(position == 0)
            {
                var locationViewHolder = childViewHolder as LocationViewHolder;
            }
            else if(position == 1)
			{
				var documentationViewHolder = childViewHolder as LocationViewHolder;
            }
        }


        public override void OnBindParentViewHolder(IconifiedHeaderViewHolder parentViewHolder, int position, object parentObject)
        {
            // The cast requires every parent object to be an AdapterParent, otherwise an
            // InvalidCastException is thrown.
            AdapterParent parent = (AdapterParent)parentObject;

			// A resource id of zero or less hides the icon and frees its space.
			if (parent.IconResource > 0)
            {
                parentViewHolder.Icon.Visibility = ViewStates.Visible;
                parentViewHolder.Icon.SetImageResource(parent.IconResource);
            }
            else
            {
                parentViewHolder.Icon.Visibility = ViewStates.Gone;
            }

            parentViewHolder.Txt_Title.Text = parent.Title;

            // Selection and enabled state are only ever set to true here; a false flag leaves the
            // holder as it was.
            if (parentViewHolder.Expanded)
            {
                parentViewHolder.SetSelected(parentViewHolder.Expanded);
            }

            if (parent.Enabled)
            {
                parentViewHolder.SetEnabled(parent.Enabled);
            }
        }


        /// <summary>
        /// Parents keep the base view type. A CreateDocumentationViewModel child maps Location to 5
        /// and any other Type to 6, and any other item also falls back to the base type.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (_itemList[position] is IParentObject)
            {
                return base.GetItemViewType(position);
            }
            else if (_itemList[position] != null && _itemList[position] is CreateDocumentationViewModel)
            {
                if (((CreateDocumentationViewModel)_itemList[position]).Type == CreateDocumentationViewModel.ViewModelType.Location)
                {
                    return ViewTypeLocation;
                }
                return ViewTypeDocumentation;
            }
            return base.GetItemViewType(position);
        }

        /// <summary>
        /// Codes 5 and 6 build holders through the two-argument OnCreateChildViewHolder; every
        /// other code is left to the base adapter.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup viewGroup, int viewType)
        {
            switch (viewType)
            {
                case ViewTypeLocation:
                Android.Support.V7.Widget.RecyclerView.ViewHolder viewHolder = OnCreateChildViewHolder(viewGroup, viewType);
                    return viewHolder;
				case ViewTypeDocumentation:
					Android.Support.V7.Widget.RecyclerView.ViewHolder viewHolder2 = OnCreateChildViewHolder(viewGroup, viewType);
					return viewHolder2;
				default:
                    return base.OnCreateViewHolder(viewGroup, viewType);
            }
        }

        /// <summary>
        /// Each call builds a fresh view at full width with wrapped height, subscribes this adapter
        /// to it and replaces the stored property, so the property and ReloadLocationView refer to
        /// the newest instance. An unknown code returns null.
        /// </summary>
        public ChildViewHolder OnCreateChildViewHolder(ViewGroup childViewGroup, int viewType)
        {
            switch (viewType)
            {
                case ViewTypeLocation:
                    mLocationView = new CustomViews.SetLocation(context, null);
                    mLocationView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

                    mLocationView.ContinueClick += LocationView_ContinueClick;

                    return new LocationViewHolder(mLocationView);

				case ViewTypeDocumentation:
					mDocumentationView = new CustomViews.DocumentationCreateEdit(context, null);
					mDocumentationView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

					mDocumentationView.DocumentationChanged += DocumentationView_DocumentationItemChanged;

					return new LocationViewHolder(mDocumentationView);

				default:
                    return null;
            }
        }

        public override IconifiedHeaderViewHolder OnCreateParentViewHolder(ViewGroup parentViewGroup)
        {
            // Inflated without attaching, so the RecyclerView can add the header row itself.
            View v = inflater.Inflate(Resource.Layout.navigation_item_title_with_icon, parentViewGroup, false);

            return new IconifiedHeaderViewHolder(v);
        }


        public override ChildViewHolder OnCreateChildViewHolder(ViewGroup childViewGroup)
        {
            return null;
        }

        /// <summary>
        /// Enables the parent at index 2 first, then expands it.
        /// </summary>
        public void LocationView_ContinueClick(object sender, EventArgs e)
        {
            SetEnabled(true, 2);

            this.ExpandParent(2);
        }

        void DocumentationView_DocumentationItemChanged(object sender, EventArgs e)
        {
            // Only a CreateDocumentationActivity host is notified; any other context ignores the
            // change.
            if (context is Activities.CreateDocumentationActivity)
            {
                ((Activities.CreateDocumentationActivity)context).ShowHideSaveButton();
            }
        }
    }
}
