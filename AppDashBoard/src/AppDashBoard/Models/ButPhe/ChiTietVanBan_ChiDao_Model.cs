/*
 * Observable models for a document together with its list of Quatrinh entries. Both classes derive
 * from ObservableProperty, but only vanban, quatrinh and Lst_FileDinhKem go through SetProperty;
 * every other member is a plain auto-property that never calls it. Replacing one of those three
 * through its setter is the only path that reaches SetProperty, so adding to or editing a list in
 * place does not reach it.
 */
using System;
using System.Collections.Generic;
namespace AppDashBoard.Models.ButPhe
{
    public class ChiTietVanBan_ChiDao_Model : ObservableProperty
    {
        private Vanban _vanban;
        public Vanban vanban
        {
            get => _vanban;
            set => SetProperty(ref _vanban, value);
        }

        private List<Quatrinh> _quatrinh;
        public List<Quatrinh> quatrinh
        {
            get => _quatrinh;
            set => SetProperty(ref _quatrinh, value);
        }
        /// <summary>
        /// Plain int auto-properties that skip SetProperty; ChiTietVanBanModel holds the same login
        /// ids as long.
        /// </summary>
        public int userIDLogin { get; set; }
        public int donViIDLogin { get; set; }
    }
    public class Quatrinh : ObservableProperty
    {
        public string butPhe { get; set; }
        public string butPheRieng { get; set; }
        public Nullable<int> chucVuID { get; set; }
        public Nullable<System.DateTime> createdDate { get; set; }
        public Nullable<int> createdUserID { get; set; }
        /// <summary>
        /// daDoc, like isLeaf and trangThai, is a string rather than a bool, so its values are
        /// compared as text.
        /// </summary>
        public string daDoc { get; set; }
        public string danhSachDinhKem { get; set; }
        public Nullable<System.DateTime> hanXuLy { get; set; }
        public string isLeaf { get; set; }
        public Nullable<System.DateTime> lastUpdDate { get; set; }
        public Nullable<int> lastUpdUserID { get; set; }
        public string lichSu { get; set; }
        public string loaiVanBan { get; set; }
        public string loaiXuLy { get; set; }
        public string lyDoTreHan { get; set; }
        public Nullable<System.DateTime> ngayChuyen { get; set; }
        public Nullable<int> nguoiChuyenID { get; set; }
        public Nullable<int> nguoiDuocUyQuyenID { get; set; }
        public string nguoiXuLy { get; set; }
        public Nullable<int> nguoiXuLyID { get; set; }
        public string noiDungXuLy { get; set; }
        public Nullable<int> parentID { get; set; }
        public Nullable<int> quaTrinhID { get; set; }
        public string tenLoaiXuLy { get; set; }
        public string tenPhongBan { get; set; }
        public string tenVietTat { get; set; }
        public Nullable<int> totalCount { get; set; }
        /// <summary>
        /// traLai and xuLyCuoi are real bools and default to false when absent.
        /// </summary>
        public bool traLai { get; set; }
        public string trangThai { get; set; }
        public Nullable<int> vanBanID { get; set; }
        public bool xuLyCuoi { get; set; }

        /// <summary>
        /// Null until assigned; this list is the only member of Quatrinh whose setter goes through
        /// SetProperty.
        /// </summary>
        private List<Models.ChiDao.FileDinhKemChiDao> _lstFileDinhKem;
        public List<Models.ChiDao.FileDinhKemChiDao> Lst_FileDinhKem
        {
            get => _lstFileDinhKem;
            set => SetProperty(ref _lstFileDinhKem, value);
        }
    }
}
