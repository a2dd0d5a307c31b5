/*
 * Displays one on-site processing record for a reported issue: the handler with the handling time,
 * the handling content, and a list of attached files that can be tapped. Assigning ItemView fills
 * the named XAML elements directly in its property-changed callback. Tapping a file row hands that
 * tap's parameter to whatever command is bound to XemTapTinCommand.
 */
using QLXayDungModule.Models;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewThongTinLapXuLyTaiCho : ContentView
    {
        /// <summary>
        /// Binds two-way by default, so the command can be set either from the page's binding
        /// context or from this control.
        /// </summary>
        public static readonly BindableProperty XemTapTinCommandProperty =
            BindableProperty.Create(propertyName: "XemTapTinCommand",
                returnType: typeof(ICommand),
                declaringType: typeof(ViewThongTinLapXuLyTaiCho),
                defaultValue: default(ICommand),
                defaultBindingMode: BindingMode.TwoWay);
        public ICommand XemTapTinCommand
        {
            set { SetValue(XemTapTinCommandProperty, value); }
            get { return (ICommand)GetValue(XemTapTinCommandProperty); }
        }
        public static readonly BindableProperty ItemViewProperty =
            BindableProperty.Create(propertyName: "ItemView",
                returnType: typeof(ThongTinXuLyPhanAnh),
                declaringType: typeof(ViewThongTinLapXuLyTaiCho),
                defaultValue: default(ThongTinXuLyPhanAnh),
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var control = (ViewThongTinLapXuLyTaiCho)bindable;
                    var item = (ThongTinXuLyPhanAnh)newValue;
                    // A null item changes nothing, so the labels and file list keep showing the
                    // previous record.
                    if (item != null)
                    {
                        // The time uses the pattern hours:minutes day/month/year; when
                        // NgayXLTaiCho is null, the text becomes the handler name followed by "(
                        // )".
                        control.spanNguoiXLTaiCho.Text = item.NguoiXLTaiCho + @" ( " + item.NgayXLTaiCho?.ToString("HH:mm dd/MM/yyyy") + @" )";
                        control.lblNoiDungXLTaiCho.Text = item.NoiDungXLTaiCho;
                        // When the new item has no files, the items source is cleared, so files
                        // from an earlier item do not stay visible.
                        if (!string.IsNullOrEmpty(item.FileXLTaiCho))
                        {
                            var listFile = new List<TapTinModel>();
                            // The stored value joins file paths with '@'; empty pieces from
                            // leading, trailing or doubled separators are skipped, so
                            // "a/x.pdf@@c.jpg@" yields two files.
                            foreach (var p in item.FileXLTaiCho.Split('@').ToList().Where(x => !string.IsNullOrEmpty(x)))
                            {
                                var file = new TapTinModel
                                {
                                    NameFile = p.Split('/').Last(),
                                    UrlFile = p
                                };
                                listFile.Add(file);
                            }
                            BindableLayout.SetItemsSource(control.listFileXLTaiCho, listFile);
                        }
                        else
                        {
                            BindableLayout.SetItemsSource(control.listFileXLTaiCho, null);
                        }
                    }
                });
        public ThongTinXuLyPhanAnh ItemView
        {
            set { SetValue(ItemViewProperty, value); }
            get { return (ThongTinXuLyPhanAnh)GetValue(ItemViewProperty); }
        }
        public ViewThongTinLapXuLyTaiCho()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The parameter must be a string, because the cast throws otherwise.
            string file = (string)((TappedEventArgs)e).Parameter;
            XemTapTinCommand.Execute(file);
        }
    }
}
