/*
 * Implements IConfigUtils by forwarding every call to one of two services taken from
 * ServiceLocator in the constructor. The user and unit getters read properties of IAppSettings.
 * Dialogs, toasts, the loading indicator, the location permission request, photo and video capture
 * and the file helpers pass straight through to ICommon. Both services are resolved once per
 * instance and kept for its lifetime. The getters read the settings at call time rather than
 * caching them. ShowLoading is the only method that changes an argument, substituting a default
 * message when none is given.
 */
using AppDashBoard.Commons;
using AppDashBoard.Services;
using Acr.UserDialogs;
using QLXayDungModule.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using AppDashBoard.Interfaces;
using Plugin.Media.Abstractions;

namespace QLXayDungModule
{
    internal class ConfigSettings : IConfigUtils
    {
        /// <summary>
        /// Endpoints and the district code and name are compile-time constants, so their values are
        /// copied into any assembly that references them when it is built.
        /// </summary>
        public const string Url_Api_QLXayDung = "http://qlxd.example/App/Service_QLXD";
        public const string Url_Api = "http://qlxd.example/App/ServiceAPI";
        public const string Url_Web = "http://qlxd.example/App/website/";
        public const string MaQuanHuyen = "786";
        public const string TenQuanHuyen = "Huyện Mẫu";

        /// <summary>
        /// Set only in the constructor through private setters and read by every forwarding method;
        /// a derived class can read these services but not replace them.
        /// </summary>
        protected IAppSettings appSettings { get; private set; }
        protected ICommon common { get; private set; }
        public ConfigSettings()
        {
            common = ServiceLocator.Instance.Resolve<ICommon>();
            appSettings = ServiceLocator.Instance.Resolve<IAppSettings>();
        }

        public string GetUserName()
        {
            return appSettings.UserName;
        }
        public string GetFullName()
        {
            return appSettings.FullName;
        }
        public int GetDonViID()
        {
            return appSettings.DonViID;
        }
        public int GetUserID()
        {
            return appSettings.UserID;
        }
        public string GetMaPhuongXa()
        {
            return appSettings.MaPhuongXa;
        }
        /// <summary>
        /// Returns MaDonViQLXD, the module-specific unit code, not a general unit code.
        /// </summary>
        public string GetMaDonVi() 
        {
            return appSettings.MaDonViQLXD;
        }
        public int GetQuanHuyenID()
        {
            return appSettings.QuanHuyenID;
        }
        public int GetPhuongXaID()
        {
            return appSettings.PhuongXaID;
        }
        public string GetRoleNameXayDung() 
        {
            return appSettings.RoleNameXayDung;
        }
        public async Task<bool> CheckAndRequestPermissionLocationAsync()
        {
            // Requests location-when-in-use permission through the shared helper and returns its
            // bool result unchanged.
            return await common.CheckAndRequestPermissionAsync<Permissions.LocationWhenInUse>(new Permissions.LocationWhenInUse());
        }
        public void ShowLoading(string message, MaskType mask)
        {
            // A null or empty message falls back to the fixed Vietnamese loading text, so callers
            // can pass null to get the default; the mask is forwarded in both branches.
            if (string.IsNullOrEmpty(message))
            {
                common.ShowLoading("Đang tải dữ liệu", mask);
            }
            else
            {
                common.ShowLoading(message, mask);
            }
        }
        public void HideLoading()
        {
            common.HideLoading();
        }
        public void Alert(string title, string message, string cancelText)
        {
            common.Alert(title, message, cancelText);
        }
        public List<string> SplitStringToListFile(string strFile, string[] arrSplit, string urlSub)
        {
            return common.SplitStringToListFile(strFile, arrSplit, urlSub);
        }

        public void ToastScroll(string message, int time, int viTri, StyleToast style, string color)
        {
            common.ToastScroll(message, time, viTri, style, color);
        }

        public async Task<string> ActionSheet(string title, string cancelText, string destruction, string[] buttons)
        {
            return await common.ActionSheet(title, cancelText, destruction, buttons);
        }

        public void Toast(string message, int time, int viTri, string style, string background)
        {
            common.Toast(message, time, viTri, style, background);
        }

        public async Task<bool> Confirm(string title, string message, string okText, string cancelText)
        {
            return await common.Confirm(title, message, okText, cancelText);
        }

        /// <summary>
        /// The shared helper sets isimage; this wrapper only relays it to the caller.
        /// </summary>
        public ImageSource GetImageByTypeFile(string typeFile, out bool isimage)
        {
            return common.GetImageByTypeFile(typeFile, out isimage);
        }

        public string GetNameGroupCongViec(string groupCode)
        {
            return common.GetNameGroupCongViec(groupCode);
        }

        public async Task<MediaFile> TakePhoto()
        {
            return await common.TakePhoto();
        }

        public async Task<MediaFile> TakeVideo()
        {
            return await common.TakeVideo();
        }
        public async Task<MediaFile> PickPhoto()
        {
            return await common.PickPhoto();
        }
    }
}
