/*
 * Two buttons in this Xamarin.Forms view stamp a violation-kind string on the row item bound as
 * their CommandParameter, then pass that item to an injected command. Call SetGoDanhSachCommand
 * first; without a command, clicks only change the item.
 */
using System;
using System.Windows.Input;
using AppDashBoard.Converters;
using ShareXayDung.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachKiemTraTheoDonVi : ContentView
    {
        public ICommand GoDanhSach { get; private set; }
        public DanhSachKiemTraTheoDonVi()
        {
            InitializeComponent();
        }

        public void SetGoDanhSachCommand(ICommand command)
        {
            GoDanhSach = command;
        }

        private void KhongPhep_Clicked(object sender, EventArgs e)
        {
            // Requires a Button sender whose parameter is a KiemTraTotalByDonVi; otherwise the
            // next line throws.
            var item = (sender as Button).CommandParameter as KiemTraTotalByDonVi;
            // This mutates the bound item itself, so the kind string stays on that row object.
            item.LoaiStr = "ViPhamKhongPhep";
            GoDanhSach?.Execute(item);
        }

        private void SaiPhep_Clicked(object sender, EventArgs e)
        {
            var item = (sender as Button).CommandParameter as KiemTraTotalByDonVi;
            item.LoaiStr = "ViPhamSaiPhep";
            GoDanhSach?.Execute(item);
        }
    }
}
