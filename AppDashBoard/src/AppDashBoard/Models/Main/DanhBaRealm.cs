/*
 * Stores a contact in the local Realm database. It carries every field of DanhBaObject except
 * IsLanhDaoDonVi, idFlag, isCreate and the UI state isVisible, IsSelected and NameSort. Preserve
 * asks the Xamarin linker to keep the class and each member.
 */
using Realms;

namespace AppDashBoard.Models.Main
{
    /// <summary>
    /// Model lưu dữ liệu danh bạ dưới dạng RealmObject
    /// </summary>
    [Preserve(AllMembers = true)]
    public class DanhBaRealm : RealmObject
    {
        #region Bind list
        /// <summary>
        /// UserId is the primary key, so Realm holds at most one stored contact per UserId; Id is a
        /// separate, unkeyed field.
        /// </summary>
        [PrimaryKey]
        [Preserve]
        public long UserId { get; set; }

        [Preserve]
        public string UserName { get; set; }

        [Preserve]
        public string ThuTu { get; set; }

        [Preserve]
        public string UserPortal { get; set; }

        [Preserve]
        public string FullName { get; set; }

        [Preserve]
        public string UrlImage { get; set; }

        [Preserve]
        public long? DonViId { get; set; }

        [Preserve]
        public string MaDonVi { get; set; }

        [Preserve]
        public string TenDonVi { get; set; }

        [Preserve]
        public string TenPhongBan { get; set; }

        [Preserve]
        public string TenChucVu { get; set; }

        [Preserve]
        public string ChucVuID { get; set; }

        [Preserve]
        public string SoDienThoai { get; set; }

        [Preserve]
        public string Email { get; set; }

        [Preserve]
        public long Id { get; set; }

        [Preserve]
        public string Avatar { get; set; }
        #endregion
    }
}
