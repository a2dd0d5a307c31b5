/*
 * Count buttons in this view pass their bound row to a command the host supplies through
 * SetGoDanhSachCommand, after tagging the row with its list type.
 */
using AppDashBoard.Converters;
using ShareXayDung.Models;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KhongDanhKy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachSuaChuaKhongDangKyTheoDonVi : ContentView
    {
        public DanhSachSuaChuaKhongDangKyTheoDonVi()
        {
            InitializeComponent();
        }

        public ICommand GoDanhSach { get; private set; }

        public void SetGoDanhSachCommand(ICommand command)
        {
            GoDanhSach = command;
        }

        private void Count_Clicked(object sender, System.EventArgs e)
        {
            var item = (sender as Button).CommandParameter as KhongDangKyByDonVi;
            // The row is tagged before the command runs, so the command receives it already
            // marked.
            item.LoaiStr = "SuaChuaKhongDangKy";

            // Until a command is set, the click only tags the row.
            GoDanhSach?.Execute(item);

        }
    }
}
