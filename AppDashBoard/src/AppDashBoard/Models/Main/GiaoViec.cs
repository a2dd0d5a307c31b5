/*
 * Defines the result shapes of the task-assignment API calls named in the comments above each
 * class, plus the file and user entries they use. App_ThongKe_GiaoViecByUserID_Result and
 * ListUser_DonVi_Result derive from ObservableProperty and send only some display flags and texts
 * through SetProperty, so a list can expand a row, show file lists or tick a user in place. Their
 * other fields are plain. The remaining classes are plain data carriers. Attachments arrive both
 * as a string field and as a List<ListFile>.
 */
using System;
using System.Collections.Generic;

namespace AppDashBoard.Models.Main
{
    /*
     * Kết quả trả về của API "get_App_ThongKe_CTNV_Tong"
     * */
    public class App_ThongKe_CTNV_Tong_Result
    {
        public long userID { get; set; }
        public int ID { get; set; }
        public int QuaHan { get; set; }
        public int ConHan { get; set; }
        /// <summary>
        /// SapDenHan and tong are strings while QuaHan and ConHan are integers, so only the latter
        /// can be summed without parsing.
        /// </summary>
        public string SapDenHan { get; set; }
        public string tong { get; set; }
        public string FullName { get; set; }
        public bool? IsDonVi { get; set; }
        public long NguoiGiaoID { get; set; }
        /// <summary>
        /// The three _TT counts are a separate integer set next to ConHan, QuaHan and tong.
        /// </summary>
        public int ConHan_TT { get; set; }
        public int QuaHan_TT { get; set; }
        public int Tong_TT { get; set; }
    }

    /*
     * Kết quả trả về của API "App_ThongKe_GiaoViecByUserID"
     * */
    public class App_ThongKe_GiaoViecByUserID_Result : ObservableProperty
    {
        public long GiaoViecID { get; set; }
        public int? LoaiGiaoViec { get; set; }
        public string TenLoaiGiaoViec { get; set; }
        public string NoiDungGiaoViec { get; set; }
        /// <summary>
        /// Public backing field of noiDungRutGon. Writing it directly goes around SetProperty, so
        /// no change notification is raised.
        /// </summary>
        public string _noiDungRutGon;
        public string noiDungRutGon
        {
            get
            {
                return _noiDungRutGon;
            }
            set
            {
                SetProperty(ref _noiDungRutGon, value);
            }
        }
       
        /// <summary>
        /// _text backs TextXemThem and _isXemThem backs IsXemThem. Both fields are public, with the
        /// same direct-write caveat.
        /// </summary>
        public string _text;
        public bool _isXemThem;
        public bool IsXemThem
        {
            get
            {
                return _isXemThem;
            }
            set
            {
                SetProperty(ref _isXemThem, value);
            }
        }
        public string TextXemThem
        {
            get
            {
                return _text;
            }
            set
            {
                SetProperty(ref _text, value);
            }
        }
        public DateTime? NgayGiaoViec { get; set; }
        public string FileGiaoViec { get; set; }
        /// <summary>
        /// This list has no initializer, so it stays null until filled; readers must handle null as
        /// well as an empty list.
        /// </summary>
        public List<ListFile> attachFileEntrys { get; set; }
        public DateTime? HanXuLy { get; set; }
        public long? NguoiGiaoViecID { get; set; }
        public string TenNguoiGiaoViec { get; set; }
        public long? NguoiThucHienID { get; set; }
        public string TenNguoiThucHien { get; set; }
        public long? DonViThucHienID { get; set; }
        public string TenDonViThucHien { get; set; }
        public string NoiDungBaoCao { get; set; }
        public DateTime? NgayBaoCao { get; set; }
        public string FileBaoCao { get; set; }
        public List<ListFile> attachFileBaoCao { get; set; }
        /// <summary>
        /// Thông tin Báo cáo của giao việc
        /// Button "DUYỆT"
        /// </summary>
        public string DuyetBaoCao { get; set; }
        /// <summary>
        /// Starts true, while every other bool in this class starts false.
        /// </summary>
        public bool IsHideButton { get; set; } = true;
        public string NoiDungTraLai { get; set; }
        public DateTime? NgayDuyet { get; set; }
        public string TenNguoiDuyet { get; set; }
        public long? NguoiDuyetID { get; set; }
        public long? TinhTrangID { get; set; }
        public string TenTinhTrang { get; set; }
        /// <summary>
        /// Both totals are nullable, so they stay null unless the response sets them.
        /// </summary>
        public int? totalCount { get; set; }
        public int? totalCount_XuLy { get; set; }
        /// <summary>
        /// Private backing fields for IsListFile and IsListFileBaoCao, changed only through those
        /// properties so bindings are notified.
        /// </summary>
        bool _isListFile;
        bool _isListFileBaoCao;
        public bool IsListFile
        {
            get
            {
                return _isListFile;
            }
            set
            {
                SetProperty(ref _isListFile, value);
            }
        }
        public bool IsListFileBaoCao
        {
            get
            {
                return _isListFileBaoCao;
            }
            set
            {
                SetProperty(ref _isListFileBaoCao, value);
            }
        }
        /// <summary>
        /// Backing fields for IsShow and IsShow_BC. The two flags are independent and both start
        /// false.
        /// </summary>
        private bool _isShow;
        private bool _isShow_bc;
        public bool IsShow
        {
            get
            {
                return _isShow;
            }
            set
            {
                SetProperty(ref _isShow, value);
            }
        }
        public bool IsShow_BC
        {
            get
            {
                return _isShow_bc;
            }
            set
            {
                SetProperty(ref _isShow_bc, value);
            }
        }
    }

    /// <summary>
    /// Model File Đính Kèm trả về từ api
    /// </summary>
    public class ListFile
    {
        /// <summary>
        /// One attachment: its display name and its path.
        /// </summary>
        public string name { get; set; }
        public string path { get; set; }
    }
    /*
     * Kết quả trả về của API get_CV_Token*/
    public class GiaoViec_Token_Result
    {
        public string UserName { get; set; }
        public string FullName { get; set; }
        public long? GiaoViecID { get; set; }
        public string Token { get; set; }
        public string ThongBao { get; set; }
        /// <summary>
        /// Row_Inserted is a plain int, so it reads 0 if the response omits it.
        /// </summary>
        public int Row_Inserted { get; set; }
    }
    /*
     * Dùng chug cho API get_App_ThongKe_GiaoViec_QuaTrinhByID
     * */
    public class App_ThongKe_GiaoViec_QuaTrinhByID_Result
    {
        public long QuaTrinhID { get; set; }
        public string NguoiChuyen { get; set; }
        public DateTime? NgayChuyen { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string NguoiNhan { get; set; }
        public string NoiDung { get; set; }
        public DateTime? HanXuLy { get; set; }
        /// <summary>
        /// TinhTrangID is a string here but a long? on App_ThongKe_GiaoViecByUserID_Result, so
        /// compare the two only after converting.
        /// </summary>
        public string TinhTrangID { get; set; }
        public string TenTrangThai { get; set; }
        public string UpLoadURL { get; set; }
        /// <summary>
        /// Plain auto-property: this class has no ObservableProperty base, so setting IsListFile
        /// does not notify the view.
        /// </summary>
        public bool IsListFile { get; set; }
        /// <summary>
        /// Đổi kiểu dữ liệu thành list File
        /// </summary>
        public List<ListFile> attachFileEntrys { get; set; }
    }
    /// <summary>
    /// One selectable user or unit entry. FullName, Avatar, TenDonVi and IsSelected notify through
    /// SetProperty, while UserID, UserName, DonViID, IsDonVi and Loai do not.
    /// </summary>
    public class ListUser_DonVi_Result: ObservableProperty
    {
        public long? UserID { get; set; }
        public string UserName { get; set; }
        private string _fullName;
        public string FullName
        {
            get
            {
                return _fullName;
            }
            set
            {
                SetProperty(ref _fullName, value);
            }
        }
        private string avatar;
        public string Avatar
        {
            get
            {
                return avatar;
            }
            set
            {
                SetProperty(ref avatar, value);
            }
        }
        private string _tenDonVi;
        public string TenDonVi
        {
            get
            {
                return _tenDonVi;
            }
            set
            {
                SetProperty(ref _tenDonVi, value);
            }
        }
        public long? DonViID { get; set; }
        /// <summary>
        /// IsDonVi is a non-nullable bool here, unlike the bool? IsDonVi in
        /// App_ThongKe_CTNV_Tong_Result, so a missing value reads false.
        /// </summary>
        public bool IsDonVi { get; set; }
        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                SetProperty(ref _isSelected, value);
            }
        }
        public string Loai { get; set; }
    }
}
