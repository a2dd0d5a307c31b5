/*
 * Loads one violation's details and its thread of feedback (phản ánh) messages, then lets the user
 * send a new message, toggle interest, or open images and attached files. OnNavigationAsync reads
 * the violation and status ids from the navigation parameters and starts GetChiTietVP without
 * awaiting it. GetChiTietVP fills ChitietVP and PhanAnhVP, which the commands then read.
 * GuiPhanAnhViPham replaces PhanAnhVP with the list the server returns after an insert. Both
 * loading paths style each message the same way, so that sender and reply rows appear on opposite
 * sides of the chat layout.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using NugetNavigation;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.PhanAnh
{
    public class ChiTietPhanAnhViewModel:ViewModelBase
    {
        /// <summary>
        /// Navigation parameter keys that callers must use to pass the violation id and status id
        /// to this page.
        /// </summary>
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string TINHTRANGID_PARAM = "TinhTrangID";
        
        /// <summary>
        /// Set only by OnNavigationAsync and stays null if the key is missing; GuiPhanAnhViPham
        /// later sends this id with each new message.
        /// </summary>
        private string viphamid = null;
        private string tinhtrang = null;
        private ObservableCollection<PhananhViPham> _phananhVP;
        public ObservableCollection<PhananhViPham> PhanAnhVP
        {
            get { return _phananhVP; }
            set { SetProperty(ref _phananhVP, value); }
        }
        
        private ObservableCollection<PhanAnhTraVe> _sauGuiPhanAnh;
        public ObservableCollection<PhanAnhTraVe> SauGuiPhanAnh
        {
            get { return _sauGuiPhanAnh; }
            set { SetProperty(ref _sauGuiPhanAnh, value); }
        }

        private bool _xuLyTaiCho;
        public bool XuLyTaiCho
        {
            get => _xuLyTaiCho;
            set { SetProperty(ref _xuLyTaiCho, value); }
        }
        
        private bool _isQuyetDinh;
        public bool IsQuyetDinh
        {
            get => _isQuyetDinh;
            set { SetProperty(ref _isQuyetDinh, value);}
        }
        
        private string _noiDungPhanAnh;
        public string NoiDungPhanAnh
        {
            get => _noiDungPhanAnh;
            set { SetProperty(ref _noiDungPhanAnh, value); }
        }
        
        private string _tenNguoiPhanAnh;
        public string TenNguoiPhanAnh
        {
            get => _tenNguoiPhanAnh;
            set { SetProperty(ref _tenNguoiPhanAnh, value); }
        }
        
       
        private string thongTinLienLac;
        public string ThongTinLienLac
        {
            get => thongTinLienLac;
            set { SetProperty(ref thongTinLienLac, value); }
        }
        
        /// <summary>
        /// A new Command is built on every read of the property; empty or null content shows a
        /// toast instead of sending.
        /// </summary>
        public Command GuiPhanAnhCommand => new Command(() =>
        {
            if (!string.IsNullOrEmpty(NoiDungPhanAnh))
            {
                // GuiPhanAnhViPham is async void, so the command returns right away; the return
                // skips the warning toast.
                GuiPhanAnhViPham();
               return;
            }
            
            common.Toast("Vui lòng nhập nội dung.", 3000, 3, "", "");
        });
        
        /// <summary>
        /// Resolved from App._common on each access rather than stored.
        /// </summary>
        private AppDashBoard.Commons.ICommon common => App._common;
        
        public ChiTietPhanAnhViewModel(INavigationService navigationService) : base(navigationService) { }
        /// <summary>
        /// A missing key leaves the earlier value in place, which is null on a fresh instance, and
        /// that value is still passed to GetChiTietVP.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey(VIPHAMID_PARAM))
            {
                viphamid = parameters[VIPHAMID_PARAM].ToString();
            }

            if (parameters.ContainsKey(TINHTRANGID_PARAM))
            {
                tinhtrang = parameters[TINHTRANGID_PARAM].ToString();
            }
            
            // GetChiTietVP is async void, so the base navigation call runs before the details
            // arrive.
            GetChiTietVP(viphamid, tinhtrang);
            return base.OnNavigationAsync(parameters, navigationType);
        }


        private bool _isQuanTam;
        public bool IsQuanTam
        {
            get => _isQuanTam;
            set { SetProperty(ref _isQuanTam, value); }
        }
        
        public ICommand QuanTamCommnand => new Command(async () =>
        {
            // Blocks repeated taps while a request is running, and does nothing until the details
            // have loaded.
            if (IsBusy || ChitietVP == null) return;
            IsBusy = true;

            // On a non-null reply, the other screens listening on "_itemViPham" are told which
            // violation changed, and IsQuanTam takes the first returned row; an empty result keeps
            // it.
            var quantam = await PhanAnhVPTTDb.ViPhamQuanTam(ChitietVP.ViPhamID.ToString(), App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());
            if (quantam != null)
            {
                MessagingCenter.Send(ChitietVP.ViPhamID.ToString(), "_itemViPham");
                IsQuanTam = quantam.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;
            }

            IsBusy = false;
        });
        
        /// <summary>
        /// The argument is read dynamically for its "Vitri" and "Url" members; "Vitri" becomes the
        /// starting position in the viewer.
        /// </summary>
        public ICommand XemMediaCommand => new Command<object>(async (url) =>
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;

                NavigationParameters param = new NavigationParameters();
                var pos = (int?)App._common.GetValObjDy(url, "Vitri");
                var _url = (string)App._common.GetValObjDy(url, "Url");
                
                List<string> imgUrl = new List<string>();
                
                // Only non-empty links are collected, in URL1, URL2, URL3 order, and they already
                // carry the media prefix added in GetChiTietVP; with only URL2 and URL3 set the
                // list has two entries, at index 0 and 1.
                if (!string.IsNullOrEmpty(ChitietVP?.URL1))
                {
                    imgUrl.Add(ChitietVP?.URL1);
                }
                if (!string.IsNullOrEmpty(ChitietVP?.URL2))
                {
                    imgUrl.Add(ChitietVP?.URL2);
                }
                if (!string.IsNullOrEmpty(ChitietVP?.URL3))
                {
                    imgUrl.Add(ChitietVP?.URL3);
                }
                
                param.Add("ImgURL", imgUrl);
                param.Add("Loai", "Link");
                param.Add("Pos", pos);

                await NavigationService.NavigateToAsync(typeof(ViewModels.Modal.Modal_ViewMediaViewModel), param);
                
                IsBusy = false;
            }
            catch (System.Exception e)
            {
                // Resets IsBusy so the command can run again after a failure.
                IsBusy = false;
                System.Diagnostics.Debugger.Break();
            }
        });
        
        public ICommand XemTapTin => new Command<string>(async(tep) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            
            NavigationParameters param = new NavigationParameters();
            List<string> imgUrl = new List<string>();
            if (!string.IsNullOrEmpty(tep))
            {
                foreach (var fileName in tep.Split('@'))
                {
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        imgUrl.Add("http://media.example/App.Portal/website/"+ fileName);
                    }
                }
            }
            
            param.Add("ImgURL", imgUrl);
            param.Add("Loai", "Link");
            param.Add("Pos", 0);
            await NavigationService.NavigateToAsync(typeof(ViewModels.Modal.Modal_ViewMediaViewModel), param);
            IsBusy = false;
        });
        
        
        /// <summary>
        /// The IsBusy guard keeps a double tap from navigating back twice.
        /// </summary>
        public ICommand GoHomeCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await NavigationService.NavigateBackToMainPageAsync();
            IsBusy = false;
        });
        
        /// <summary>
        /// Async void, so failures cannot reach the caller; they are caught below and written to
        /// the console.
        /// </summary>
        private async void GuiPhanAnhViPham()
        {
            try
            {             
                var reply = await PhanAnhVPTTDb.PhanAnhIns(viphamid, TenNguoiPhanAnh, ThongTinLienLac, App._appSetting.UserName, NoiDungPhanAnh, "2");
                if (reply != null)
                {
                    // Clearing the bound field empties the input box once the server accepts the
                    // message.
                    NoiDungPhanAnh = null;
                    // The whole thread is replaced with the list the server returns; a null
                    // PhanAnhList makes the ObservableCollection constructor throw, and the catch
                    // handles that.
                    PhanAnhVP = new ObservableCollection<PhananhViPham>(reply?.PhanAnhList);
                    
                    // Rows with no NguoiPhanHoi go to column 0 on the start side with gray
                    // resource colors; rows with one go to column 1 on the end side in blue with
                    // white text. The same block appears in GetChiTietVP, and both must change
                    // together.
                    foreach (var items in PhanAnhVP)
                    {
                        if (items != null)
                        {
                            if (items.NguoiPhanHoi == null)
                            {
                                items.GridColunm = 0;
                                items.Margin = "right";
                                items.Side = "Start";
                                items.Color = (Color) Application.Current.Resources["BackgroundGrayLight"];
                                items.ColorText = (Color) Application.Current.Resources["ColorBlack"];
                                items.ColorTextTime = (Color) Application.Current.Resources["ColorGrey"];
                            }
                            else
                            {
                                items.Margin = "left";
                                items.GridColunm = 1;
                                items.Side = "End";
                                items.Color = (Color) Application.Current.Resources["ColorBlueDetail"];
                                items.ColorText = Color.White;
                                items.ColorTextTime =  items.ColorText;
                            }
                        }
                    }
                    
                    App._common.Toast("Đã gửi phản ánh", 2000, 3, "", "");
                }
                else
                {
                    App._common.Toast("Chưa gửi được vui lòng thử lại sau", 2000, 3, "style", "background");
                }
                
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
            }
        }
        
        private ViPhamDetail _chitietVP;
        public ViPhamDetail ChitietVP
        {
            get { return _chitietVP; }
            set { SetProperty(ref _chitietVP, value); }
        }        

        
        /// <summary>
        /// Sets the status flags, fetches the details and the message thread, adds the media prefix
        /// to the image names, prefills the sender fields from the last message, then styles each
        /// row.
        /// </summary>
        private async void GetChiTietVP(string viphamID, string tinhtrangid)
        {
            try
            {
                // Only "3" and "5" set a flag; any other status leaves IsQuyetDinh and XuLyTaiCho
                // as they were, which is false on a new instance.
                if (tinhtrangid == "3")
                {
                    IsQuyetDinh = true;
                }
                else if (tinhtrangid == "5")
                {
                    XuLyTaiCho =true;
                }
                ViPhamDetail vipham = new ViPhamDetail();
                
                var data = await PhanAnhVPTTDb.ChiTietPhanAnh(viphamID);
                // On a null reply nothing is assigned, so ChitietVP stays null and the interest
                // command stays inert.
                if (data != null)
                {
                    vipham = data.Vipham;
                    PhanAnhVP = data.Phananh;
                    // Stored names are turned into full links here, so XemMediaCommand can pass
                    // them straight to the viewer.
                    if (!string.IsNullOrEmpty(vipham.URL1))
                    {
                        vipham.URL1 = "http://media.example/App.Portal/website/"+ vipham.URL1;
                    }
                    if (!string.IsNullOrEmpty(vipham.URL2))
                    {
                        vipham.URL2 = "http://media.example/App.Portal/website/"+ vipham.URL2;
                    }
                    if (!string.IsNullOrEmpty(vipham.URL3))
                    {
                        vipham.URL3 = "http://media.example/App.Portal/website/"+ vipham.URL3;
                    }
                    // Assigned after the links are prefixed, so bound views never see the bare
                    // file names.
                    ChitietVP = vipham;
                    // The last message supplies the name and contact prefill; an empty thread
                    // throws here, the catch logs it, and the row styling below is skipped.
                    TenNguoiPhanAnh = PhanAnhVP[PhanAnhVP.Count-1].TenNguoiPhanAnh;
                    ThongTinLienLac = PhanAnhVP[PhanAnhVP.Count-1].ThongTinLienLac;
                    // Same styling rules as in GuiPhanAnhViPham: the presence of NguoiPhanHoi
                    // decides the side, column and colors.
                    foreach (var items in PhanAnhVP)
                    {
                        if (items != null)
                        {
                            if (items.NguoiPhanHoi == null)
                            {
                                items.GridColunm = 0;
                                items.Margin = "right";
                                items.Side = "Start";
                                items.Color = (Color) Application.Current.Resources["BackgroundGrayLight"];
                                items.ColorText = (Color) Application.Current.Resources["ColorBlack"];
                                items.ColorTextTime = (Color) Application.Current.Resources["ColorGrey"];
                            }
                            else
                            {
                                items.Margin = "left";
                                items.GridColunm = 1;
                                items.Side = "End";
                                items.Color = (Color) Application.Current.Resources["ColorBlueDetail"];
                                items.ColorText = Color.White;
                                items.ColorTextTime =  items.ColorText;
                            }
                        }
                    }

                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
            }
        }


        /// <summary>
        /// Removes this instance's subscription to the "TepTinPA" message after the base cleanup.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string, string>(this, "TepTinPA");
        }

    }
}
