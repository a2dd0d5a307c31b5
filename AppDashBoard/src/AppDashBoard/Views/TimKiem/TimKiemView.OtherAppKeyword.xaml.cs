/*
 * Sets up a keyword search page: it stores the keyword, binds the page to itself, loads the
 * layout, then hides the filter rows.
 */
using AppDashBoard.Helpers;
using AppDashBoard.Models;
using AppDashBoard.Services;
using AppDashBoard.ViewModels;
using System.Collections.Generic;
using System.Reactive.Subjects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.TimKiem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimKiemView : ContentPage
    {
        string tukhoa = "";
        public FileModel fileView;
        public List<FilterCategory> listTrang;
        public FilterCategory trangPage;
        public FilterCategory trangPageTL;
        public TimKiemView(string tuKhoa)
        {
            tukhoa = tuKhoa;
            // The page is its own binding source, so the layout binds against this page's members.
            BindingContext = this;
            InitializeComponent();
            // The named filter rows exist only after InitializeComponent runs; hiding them earlier
            // would hit null references.
            stackCoQuan.IsVisible = false;
            stackTuNgay.IsVisible = false;
            stackDenNgay.IsVisible = false;
            stackNgayKy.IsVisible = false;
            stackNguoiKy.IsVisible = false;
            stackTinhTrang.IsVisible = false;
            stackFileChiBan.IsVisible = false;
        }
    }

}
