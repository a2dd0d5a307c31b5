/*
 * Repeats the row fields of ThongKeChiDaoList_Model but drops TotalCount, SoVanBan and NgayVanBan
 * and adds QuaTrinhID. Its attachments are typed as FileDinhKemChiDao, a plain pair of string ID
 * and FileName. Only Lst_FileDinhKem goes through SetProperty.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
namespace AppDashBoard.Models.ChiDao
{
    public class ThongKeChiDaoModel :ObservableProperty
    {
        private List<FileDinhKemChiDao> _Lst_FileDinhKem;
        public long QuaTrinhID { get; set; }
        public long VanBanDenID { get; set; }
        public string SoDen { get; set; }
        public DateTime? NgayDen { get; set; }
        public string NoiPhatHanh { get; set; }
        public string NoiDung { get; set; }
        public DateTime? NgayChiDao { get; set; }
        public DateTime? HanXuLy { get; set; }
        public string NguoiChiDao { get; set; }
        public string NguoiThucHien { get; set; }
        public string TrangThai { get; set; }
        public string ButPhe { get; set; }
        public string DinhKem { get; set; }
        public List<FileDinhKemChiDao> Lst_FileDinhKem
        {
            get => _Lst_FileDinhKem;
            set => SetProperty(ref _Lst_FileDinhKem, value);
        }
    }
    /// <summary>
    /// ID is a string here, unlike the numeric IDs elsewhere in this file.
    /// </summary>
    public class FileDinhKemChiDao
    {
        public string ID { get; set; }
        public string FileName { get; set; }
    }
}
