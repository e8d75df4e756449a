/*
 * Wraps a product or a group; IsGroup is true whenever Group is non-null, even if Product is also
 * set.
 */
using Android.OS;
using Newtonsoft.Json;

using AppLibrary.Model;

namespace AppLibrary
{
    public class ProductItem
    {
        public bool IsGroup
        {
            get
            {
                return Group != null;
            }
        }

        public Product Product { get; set; }

        public ProductGroup Group { get; set; }
    }
}
