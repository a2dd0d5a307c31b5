/*
 * Declares the bindable properties of a Xamarin.Forms content view for a ListTraCuuViPham item:
 * one item source, four commands and two boolean flags. Changes to the source, TappedChat and both
 * flags are passed to static property-changed handlers of this partial class.
 */
using System.Windows.Input;
using AppDashBoard.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    public partial class ItemListVPTTView : ContentView
    {
        /// <summary>
        /// One-way binding, so the view reads the item without writing it back to the bound object.
        /// </summary>
        public static BindableProperty ItemVPTTSourceProperty =
            BindableProperty.Create("ItemVPTTSource", typeof(ListTraCuuViPham), typeof(ItemListVPTTView), null,
                BindingMode.OneWay, propertyChanged: ItemVPTTSourcePropertyChanged);

        public static readonly BindableProperty TappedChatProperty =
            BindableProperty.Create("TappedChat", typeof(ICommand), typeof(ItemListVPTTView), null, BindingMode.TwoWay,
                propertyChanged: TappedChatPropertyChanged);

        /// <summary>
        /// Unlike TappedChat, this command and the two below have no change callback, so setting
        /// them runs no handler here.
        /// </summary>
        public static readonly BindableProperty TappedChiTietProperty =
            BindableProperty.Create("TappedChiTiet", typeof(ICommand), typeof(ItemListVPTTView), null,
                BindingMode.TwoWay);

        public static readonly BindableProperty TappedXuLyProperty =
            BindableProperty.Create("TappedXuLy", typeof(ICommand), typeof(ItemListVPTTView), null,
                BindingMode.TwoWay);

        public static readonly BindableProperty XemTapTinTappedProperty =
            BindableProperty.Create("XemTapTinTapped", typeof(ICommand), typeof(ItemListVPTTView), null,
                BindingMode.TwoWay);

        public static readonly BindableProperty IsNoiDungPhanAnhProperty =
            BindableProperty.Create("IsNoiDungPhanAnh", typeof(bool), typeof(ItemListVPTTView),
                false, BindingMode.TwoWay, propertyChanged: IsNoiDungPhanAnhPropertyChanged);

        /// <summary>
        /// Defaults to true while IsNoiDungPhanAnh defaults to false, so IsXuLy starts set unless a
        /// binding clears it.
        /// </summary>
        public static readonly BindableProperty IsXuLyProperty =
            BindableProperty.Create("IsXuLy", typeof(bool), typeof(ItemListVPTTView),
                true, BindingMode.TwoWay, propertyChanged: IsXuLyPropertyChanged);
    }
}
