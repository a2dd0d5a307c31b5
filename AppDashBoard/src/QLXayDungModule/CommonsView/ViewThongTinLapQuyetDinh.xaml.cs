/*
 * A Xamarin.Forms view that lists decision records and lets the user open their attached files.
 * Setting ItemView turns each record's '@'-separated path strings into file lists, marks which
 * rows get a bottom divider, and hands the list to the viewQuyetDinh layout as its items source.
 * IsLoading hides that layout while true. Tapping a file passes the tap's parameter, as a string,
 * to XemTapTinCommand, which the host supplies.
 */
using ShareXayDung;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewThongTinLapQuyetDinh : ContentView
    {
        public ViewThongTinLapQuyetDinh()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Command run with the tapped file's path; the view only forwards the path and does not
        /// open files itself.
        /// </summary>
        public static readonly BindableProperty XemTapTinCommandProperty =
            BindableProperty.Create(propertyName: "XemTapTinCommand",
                                   returnType: typeof(ICommand),
                                   declaringType: typeof(ViewThongTinLapQuyetDinh),
                                   defaultValue: default(ICommand),
                                   defaultBindingMode: BindingMode.OneWay);
        public ICommand XemTapTinCommand
        {
            get { return (ICommand)GetValue(XemTapTinCommandProperty); }
            set { SetValue(XemTapTinCommandProperty, value);}
        }

        public static readonly BindableProperty IsLoadingProperty =
            BindableProperty.Create(propertyName: "IsLoading",
                                   returnType: typeof(bool),
                                   declaringType: typeof(ViewThongTinLapQuyetDinh),
                                   defaultValue: false,
                                   defaultBindingMode: BindingMode.OneWay,
                                   propertyChanged: (bindable, oldValue, newValue) =>
                                   {
                                       var view = bindable as ViewThongTinLapQuyetDinh;
                                       bool value = (bool)newValue;
                                       // The list is shown only when not loading: true hides
                                       // viewQuyetDinh and false shows it again.
                                       view.viewQuyetDinh.IsVisible = !value;
                                   });
        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value);}
        }

        public static readonly BindableProperty ItemViewProperty =
            BindableProperty.Create(propertyName: "ItemView",
                                   returnType: typeof(List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result>),
                                   declaringType: typeof(ViewThongTinLapQuyetDinh),
                                   defaultValue: default(List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result>),
                                   defaultBindingMode: BindingMode.OneWay,
                                   propertyChanged: (bindable, oldValue, newValue) =>
                                   {
                                       var view = bindable as ViewThongTinLapQuyetDinh;
                                       // Only a list value is processed; null or any other type
                                       // leaves the current items source in place.
                                       if (newValue is List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result> lstThongTinQuyetDinhs)
                                       {
                                           foreach (var item in lstThongTinQuyetDinhs)
                                           {
                                               // Records with an empty or null FileQD keep whatever
                                               // ListFileQDs and ListFileThiHanhQDs they already
                                               // had, and their enforcement files are not parsed
                                               // either.
                                               if (!string.IsNullOrEmpty(item.FileQD))
                                               {
                                                   item.ListFileQDs = new List<TapTinModel>();
                                                   // Empty segments are dropped, so
                                                   // "a/b/x.pdf@c/y.doc@" yields two entries and the
                                                   // trailing '@' adds nothing.
                                                   foreach (var tapTin in item.FileQD.Split(new[] { '@' }).Where(x => !string.IsNullOrEmpty(x)))
                                                   {
                                                       item.ListFileQDs.Add(new
                                                       TapTinModel
                                                       {
                                                           NameFile = tapTin.Split(new[] { '/' }).Last(),
                                                           UrlFile = tapTin
                                                       });
                                                   }
                                                   // Enforcement files are built only when an
                                                   // enforcement date exists, and only for records that
                                                   // have decision files.
                                                   if (item.NgayThiHanhQD != null)
                                                   {
                                                       item.ListFileThiHanhQDs = new List<TapTinModel>();
                                                       // A null FileThiHanhQD becomes an empty string,
                                                       // giving an empty list rather than a failure.
                                                       foreach (var tapTin in (item.FileThiHanhQD ?? string.Empty).Split(new[] { '@' }).Where(x => !string.IsNullOrEmpty(x)))
                                                       {
                                                           item.ListFileThiHanhQDs.Add(new
                                                           TapTinModel
                                                           {
                                                               NameFile = tapTin.Split(new[] { '/' }).Last(),
                                                               UrlFile = tapTin
                                                           });
                                                       }
                                                   }
                                               }
                                               // The divider flag compares the list size with the
                                               // record's own IndexItem: with 3 records, IndexItem
                                               // 2 gives true and IndexItem 3 gives false.
                                               item.IsLineBottom = lstThongTinQuyetDinhs.Count() > item.IndexItem;
                                           }
                                           // The records are changed in place before being bound,
                                           // so the layout renders the parsed file lists and
                                           // divider flags.
                                           BindableLayout.SetItemsSource((BindableObject)view.viewQuyetDinh, lstThongTinQuyetDinhs);
                                       }
                                   });
        public List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result> ItemView
        {
            get { return (List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result>)GetValue(ItemViewProperty); }
            set { SetValue(ItemViewProperty, value);}
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            string filePath = (string)(e as TappedEventArgs).Parameter;
            // The tap parameter is passed on as a string path to the command.
            XemTapTinCommand.Execute(filePath);
        }
    }
}
