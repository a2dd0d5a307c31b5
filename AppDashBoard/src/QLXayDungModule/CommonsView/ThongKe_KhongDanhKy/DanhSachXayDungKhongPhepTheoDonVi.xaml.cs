/*
 * Count buttons in this view hand their bound record, tagged as unlicensed construction, to a
 * command the host supplies through SetGoDanhSachCommand.
 */
using ShareXayDung.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KhongDanhKy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachXayDungKhongPhepTheoDonVi : ContentView
    {
        public DanhSachXayDungKhongPhepTheoDonVi()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stays null until set, so clicks do nothing before then.
        /// </summary>
        public ICommand GoDanhSach { get; private set; }
        public void SetGoDanhSachCommand(ICommand command)
        {
            GoDanhSach = command;
        }

        void Count_Clicked(System.Object sender, System.EventArgs e)
        {
            KhongDangKyByDonVi model = (sender as Button).CommandParameter as KhongDangKyByDonVi;
            // Changes the bound record itself before it goes to the command.
            model.LoaiStr = "XayDungKhongPhep";
            GoDanhSach?.Execute(model);
        }
    }
}
