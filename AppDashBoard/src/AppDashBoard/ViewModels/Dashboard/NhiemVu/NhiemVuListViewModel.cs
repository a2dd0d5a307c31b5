/*
 * Lists the tasks behind one statistic of one unit and offers actions on each row: opening its
 * attached file, entering its work chat group, and copying, sharing or forwarding text through a
 * small modal. OnNavigationAsync reads LoaiThongKe and DonViID once, GetData loads rows from
 * DashBoardMainDb.GetChiTietNhiemVu into ListNhiemVu, and the row commands read fields of the
 * tapped ListNhiemVu. The copy commands share state: ClickOpenModalCopy stores TextCopy and shows
 * the modal, and ClickCopyText, ShareApp and ClickChuyenTiep each use that stored text and close
 * the modal.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.ChiTieu;
using NugetNavigation;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AppDashBoard.ViewModels.Dashboard.NhiemVu
{
    public class NhiemVuListViewModel : ViewModelBase
    {
        ObservableCollection<ListNhiemVu> _listNhiemVu;
        public ObservableCollection<ListNhiemVu> ListNhiemVu
        {
            get
            {
                return _listNhiemVu;
            }

            set
            {
                SetProperty(ref _listNhiemVu, value);
            }
        }
        private ICommon _common = App._common;
        /// <summary>
        /// Both start empty rather than null, so when DonViID is missing the service receives empty
        /// strings.
        /// </summary>
        string loaithongke="";
        string donviID = "";
        public NhiemVuListViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsLoading = true;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey("DonViID"))
                {
                    // LoaiThongKe is read only inside the DonViID check, so the two values are
                    // taken from the parameters together or not at all.
                    loaithongke = parameters["LoaiThongKe"]?.ToString();
                    donviID = parameters["DonViID"]?.ToString();
                }
                GetData(loaithongke, donviID);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        async void GetData(string loaithongke, string donviID)
        {
            try
            {

                var dsThongKe = await DashBoardMainDb.GetChiTietNhiemVu(loaithongke, donviID);
                // A null or empty result keeps what ListNhiemVu already held and only clears
                // IsHaveData.
                if (dsThongKe?.Count > 0)
                {

                    ListNhiemVu = new ObservableCollection<ListNhiemVu>(dsThongKe);
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                IsLoading = false;
            }
            catch (Exception)
            {
                // A failure only ends the loading state; IsHaveData keeps its previous value.
                IsLoading = false;
            }
        }

        public Command GoHomeCommand
        {
            get
            {
                return new Command( async () =>
                {
                    // IsBusy stops a second tap from starting another navigation back while one is
                    // in progress.
                    if (IsBusy) return;
                    IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }
        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<ListNhiemVu>((obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.FileUrl))
                    {
                        // The file name is the text after the last slash, so
                        // ".../files/baocao.pdf" gives "baocao.pdf". A URL with no slash leaves
                        // the name empty, but the full URL is still passed.
                        var indextail = obj.FileUrl.LastIndexOf('/');
                        var fileName = "";
                        if (indextail != -1)
                        {
                            fileName = obj.FileUrl.Substring(indextail + 1);
                        }
                      
                        _common.OpenFileDocument(fileName, obj.FileUrl, "", "NhiemVu");
                    }

                    IsBusy = false;
                });
            }
        }
        public Command GoChat
        {
            get
            {
                return new Command<ListNhiemVu>(async (obj) =>
                {
                  
                    try
                    {
                       

                       // The busy check is inside the try, so a second tap while a chat is opening
                       // returns before ShowLoading.
                       if (IsBusy) return;
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");

                        long NhiemVuID = obj.ID;
                        // The group name joins five task fields with the ☹ character, so fields A,
                        // B, C, D and E give "A☹B☹C☹D☹E". The same string is sent to
                        // CheckGroupCongViec and stored as groupName.
                        string tenNhom = obj.TenNhiemVu + "☹" + obj.NoiDungPhanHoi + "☹" + obj.ThoiHanBaoCao + "☹" + obj.NgayNopBaoCao + "☹" + obj.NoiDungThucHien;
                        resultDanhSachNhom rs = await ChatsDb.CheckGroupCongViec(tenNhom, "16", NhiemVuID, App._appSetting.UserID, App._appSetting.DonViID);
                        // A null result only hides the loading indicator and leaves the user on
                        // this page.
                        if (rs != null)
                        {
                            NavigationParameters param = new NavigationParameters();
                            LichSuModel infoGroup = new LichSuModel();
                            infoGroup.groupCode = rs.groupCode;
                            infoGroup.groupId = rs.groupId;
                            // FullName is derived from the group code by the shared helper, while
                            // groupName keeps the joined task text. donviID is the unit this page
                            // was opened for, not the user's unit.
                            infoGroup.FullName = App._common.GetNameGroupCongViec(rs.groupCode);
                            infoGroup.groupName = tenNhom;
                            infoGroup.FlagIDGroup = NhiemVuID;
                            infoGroup.donviID = donviID;
                            param.Add("infoGroup", infoGroup);
                            // The indicator is hidden before navigating so it does not stay over
                            // the chat page.
                            _common.HideLoading();

                            await NavigationService.NavigateToAsync<Chats.ChatCongViecViewModel>(param);
                        }
                        else
                        {
                            _common.HideLoading();
                        }

                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        // Any failure in the service call or the navigation clears IsBusy and the
                        // indicator so the row can be tapped again.
                        IsBusy = false;
                        _common.HideLoading();
                        Debugger.Break();
                    }
                });
            }
        }
        /// <summary>
        /// Visibility flag of the copy modal; ClickOpenModalCopy sets it and the other modal
        /// commands clear it.
        /// </summary>
        bool _isModalCopy;
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }
        /// <summary>
        /// The text the modal acts on. It stays after the modal closes, until the next
        /// ClickOpenModalCopy replaces it.
        /// </summary>
        string _textCopy;
        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }
        bool _isOption;
        public bool IsOption
        {
            get { return _isOption; }
            set { SetProperty(ref _isOption, value); }
        }
        public Command ClickCloseModalCopy
        {
            get
            {
                return new Command(() =>
                {
                    IsModalCopy = false;
                });
            }
        }
        public Command ClickOpenModalCopy

        {
            get
            {
                return new Command<string>(item =>
                {
                    TextCopy = item;
                    IsModalCopy = true;
                });
            }
        }
        public Command ClickCopyText
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;

                    // Writes through the Plugin.Clipboard cross-platform API, then a toast
                    // confirms the copy.
                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
                    _common.Toast("Đã sao chép", 3000, 3);
                });
            }
        }
        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    // The modal closes before the system share sheet opens, and Title names the
                    // share dialog.
                    IsModalCopy = false;
                    Xamarin.Essentials.ShareTextRequest rq = new Xamarin.Essentials.ShareTextRequest();
                    rq.Text = TextCopy;
                    rq.Title = "Chia sẻ tin nhắn";
                    await Xamarin.Essentials.Share.RequestAsync(rq);
                });
            }
        }
        public Command ClickChuyenTiep
        {
            get
            {
                return new Command(async () =>
                {

                    if (!IsBusy)
                    {
                        IsBusy = true;
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("myUrl", TextCopy);
                        parameters.Add("img", "0");
                        await NavigationService.NavigateToAsync<Chats.ChatSharedImageViewModel>(parameters);
                        // The modal is closed only after the navigation returns, and IsBusy blocks
                        // repeat forwarding until then.
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }
    }
}
