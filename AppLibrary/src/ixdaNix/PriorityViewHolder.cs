/*
 * Holds the views and identifiers of one priority row. It extends Java.Lang.Object, so it can be
 * passed where Android expects a Java object, such as a view's Tag.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewArchitecture.Task;
using Java.Lang;

namespace ixdaNix
{
    internal class PriorityViewHolder : Java.Lang.Object
    {
        public int Position;
        public int Id;
        public ImageView ColorView;
        public TextView NameView;
        public View BottomLine;
    }
}
