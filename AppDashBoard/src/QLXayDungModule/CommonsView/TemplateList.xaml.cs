/*
 * Xamarin.Forms view that renders one list entry and forwards the user's taps to whoever hosts it.
 * Setting ItemVPTTSource fills the location, time, status colour and content labels, but only when
 * the value is a DanhSachCacThongKe_Model. The chat and detail buttons pass the current item to
 * bound commands, and the processing button raises TappedXuLyEventHandler. The two file links pass
 * a file path to XemTapTinTapped, read from the item only when it is a PhanAnhVPXD_TraCuu_Result.
 */
using QLXayDungModule.Models;
using ShareXayDung.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TemplateList : ContentView
    {
        /// <summary>
        /// Typed as object so any item can be bound; only its change callback reads it to update
        /// the labels.
        /// </summary>
        public static BindableProperty ItemVPTTSourceProperty =
      BindableProperty.Create(nameof(ItemVPTTSource),
          typeof(object), typeof(TemplateList),
          null, BindingMode.OneWay, null,
          new BindableProperty.BindingPropertyChangedDelegate(ItemVPTTSourcePropertyChanged), null, null);

        /// <summary>
        /// These command properties default to null when nothing is bound, which is why every click
        /// handler checks for null before calling Execute.
        /// </summary>
        public static readonly BindableProperty TappedChiTietProperty =
            BindableProperty.Create("TappedChiTiet", typeof(ICommand), typeof(TemplateList), default(ICommand), BindingMode.TwoWay);
        public static readonly BindableProperty ChatTappedProperty =
           BindableProperty.Create("ChatTapped", typeof(ICommand), typeof(TemplateList), default(ICommand), BindingMode.TwoWay);
        public static readonly BindableProperty XemTapTinTappedProperty =
            BindableProperty.Create("XemTapTinTapped", typeof(ICommand), typeof(TemplateList), default(ICommand), BindingMode.TwoWay);
        public static readonly BindableProperty LoaiScreenProperty =
            BindableProperty.Create("LoaiScreen", typeof(LoaiScreenXuLy), typeof(TemplateList), default(LoaiScreenXuLy), BindingMode.TwoWay);
        /// <summary>
        /// Defaults to true when not bound, unlike the other properties, which default to null or
        /// the enum's default.
        /// </summary>
        public static readonly BindableProperty IsXuLyProperty =
            BindableProperty.Create("IsXuLy", typeof(bool), typeof(TemplateList), true, BindingMode.TwoWay);
        public TemplateList()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Raised with the current item as sender rather than this view, so subscribers must cast
        /// sender to the item type they expect.
        /// </summary>
        public event EventHandler TappedXuLyEventHandler;
        public bool IsXuLy
        {
            get => (bool)GetValue(IsXuLyProperty);
            set => SetValue(IsXuLyProperty, value);
        }
        public LoaiScreenXuLy LoaiScreen
        {
            get => (LoaiScreenXuLy)GetValue(LoaiScreenProperty);
            set => SetValue(LoaiScreenProperty, value);
        }
        public object ItemVPTTSource
        {
            get => GetValue(ItemVPTTSourceProperty);
            set => SetValue(ItemVPTTSourceProperty, value);
        }
        public ICommand TappedChiTiet
        {
            get => (ICommand)GetValue(TappedChiTietProperty);
            set => SetValue(TappedChiTietProperty, value);
        }
        public ICommand XemTapTinTapped
        {
            get => (ICommand)GetValue(XemTapTinTappedProperty);
            set => SetValue(XemTapTinTappedProperty, value);
        }
        public ICommand ChatTapped
        {
            get => (ICommand)GetValue(ChatTappedProperty);
            set => SetValue(ChatTappedProperty, value);
        }
        private static void ItemVPTTSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Any other value, including null, fails the type test, and the labels keep showing
            // the previous item.
            TemplateList mev = (TemplateList)bindable;
            if (newValue is DanhSachCacThongKe_Model item)
            {
                mev.lblViTri.Text = item.DiaChi;
                // An item with no inspection time leaves the time empty. Example output:
                // "14:05 03/07/2021".
                mev.lblThoiGian.Text = item.NgayKiemTra?.ToString("HH:mm dd/MM/yyyy");
                // The frame colour comes from the item's status ID through
                // Utils.ColorCommand.TinhTrangByID.
                mev.frameTinhTrang.BackgroundColor = Utils.ColorCommand.TinhTrangByID(item.TinhTrang);
                // lblNoiDung starts hidden in the XAML and is only ever shown here. Empty content
                // clears and hides it again.
                if (!string.IsNullOrEmpty(item.NoiDung))
                {
                    mev.lblNoiDung.Text = item.NoiDung;
                    mev.lblNoiDung.IsVisible = true;
                }
                else
                {
                    mev.lblNoiDung.Text = null;
                    mev.lblNoiDung.IsVisible = false;
                }
            }
        }

        private void btnChat_Clicked(object sender, EventArgs e)
        {
            // The chat command receives the current item as its parameter; with no command bound,
            // the click does nothing.
            if (ChatTapped != null)
            {
                ChatTapped.Execute(ItemVPTTSource);
            }
        }

        private void btnChiTiet_Clicked(object sender, EventArgs e)
        {
            // Same pattern as the chat button: the bound command gets the current item, and
            // nothing happens without one.
            if (TappedChiTiet != null)
            {
                TappedChiTiet.Execute(ItemVPTTSource);
            }
        }

        private void btnXuLy_Clicked(object sender, EventArgs e)
        {
            // EventArgs from the button are passed through unchanged, and the item is sent even
            // when it is null.
            TappedXuLyEventHandler?.Invoke(ItemVPTTSource, e);
        }

        private void lblSoBB_XemTepTin_Tapped(object sender, EventArgs e)
        {
            // The path is null when the item is not a PhanAnhVPXD_TraCuu_Result. The command then
            // does not run, and when it does, it receives the path string rather than the item.
            string path = (ItemVPTTSource as PhanAnhVPXD_TraCuu_Result)?.FileBB;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(path))
            {
                XemTapTinTapped.Execute(path);
            }
        }

        private void lblXLTaiCho_XemTepTin_Tapped(object sender, EventArgs e)
        {
            // Same check as the other file link, but it reads FileXLTaiCho instead of FileBB.
            string path = (ItemVPTTSource as PhanAnhVPXD_TraCuu_Result)?.FileXLTaiCho;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(path))
            {
                XemTapTinTapped.Execute(path);
            }
        }
    }
}
