
/*
 * Builds the item template for the building-permit list, turning each item into a two-row grid
 * with a permit summary view on top and a 45-unit-high action bar beneath it. Item fields bind
 * through each row's own binding context. Commands and the map flag bind to the BindingContext of
 * giayphepxd, so every row shares the same page-level commands.
 */
using QLXayDungModule.Models;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Shapes;
using PanCardView;
using System.Net.Mail;
using QLXayDungModule.CommonsView;
using System.Reactive.Linq;
using AppDashBoard.Converters;
using Syncfusion.XForms.ProgressBar;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    public partial class DanhSachGiayPhepXDView : ContentPage
    {
        #region Define       
        #endregion

        private DataTemplate CreateGiayPhepItemTemplate()
        {
            // The factory runs once for each row it creates, so each row gets new view instances
            // and its own subscriptions to the page's handlers.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });

                var congTrinh = new Template_CongTrinh();
                congTrinh.SetBinding(Template_CongTrinh.SoGiayPhepProperty, "SoGiayPhep");
                congTrinh.SetBinding(Template_CongTrinh.ChuDauTuProperty, "ChuDauTu");
                congTrinh.SetBinding(Template_CongTrinh.SoToProperty, "SoTo");
                congTrinh.SetBinding(Template_CongTrinh.SoThuaProperty, "SoThua");
                congTrinh.SetBinding(Template_CongTrinh.DiaChiProperty, "DiaChi");
                congTrinh.SetBinding(Template_CongTrinh.DienTichProperty, "DienTichXayDung");
                congTrinh.SetBinding(Template_CongTrinh.DienTichDatProperty, "DienTichDat");
                congTrinh.SetBinding(Template_CongTrinh.NgayCapProperty, "NgayCap");
                congTrinh.SetBinding(Template_CongTrinh.FileGiayPhepProperty, "LstFileGiayPhep");
                congTrinh.SetBinding(Template_CongTrinh.FileBanVeProperty, "LstFileBanVe");
                congTrinh.SetBinding(Template_CongTrinh.NgayKhoiCongProperty, "NgayKhoiCong");
                congTrinh.SetBinding(Template_CongTrinh.NgayHoanThanhProperty, "NgayHoanThanh");
                congTrinh.SetBinding(Template_CongTrinh.SoLuotKiemTraProperty, "SoLuotKiemTra");
                congTrinh.SetBinding(Template_CongTrinh.GiayPhepXayDungIDProperty, "ID");
                // An explicit source is needed here because the row's binding context is the
                // permit item; the command path is resolved on giayphepxd's BindingContext
                // instead.
                congTrinh.SetBinding(Template_CongTrinh.XemListKiemTraCommandProperty,
                    new Binding("BindingContext.XemListKiemTraCommand", source: giayphepxd));
                congTrinh.XemListPhanAnhEventHandler += ShowListLichSu;
                congTrinh.TapXemFile += Template_CongTrinh_TapXemFile;
                congTrinh.SetBinding(Template_CongTrinh.NgayKiemTraCuoiProperty, "ThongTinKiemTraLast");
                grid.Children.Add(congTrinh);

                var barChucNang = new CustomBarChucNang();
                barChucNang.SetBinding(CustomBarChucNang.Text_1Property, "TenDonViCap");
                barChucNang.SetBinding(CustomBarChucNang.Text_2Property, "TenPhuong");
                // IsXuLy is fixed to true for every row instead of being bound to item data.
                barChucNang.SetValue(CustomBarChucNang.IsXuLyProperty, true);
                barChucNang.SetBinding(CustomBarChucNang.IsMapProperty,
                    new Binding("BindingContext.IsKiemTraCongTrinh", source: giayphepxd));
                barChucNang.SetBinding(CustomBarChucNang.GoMapCommandProperty,
                    new Binding("BindingContext.GoMapXayDung_GG", source: giayphepxd));
                barChucNang.SetBinding(CustomBarChucNang.XuLyCommandProperty,
                    new Binding("BindingContext.XuLyCommand", source: giayphepxd));
                // The "." path binds the whole permit item, not one of its properties.
                barChucNang.SetBinding(CustomBarChucNang.TappedCommandParamProperty, ".");
                // Without this the bar would stay in row 0 and overlap the permit view.
                Grid.SetRow(barChucNang, 1);
                grid.Children.Add(barChucNang);

                return grid;
            });
        }
    }
}
