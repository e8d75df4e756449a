/*
 * Holds the single text view of the task list's load-more row.
 */
using Android.Views;
using Android.Widget;

using Android.Support.V7.Widget;

namespace ixdaNix
{
	namespace Adapters.ViewHolders
	{
		public class TaskListLoadMoreListItemViewHolder : RecyclerView.ViewHolder
		{
			public TextView Text { get; private set; }

			public TaskListLoadMoreListItemViewHolder(View v) : base(v)
			{
				Text = (TextView)v.FindViewById(Resource.Id.text);
			}
		}
	}
}
