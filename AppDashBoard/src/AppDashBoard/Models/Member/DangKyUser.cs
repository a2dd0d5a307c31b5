/*
 * Plain data classes for user accounts, logins, social-network identifiers and role assignments,
 * each made only of auto-properties with no validation or behavior. Value-type members read 0,
 * false or DateTime.MinValue when they are never set. Members declared Nullable read null instead,
 * so only those can tell an absent value from zero.
 */
using System;
using AppDashBoard.Converters;
using Newtonsoft.Json;

namespace AppDashBoard.Models.Member
{
    /// <summary>
    /// Holds one user's identity, unit and display data; its ids are non-nullable, so an unset unit
    /// reads as 0 rather than null.
    /// </summary>
    public class DangKyUser
    {
        public int User_PortalID { get; set; }
        public int UserID { get; set; }
        public int DonViID { get; set; }
        public string FullName { get; set; }
        public string UrlImage { get; set; }
        public string PhanQuyen { get; set; }
        public string IDGoogle { get; set; }
        public string IDFaceBook { get; set; }
        public string ThongBao { get; set; }
        public bool IsFacebook { get; set; }
        public string TenDonVi { get; set; }
        public string RoleName { get; set; }
    }
    public class App_CheckUserNameIsFirst_Result
    {
        /// <summary>
        /// Nullable here, unlike the same id in DangKyUser, so an absent portal id reads as null;
        /// check HasValue before converting it to int.
        /// </summary>
        public Nullable<int> User_PortalID { get; set; }
        public int User_MasterID { get; set; }
        public int UserID { get; set; }
        public Nullable<int> DonViID { get; set; }
        public string FullName { get; set; }
        public string UrlImage { get; set; }
        public string UserName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string ThongBao { get; set; }
        public string TenChucVu { get; set; }
        public string MaDonVi { get; set; }
        public string StatusCode { get; set; }
        public string RoleName { get; set; }
        /// <summary>
        /// Has three states: null when no value was set, otherwise true or false, so a plain bool
        /// test needs GetValueOrDefault or an explicit comparison.
        /// </summary>
        public Nullable<bool> ISFIRST { get; set; }
        public string RoleNameXayDung { get; set; }
        public Nullable<long> PhongBanID { get; set; }
        public string TenDonVi { get; set; }
        public int PhuongXaID { get; set; }
        public string MaPhuongXa { get; set; }
        public int QuanHuyenID { get; set; }
    }
    public class UserLogin_Result
    {
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
        public int EXIST { get; set; }
    }
    public class CheckLoginObj
    {
        public int id { get; set; }
        public string userName { get; set; }
        public bool complete { get; set; }
        /// <summary>
        /// Non-nullable, so an object built without this value holds DateTime.MinValue, which
        /// compares as earlier than any real date.
        /// </summary>
        public DateTime dateExpire { get; set; }
    }
    public class MangXaHoi
    {
        public string IDGoogle { get; set; }
        public string IDFaceBook { get; set; }
        public bool IsFacebook { get; set; }
        public string IDMXH { get; set; }
    }
    public class UserRole
    {
        public int createdByUserID { get; set; }
        /// <summary>
        /// Each DateTime member of this class defaults to DateTime.MinValue when unset, never to
        /// null.
        /// </summary>
        public System.DateTime createdOnDate { get; set; }
        public string description { get; set; }
        public System.DateTime effectiveDate { get; set; }
        public System.DateTime expiryDate { get; set; }
        public bool isOwner { get; set; }
        public bool isTrialUsed { get; set; }
        public int lastModifiedByUserID { get; set; }
        public System.DateTime lastModifiedOnDate { get; set; }
        public int portalID { get; set; }
        public int roleGroupID { get; set; }
        public string roleGroupName { get; set; }
        public int roleID { get; set; }
        public string roleName { get; set; }
        public int status { get; set; }
        public int userID { get; set; }
        public int userRoleID { get; set; }
    }
    public class UserLogin
    {
        public string TenDangNhap { get; set; }
        public string MatKhau { get; set; }
    }
    public class UserInfo
    {
        public int userID { get; set; }
        public int donViID { get; set; }
        public string userName { get; set; }
        public string fullName { get; set; }
        public string urlImage { get; set; }
        public string phanQuyen { get; set; }
        /// <summary>
        /// These three ids are Nullable, so each may be null on its own, while userID always holds
        /// a number.
        /// </summary>
        public Nullable<int> userID_VBCD_TP { get; set; }
        public Nullable<int> userID_LCT_TP { get; set; }
        public Nullable<int> userID_TinNong_TP { get; set; }
    }
}
