/*
 * Declares one broad helper contract covering string and Base64 conversion, photo and video
 * capture through Plugin.Media, file paths and opening, loading overlays, toasts and dialogs
 * through Acr.UserDialogs, Firebase messages, time formatting, Realm-backed local chat reads and
 * permission checks. Capture and picking, Confirm, ConfirmYes, ActionSheet, GetImei and the
 * permission check return Tasks and must be awaited; every other member is synchronous.
 */
using Acr.UserDialogs;
using AppDashBoard.Interfaces;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Media;
using AppDashBoard.Models.Realm_data;
using Plugin.Media.Abstractions;
using Realms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.Commons
{
    public interface ICommon
    {
        bool IsPhoneNumber(string number);
        bool IsValidEmail(string email);
        int GetHeightXemThem(string text);
        string ReplaceImg(string url);
        string RemoveUnicode(string str);
        string GetTypeMime(string str);
        string EncodeTo64(string toEncode);

        string DecodeFrom64(string encodedData);
        Task<MediaFile> TakePhoto();
        Task<MediaFile> PickPhoto();
        Task<MediaFile> TakeVideo();
        /// <summary>
        /// loaiFile defaults to an empty string and maxSize to 5000;
        /// ICamera_MediaServices.SelectMultiFile has the same maxSize default but takes the file
        /// kind as a LoaiFile enum.
        /// </summary>
        Task<IList<MediaFile_Custom>> SelectMultiFile(string loaiFile = "", long maxSize = 5000);

        /// <summary>
        /// This CompressVideo returns a string synchronously, unlike the Task&lt;bool&gt;
        /// CompressVideo on ICompressFile and IMobileFeature.
        /// </summary>
        string CompressVideo(string input, string output);

        string ConvertURLToBase64(string url);
        string ImageToBase64(string path);
        string GetPathFileBase64(string tenfile, string fileid);
        string GetPathFile(string filename);
        /// <summary>
        /// The first overload needs a name and an id and makes url, kind and the online flag
        /// optional; the second needs url, kind and the flag, with nothing optional.
        /// </summary>
        void OpenFileDocument(string tenfile, string fileid, string url = "", string loai = "", bool isLinkOnline = false);
        void OpenFileDocument(string url, string loai, bool isLinkOnline);
        string PathFile(string tenfile, string fileid, string url, string loai, string base64);
        /// <summary>
        /// message has a Vietnamese default and mask defaults to MaskType.None; HideLoading takes
        /// no arguments, so it cannot target one particular overlay.
        /// </summary>
        void ShowLoading(string message = "Đang tải dữ liệu", MaskType mask = MaskType.None);

        void HideLoading();

        /// <summary>
        /// time defaults to 3000 and viTri to 3; style is a free string here, while ToastScroll
        /// takes the StyleToast enum.
        /// </summary>
        void Toast(string message, int time = 3000, int viTri = 3, string style = "", string background = "");
        Task<bool> Confirm(string title, string message, string okText, string cancelText);
        Task ConfirmYes(string title, string message, string okText = "Đóng");

        Task<string> ActionSheet(string title, string cancelText, string destruction, string[] buttons);

        void Alert(string title, string message, string cancelText);
        /// <summary>
        /// The property is named by a string and the value comes back as object, so the caller must
        /// cast it.
        /// </summary>
        object GetValObjDy(object obj, string propertyName);

        /// <summary>
        /// lstTokens is typed as a single string, and the call returns void, so the caller gets no
        /// send result.
        /// </summary>
        void SendMessageFirebase(string lstTokens, string body, string title , string key);

        string[] allowedTypeFile();
        Task<string> GetImei();
        /// <summary>
        /// arrSplit defaults to null and urlSub to empty; IStringProblems declares the same method
        /// with no defaults.
        /// </summary>
        List<string> SplitStringToListFile(string stringFile, string[] arrSplit = null, string urlSub = "");

        bool CheckFileSize(byte[] byteCount);
        string GetNameGroupCongViec(string groupCode);
        string[] CheckIsReply(string message);
        string GetIconGroup(string groupCode, long groupID);
        string GetTitleByImgFlag(string typeFile);

        string checkURL(string uriName);
        string TimeAgo(string dateTime);

        /// <summary>
        /// Both local reads take the Realm from the caller instead of opening one, so the caller
        /// owns its lifetime and must use it on the thread it was opened on.
        /// </summary>
        List<LichSuModel> GetDataLocal(String keySearch,Realm _realm);

        /// <summary>
        /// Paging is by page index and page size within one group, chosen by its long id.
        /// </summary>
        List<Messageobj_v2> GetDataLocal_Detail(int _pageIndex, int pageSize, long groupId, Realm _realm);

        string GetDateTime_Last(Realm _realm);
        void ToastScroll(string message, int time , int viTri , StyleToast style, string color = "#00C853");

        /// <summary>
        /// This overload returns an ImageSource plus an out image flag; the next one returns a
        /// string for the same input.
        /// </summary>
        ImageSource GetImageByTypeFile(string typeFile, out bool isimage);

        string GetImageByTypeFile(string typeFile);

        /// <summary>
        /// Kiểm tra quyền và yêu cầu quyền người dùng.
        /// Gọi hàm này mỗi lần trước khi thực hiện mọi tác vụ cần sử dụng mà bị giới hạn bởi quyền của hệ thống.
        /// Trả về TRUE nếu có quyền --> Có thể thao tác, trả về FALSE nếu không có quyền --> Người dùng vẫn đang từ chối.
        /// </summary>
        Task<bool> CheckAndRequestPermissionAsync<T>(T permission)
            where T : Xamarin.Essentials.Permissions.BasePermission;
    }


}
