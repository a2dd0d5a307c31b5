/*
 * View model for a detail screen of one statistics or decision record. It receives the record
 * through the navigation parameter "objThongTin" and exposes it as DSThongKe for binding. It
 * offers two commands. One opens a file viewer for a string argument. The other looks up the chat
 * work group for the record and opens the chat page. Both commands use IsBusy so a second tap is
 * ignored while an action is still running.
 */
using System;
using System.Threading.Tasks;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.Views.Chats;
using NugetNavigation;
using NugetNavigation.Mvvm;
using QLXayDungModule.CommonsView.ThongKe_QuyetDinh;
using ShareXayDung.Models;
using Xamarin.Forms;

namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
    public class ChiTietQuyetDinhViewModel: MainViewModelBase
    {
        readonly ICommon common;
        private DanhSachCacThongKe_Model _dsThongTin;
        public DanhSachCacThongKe_Model DSThongKe
        {
            get { return _dsThongTin; }
            set { SetProperty(ref _dsThongTin, value); }
        }
        public ChiTietQuyetDinhViewModel(INavigationService navigationService, ICommon common)
        {
            this.common = common;
        
            
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // If the key is absent, DSThongKe keeps its previous value, which is null on first
            // navigation.
            if (parameters.ContainsKey("objThongTin"))
            {
                DSThongKe = (DanhSachCacThongKe_Model)parameters["objThongTin"];
            }
            

            return base.OnNavigationAsync(parameters, navigationType);
           
        }
        
        #region Command
        /// <summary>
        /// Each read of this property builds a new Command whose parameter is the string passed by
        /// the binding.
        /// </summary>
        public Command XemFileGiayPhep
        {
            get
            {
                return new Command<string>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(obj);
                    IsBusy = false;
                });
            }
        }
        public Command GoChat
        {
            get
            {
                return new Command(async() =>
                {
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        IsBusy = true;
                        ConfigUtils.ShowLoading("Đang xử lý");
                        // Asks ChatsDb for the work group matching the record's address, the
                        // literal "7", the record ID and the current user and unit IDs. A null
                        // result means no group, so the code hides the loading indicator and stays
                        // on this page.
                        resultDanhSachNhom kq = await ChatsDb.CheckGroupCongViec(DSThongKe.DiaChi,"7",
                            DSThongKe.ID, ConfigUtils.GetUserID(), ConfigUtils.GetDonViID());
                        if (kq != null)
                        {
                            NavigationParameters myParams = new NavigationParameters();
                            LichSuModel objNhom =
                                new LichSuModel();
                            objNhom.groupCode = kq.groupCode;
                            objNhom.groupId = kq.groupId;
                            objNhom.FullName = ConfigUtils.GetNameGroupCongViec(kq.groupCode);
                            objNhom.groupName = kq.groupName;
                            objNhom.FlagIDGroup = DSThongKe.ID;
                            objNhom.Metatitles = DSThongKe.LoaiKT;
                            myParams.Add("infoGroup", objNhom);
                            // The loading overlay is hidden before navigating so it does not stay
                            // over the chat page.
                            ConfigUtils.HideLoading();
                            await this.NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), myParams);
                        }
                        else
                        {
                            ConfigUtils.HideLoading();
                        }

                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        ConfigUtils.HideLoading();
                        IsBusy = false;
                    }
                });
            }
        }
       
        #endregion
    }
}
