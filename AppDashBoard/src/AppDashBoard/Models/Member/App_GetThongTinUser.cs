using System;

namespace AppDashBoard.Models.Member
{
    /// <summary>
    /// Model Thông TIn User
    /// </summary>
    public class App_GetThongTinUser : ObservableProperty
    {
        /// <summary>
        /// Only Address, Email, FullName and Avatar raise change notifications under their own
        /// names. Id, UserName, MaCode and the other auto-properties never notify, so a view bound
        /// to them will not refresh if they change after binding.
        /// </summary>
        public int Id { get; set; }
        string _address;
        string _phone;
        string _email;
        public string UserName { get; set; }
        string _fullname;
        string _avatar;
        /// <summary>
        /// =====================
        /// Là mã ghi nhớ thiết bị
        /// =====================
        /// </summary>
        public string MaCode { get; set; }
        public string IDFacebook { get; set; }
        public string IDGoogle { get; set; }
        /// <summary>
        /// Typed as object, so Newtonsoft stores whatever JSON value arrives, for example a long
        /// for a number or a string for text. Check the runtime type before casting.
        /// </summary>
        public object User_PortalID { get; set; }
        #region Properties
        /// <summary>
        /// Địa chỉ
        /// </summary>
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                // The backing field is set before the event is raised, so handlers already read
                // the new value.
                _address = value;
                OnPropertyChanged("Address");
            }
        }
        /// <summary>
        /// Số điện thoại
        /// </summary>
        public string Phone
        {
            get
            {
                return _phone;
            }
            set
            {
                _phone = value;
                OnPropertyChanged("SDT");
            }
        }
        /// <summary>
        /// Email
        /// </summary>
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                OnPropertyChanged("Email");
            }
        }
        /// <summary>
        /// Họ tên
        /// </summary>
        public string FullName
        {
            get
            {
                return _fullname;
            }
            set
            {
                _fullname = value;
                OnPropertyChanged("FullName");
            }
        }
        /// <summary>
        /// Đường dẫn ảnh
        /// </summary>
        public string Avatar
        {
            get
            {
                return _avatar;
            }
            set
            {
                _avatar = value;
                OnPropertyChanged("Avatar");
            }
        }
        /// <summary>
        /// =====================
        /// Số ngày còn lại của tài khoản được dùng APP
        /// =====================
        /// </summary>
        public int ThoiGianHetHan { get; set; }

        /// <summary>
        /// ========================
        /// Birthday or DateOfBirth Users
        /// ========================
        /// </summary>
        public DateTime? NgaySinh { get; set; }

        /// <summary>
        /// ==========================
        /// Position ID
        /// ==========================
        /// </summary>
        public string ChucVuID { get; set; }

        #endregion
    }
}
