/*
 * Hosts two tab views in contentView and swaps them when a tab is tapped: tab "1" creates a new
 * DanhSachSuaChuaKhongDangKyTheoDonVi and tab "2" a new DanhSachXayDungKhongPhepTheoDonVi. The
 * constructor selects tab 1. The command given to SetGoDanhSachCommand is passed to the child on
 * screen and to each child created later.
 */
using System;
using System.Windows.Input;
using AppDashBoard.Extensions;
using ShareXayDung.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KhongDanhKy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KhongDangKyMain : ContentView
    {
        public KhongDangKyMain()
        {
            InitializeComponent();
            // GoDanhSach is still null here; SetGoDanhSachCommand passes it on to the shown child view.
            tabbedview.TapActive = "1";
            TabbedView_TappedEventHandler("1",null);
        }
        public ICommand GoDanhSach { get; private set; }

        public void SetGoDanhSachCommand(ICommand command)
        {
            GoDanhSach = command;
            if (contentView.Content is DanhSachSuaChuaKhongDangKyTheoDonVi view1)
                view1.SetGoDanhSachCommand(command);
            else if (contentView.Content is DanhSachXayDungKhongPhepTheoDonVi view2)
                view2.SetGoDanhSachCommand(command);
        }
        /// <summary>
        /// A sender other than "1" or "2" leaves the current content in place. Each tap builds a
        /// new child, so any state held by the previous one is lost.
        /// </summary>
        private void TabbedView_TappedEventHandler(object sender, EventArgs e)
        {
            if (sender.Equals("1"))
            {
                var objView = new DanhSachSuaChuaKhongDangKyTheoDonVi();
                objView.SetGoDanhSachCommand(GoDanhSach);
                contentView.Content = objView;
            }
            else if (sender.Equals("2"))
            {
                var objView = new DanhSachXayDungKhongPhepTheoDonVi();
                objView.SetGoDanhSachCommand(GoDanhSach);

                contentView.Content = objView;
            }
        }
    }
}
