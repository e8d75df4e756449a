using Android.Support.V7.Widget;
using XamDroid.ExpandableRecyclerView;
using Android.Views;
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Net;
using System.Net.Http;
using Newtonsoft.Json;
using Android.App;
using Android.Graphics.Drawables;
using Android.Util;
using AppLibrary.NewDesign;
using ixdaNix.CustomViews;
using ixdaNix.Activities;
using ixdaNix.Adapters.ViewModels;

namespace ixdaNix
{
	/// <summary>
	/// Expandable create-task steps: each parent header opens one child that is a full custom view
	/// (location or task details) rather than a list of rows.
	/// </summary>
	public class CreateTaskAdapter : ExpandableRecyclerAdapter<IconifiedHeaderViewHolder, ChildViewHolder>
	{
		/// <summary>
		/// Custom child view types; they must not collide with the type numbers returned by the
		/// base adapter.
		/// </summary>
		const int ViewTypeLocation = 5;
		const int ViewTypeQuestionList = 6;

		public Context context;
		LayoutInflater inflater;
		/// <summary>
		/// Only the most recently created location and task views are kept, so if another holder of
		/// the same type is created these references move to it.
		/// </summary>
		public SetLocation mLocationView { get; set; }
		public CreateTaskView mCreateTaskView { get; set; }

		public event EventHandler<int> OnItemClick;
		public bool HasItemClickEvent { get { return OnItemClick != null; } }

		public CreateTaskAdapter(Context context, List<IParentObject> itemList) : base(context, itemList)
		{
			inflater = LayoutInflater.From(context);
			this.context = context;
		}

		public void ExpandParent(int index)
		{
			// Passes a null view to the base overload; only the index is used to choose the
			// parent.
			base.ExpandParent(null, index);
		}

		public void ReloadLocationView()
		{
			if (mLocationView != null)
			{
				mLocationView.Reload();
			}
		}

		/// <summary>
		/// Child views fill themselves, so binding has nothing to do.
		/// </summary>
		public override void OnBindChildViewHolder(ChildViewHolder childViewHolder, int position, Object childObject)
		{
		}

		public override void OnBindParentViewHolder(IconifiedHeaderViewHolder parentViewHolder, int position, Object parentObject)
		{
			var data = (AdapterParent)parentObject;

			if (data.IconResource > 0)
			{
				parentViewHolder.Icon.Visibility = ViewStates.Visible;
				parentViewHolder.Icon.SetImageResource(data.IconResource);
			}
			else
			{
				parentViewHolder.Icon.Visibility = ViewStates.Gone;
			}

			parentViewHolder.Txt_Title.Text = data.Title;
			
			// Selected and enabled states are only ever set to true here; a recycled header keeps
			// any earlier true state.
			if (parentViewHolder.Expanded)
			{
				parentViewHolder.SetSelected(parentViewHolder.Expanded);
			}

			if (data.Enabled)
			{
				parentViewHolder.SetEnabled(data.Enabled);
			}

		}

		public override int GetItemViewType(int position)
		{
			// if itemList is at instance of IParentObject it will return the object of IParentObject without casting it, as you'll need it
			// when you implement the OnCreateViewHolder() method to determine which sort of  ViewHolder you need to inflate.
			if (_itemList[position] is IParentObject)
			{
				return base.GetItemViewType(position);
			}
			else if (_itemList[position] != null)
			{
				if (_itemList[position] is CreateTaskViewModel)
				{
					CreateTaskViewModel viewModel = (CreateTaskViewModel)_itemList[position];
					if (viewModel.Type == CreateTaskViewModel.ViewModelType.Location) { return ViewTypeLocation; }
					else { return ViewTypeQuestionList; }
				}
				else
				{
					return base.GetItemViewType(position);
				}
			}
			else
			{
				return base.GetItemViewType(position);
			}
		}

		/// <summary>
		/// Custom child types go to the view-type overload; everything else, including parent
		/// headers, uses the base path.
		/// </summary>
		public override Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup viewGroup, int viewType)
		{
			if (viewType == ViewTypeLocation) // return the object of normal child, when view type is child
			{
				return OnCreateChildViewHolder(viewGroup, viewType);
			}
			else if (viewType == ViewTypeQuestionList) // return the object of normal child, when view type is child
			{
				return OnCreateChildViewHolder(viewGroup, viewType);
			}
			
			
			return base.OnCreateViewHolder(viewGroup, viewType); // if both of those two are not true, return normal ChildViewHolder, as most of you don't use two item types (child) for expandable list.
		}

		/// <summary>
		/// Builds the child views in code instead of inflating them, and stretches them to full
		/// width.
		/// </summary>
		public ChildViewHolder OnCreateChildViewHolder(ViewGroup childViewGroup, int viewType)
		{
			if (viewType == ViewTypeLocation)
			{
				mLocationView = new SetLocation(context);
				mLocationView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
				// Handled in this adapter so that the next step can be unlocked and opened.
				mLocationView.ContinueClick += LocationView_ContinueClick;
				return new LocationViewHolder(mLocationView); // create view holder for child in case you have more than one type of child so you can distguinsh the viewholders.
			}
			else if (viewType == ViewTypeQuestionList)
			{
				mCreateTaskView = new CreateTaskView(context);
				mCreateTaskView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
				// The task-details view reuses LocationViewHolder because both wrap a single
				// custom view.
				return new LocationViewHolder(mCreateTaskView); // create view holder for child in case you have more than one type of child so you can distguinsh the viewholders.
			}
			else
			{
				return null;
			}
		}

		public override IconifiedHeaderViewHolder OnCreateParentViewHolder(ViewGroup parentViewGroup)
		{
			View view = inflater.Inflate(Resource.Layout.GridItemView, parentViewGroup, false);
			return new IconifiedHeaderViewHolder(view);
		}

		/// <summary>
		/// Returns null because children are always created through the view-type overload.
		/// </summary>
		public override ChildViewHolder OnCreateChildViewHolder(ViewGroup childViewGroup)
		{
			return null;
		}

		public void LocationView_ContinueClick(object sender, EventArgs e)
		{
			// Unlocks and opens the step at index 2 only after the location passes validation.
			if (LocationModel.Current.CanContinue)
			{
				SetEnabled(true, 2);
				ExpandParent(2);
			}
		}

		void DocumentationView_DocumentationItemChanged(object sender, EventArgs e)
		{
			if (context is CreateTaskActivity)
			{
				((CreateTaskActivity)context).ShowHideSaveButton();
			}
		}
	}
}
