/*
 * Base view model for the module's pages: it holds a bindable title, loading and has-data flags,
 * and sends file URLs to the right viewer. OnNavigationFileViewer splits an "@"-separated string
 * of file paths and passes the list, with Url_Web as base address, to MediaViewModel at position
 * 0. OnNavigationFileViewerAlfresco picks by file extension between the Alfresco image viewer and
 * a document opener. Both services come from ServiceLocator in the constructor, so they must be
 * registered before any derived view model is built.
 */
using AppDashBoard.Commons;
using AppDashBoard.Services;
using AppDashBoard.ViewModels.Media;
using Acr.UserDialogs;
using NugetNavigation;
using NugetNavigation.Mvvm;
using QLXayDungModule.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QLXayDungModule
{
    public class MainViewModelBase : AbstractViewModel
    {
        protected INavigationService NavigationService { get; private set; }
        public IConfigUtils ConfigUtils { get; private set; }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        /// <summary>
        /// These two are plain properties with no change notification, so bound views are not told
        /// when they change.
        /// </summary>
        protected bool IsPhanTrang { get; set; }
        protected bool IsBusy { get; set; }

        private bool _isLoading;
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                SetProperty(ref _isLoading, value);
            }
        }

        private bool _isLoadingInit;
        public bool IsLoadingInit
        {
            get
            {
                return _isLoadingInit;
            }
            set
            {
                SetProperty(ref _isLoadingInit, value);
            }
        }

        /// <summary>
        /// Starts true, so anything bound to it reads as having data until a load sets it
        /// otherwise.
        /// </summary>
        private bool _isHaveData = true;
        public bool IsHaveData
        {
            get
            {
                return _isHaveData;
            }
            set
            {
                SetProperty(ref _isHaveData, value);
            }
        }

        public async Task OnNavigationFileViewer(string strUrl)
        {
            var subUrl = ConfigSettings.Url_Web;
            var arrSplit = new string[] { "@" };
            // RemoveEmptyEntries drops blanks left by leading, trailing or doubled separators:
            // "a.jpg@@b.pdf@" gives two entries. An empty strUrl gives an empty list.
            var lstFile = new List<string>(strUrl.Split(arrSplit, StringSplitOptions.RemoveEmptyEntries));
            await NavigationFileViewer(lstFile, 0, subUrl);
        }
        /// <summary>
        /// Images open in the Alfresco media viewer with the single URL. Any other type is opened
        /// as a document, named by the last path segment: ".../docs/plan.pdf" gives "plan.pdf".
        /// </summary>
        public async Task OnNavigationFileViewerAlfresco(string urlFile)
        {
            var checkDataType = ServiceLocator.Instance.Resolve<ICheckDataType>();
            bool isImage;
            // GetExtension plus TrimStart passes the extension without its dot, so "x/photo.jpg"
            // gives "jpg". Only the image flag is used; the method's return value is discarded.
            checkDataType.GetTypeMimeAndCheckImageType(System.IO.Path.GetExtension(urlFile).TrimStart('.'), out isImage);
            if (isImage)
            {
                NavigationParameters parameter = new NavigationParameters
                {
                    { "ImgURL", urlFile },
                    { "Pos", 0}
                };
                await NavigationService.NavigateToAsync(typeof(Media_AlfrescoViewModel), parameter);
            }
            else
            {
                var _userDialog = ServiceLocator.Instance.Resolve<AppDashBoard.Services.UserDialog.IUserDialogServices>();
                // The loading overlay covers the document open and is hidden once the await
                // completes.
                _userDialog.ShowLoading("Đang tải dữ liệu", MaskType.None);
                await AppDashBoard.Utils.OpenFileManager.OpenDocumentAlfresco(urlFile.Split('/').Last(), urlFile);
                _userDialog.HideLoading();
            }
        }
        private async Task NavigationFileViewer(List<string> lstFile, int indexFile, string subUrl)
        {
            // Here ImgURL carries the whole list rather than one URL, Pos picks the starting entry
            // and SubURL carries the base address.
            NavigationParameters parameter = new NavigationParameters
            {
                { "ImgURL", lstFile },
                { "Pos", indexFile},
                { "SubURL", subUrl }
            };
            await NavigationService.NavigateToAsync(typeof(MediaViewModel), parameter);
        }
        /// <summary>
        /// Services are resolved when constructed, so INavigationService and IConfigUtils must
        /// already be registered.
        /// </summary>
        public MainViewModelBase()
        {
            NavigationService = ServiceLocator.Instance.Resolve<INavigationService>();
            ConfigUtils = ServiceLocator.Instance.Resolve<IConfigUtils>();
        }
        /// <summary>
        /// Reads no parameters and returns an already completed task, so awaiting callers continue
        /// at once.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NugetNavigation.NavigationType navigationType)
        {
            return Task.CompletedTask;
        }
        public override void Destroy()
        {
        }
    }
}
