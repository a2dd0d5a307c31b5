/*
 * Combines the getters of IConfigData, the dialog calls of IConfigUserDialog and the media calls
 * of IConfigMedia into one contract. It adds a location-permission check, file-list splitting, an
 * image lookup by file type and a group-name lookup. It inherits none of those interfaces, so an
 * implementation must supply every member itself.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppDashBoard.Interfaces;
using QLXayDungModule.Models;
using Xamarin.Forms;
using Plugin.Media.Abstractions;

namespace QLXayDungModule.Interfaces
{
    public interface IConfigUtils
    {
        string GetUserName();

        string GetFullName();

        int GetDonViID();

        int GetUserID();

        string GetMaDonVi();

        int GetQuanHuyenID();

        string GetMaPhuongXa();

        int GetPhuongXaID();

        string GetRoleNameXayDung();

        Task<bool> CheckAndRequestPermissionLocationAsync();

        void ShowLoading(string message = null, Acr.UserDialogs.MaskType maskType = Acr.UserDialogs.MaskType.Black);

        void HideLoading();

        void Alert(string title, string message, string cancelText);

        List<string> SplitStringToListFile(string stringFile, string[] arrSplit = null, string urlSub = "");

        void ToastScroll(string alertContent, int duration, int textSize, StyleToast style, string colorHex = "#00C853");
        /// <summary>
        /// The defaults of 2000 for time and 2 for viTri let callers pass only the message.
        /// </summary>
        void Toast(string message, int time = 2000, int viTri = 2, string style = "", string background = "");

        /// <summary>
        /// Because buttons is params, callers can list the buttons directly instead of building an
        /// array.
        /// </summary>
        Task<string> ActionSheet(string title, string cancelText, string destruction, params string[] buttons);

        Task<bool> Confirm(string title, string message, string okText, string cancelText);

        /// <summary>
        /// Lấy hinh ảnh theo loại hình ảnh, không phải hình ảnh trả về icon tương ứng
        /// </summary>
        ImageSource GetImageByTypeFile(string typeFile, out bool isimage);

        string GetNameGroupCongViec(string groupCode);

        Task<MediaFile> TakePhoto();

        Task<MediaFile> TakeVideo();

        Task<MediaFile> PickPhoto();
    }
}
