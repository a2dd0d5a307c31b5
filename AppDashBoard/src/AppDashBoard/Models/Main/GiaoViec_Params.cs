/*
 * Holds one work assignment: who assigns it, who carries it out and in which unit, a link to a
 * parent assignment, the content, the deadline, an approval flag, and two plain strings, TepTin
 * and ListCB. Only NoiDungGiaoViec and HanXuLyGV assign through the base class's SetProperty.
 * Every other member is a plain auto-property.
 */
using System;

namespace AppDashBoard.Models.Main
{
    public class GiaoViec_Params : ObservableProperty
    {
        public GiaoViec_Params() { }

        public long GiaoViecID { get; set; }
        public long? GiaoViec_ParentID { get; set; }
        public long? NguoiGiaoViecID { get; set; }
        public string TenNguoiGiaoViec { get; set; }
        public long? NguoiThucHienID { get; set; }
        public string TenNguoiThucHien { get; set; }
        public long? DonViThucHienID { get; set; }
        private string _noiDungGiaoViec;
        public string NoiDungGiaoViec
        {
            get { return _noiDungGiaoViec; }
            set { SetProperty(ref _noiDungGiaoViec, value); }
        }
        private DateTime _hanXuLyGV;
        public DateTime HanXuLyGV
        {
            get { return _hanXuLyGV; }
            set { SetProperty(ref _hanXuLyGV, value); }
        }
        public bool IsDuyet { get; set; }
        public string TepTin { get; set; }
        public string ListCB { get; set; }
    }
}
