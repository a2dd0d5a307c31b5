/*
 * Shows one record's minutes number, timestamp, content and attached files, all filled in when
 * ItemView is set, and passes file taps to a bound command. The ItemView change handler writes
 * straight into named XAML elements and rebuilds the file list each time.
 */
using QLXayDungModule.Models;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewThongTinLapBienBan : ContentView
    {
        public ViewThongTinLapBienBan()
        {
            InitializeComponent();
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // The tapped element's CommandParameter is expected to be a string, which goes to
            // XemTapTinCommand; that command must be bound before any tap.
            var parameter = (e as TappedEventArgs).Parameter as string;
            XemTapTinCommand.Execute(parameter);
        }

        public ICommand XemTapTinCommand
        {
            get { return (ICommand)GetValue(XemTapTinCommandProperty); }
            set { SetValue(XemTapTinCommandProperty, value); }
        }
        public static readonly BindableProperty XemTapTinCommandProperty =
            BindableProperty.Create("XemTapTinCommand", typeof(ICommand), typeof(ViewThongTinLapBienBan));

        public ThongTinXuLyPhanAnh ItemView
        {
            get { return (ThongTinXuLyPhanAnh)GetValue(ItemViewProperty); }
            set { SetValue(ItemViewProperty, value); }
        }
        public static readonly BindableProperty ItemViewProperty =
        BindableProperty.Create("ItemView", typeof(ThongTinXuLyPhanAnh), typeof(ViewThongTinLapBienBan), defaultValue: null,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var control = bindable as ViewThongTinLapBienBan;
                    // If the new value is null or of another type, the labels and the file list
                    // keep whatever they showed before.
                    if (newValue is ThongTinXuLyPhanAnh item)
                    {
                        // A null NgayLapBB leaves the parentheses empty; otherwise the time is
                        // shown as HH:mm dd/MM/yyyy.
                        control.spanSoBB.Text = $"{item.SoBB}/{item.SufixSoBB} ( {item.NgayLapBB?.ToString("HH:mm dd/MM/yyyy")} )";
                        control.lblNoiDungBB.Text = item.NoiDungXuLyBB;
                        if (!string.IsNullOrEmpty(item.FileBB))
                        {

                            var files = new System.Collections.Generic.List<ShareXayDung.Models.TapTinModel>();
                            // FileBB holds '@'-separated paths, and empty pieces are dropped, so
                            // "a/x.pdf@@b/y.jpg@" yields two files named "x.pdf" and "y.jpg".
                            foreach (var file in item.FileBB.Split('@').Where(x => !string.IsNullOrEmpty(x)))
                            {
                                files.Add(new ShareXayDung.Models.TapTinModel
                                {
                                    NameFile = file.Split('/').Last(),
                                    UrlFile = file
                                });
                            }

                            BindableLayout.SetItemsSource(control.listFileBB, files);
                        }
                        else
                        {
                            // Clears the list so files from the previous record are not left on
                            // screen.
                            BindableLayout.SetItemsSource(control.listFileBB, null);
                        }
                    }
                });
    }
}
