// Stand-in for XamDroid.ExpandableRecyclerView: a RecyclerView adapter that lists parents with their children below
// them. The parents' Expanded and Enabled state lives on the parent objects; the adapter keeps the flat list of rows
// (_itemList) in step with it, so positions count the children of expanded parents. A tap on an enabled parent row
// expands or collapses it (with AllowOnlyOneExpanded, expanding one collapses the others). The host draws no animation.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;

namespace XamDroid.ExpandableRecyclerView
{
    public interface IParentObject
    {
        List<object> ChildObjectList { get; set; }
        bool Enabled { get; set; }
        bool Expanded { get; set; }
    }

    public class ParentViewHolder : RecyclerView.ViewHolder
    {
        internal IParentObject ParentObject;

        public ParentViewHolder(View itemView) : base(itemView) { }

        public bool Expanded { get; set; }

        /// <summary>Called with the parent's state when the row is bound.</summary>
        public virtual void SetEnabled(bool enabled) { }

        /// <summary>Called with the parent's expanded state when the row is bound.</summary>
        public virtual void SetSelected(bool expanded) { }
    }

    public class ChildViewHolder : RecyclerView.ViewHolder
    {
        public ChildViewHolder(View itemView) : base(itemView) { }
    }

    public abstract class ExpandableRecyclerAdapter<TParentViewHolder, TChildViewHolder> : RecyclerView.Adapter
        where TParentViewHolder : ParentViewHolder where TChildViewHolder : ChildViewHolder
    {
        const int TypeParent = 0, TypeChild = 1;

        protected List<object> _itemList = new List<object>();

        protected ExpandableRecyclerAdapter(Context context, List<IParentObject> parentItemList)
        {
            foreach (var parent in parentItemList)
            {
                _itemList.Add(parent);
                if (parent.Expanded)
                    _itemList.AddRange(parent.ChildObjectList);
            }
        }

        public bool AllowOnlyOneExpanded { get; set; }

        /// <summary>When set, a tap on the view CustomParentAnimationViewId (the arrow) of a parent row expands or collapses it too.</summary>
        public bool ParentAndIconExpandOnClick { get; set; }

        /// <summary>The id of the view in a parent row that turns (by 180 degrees) when the parent is expanded.</summary>
        public int CustomParentAnimationViewId { get; set; }

        /// <summary>Animations take no time on the host; the arrow is turned at once.</summary>
        public void SetParentClickableViewAnimationDefaultDuration() { }

        public override int ItemCount => _itemList.Count;

        public override int GetItemViewType(int position) => _itemList[position] is IParentObject ? TypeParent : TypeChild;

        public abstract TParentViewHolder OnCreateParentViewHolder(ViewGroup parentViewGroup);

        public abstract TChildViewHolder OnCreateChildViewHolder(ViewGroup childViewGroup);

        public abstract void OnBindParentViewHolder(TParentViewHolder parentViewHolder, int position, object parentObject);

        public abstract void OnBindChildViewHolder(TChildViewHolder childViewHolder, int position, object childObject);

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup viewGroup, int viewType)
        {
            if (viewType != TypeParent)
                return OnCreateChildViewHolder(viewGroup);
            var holder = OnCreateParentViewHolder(viewGroup);
            holder.ItemView.Click += (sender, e) => Toggle(holder.ParentObject);
            var arrow = CustomParentAnimationViewId != 0 ? holder.ItemView.FindViewById(CustomParentAnimationViewId) : null;
            if (ParentAndIconExpandOnClick && arrow != null && arrow != holder.ItemView)
                arrow.Click += (sender, e) => Toggle(holder.ParentObject);
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = _itemList[position];
            if (!(item is IParentObject parent))
            {
                OnBindChildViewHolder((TChildViewHolder)holder, position, item);
                return;
            }
            var parentHolder = (TParentViewHolder)holder;
            parentHolder.ParentObject = parent;
            parentHolder.Expanded = parent.Expanded;
            var arrow = CustomParentAnimationViewId != 0 ? parentHolder.ItemView.FindViewById(CustomParentAnimationViewId) : null;
            if (arrow != null)
                arrow.Rotation = parent.Expanded ? 180 : 0;
            parentHolder.SetSelected(parent.Expanded);
            parentHolder.SetEnabled(parent.Enabled);
            OnBindParentViewHolder(parentHolder, position, parent);
        }

        /// <summary>Expands the parent given, or else the parent at position of the list of rows.</summary>
        public void ExpandParent(object parentObject, int position, bool animate = true)
        {
            var parent = parentObject as IParentObject ?? (position >= 0 && position < _itemList.Count ? _itemList[position] as IParentObject : null);
            if (parent != null)
                Expand(parent);
        }

        /// <summary>Enables or disables the parent at position of the list of rows; a disabled parent is collapsed and ignores taps.</summary>
        public void SetEnabled(bool enabled, int position)
        {
            if (position < 0 || position >= _itemList.Count || !(_itemList[position] is IParentObject parent))
                return;
            parent.Enabled = enabled;
            if (!enabled)
                Collapse(parent);
            NotifyItemChanged(_itemList.IndexOf(parent));
        }

        void Toggle(IParentObject parent)
        {
            if (parent == null || !parent.Enabled)
                return;
            if (parent.Expanded)
                Collapse(parent);
            else
                Expand(parent);
        }

        void Expand(IParentObject parent)
        {
            if (parent.Expanded)
                return;
            if (AllowOnlyOneExpanded)
                foreach (var other in _itemList.OfType<IParentObject>().Where(p => p.Expanded).ToList())
                    Collapse(other);
            var index = _itemList.IndexOf(parent);
            parent.Expanded = true;
            _itemList.InsertRange(index + 1, parent.ChildObjectList);
            NotifyItemChanged(index);
            NotifyItemRangeInserted(index + 1, parent.ChildObjectList.Count);
        }

        void Collapse(IParentObject parent)
        {
            if (!parent.Expanded)
                return;
            var index = _itemList.IndexOf(parent);
            parent.Expanded = false;
            _itemList.RemoveRange(index + 1, parent.ChildObjectList.Count);
            NotifyItemChanged(index);
            NotifyItemRangeRemoved(index + 1, parent.ChildObjectList.Count);
        }
    }
}
