/*
 * A Xamarin.Forms view that displays one violation report record and forwards taps on it to its
 * host. Setting ItemVPTTSource runs a change callback that fills the image, location, time, type,
 * reporter and content controls from the record. Details, chat and file-viewing taps run bindable
 * ICommand properties, passing the record or a URL. Processing and detail taps raise C# events
 * instead, with the record as the sender.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Autofac;
using AppDashBoard;
using AppDashBoard.Models;
using AppDashBoard.ViewModels;
using FFImageLoading.Transformations;
using QLXayDungModule.Models;
using ShareXayDung;
using ShareXayDung.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemPhanAnhVPXD : ContentView
    {
        public event EventHandler<List<string>> TappedShowListFile;
        /// <summary>
        /// Raised by btnXuLy_Clicked with the bound record, not this control, as the sender.
        /// </summary>
        public event EventHandler TappedXuLyEventHandler;
        /// <summary>
        /// The sender is the bound record, and the argument says which kind of processing record to
        /// show.
        /// </summary>
        public event EventHandler<LoaiXuLy> TappedShowDetailEventHandler;

        public LoaiScreenXuLy LoaiScreen
        {
            get => (LoaiScreenXuLy) this.GetValue(LoaiScreenProperty);
            set => this.SetValue(LoaiScreenProperty, value);
        }

        public PhanAnhVPXD_TraCuu_Result ItemVPTTSource
        {
            get => (PhanAnhVPXD_TraCuu_Result) this.GetValue(ItemVPTTSourceProperty);
            set => this.SetValue(ItemVPTTSourceProperty, value);
        }

        public ICommand TappedChiTiet
        {
            get => (ICommand) this.GetValue(TappedChiTietProperty);
            set => this.SetValue(TappedChiTietProperty, value);
        }

        public ICommand XemTapTinTapped
        {
            get => (ICommand) GetValue(XemTapTinTappedProperty);
            set => SetValue(XemTapTinTappedProperty, value);
        }

        public ICommand ChatTapped
        {
            get => (ICommand)GetValue(ChatTappedProperty);
            set => SetValue(ChatTappedProperty, value);
        }

        public ICommand XemTapTinAlfrescoTapped
        {
            get => (ICommand) this.GetValue(XemTapTinAlfrescoTappedProperty);
            set => this.SetValue(XemTapTinAlfrescoTappedProperty, value);
        }

        public ItemPhanAnhVPXD()
        {
            // Added before InitializeComponent so that the resource exists when the XAML loads.
            // Alpha 125 of 255 gives a roughly half-transparent dark gray.
            Resources["ColorTransparentBlack"] = Color.FromRgba(33, 33, 33, 125);

            this.InitializeComponent();
        }

        /// <summary>
        /// Binds two-way by default. Each new value runs ItemVPTTSourcePropertyChanged, which
        /// refills the controls.
        /// </summary>
        public static BindableProperty ItemVPTTSourceProperty =
            BindableProperty.Create("ItemVPTTSource", typeof(PhanAnhVPXD_TraCuu_Result), typeof(ItemPhanAnhVPXD),
                null, BindingMode.TwoWay, null, ItemVPTTSourcePropertyChanged);

        public static readonly BindableProperty TappedChiTietProperty =
            BindableProperty.Create("TappedChiTiet", typeof(ICommand), typeof(ItemPhanAnhVPXD));

        public static readonly BindableProperty ChatTappedProperty =
            BindableProperty.Create("ChatTapped", typeof(ICommand), typeof(ItemPhanAnhVPXD));

        public static readonly BindableProperty XemTapTinTappedProperty =
            BindableProperty.Create("XemTapTinTapped", typeof(ICommand), typeof(ItemPhanAnhVPXD));

        public static readonly BindableProperty LoaiScreenProperty =
            BindableProperty.Create("LoaiScreen", typeof(LoaiScreenXuLy), typeof(ItemPhanAnhVPXD));

        public static readonly BindableProperty XemTapTinAlfrescoTappedProperty =
            BindableProperty.Create("XemTapTinAlfrescoTapped", typeof(ICommand), typeof(ItemPhanAnhVPXD),
                null, BindingMode.TwoWay);

        /// <summary>
        /// Acts only when the new value is a PhanAnhVPXD_TraCuu_Result. A null value changes
        /// nothing, so the controls keep what they showed before.
        /// </summary>
        private static void ItemVPTTSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var ctrl = (ItemPhanAnhVPXD)bindable;
            if (newValue is PhanAnhVPXD_TraCuu_Result dataSource)
            {
                // Only the first URL is used as the thumbnail. A null or empty list yields a null
                // Source.
                ctrl.imgURL.Source = dataSource.ListURLFilePhanAnh?.FirstOrDefault();
                ctrl.lblViTri.Text = dataSource.ViTri;
                // The format is 24-hour time followed by day/month/year, for example 09:30 then
                // 25/12/ and a four-digit year.
                ctrl.lblThoiGian.Text = dataSource.ThoiGianPhanAnh.ToString("HH:mm dd/MM/yyyy");
                ctrl.lblLoaiPhanAnh.Text = dataSource.TenLoaiViPham;
                // The text color comes from the violation type code, not from its display name.
                ctrl.lblLoaiPhanAnh.TextColor =
                    QLXayDungModule.Utils.ColorCommand.LoaiViPhamByMaLoai(dataSource.MaLoaiViPham);
                // The icon and label are hidden together, so the icon never shows without text.
                // Hiding them does not clear the old Text.
                if (!string.IsNullOrEmpty(dataSource.ThongTinNguoiPhanAnh))
                {
                    ctrl.lblThongTinNguoiPhanAnh.Text = dataSource.ThongTinNguoiPhanAnh;
                    ctrl.iconThongTinNguoiPhanAnh.IsVisible = true;
                    ctrl.lblThongTinNguoiPhanAnh.IsVisible = true;
                }
                else
                {
                    ctrl.iconThongTinNguoiPhanAnh.IsVisible = false;
                    ctrl.lblThongTinNguoiPhanAnh.IsVisible = false;
                }

                // Content is shown only when it is non-empty, and the label is hidden otherwise.
                if (!string.IsNullOrEmpty(dataSource.NoiDungPhanAnh))
                {
                    ctrl.lblNoiDung.Text = dataSource.NoiDungPhanAnh;
                    ctrl.lblNoiDung.IsVisible = true;
                }
                else
                {
                    ctrl.lblNoiDung.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// The command receives the single UrlFilePhanAnh string, not ListURLFilePhanAnh. It is not
        /// run when that URL is null or empty.
        /// </summary>
        private void XemTepTinPhanAnh_Tapped(object sender, EventArgs e)
        {
            if (ItemVPTTSource == null)
                return;
            var url = ItemVPTTSource?.UrlFilePhanAnh;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(url))
                XemTapTinTapped.Execute(url);
        }

        /// <summary>
        /// Passes the whole bound record, which may be null.
        /// </summary>
        private void btnChat_Clicked(object sender, EventArgs e)
        {
            if (ChatTapped != null)
                ChatTapped.Execute(ItemVPTTSource);
        }

        private void btnChiTiet_Clicked(object sender, EventArgs e)
        {
            if (TappedChiTiet != null)
                TappedChiTiet.Execute(ItemVPTTSource);
        }

        /// <summary>
        /// The record is the sender, so handlers must cast sender to PhanAnhVPXD_TraCuu_Result to
        /// use it.
        /// </summary>
        private void btnXuLy_Clicked(object sender, EventArgs e)
        {
            this.TappedXuLyEventHandler?.Invoke(this.ItemVPTTSource, e);
        }

        /// <summary>
        /// The three handlers below differ only in the LoaiXuLy value they send.
        /// </summary>
        private void lblQuyetDinh_XemTepTin_Tapped(object sender, EventArgs e)
        {
            this.TappedShowDetailEventHandler?.Invoke(this.ItemVPTTSource, LoaiXuLy.LapQuyetDinh);
        }

        private void lblBienBan_XemTepTin_Tapped(object sender, EventArgs e)
        {
            this.TappedShowDetailEventHandler?.Invoke(this.ItemVPTTSource, LoaiXuLy.LapBienBan);
        }

        private void lblXLTaiCho_XemTepTin_Tapped(object sender, EventArgs e)
        {
            this.TappedShowDetailEventHandler?.Invoke(this.ItemVPTTSource, LoaiXuLy.XuLyTaiCho);
        }

        private void XemTapTinAlfresco_Tapped(object sender, EventArgs e)
        {
            // The Parameter is the CommandParameter set on the tap gesture in XAML, and it is cast
            // to a string file reference.
            var parameter = (string) (e as TappedEventArgs).Parameter;
            this.XemTapTinAlfrescoTapped?.Execute(parameter);
        }

        private void lblNoiDung_Tapped(object sender, EventArgs e)
        {
            // Switching to WordWrap expands content that was cut short. Nothing here switches it
            // back.
            lblNoiDung.LineBreakMode = LineBreakMode.WordWrap;
        }
    }
}
