/*
 * Describes one parent group in the expandable list, carrying a title, an icon resource, an id,
 * free-form CustomData and the child objects shown under it.
 */
using System.Collections.Generic;
using XamDroid.ExpandableRecyclerView;

namespace ixdaNix.Adapters.ViewModels
{
    public class AdapterParent : IParentObject
    {   
        /// <summary>
        /// Starts empty, so ChildObjectList is never null unless a caller assigns null.
        /// </summary>
        private List<object> mChildren = new List<object>(); 
        public AdapterParent()
        {
            // New groups start enabled and expanded.
            Enabled = true;
            Expanded = true;
        }
        public int Id { get; set; }
        public object CustomData { get; set; }
        public int IconResource { get; set; }
        public string Title { get; set; }

        public List<object> ChildObjectList
        {
            get
            {
                return mChildren;
            }
            set
            {
                mChildren = value;
            }
        }
        public bool Enabled { get; set; }
        public bool Expanded { get; set; }
    }
}
