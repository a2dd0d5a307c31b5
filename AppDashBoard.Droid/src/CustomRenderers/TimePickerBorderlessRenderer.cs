/*
 * Removes a TimePickerBorderlessCustom's border on Android when IsBorder is false. It clears the
 * native background and zeroes margins and padding on both the native control and the renderer
 * view. This happens only on the first attachment. A null IsBorder keeps the default look.
 */
using AppDashBoard.CustomRenderers;
using AppDashBoard.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(TimePickerBorderlessCustom), typeof(TimePickerBorderlessRenderer))]
namespace AppDashBoard.Droid.CustomRenderers
{
    class TimePickerBorderlessRenderer : TimePickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null || e.NewElement == null)
            {
                return;
            }

            var element = (TimePickerBorderlessCustom)this.Element;
            if (element?.IsBorder == false)
            {
                Control.Background = null;
                // The margin parameters are copied from the control's current layout and then
                // given to both views, so neither keeps its default inset.
                var param = new Android.Views.ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                param.SetMargins(0, 0, 0, 0);
                this.LayoutParameters = param;
                Control.LayoutParameters = param;
                Control.SetPadding(0, 0, 0, 0);
                this.SetPadding(0, 0, 0, 0);
            }
        }
    }
}
