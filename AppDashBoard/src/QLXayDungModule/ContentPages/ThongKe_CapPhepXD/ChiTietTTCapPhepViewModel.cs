/*
 * Shows the details of one statistics record and lets the user open its files or a chat about it.
 * OnNavigationAsync takes the record from the navigation parameters into DSThongKe, and the page
 * binds to it. Two string commands open a file viewer for the URL they are given. GoChat uses
 * DSThongKe's address and ID to look up a chat group and then navigates to the chat page. All
 * three commands share the inherited IsBusy flag, so only one can run at a time.
 */
using System;
using System.Threading.Tasks;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using NugetNavigation.Mvvm;
using ShareXayDung.Models;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    public class ChiTietTTCapPhepViewModel : MainViewModelBase
    {
        DanhSachCacThongKe_Model _dsThongTin;
        /// <summary>
        /// The setter goes through SetProperty so that bound views refresh when a new record
        /// arrives.
        /// </summary>
        public DanhSachCacThongKe_Model DSThongKe
        {
            get { return _dsThongTin; }
            set
            {
                SetProperty(ref _dsThongTin, value);
            }
        }

        /// <summary>
        /// A tap that comes while IsBusy is set is ignored, so the same file viewer cannot be
        /// pushed twice.
        /// </summary>
        public System.Windows.Input.ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Xamarin.Forms.Command<string>(async (url) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    await OnNavigationFileViewerAlfresco(url);

                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// DSThongKe is replaced only when "objThongTin" is present. Otherwise the previous record
        /// stays. A value of another type makes the cast throw.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey("objThongTin"))
                DSThongKe = (DanhSachCacThongKe_Model)parameters["objThongTin"];
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private void Get_Data()
        {

        }

        /// <summary>
        /// Works the same way as XemTapTinAlfrescoCommand, but is exposed as a Command.
        /// </summary>
        public Command XemFileGiayPhep
        {
            get
            {
                return new Command<string>(async (obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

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
                return new Command(async () =>
                {
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        IsBusy = true;
                        ConfigUtils.ShowLoading("Đang xử lý");
                        // The fixed "6" goes along with the record's address and ID and the
                        // current user and unit IDs. A null result leaves the page where it is and
                        // only hides the loading indicator.
                        var resultArray = await ChatsDb.CheckGroupCongViec(DSThongKe.DiaChi, "6", DSThongKe.ID, ConfigUtils.GetUserID(), ConfigUtils.GetDonViID());
                        if (resultArray != null)
                        {
                            NavigationParameters parameters = new NavigationParameters();
                            LichSuModel infoGr = new LichSuModel();
                            infoGr.groupCode = resultArray.groupCode;
                            infoGr.groupId = resultArray.groupId;
                            infoGr.FullName = ConfigUtils.GetNameGroupCongViec(resultArray.groupCode);
                            infoGr.groupName = resultArray.groupName;
                            // FlagIDGroup carries this record's ID into the chat page.
                            infoGr.FlagIDGroup = DSThongKe.ID;
                            parameters.Add("infoGroup", infoGr);
                            // The loading overlay is hidden before navigating, so it does not stay
                            // over the chat page.
                            ConfigUtils.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), parameters);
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
    }
}
