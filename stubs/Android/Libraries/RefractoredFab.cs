// Stands in for Refractored.Fab (namespace Refractored.Fab): the floating action button, in layouts as
// refractored.fab.FloatingActionButton. An ImageButton that is clicked like any other; nothing scrolls
// here, so being attached to a list changes nothing on screen.
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Refractored.Fab
{
    public enum FabSize
    {
        Normal,
        Mini
    }

    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FabSize Size { get; set; }

        /// <summary>The real button hides while the list scrolls down and shows when it scrolls up.</summary>
        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
        }
    }
}
