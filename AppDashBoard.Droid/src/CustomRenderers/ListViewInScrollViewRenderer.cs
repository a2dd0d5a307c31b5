/*
 * Registers an Android list renderer for ListViewInScrollViewRender elements. On first attach, it
 * hides the native list's vertical scrollbar and copies the element's IsNestedScrolling flag to
 * the list's nested scrolling.
 */
using Android.Content;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(AppDashBoard.CustomRenderers.ListViewInScrollViewRender), typeof(AppDashBoard.Droid.CustomRenderers.ListViewInScrollViewRenderer))]
namespace AppDashBoard.Droid.CustomRenderers
{
    /// <summary>
    /// Same setup as ListViewInScrollViewRenderDroid, but registered for a different element type.
    /// </summary>
    public class ListViewInScrollViewRenderer : ListViewRenderer
    {
        public ListViewInScrollViewRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);

            // Configure only on first attach.
            if (e.OldElement != null || e.NewElement == null)
            {
                return;
            }

            var formsListView = (ListViewInScrollViewRender)Element;

            // Hides the list's own scrollbar so that only the surrounding scroll container shows
            // one.
            Control.VerticalScrollBarEnabled = false;
           
             
            // The flag is read only here, so later changes to IsNestedScrolling are not applied to
            // the native list.
            Control.NestedScrollingEnabled = formsListView.IsNestedScrolling;
        }
    }
}
