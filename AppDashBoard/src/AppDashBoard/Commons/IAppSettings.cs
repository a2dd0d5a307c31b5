/*
 * Declares a contract for a mutable set of app-wide values, all read and written through get/set
 * properties. These cover int identifiers, login and remember flags, user profile strings, access
 * tokens and a series of NgayCapNhat_ strings.
 */
namespace AppDashBoard.Commons
{
    public interface IAppSettings
    {
        int PortalID { get; set; }
        string MXHID { get; set; }
        bool IsLogin { get; set; }
        bool IsRemember { get; set; }
        string UserName { get; set; }
        /// <summary>
        /// Password is a plain string property held next to UserName and IsRemember.
        /// </summary>
        string Password { get; set; }
        int UserID { get; set; }
        int DonViID { get; set; }
        string TenDonVi { get; set; }
        string TenChucVu { get; set; }
        string FullName { get; set; }
        string URLAvatar { get; set; }
        string Base64Avatar { get; set; }
        string SoDienThoai { get; set; }
        string Email { get; set; }
        /// <summary>
        /// Token_New and Token_Old are two separate string slots, so the previous token can be kept
        /// beside the current one.
        /// </summary>
        string Token_New { get; set; }
        string Token_Old { get; set; }
        /// <summary>
        /// Every NgayCapNhat_ value is typed as string, not DateTime, so readers and writers must
        /// agree on the format themselves.
        /// </summary>
        string NgayCapNhat_TinNong { get; set; }
        string NgayCapNhat_ChiDao { get; set; }
        string NgayCapNhat_Iso { get; set; }
        string NgayCapNhat_Iso_ThuTuc { get; set; }
        string NgayCapNhat_Iso_NguoiXL { get; set; }
        string NgayCapNhat_VPTT { get; set; }
        string NgayCapNhat_PhanAnhHS { get; set; }
        string NgayCapNhat_LinhVucDoThi { get; set; }
        string NgayCapNhat_KNTC { get; set; }
        string NgayCapNhat_DatDai { get; set; }
        /// <summary>
        /// RoleName, RoleNameXayDung and RoleNameLCT are separate properties rather than one
        /// collection.
        /// </summary>
        string RoleName { get; set; }
        string AccessToken { get; set; }
        string MaPhuongXa { get; set; }
        string RoleNameXayDung { get; set; }
        int PhuongXaID { get; set; }
        int QuanHuyenID { get; set; }
        string MaDonViQLXD { get; set; }
        string VersionCurrent { get; set; }
        int PhongBanID { get; set; }
        int MasterID { get; set; }
        string RoleNameLCT { get; set; }
    }
}
