/*
 * Holds one user row for a selectable list, with a check flag that goes through the inherited
 * SetProperty and a one-letter key for alphabetical grouping.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;


namespace AppDashBoard.Models.ButPhe
{
    public class LstNguoiDung_Model : ObservableProperty
    {
        private bool _isCheck;
        public int ChucVuID { get; set; }
        public string ChuyenVienTongHop { get; set; }
        public string HoTen { get; set; }
        public long ID { get; set; }
        public string LanhDaoDonVi { get; set; }
        public string LanhDaoPhongBan { get; set; }
        public int NguoiDungID { get; set; }
        public string NguoiKy { get; set; }
        public string NguoiNhanMacDinh { get; set; }
        public long PhongBanID { get; set; }
        public string TenChucVu { get; set; }
        public string TenPhongBan { get; set; }
        public int TotalCount { get; set; }
        public string UserName { get; set; }
        public string VanThuDonVi { get; set; }
        public string VanThuPhongBan { get; set; }
        public string XemToanBoVanBan { get; set; }

        /// <summary>
        /// Takes the first character of HoTen and upper-cases it, so "an" gives "A". A null or
        /// empty HoTen gives an empty string instead of failing on index 0.
        /// </summary>
        public string NameSort
        {
            get
            {

                if (string.IsNullOrEmpty(HoTen))
                {
                    return string.Empty;
                }

                return HoTen[0].ToString().ToUpper();
            }
        }
        /// <summary>
        /// This is the only setter here routed through SetProperty. The other properties are plain
        /// auto-properties that run no code when set.
        /// </summary>
        public bool isCheck { get => _isCheck; set => SetProperty(ref _isCheck, value); }
    }
}
