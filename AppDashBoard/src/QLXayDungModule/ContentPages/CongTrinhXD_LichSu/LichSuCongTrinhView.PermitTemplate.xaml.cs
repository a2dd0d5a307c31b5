/*
 * Builds the item template for a list of building permits, where each item is shown as a two-row
 * grid. The top row holds a Template_CongTrinh whose properties are bound to the fields of the
 * permit item. The bottom row holds a CustomBarChucNang with two text labels and an action
 * command. The commands on both controls are read from the BindingContext of giayphepxd, not from
 * the item.
 */
using QLXayDungModule.CommonsView;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    public partial class LichSuCongTrinhView : Xamarin.Forms.ContentPage
    {
        private DataTemplate CreateGiayPhepXayDungTemplate()
        {
            // The factory lambda runs each time a view is made from the template, so each item
            // gets its own grid, its own controls and its own event subscription.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The bar row has a fixed height of 45, while the first row sizes to fit its
                // content.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });

                var congTrinh = new Template_CongTrinh();
                congTrinh.SetBinding(Template_CongTrinh.SoGiayPhepProperty, "SoGiayPhep");
                congTrinh.SetBinding(Template_CongTrinh.ChuDauTuProperty, "ChuDauTu");
                congTrinh.SetBinding(Template_CongTrinh.SoToProperty, "SoTo");
                congTrinh.SetBinding(Template_CongTrinh.SoThuaProperty, "SoThua");
                congTrinh.SetBinding(Template_CongTrinh.DiaChiProperty, "DiaChi");
                congTrinh.SetBinding(Template_CongTrinh.DienTichProperty, "Dientich");
                congTrinh.SetBinding(Template_CongTrinh.NgayCapProperty, "NgayCap");
                congTrinh.SetBinding(Template_CongTrinh.FileGiayPhepProperty, "LstFileGiayPhep");
                congTrinh.SetBinding(Template_CongTrinh.FileBanVeProperty, "LstFileBanVe");
                congTrinh.SetBinding(Template_CongTrinh.NgayKhoiCongProperty, "NgayKhoiCong");
                congTrinh.SetBinding(Template_CongTrinh.GiayPhepXayDungIDProperty, "ID");
                // This is a constant, not a binding, so the count area is shown for every item.
                congTrinh.SetValue(Template_CongTrinh.IsShowSoLuotPhanAnhProperty, true);
                congTrinh.SetBinding(Template_CongTrinh.SoLuotPhanAnhProperty, "SoLuotPhanAnh");
                congTrinh.SetBinding(Template_CongTrinh.SoLuotKiemTraProperty, "SoLuotKiemTra");
                congTrinh.TapXemFile += Template_CongTrinh_TapXemFile;
                // An explicit source moves the binding off the item context, so the path is
                // resolved on giayphepxd's BindingContext.
                congTrinh.SetBinding(Template_CongTrinh.XemListPhanAnhCommandProperty,
                    new Binding("BindingContext.XemListPhanAnhCommand", source: giayphepxd));
                congTrinh.SetBinding(Template_CongTrinh.XemListKiemTraCommandProperty,
                    new Binding("BindingContext.XemListKiemTraCommand", source: giayphepxd));
                congTrinh.SetBinding(Template_CongTrinh.NgayKiemTraCuoiProperty, "ThongTinKiemTraLast");
                grid.Children.Add(congTrinh);

                var barChucNang = new CustomBarChucNang();
                barChucNang.SetBinding(CustomBarChucNang.Text_1Property, "TenDonViCap");
                barChucNang.SetBinding(CustomBarChucNang.Text_2Property, "TenPhuong");
                barChucNang.SetBinding(CustomBarChucNang.XuLyCommandProperty,
                    new Binding("BindingContext.XuLyCommand", source: giayphepxd));
                // The path "." binds the whole item, so XuLyCommand receives the tapped permit.
                barChucNang.SetBinding(CustomBarChucNang.TappedCommandParamProperty, ".");
                // Without this, the bar would default to row 0 and overlap the content.
                Grid.SetRow(barChucNang, 1);
                grid.Children.Add(barChucNang);

                return grid;
            });
        }
    }
}
