/*
 * Holds one contact entry for the chat contact list, bound to the UI through ObservableProperty.
 * Only isVisible and IsSelected raise change notifications when set. The other properties are
 * plain auto-properties, so later changes to them are not signalled to bound views.
 */
using System;

namespace AppDashBoard.Models.Main
{
    /// <summary>
    /// Model dùng chung Danh bạ chat
    /// </summary>
    public class DanhBaObject : ObservableProperty
    {
        #region Bind list
        public long UserId { get; set; }
        public string UserName { get; set; }
        public string ThuTu { get; set; }
        public string UserPortal { get; set; }
        public string FullName { get; set; }
        public string UrlImage { get; set; }
        public long? DonViId { get; set; }
        public string MaDonVi { get; set; }
        public string TenDonVi { get; set; }
        public string TenPhongBan { get; set; }
        public string TenChucVu { get; set; }
        public string ChucVuID { get; set; }
        public bool IsLanhDaoDonVi { get; set; }
        public string SoDienThoai { get; set; }
        public string Email { get; set; }
        private bool _isVisible;
        public bool isVisible
        {
            get
            {
                return _isVisible;
            }
            set {
                _isVisible = value;
                // The name string must match the property name exactly, including the lower-case
                // i, or the binding will not refresh.
                OnPropertyChanged("isVisible");
            }
        }
        public string NameSort
        {
            get
            {
                // Upper-cases FullName's first character as a one-letter sort key, e.g. "minh"
                // gives "M". FullName must be non-null and non-empty when this is read, or the
                // indexing throws.
                return FullName[0].ToString().ToUpper();
            }
        }
        #endregion
        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        public int idFlag { get; set; }

        public long Id { get; set; }
        public string Avatar { get; set; }
        public bool isCreate { get; set; }
    }
}
