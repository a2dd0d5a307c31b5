/*
 * List view renderer for use inside a scrolling page: on first attach it hides the vertical
 * scrollbar and sets nested scrolling from the element's IsNestedScrolling, so the list can share
 * scroll gestures with its scrolling parent.
 */
using Android.Content;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(AppDashBoard.CustomRenderers.ListViewInScrollViewRenderer), typeof(ListViewInScrollViewRenderDroid))]
namespace AppDashBoard.Droid.CustomRenderers
{
    public class ListViewInScrollViewRenderDroid : ListViewRenderer
    {
        public ListViewInScrollViewRenderDroid(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);

            // Configured once, on the first attach; detaching or swapping the element changes
            // nothing.
            if (e.OldElement != null || e.NewElement == null)
            {
                return;
            }

            var formsListView = (AppDashBoard.CustomRenderers.ListViewInScrollViewRenderer)Element;

            Control.VerticalScrollBarEnabled = false;


            Control.NestedScrollingEnabled = formsListView.IsNestedScrolling;
        }
    }
}
