// Stand-in for XamDroid.ExpandableRecyclerView: its resource ids, which the app's Resource.UpdateIdValues sets to the
// app's own values (the stand-in reads none of them).
namespace XamDroid.ExpandableRecyclerView
{
    public class Resource
    {
        public class Attribute { public static int layoutManager, reverseLayout, spanCount, stackFromEnd; }

        public class Dimension { public static int item_touch_helper_max_drag_scroll_per_frame, item_touch_helper_swipe_escape_max_velocity, item_touch_helper_swipe_escape_velocity; }

        public class Id { public static int item_touch_helper_previous_elevation; }

        public class String { public static int library_name; }

        public class Styleable
        {
            public static int[] RecyclerView;
            public static int RecyclerView_android_orientation, RecyclerView_layoutManager, RecyclerView_reverseLayout, RecyclerView_spanCount, RecyclerView_stackFromEnd;
        }
    }
}
