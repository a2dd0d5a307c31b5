/*
 * Backs the screen that forwards an incoming document to advisory, coordinating and follow-up
 * recipients, with an optional signed annotation image, a note, notification flags and a deadline.
 * On first arrival it reads the document IDs, sets the title and loads the current step's handling
 * opinion. On every later return from a child page it takes either an annotation image path or the
 * recipient list that page edited, and refreshes the matching summary label. goSave turns the
 * three recipient lists into ID maps and sends everything in one call through QuanLyVanBanDb,
 * going back on success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.ButPhe;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.ButPhe
{
    /// <summary>
    /// Each recipient group keeps its own list and label, and the label is rebuilt from that list
    /// every time the list comes back from the picker.
    /// </summary>
    public class ButPheVanBanViewModel : ViewModelBase
    {
        /// <summary>
        /// Data access object created by this view model; it serves the opinion lookup, the
        /// deadline calculation and the save.
        /// </summary>
        private QuanLyVanBanDb quanLyVanBanDb;

        /// <summary>
        /// The three labels start as prompts and are swapped for "Group: names, " text once
        /// recipients are checked.
        /// </summary>
        public ButPheVanBanViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            _common = common;
            txtThamMuu = "Tham mưu/Xử lý";
            txtPhoiHop = "Chọn phối hợp";
            txtTheoDoi = "Chọn theo dõi";
            quanLyVanBanDb = new QuanLyVanBanDb();
        }

        /// <summary>
        /// NewPage means first arrival. Any other navigation type is treated as a return from a
        /// child page, so the same "Model" key carries a Vanban on arrival but a recipient list on
        /// return.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                if (navigationType == NavigationType.NewPage)
                {
                    if (parameters.ContainsKey("Model"))
                    {
                        // The cast throws if the parameter holds another type. The catch below
                        // then skips the rest of the setup, including init().
                        vanban = (Models.ButPhe.Vanban)parameters["Model"];
                    }

                    // The ?.ToString() keeps a null parameter value as a null string.
                    ButPheVanBanID = parameters["ButPheVanBanID"]?.ToString();
                    QuaTrinhID = parameters["QuaTrinhID"]?.ToString();
                    // Only an explicit true selects the supplementary-forward title. False and an
                    // absent key both give "Chuyển văn bản".
                    if (parameters.ContainsKey("IsXuLy"))
                    {
                        if ((bool)parameters["IsXuLy"])
                        {
                            Title = "Chuyển bổ xung";
                        }
                        else
                        {
                            Title = "Chuyển văn bản";
                        }
                    }
                    else
                    {
                        Title = "Chuyển văn bản";
                    }

                    // init is async void, so the opinion lookup is still running when this method
                    // returns.
                    init();
                }
                else
                {
                    //Kiem tra view model sau tra ve
                    if (parameters.ContainsKey("Url_ImageButPhe"))
                    {
                        // Relative path of the signed annotation image sent back by a child page;
                        // goSave uses it to tell whether the document has been signed.
                        url_imageButPhe = parameters["Url_ImageButPhe"]?.ToString();
                        // The path is prefixed with a fixed server path to make the address that
                        // GoViewImage opens.
                        ImageButPheView = "http://vanban.example/App.Portal/website/" + url_imageButPhe;
                    }

                    if (parameters.ContainsKey("Model"))
                    {
                        // An empty or null list leaves the labels and stored lists unchanged,
                        // because of the Count check below.
                        var result = (List<ObjectNguoiDungPhongBanModel>)parameters["Model"];

                        if (result?.Count > 0)
                        {
                            // text_damnhiem is the tag this page itself sent when it opened the
                            // picker, so it tells which group the returned list belongs to. Any
                            // value other than the advisory or coordination tag falls through to
                            // follow-up.
                            if (parameters["text_damnhiem"]?.ToString() == ": Tham mưu")
                            {
                                txtThamMuu = "Tham mưu: ";
                                foreach (var item in result)
                                {
                                    if (item.isCheck)
                                    {
                                        // Checked names are appended with a trailing separator.
                                        // With A and B checked, the label becomes "Tham mưu: A, B,
                                        // ".
                                        txtThamMuu += item.TenNguoiDungOrPhongBan + ", ";
                                    }
                                }

                                // If no item was checked, the label is still just the prefix, so
                                // it goes back to the original prompt.
                                if (txtThamMuu == "Tham mưu: ")
                                {
                                    txtThamMuu = "Tham mưu/Xử lý";
                                }
                                // The whole list is kept, unchecked items included, so that
                                // reopening the picker shows the earlier choices.
                                _lstDanhSachNguoiDung_thammuu = new ObservableCollection<ObjectNguoiDungPhongBanModel>(result);
                            }
                            else if (parameters["text_damnhiem"]?.ToString() == ": Phối hợp")
                            {
                                txtPhoiHop = "Phối hợp: ";
                                foreach (var item in result)
                                {
                                    if (item.isCheck)
                                    {
                                        txtPhoiHop += item.TenNguoiDungOrPhongBan + ", ";
                                    }
                                }
                                if (txtPhoiHop == "Phối hợp: ")
                                {
                                    txtPhoiHop = "Chọn phối hợp";
                                }
                                _lstDanhSachNguoiDung_phoihop = new ObservableCollection<ObjectNguoiDungPhongBanModel>(result);
                            }
                            else
                            {
                                // Same rebuild as the two groups above, for the follow-up group.
                                txtTheoDoi = "Theo dõi: ";
                                foreach (var item in result)
                                {
                                    if (item.isCheck)
                                    {
                                        txtTheoDoi += item.TenNguoiDungOrPhongBan + ", ";
                                    }
                                }

                                if (txtTheoDoi == "Theo dõi: ")
                                {
                                    txtTheoDoi = "Chọn theo dõi";
                                }
                                _lstDanhSachNguoiDung_theodoi = new ObservableCollection<ObjectNguoiDungPhongBanModel>(result);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure in the parsing above only breaks into an attached debugger. The base
                // call below still runs.
                Debugger.Break();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Document ID read on arrival and sent as the document key on save.
        /// </summary>
        private string ButPheVanBanID;
        /// <summary>
        /// Processing-step ID used by init for the opinion lookup and sent again on save.
        /// </summary>
        private string QuaTrinhID;
        private string url_imageButPhe;
        private ICommon _common;
        private Models.ButPhe.Vanban vanban;


        #region[Control]
        /// <summary>
        /// Toggled by goCheckTinNhan. It is sent as "True" or "False" text on save.
        /// </summary>
        private bool _isCheckTinNhan;
        public bool isCheckTinNhan
        {
            get { return _isCheckTinNhan; }
            set { SetProperty(ref _isCheckTinNhan, value); }
        }

        private bool _isCheckHopThu;
        public bool isCheckHopThu
        {
            get
            {
                return _isCheckHopThu;
            }
            set
            {
                SetProperty(ref _isCheckHopThu, value);
            }
        }

        private string _YKXL;
        public string YKXL
        {
            get
            {
                return _YKXL;
            }
            set
            {
                SetProperty(ref _YKXL, value);
            }
        }

        private string _imageButPheView;
        public string ImageButPheView
        {
            get
            {
                return _imageButPheView;
            }
            set
            {
                SetProperty(ref _imageButPheView, value);
            }
        }
        private string _Noidung;
        public string NoiDung
        {
            get
            {
                return _Noidung;
            }
            set
            {
                SetProperty(ref _Noidung, value);
            }
        }
        private string _txtThammuu;
        public string txtThamMuu
        {
            get
            {
                return _txtThammuu;
            }
            set
            {
                SetProperty(ref _txtThammuu, value);
            }
        }

        private string _txtPhoiHop;
        public string txtPhoiHop
        {
            get
            {
                return _txtPhoiHop;
            }
            set
            {
                SetProperty(ref _txtPhoiHop, value);
            }
        }

        private string _txtTheoDoi;
        public string txtTheoDoi
        {
            get
            {
                return _txtTheoDoi;
            }
            set
            {
                SetProperty(ref _txtTheoDoi, value);
            }
        }
        /// <summary>
        /// Besides storing the value, the setter starts a recalculation of Datetime from this day
        /// count.
        /// </summary>
        private string _songay;
        /// <summary>
        ///  Số ngày thương lượng giải quyết
        /// </summary>
        public string SoNgay
        {
            get
            {
                return _songay;
            }
            set
            {
                SetProperty(ref _songay, value);
                // A null value stores nothing further and leaves Datetime as it was.
                if (value != null)
                {
                    loadDate(value);
                }
            }
        }

        /// <summary>
        /// async void: the setter does not wait, so Datetime changes later, when the service
        /// answers.
        /// </summary>
        public async void loadDate(string songay)
        {
            Datetime = await quanLyVanBanDb.autoAddDate(songay);
        }

        /// <summary>
        /// Starts at the moment of construction, so a save without a day count sends that time.
        /// </summary>
        private DateTime _dateTime = DateTime.Now;
        public DateTime Datetime
        {
            get
            {
                return _dateTime;
            }
            set
            {
                SetProperty(ref _dateTime, value);
            }
        }

        #endregion

        #region[Thông tin hiện tại]
        /// <summary>
        /// Current step details loaded by init. Only its ykxl value is sent on save.
        /// </summary>
        private Models.ButPhe.QuaTrinhChuyenHienTai _QuaTrinhChuyen;
        public Models.ButPhe.QuaTrinhChuyenHienTai QuaTrinhChuyen
        {
            get { return _QuaTrinhChuyen; }
            set { SetProperty(ref _QuaTrinhChuyen, value); }
        }

        /// <summary>
        /// Each get builds a new Command. The IsBusy flag shared by every command stops a second
        /// tap from opening the page twice.
        /// </summary>
        public Command GoViewImage => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;

            var nav = new NavigationParameters();
            nav.Add("myUrl", ImageButPheView);
            await NavigationService.NavigateToAsync<ChatModalImageViewModel>(nav);
            IsBusy = false;
        });

        public Command GoButPhuCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;

            IsBusy = false;
        });

        /// <summary>
        /// Flips the flag; the binding updates through SetProperty.
        /// </summary>
        public Command goCheckTinNhan => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            isCheckTinNhan = !isCheckTinNhan;
            IsBusy = false;
        });
        public Command goCheckHopThu => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;

            isCheckHopThu = !isCheckHopThu;
            IsBusy = false;
        });

        /// <summary>
        /// The picker receives the stored list, which is null before the first selection, plus the
        /// tag it must send back so OnNavigationAsync can route the result.
        /// </summary>
        public Command GoDanhSachNguoiDung_ThamMuu => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;

            var nav = new NavigationParameters();
            nav.Add("Model", _lstDanhSachNguoiDung_thammuu);
            nav.Add("text_damnhiem", ": Tham mưu");
            await NavigationService.NavigateToAsync<DanhSachNguoiDungViewModel>(nav);

            IsBusy = false;
        });

        public Command GoDanhSachNguoiDung_PhoiHop => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;

            var nav = new NavigationParameters();
            nav.Add("Model", _lstDanhSachNguoiDung_phoihop);
            nav.Add("text_damnhiem", ": Phối hợp");
            await NavigationService.NavigateToAsync<DanhSachNguoiDungViewModel>(nav);

            IsBusy = false;
        });
        /// <summary>
        /// Replaced only by OnNavigationAsync when a picker returns. Null until then, which goSave
        /// treats as no recipients.
        /// </summary>
        private ObservableCollection<ObjectNguoiDungPhongBanModel> _lstDanhSachNguoiDung_thammuu;
        private ObservableCollection<ObjectNguoiDungPhongBanModel> _lstDanhSachNguoiDung_theodoi;
        private ObservableCollection<ObjectNguoiDungPhongBanModel> _lstDanhSachNguoiDung_phoihop;

        public Command GoDanhSachNguoiDung_TheoDoi => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;

            var nav = new NavigationParameters();
            nav.Add("Model", _lstDanhSachNguoiDung_theodoi);
            nav.Add("text_damnhiem", ": Theo dõi");
            await NavigationService.NavigateToAsync<DanhSachNguoiDungViewModel>(nav);

            IsBusy = false;
        });

        /// <summary>
        /// Flow: if there is no signature, ask for confirmation; build the three recipient maps;
        /// make one service call; go back on a positive result or show an error toast otherwise.
        /// </summary>
        public Command goSave => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                #region[Check trước khi lưu]

                bool isValid = true;
                // No annotation image path means the document is unsigned. Answering "Không" skips
                // the save entirely.
                if (string.IsNullOrEmpty(url_imageButPhe))
                {
                    isValid = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                    {
                        Message = "Văn bản chưa được ký, có muốn tiếp tục?",
                        OkText = "Có",
                        CancelText = "Không"
                    });
                }

                #endregion

                if (isValid)
                {
                    // The overlay shows only on the save path, but HideLoading at the end runs on
                    // every path.
                    _common.ShowLoading("Đang tải...", MaskType.Black);

                    Dictionary<string, string> _dicNguoiDung_thammuu = new Dictionary<string, string>();
                    if (_lstDanhSachNguoiDung_thammuu?.Count > 0)
                    {
                        foreach (var item in _lstDanhSachNguoiDung_thammuu)
                        {
                            // Only checked items are sent, keyed by user ID.
                            // Two items with the same NguoiDungID make Add throw, which lands in
                            // the catch and aborts the save.
                            if (item.isCheck)
                            {
                                _dicNguoiDung_thammuu.Add(item.NguoiDungID.ToString(), item.PhongBanID.ToString());
                            }
                        }
                    }

                    // Built fresh on each save from the checked items only, so unchecked or empty
                    // groups send empty maps.
                    Dictionary<string, string> _dicNguoiDung_phoihop = new Dictionary<string, string>();
                    if (_lstDanhSachNguoiDung_phoihop?.Count > 0)
                    {
                        foreach (var item in _lstDanhSachNguoiDung_phoihop)
                        {
                            if (item.isCheck)
                            {
                                _dicNguoiDung_phoihop.Add(item.NguoiDungID.ToString(), item.PhongBanID.ToString());
                            }
                        }
                    }

                    Dictionary<string, string> _dicNguoiDung_theodoi = new Dictionary<string, string>();
                    if (_lstDanhSachNguoiDung_theodoi?.Count > 0)
                    {
                        foreach (var item in _lstDanhSachNguoiDung_theodoi)
                        {
                            if (item.isCheck)
                            {
                                _dicNguoiDung_theodoi.Add(item.NguoiDungID.ToString(), item.PhongBanID.ToString());
                            }
                        }
                    }

                    // The flags go as "True"/"False" text, and the deadline as 24-hour time
                    // followed by month/day/year. Any result above zero counts as saved.
                    if (await quanLyVanBanDb.Save_VanBanDenChuyen(App._appSetting.UserID, App._appSetting.PhuongXaID.ToString(), QuaTrinhID, ButPheVanBanID.ToString(), NoiDung, QuaTrinhChuyen?.ykxl, isCheckTinNhan.ToString(), isCheckHopThu.ToString(), "false", url_imageButPhe, Datetime.ToString("HH:mm MM/dd/yyyy"), _dicNguoiDung_thammuu, _dicNguoiDung_phoihop, _dicNguoiDung_theodoi) > 0)
                    {
                        // Going back returns to the page that opened this one, with no parameters.
                        await NavigationService.NavigateBackAsync();
                    }
                    else
                    {
                        // Shown when the service returns zero or less. The page stays open, so the
                        // user can try again.
                        _common.Toast("Tải không thành công, kiểm tra lại đường truyền.", 3000, 3, "", Color.Red.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // A failure anywhere in the save, including a duplicate user ID, ends here without
                // a message to the user.
                Debugger.Break();
            }

            // Runs after both the normal and the exception path, so the overlay and IsBusy are
            // always cleared.
            _common.HideLoading();
            IsBusy = false;
        });

        #endregion
        /// <summary>
        /// Fills QuaTrinhChuyen for the step given by QuaTrinhID. It is called only on first
        /// arrival.
        /// </summary>
        public async void init()
        {
            QuaTrinhChuyen = await quanLyVanBanDb.GetYKXL(QuaTrinhID);
        }
    }
}
