/*
 * Declares the bindable properties of ChiTietVPTTView: one ViPhamDetail item, three ICommand slots
 * and two bool flags, each registered with this view as owner so bindings can target them. Four
 * register change callbacks.
 */
using AppDashBoard.Models;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.Extensions
{
    public partial class ChiTietVPTTView
    {
        /// <summary>
        /// Two-way binding lets the view push a changed item back to its source; the value starts
        /// as null.
        /// </summary>
        public static BindableProperty ItemVPTTSourceProperty = BindableProperty.Create(nameof(ItemVPTTSource), typeof(ViPhamDetail)
               , typeof(ChiTietVPTTView), null, BindingMode.TwoWay, propertyChanged: ItemVPTTSourcePropertyChanged);

        /// <summary>
        /// The commands default to null and flow only from source to view, with no change callback.
        /// </summary>
        public static readonly BindableProperty XemMediaTappedProperty = BindableProperty.Create(nameof(XemMediaTapped), typeof(ICommand)
         , typeof(ChiTietVPTTView), null, BindingMode.OneWay);

        public static readonly BindableProperty XemTapTinTappedProperty = BindableProperty.Create(nameof(XemTapTinTapped), typeof(ICommand)
       , typeof(ChiTietVPTTView), null, BindingMode.OneWay);

        public static readonly BindableProperty QuanTamTappedProperty = BindableProperty.Create(nameof(QuanTamTapped), typeof(ICommand)
      , typeof(ChiTietVPTTView), null, BindingMode.TwoWay, propertyChanged: QuanTamTappedPropertyChanged);

        public static readonly BindableProperty IsQuanTamProperty = BindableProperty.Create(nameof(IsQuanTam), typeof(bool)
    , typeof(ChiTietVPTTView), null, BindingMode.OneWay, propertyChanged: IsQuanTamPropertyChanged);
        /// <summary>
        /// Starts as false; each new value invokes IsPAHSPropertyChanged.
        /// </summary>
        public static readonly BindableProperty IsPAHSProperty = BindableProperty.Create(nameof(IsPAHS), typeof(bool)
, typeof(ChiTietVPTTView), false, BindingMode.OneWay, propertyChanged: IsPAHSPropertyChanged);


    }
}
