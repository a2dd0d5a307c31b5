using System;
using System.Collections.Generic;

namespace AppDashBoard.Models.ChiDao
{
    /// <summary>
    /// Incoming-document counts for one handling group; the three pending counts are nullable and
    /// notify the screen when set.
    /// </summary>
    public class VANBANDEN_ThongKe_App_Model : ObservableProperty
    {
        public System.Nullable<long> STT { get; set; }
        public string XuLy { get; set; }
        public int XuLyID { get; set; }
        public int PhongBanID { get; set; }
        public Nullable<long> BoSoID { get; set; }
        private string _TenBoSo;
        public string TenBoSo { 
            get
            {
                return _TenBoSo;
            }
            set
            {
                SetProperty(ref _TenBoSo, value);
            }

        }

        /// <summary>
        /// Null can mean the value was not supplied, so do not treat it the same as zero when
        /// summing.
        /// </summary>
        private System.Nullable<int> _ChuaXuLyConHan;
        public System.Nullable<int> ChuaXuLyConHan { get
            {
                return _ChuaXuLyConHan;
            }
            set
            {
                SetProperty(ref _ChuaXuLyConHan, value);
            }
        }
        private System.Nullable<int> _ChuaXuLyKhongCoHan;
        public System.Nullable<int> ChuaXuLyKhongCoHan { get
            {
                return _ChuaXuLyKhongCoHan;
            }
            set
            {
                SetProperty(ref _ChuaXuLyKhongCoHan, value);
            }
        }
        private System.Nullable<int> _ChuaXuLyQuaHan;
        public System.Nullable<int> ChuaXuLyQuaHan { 
            get
            {
                return _ChuaXuLyQuaHan;
            }
            set
            {
                SetProperty(ref _ChuaXuLyQuaHan, value);
            }
        }
        public string LoaiTK { get; set; }
    }
    /// <summary>
    /// Totals with per-handler rows; Tong is stored on its own and is never computed from ConHan,
    /// QuaHan and KhongHan here.
    /// </summary>
    public class ThongKeChiDaoTongModel : ObservableProperty
    {
        private int _Tong;
        public int Tong { get
            {
                return _Tong;
            }
            set
            {
                SetProperty(ref _Tong, value);
            }
        }
        private int _ConHan;
        public int ConHan { get
            {
                return _ConHan;
            }
            set
            {
                SetProperty(ref _ConHan, value);
            }
        }
        private int _QuaHan;
        public int QuaHan { get
            {
                return _QuaHan;
            }
            set
            {
                SetProperty(ref _QuaHan, value);
            }
        }
        private int _KhongHan;
        public int KhongHan { get
            {
                return _KhongHan;
            }
            set
            {
                SetProperty(ref _KhongHan, value);
            }
        }
        private List<VANBANDEN_ThongKe_App_Model> _DanhSachXuLy;
        /// <summary>
        /// Replacing the whole list notifies the screen; adding or removing items does not, because
        /// this is a plain List.
        /// </summary>
        public List<VANBANDEN_ThongKe_App_Model> DanhSachXuLy { get
            {
                return _DanhSachXuLy;
            }
            set
            {
                SetProperty(ref _DanhSachXuLy, value);
            }
        }
    }
}
