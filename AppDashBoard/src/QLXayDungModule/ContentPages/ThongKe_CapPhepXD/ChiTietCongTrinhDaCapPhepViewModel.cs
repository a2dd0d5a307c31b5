/*
 * Backs a detail page for one permitted construction record, which arrives as the "objThongTin"
 * navigation parameter and is held in DSThongKe. Two file commands pass a string to
 * OnNavigationFileViewerAlfresco. GoChat reads DSThongKe to look up a work chat group for the
 * record and, if one is found, opens the chat page with it. Every command checks and sets the
 * shared IsBusy flag, so a tap while another command runs is ignored.
 */
using System;
using System.Net.Mail;
using ShareXayDung.Models;
using Acr.UserDialogs;
using System.Windows.Input;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Threading.Tasks;
using NugetNavigation;
using NugetNavigation.Mvvm;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    public class ChiTietCongTrinhDaCapPhepViewModel : MainViewModelBase
    {
        private DanhSachCacThongKe_Model _dsThongTin;
        public DanhSachCacThongKe_Model DSThongKe
        {
            get
            {
                return _dsThongTin;
            }
            set
            {
                SetProperty(ref _dsThongTin, value);
            }
        }
        

        /// <summary>
        /// A new Command is built each time this property is read. The IsBusy check drops taps made
        /// while a viewer navigation is still being awaited.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(async url =>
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
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Without this key, DSThongKe keeps its previous value, which may be null. The cast
            // throws if the stored value is of another type.
            if (parameters.ContainsKey("objThongTin"))
            {
                DSThongKe = (DanhSachCacThongKe_Model)parameters["objThongTin"];
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        private void Get_Data()
        {
               
        }
        /// <summary>
        /// Same flow as XemTapTinAlfrescoCommand; a new Command is also created on each read.
        /// </summary>
        public Command XemFileGiayPhep => new Command<string>(async (obj) =>
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            await OnNavigationFileViewerAlfresco(obj);
            IsBusy = false;
        });

        public Command GoChat => new Command(async () =>
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                ConfigUtils.ShowLoading("Đang xử lý", MaskType.Black);
                // The lookup uses the record's address and ID plus the current user and unit IDs.
                // A null result means no group was returned, and the else branch only closes the
                // overlay.
                var check = await AppDashBoard.DataGetOnService.ChatsDb.CheckGroupCongViec(this.DSThongKe.DiaChi, "6", this.DSThongKe.ID, ConfigUtils.GetUserID(), ConfigUtils.GetDonViID());

                if (check != null)
                {
                    NavigationParameters keyValues = new NavigationParameters();
                    // FlagIDGroup links the chat group entry back to this record's ID.
                    AppDashBoard.Models.Chats.Lichsu.LichSuModel 
                        lichSu = new AppDashBoard.Models.Chats.Lichsu.LichSuModel()
                    {
                        groupCode = check.groupCode,
                        groupId = check.groupId,
                        FullName = ConfigUtils.GetNameGroupCongViec(check.groupCode),
                        groupName = check.groupName,
                        FlagIDGroup = this.DSThongKe.ID,
                    };
                    keyValues.Add("infoGroup", lichSu);
                    // The overlay is hidden before navigating because IsBusy is only cleared after
                    // the navigation has been awaited.
                    ConfigUtils.HideLoading();
                    await this.NavigationService.NavigateToAsync(typeof(AppDashBoard.ViewModels.Chats.ChatCongViecViewModel), keyValues);
                    
                }

                else
                {
                    ConfigUtils.HideLoading();
                }

                IsBusy = false;
            }
            catch(Exception)
            {
                // Any exception, including one from a null DSThongKe, ends here. The overlay and
                // busy state are reset without showing a message.
                ConfigUtils.HideLoading();
                IsBusy = false;
            }
        });
    }
}
