using AppDashBoard.Commons;
using AppDashBoard.Services;
using AppDashBoard.ViewModels.Media;
using Acr.UserDialogs;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AppDashBoard.ViewModels
{
    /// <summary>
    /// Base of the app's view models: the navigation service handed in by the container and the
    /// loading flags the pages bind to. Its twin for the construction module is MainViewModelBase.
    /// </summary>
    public class ViewModelBase : AbstractViewModel
    {
        protected INavigationService NavigationService { get; private set; }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        protected bool IsPhanTrang { get; set; }
        protected bool IsBusy { get; set; }

        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }

        private bool _isLoadingInit;
        public bool IsLoadingInit
        {
            get { return _isLoadingInit; }
            set { SetProperty(ref _isLoadingInit, value); }
        }

        private bool _isHaveData = true;
        public bool IsHaveData
        {
            get { return _isHaveData; }
            set { SetProperty(ref _isHaveData, value); }
        }

        public ViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        public async Task OnNavigationFileViewer(string strUrl)
        {
            var lstFile = new List<string>(strUrl.Split(new string[] { "@" }, StringSplitOptions.RemoveEmptyEntries));
            NavigationParameters parameter = new NavigationParameters
            {
                { "ImgURL", lstFile },
                { "Pos", 0 },
                { "SubURL", QLXayDungModule.ConfigSettings.Url_Web }
            };
            await NavigationService.NavigateToAsync(typeof(MediaViewModel), parameter);
        }

        public async Task OnNavigationFileViewerAlfresco(string urlFile)
        {
            var checkDataType = ServiceLocator.Instance.Resolve<ICheckDataType>();
            checkDataType.GetTypeMimeAndCheckImageType(System.IO.Path.GetExtension(urlFile).TrimStart('.'), out bool isImage);
            if (isImage)
            {
                NavigationParameters parameter = new NavigationParameters
                {
                    { "ImgURL", urlFile },
                    { "Pos", 0 }
                };
                await NavigationService.NavigateToAsync(typeof(Media_AlfrescoViewModel), parameter);
            }
            else
            {
                var _userDialog = ServiceLocator.Instance.Resolve<AppDashBoard.Services.UserDialog.IUserDialogServices>();
                _userDialog.ShowLoading("Đang tải dữ liệu", MaskType.None);
                await AppDashBoard.Utils.OpenFileManager.OpenDocumentAlfresco(urlFile.Split('/').Last(), urlFile);
                _userDialog.HideLoading();
            }
        }
    }
}
