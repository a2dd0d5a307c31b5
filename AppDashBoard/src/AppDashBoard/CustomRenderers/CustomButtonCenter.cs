/*
 * Button whose `new` HorizontalTextAlignment hides the inherited member of that name and is stored
 * in a separate bindable property that defaults to Center.
 */
using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{
    public class CustomButtonCenter : Button
    {
       public static BindableProperty HorizontalTextAlignmentProperty =
            BindableProperty.Create<CustomButtonCenter, TextAlignment>(x => x.HorizontalTextAlignment, TextAlignment.Center);



        public new TextAlignment HorizontalTextAlignment
        {
            set { SetValue(HorizontalTextAlignmentProperty, value); }
            get { return (TextAlignment)GetValue(HorizontalTextAlignmentProperty); }
        }
    }
}
