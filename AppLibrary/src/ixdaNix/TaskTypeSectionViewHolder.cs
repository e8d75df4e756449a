using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace ixdaNix
{
	namespace Adapters.ViewHolders
	{
		/// <summary>
		/// Binds a task type section header with a title, a count, a status colour strip and a down
		/// arrow. A tap on the whole row calls OnClickDelegate, and the bool it returns decides
		/// whether the arrow is shown open.
		/// </summary>
		public class TaskTypeSectionViewHolder : RecyclerView.ViewHolder
		{
			public delegate bool OnClick(View view);

			/// <summary>
			/// Assigned by the owner after construction; while it is null, a tap does nothing.
			/// </summary>
			public OnClick OnClickDelegate;
			ImageView _icon;

			/// <summary>
			/// Write-only; each assignment repaints the background of the status strip.
			/// </summary>
			public Color StatusColor
			{
				set
				{
					StatusColorView.SetBackgroundColor(value);
				}
			}

			public TextView Title { get; private set; }

			public TextView Count { get; private set; }

			public View StatusColorView { get; private set; }

			public TaskTypeSectionViewHolder(View v) : base(v)
			{
				Title = (TextView)v.FindViewById(Resource.Id.tasklist_top_title);
				Count = (TextView)v.FindViewById(Resource.Id.tasklist_top_count);
				_icon = (ImageView)v.FindViewById(Resource.Id.tasklist_down_icon);
				_icon.SetColorFilter(Color.Black);
				StatusColorView = (View)v.FindViewById(Resource.Id.tasklist_statuscolor);
				// The handler is attached to the whole item view, so a tap anywhere on the header
				// counts.
				v.Click += OnClicked;
			}

           private void OnClicked(object sender, System.EventArgs e)
			{
				if (OnClickDelegate != null)
				{
					ToggleIcon(OnClickDelegate(this.ItemView));
				}
			}

			/// <summary>
			/// Rotates the arrow about the centre of a 20 dp square: at density 3.0 the pivot is
			/// (30, 30) px. The arrow turns to 180 degrees when open and back to 0 when closed.
			/// </summary>
			public void ToggleIcon(bool open)
			{
				const float iconSize = 20;
				float px = iconSize * ItemView.Context.Resources.DisplayMetrics.Density;
				_icon.PivotX = px * 0.5f;
				_icon.PivotY = px * 0.5f;
				_icon.Rotation = open ? 180 : 0;
			}
		}
	}
}
