/*
 * A Xamarin.Forms view whose two button handlers take the clicked button's bound item, mark it as
 * done or not done, and pass it to a command supplied by the host.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ShareXayDung.Models;
using AppDashBoard.Converters;

namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachQuyetDinhTheoDonVi : ContentView
    {
        public ICommand GoDanhSach { get; private set; }
        /// <summary>
        /// Until this is called, GoDanhSach is null, so clicks only set LoaiStr and navigate
        /// nowhere.
        /// </summary>
        public void SetGoDanhSachCommand(ICommand command)
        {
            GoDanhSach = command;
        }

        public DanhSachQuyetDinhTheoDonVi()
        {
            InitializeComponent();
        }

        private void ThucHienQD_Clicked(object sender, EventArgs e)
        {
            var btn = (sender as Xamarin.Forms.Button).CommandParameter as ThucHienQuyetDinhByDonVi;
            // LoaiStr is set on the bound item itself before Execute, so the command reads the
            // category from its argument.
            btn.LoaiStr = "DaThucHien";
            GoDanhSach?.Execute(btn);
        }

        private void ChuaThucHienQD_Clicked(object sender, EventArgs e)
        {
            var btn = (sender as Xamarin.Forms.Button).CommandParameter as ThucHienQuyetDinhByDonVi;
            btn.LoaiStr = "ChuaThucHien";

            GoDanhSach?.Execute(btn);
        }
    }
}
