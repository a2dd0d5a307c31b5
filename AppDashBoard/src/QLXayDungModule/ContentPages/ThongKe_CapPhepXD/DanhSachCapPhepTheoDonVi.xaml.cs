/*
 * Each button hands its bound CongTrinhDaCapPhepByDonVi item to an externally supplied command,
 * after tagging it with a category string. The command comes from SetGoDanhSachCommand, and until
 * it is set, clicks do nothing.
 */
using System;
using System.Windows.Input;
using ShareXayDung.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachCapPhepTheoDonVi : ContentView
    {
        public DanhSachCapPhepTheoDonVi()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null until SetGoDanhSachCommand is called; the click handlers then skip execution.
        /// </summary>
        public ICommand GoDanhSach { get; private set; }
        public void SetGoDanhSachCommand(ICommand command)
        {
            this.GoDanhSach = command;
        }

        private void KhoiCong_Clicked(object sender, EventArgs e)
        {
            // Relies on the clicked Button carrying a CongTrinhDaCapPhepByDonVi as its
            // CommandParameter.
            var item = (sender as Button).CommandParameter as CongTrinhDaCapPhepByDonVi;
            // The tag is written onto the item object itself, so it keeps the last clicked
            // category until another click overwrites it.
            item.LoaiStr = "KhoiCong";
            GoDanhSach?.Execute(item);
        }

        private void KiemTraCT_Clicked(object sender, EventArgs e)
        {
            var item = (sender as Button).CommandParameter as CongTrinhDaCapPhepByDonVi;
            item.LoaiStr = "KiemTraCT";
            GoDanhSach?.Execute(item);
        }

        private void KiemTraCT_ViPham_Clicked(object sender, EventArgs e)
        {
            var item = (sender as Button).CommandParameter as CongTrinhDaCapPhepByDonVi;
            item.LoaiStr = "KiemTraCTViPham";
            GoDanhSach?.Execute(item);
        }

        private void KiemTraCT_KhongViPham_Clicked(object sender, EventArgs e)
        {
            var item = (sender as Button).CommandParameter as CongTrinhDaCapPhepByDonVi;
            item.LoaiStr = "KiemTraCTKhongViPham";
            GoDanhSach?.Execute(item);
        }
    }
}
