/*
 * AppCompat picker renderer that gives the native control a transparent background, 10 pixels of
 * padding on every side and a text size of 16.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(AppDashBoard.CustomRenderers.FixPickerCustom), typeof(FixPickerRenderer))]
namespace AppDashBoard.Droid.CustomRenderers
{
    public class FixPickerRenderer : Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
                Control.SetPadding(10,10,10,10);
                // The TextSize setter takes scaled pixels, so the text follows the user's
                // font-size setting.
                Control.TextSize = 16;

                var items = e.NewElement.Items;

                var spinner = new Spinner(Context);
                spinner.ItemSelected += spinner_ItemSelected;

                var adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerItem, items);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

                spinner.Adapter = adapter;
            }
        }

        private void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Control.SetSelection(e.Position);
        }
    }
}
