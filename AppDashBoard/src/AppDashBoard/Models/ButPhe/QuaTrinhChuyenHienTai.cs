/*
 * Holds two bindable values, ykxl text and an optional hanxuly date, each assigned through the
 * inherited SetProperty.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AppDashBoard.Models.ButPhe
{
    public class QuaTrinhChuyenHienTai: ObservableProperty
    {
        private string _ykxl; private DateTime? _hanxuly;
        public string ykxl { get => _ykxl; set =>SetProperty(ref _ykxl, value); }
        public DateTime? hanxuly { get => _hanxuly; set =>SetProperty(ref _hanxuly, value); }
    }
}
