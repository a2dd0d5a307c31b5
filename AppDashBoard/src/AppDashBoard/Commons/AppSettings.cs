/*
 * Keeps the user's session, profile and per-table sync markers in the Plugin.Settings
 * cross-platform key-value store, so the values survive app restarts. Each property reads its
 * value through GetValueOrDefault on every get and writes it through AddOrUpdateValue on every
 * set, with no copy held in the object. The key for each value is the property's own name taken by
 * nameof, so renaming a property moves it to a new key and leaves the old stored value unread.
 * LogError is a static helper that passes an exception, with the type and method it came from, to
 * WriteLogApp.ExceptionLog.
 */
using Plugin.Settings.Abstractions;
namespace AppDashBoard.Commons
{
    public class AppSettings : IAppSettings
    {
		/// <summary>
		/// Looks up CrossSettings.Current on every access instead of caching it in a field, so each
		/// property get or set goes to the store returned at that moment.
		/// </summary>
		private ISettings _appSettings
		{
			get
			{
				return Plugin.Settings.CrossSettings.Current;
			}
		}
		public string MXHID
		{
			// Returns an empty string, not null, when the key has never been written.
			get => _appSettings.GetValueOrDefault(nameof(MXHID), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(MXHID), value);
		}

		public bool IsLogin
		{
			// An install where IsLogin has never been set reads as false.
			get => _appSettings.GetValueOrDefault(nameof(IsLogin), false);
			set => _appSettings.AddOrUpdateValue(nameof(IsLogin), value);
		}

		public string UserName
		{
			get => _appSettings.GetValueOrDefault(nameof(UserName), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(UserName), value);
		}

		public string Password
		{
			get => _appSettings.GetValueOrDefault(nameof(Password), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(Password), value);
		}

		public int UserID
		{
			// Integer IDs read as 0 until a value has been stored, so a stored 0 and a missing key
			// look the same to callers.
			get => _appSettings.GetValueOrDefault(nameof(UserID), 0);
			set => _appSettings.AddOrUpdateValue(nameof(UserID), value);
		}

		public int DonViID
		{
			get => _appSettings.GetValueOrDefault(nameof(DonViID), 0);
			set => _appSettings.AddOrUpdateValue(nameof(DonViID), value);
		}

		public string TenDonVi
		{
			get => _appSettings.GetValueOrDefault(nameof(TenDonVi), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(TenDonVi), value);
		}
		public string TenChucVu
		{
			get => _appSettings.GetValueOrDefault(nameof(TenChucVu), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(TenChucVu), value);
		}

		public string FullName
		{
			get => _appSettings.GetValueOrDefault(nameof(FullName), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(FullName), value);
		}

		public string URLAvatar
		{
			// Unlike the other string settings, this falls back to the name profile.png instead of
			// an empty string, so an unset avatar still yields a non-empty value.
			get => _appSettings.GetValueOrDefault(nameof(URLAvatar), "profile.png");
			set => _appSettings.AddOrUpdateValue(nameof(URLAvatar), value);
		}
		public string Base64Avatar
		{
			// Uses the same profile.png fallback as URLAvatar, so before anything is stored this
			// property holds a file name rather than Base64 text.
			get => _appSettings.GetValueOrDefault(nameof(Base64Avatar), "profile.png");
			set => _appSettings.AddOrUpdateValue(nameof(Base64Avatar), value);
		}
		public string SoDienThoai
		{
			get => _appSettings.GetValueOrDefault(nameof(SoDienThoai), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(SoDienThoai), value);
		}

		public string Email
		{
			get => _appSettings.GetValueOrDefault(nameof(Email), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(Email), value);
		}
		public string Token_Old
		{
			get => _appSettings.GetValueOrDefault(nameof(Token_Old), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(Token_Old), value);
		}
		public string Token_New
		{
			get => _appSettings.GetValueOrDefault(nameof(Token_New), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(Token_New), value);
		}
		public bool IsRemember
		{
			get => _appSettings.GetValueOrDefault(nameof(IsRemember), false);
			set => _appSettings.AddOrUpdateValue(nameof(IsRemember), value);
		}
		public int PortalID
		{
			get => _appSettings.GetValueOrDefault(nameof(PortalID), 0);
			set => _appSettings.AddOrUpdateValue(nameof(PortalID), value);
		}
		public string NgayCapNhat_TinNong //thời điểm đồng bộ của bảng master
		{
			// The sync markers are plain strings: each stays empty until first set and holds
			// whatever text the caller last wrote, with no date parsing or checking done here.
			get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_TinNong), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_TinNong), value);
		}
		public string NgayCapNhat_ChiDao //thời điểm đồng bộ của bảng master
		{
			get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_ChiDao), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_ChiDao), value);
		}
		public string NgayCapNhat_Iso
		{
			get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_Iso), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_Iso), value);
		}
		public string NgayCapNhat_Iso_ThuTuc //thời điểm đồng bộ bảng detail của ISO
		{
			get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_Iso_ThuTuc), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_Iso_ThuTuc), value);
		}
		public string NgayCapNhat_Iso_NguoiXL //thời điểm đồng bộ bảng detail của ISO
		{
			get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_Iso_NguoiXL), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_Iso_NguoiXL), value);
		}
		public string NgayCapNhat_VPTT //thời điểm đồng bộ của bảng VPTT
		{
			get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_VPTT), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_VPTT), value);
		}

		public string NgayCapNhat_PhanAnhHS //thời điểm đồng bộ của bảng phan anh ho so
		{
			get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_PhanAnhHS), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_PhanAnhHS), value);
		}

		public string NgayCapNhat_LinhVucDoThi //thời điểm đồng bộ bảng lĩnh vực đô thị
		{
			get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_LinhVucDoThi), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_LinhVucDoThi), value);
		}

		public string NgayCapNhat_KNTC //thời điểm đồng bộ bảng KNTC
		{
			get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_KNTC), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_KNTC), value);
		}

		public string NgayCapNhat_DatDai //thời điểm đồng bộ bảng đất đai
		{
			get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_DatDai), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_DatDai), value);
		}

		public string RoleName
		{
			get => _appSettings.GetValueOrDefault(nameof(RoleName), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(RoleName), value);
		}
		public string AccessToken
		{
			get => _appSettings.GetValueOrDefault(nameof(AccessToken), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(AccessToken), value);
		}
		public int PhuongXaID
		{
			get => _appSettings.GetValueOrDefault(nameof(PhuongXaID), 0);
			set => _appSettings.AddOrUpdateValue(nameof(PhuongXaID), value);
		}
		public int QuanHuyenID
		{
			get => _appSettings.GetValueOrDefault(nameof(QuanHuyenID), 0);
			set => _appSettings.AddOrUpdateValue(nameof(QuanHuyenID), value);
		}

		public string MaPhuongXa
		{
			get => _appSettings.GetValueOrDefault(nameof(MaPhuongXa), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(MaPhuongXa), value);
		}

		public string RoleNameXayDung
		{
			get => _appSettings.GetValueOrDefault(nameof(RoleNameXayDung), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(RoleNameXayDung), value);
		}
		public string MaDonViQLXD
		{
			get => _appSettings.GetValueOrDefault(nameof(MaDonViQLXD), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(MaDonViQLXD), value);
		}
		public string VersionCurrent
		{
			get => _appSettings.GetValueOrDefault(nameof(VersionCurrent), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(VersionCurrent), value);
		}
		public int PhongBanID
		{
			get => _appSettings.GetValueOrDefault(nameof(PhongBanID), 0);
			set => _appSettings.AddOrUpdateValue(nameof(PhongBanID), value);
		}
        public int MasterID
        {
            // Same pattern as the other integer settings: 0 when unset, and every set writes
            // through to the store at once.
            get => _appSettings.GetValueOrDefault(nameof(MasterID), 0);
            set => _appSettings.AddOrUpdateValue(nameof(MasterID), value);
        }
        public string RoleNameLCT 
		{
			get => _appSettings.GetValueOrDefault(nameof(RoleNameLCT), string.Empty);
			set => _appSettings.AddOrUpdateValue(nameof(RoleNameLCT), value); 
			} 

		/// <summary>
		/// TargetSite can be null, and the null-conditional chain then passes null for both the
		/// type name and the method name instead of throwing; for an exception raised inside a
		/// method Load of a class Foo, the call passes Foo and Load.
		/// </summary>
		public static void LogError(System.Exception ex) => WriteLogApp.ExceptionLog(ex, ex.TargetSite?.DeclaringType?.Name, ex.TargetSite?.Name);
	}
}
