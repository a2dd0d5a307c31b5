/*
 * Shows work schedules grouped under date headings, loaded from DashBoardMainDb as either the
 * user's own ("User") or the unit's ("DV") list, chosen by LoaiLich. The constructor decides from
 * the role string whether the add button shows, then starts loading. ChonLoaiLich switches the
 * list type and reloads. ShowFilesCommand splits a schedule's attachment string into
 * ListFileUpLoad, and XemFile opens one entry from it. All commands share the IsBusy flag as a
 * re-entry guard.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Main;
using AppDashBoard.Services.Http;
using AppDashBoard.ViewModels.LichCongTac.DuyetLich;
using NugetNavigation;
using NugetNavigation.Mvvm.Commands;
using NugetNavigation.Mvvm.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.LichCongTac
{
    class LichCongTacViewModel : ViewModelBase
    {
        /// <summary>
        /// Each group key is the display date with a Vietnamese weekday suffix, and its items are
        /// sorted by meeting time.
        /// </summary>
        private ObservableCollection<Grouping<string,LichCongTac_Service>> _listLichCongTac;
        /// <summary>
        /// "1" requests "User" schedules. Any other value requests "DV".
        /// </summary>
        private string _loaiLich = "1";
        private bool _isShowAddLCT = true;
        private ObservableCollection<ListFile_Upload> _listFileUpload;

        public ObservableCollection<Grouping<string, Models.Main.LichCongTac_Service>> ListLichCongTac
        {
            get
            {
                return _listLichCongTac;
            }
            set
            {
                SetProperty(ref _listLichCongTac, value);
            }
        }
        public string LoaiLich
        {
            get
            {
                return _loaiLich;
            }
            set
            {
                SetProperty(ref _loaiLich, value);
            }
        }

        public bool isShowAddLCT
        {
            get
            {
                return _isShowAddLCT;
            }
            set
            {
                SetProperty(ref _isShowAddLCT, value);
            }
        }

        public ObservableCollection<ListFile_Upload> ListFileUpLoad
        {
            get
            {
                return _listFileUpload;
            }
            set
            {
                SetProperty(ref _listFileUpload, value);
            }
        }
        


        public LichCongTacViewModel(INavigationService navigationService, IHttpService httpService) : base(navigationService)
        {
            // The add button is shown only when RoleNameLCT contains this role text.
            if (App._appSetting.RoleNameLCT.Contains("LCT_Đăng ký lịch"))
            {
                isShowAddLCT = true;
            }
            else
            {
                isShowAddLCT = false;
            }
            // InitLichCongTac is async void, so the constructor returns at its first await and the
            // list fills in later.
            InitLichCongTac();
        }

        /// <summary>
        /// Builds the attachment list of the tapped schedule. The list is reset first, so the
        /// previous schedule's files disappear even when this one has none.
        /// </summary>
        public Command ShowFilesCommand
        {
            get
            {
                return new Command<LichCongTac_Service>(async (value) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    try
                    {
                        ListFileUpLoad = new ObservableCollection<ListFile_Upload>();
                        string listfile = value.DanhSachDinhKem;
                        if (!string.IsNullOrEmpty(listfile))
                        {
                            // Entries are separated by '☺' and each entry is "url|name". For
                            // example, "u1|A☺u2|B☺" yields two files, and the empty trailing entry
                            // is skipped.
                            string[] ls = listfile.Split('☺');

                            if (ls != null && ls.Count() > 0)
                            {
                                List<ListFile_Upload> listFile = new List<ListFile_Upload>();
                                int dem = 1;
                                foreach (var item in ls)
                                {
                                    if (!string.IsNullOrEmpty(item))
                                    {
                                        var cauTrucFile = item.Split('|');
                                        // Split always returns at least one element. An entry
                                        // without '|' makes index 1 throw, the catch returns, and
                                        // ListFileUpLoad stays empty.
                                        if (cauTrucFile != null && cauTrucFile.Count() > 0)
                                        {
                                            listFile.Add(new ListFile_Upload
                                            {
                                                FileID = dem,
                                                UrlFile = cauTrucFile[0],
                                                FileName = cauTrucFile[1]
                                            });
                                        }
                                    }
                                }
                                ListFileUpLoad = new ObservableCollection<ListFile_Upload>(listFile);
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        return;
                    }
                    finally
                    {
                        // Runs on every exit, including the early return in the catch, so IsBusy
                        // never stays set.
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Synchronous command. InitLichCongTac returns at its first await, so IsBusy is cleared
        /// before loading finishes and does not guard the fetch itself.
        /// </summary>
        public DelegateCommand<string> ChonLoaiLich
        {
            get
            {
                return new DelegateCommand<string>((loai) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    LoaiLich = loai;
                    InitLichCongTac();
                    IsBusy = false;
                });
            }
        }

        public Command GoAddLichCongTac
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var navParameters = new NavigationParameters();
                    // The title is passed so the shared add/edit page shows the "add new" caption.
                    navParameters.Add("Title", "Thêm mới lịch công tác");

                    await NavigationService.NavigateToAsync(typeof(DuyetLich.ThemSua_LichViewModel), navParameters);
                    IsBusy = false;
                });
            }
        }

        public Command XemFile
        {
            get
            {
                return new Command<ListFile_Upload>(async (obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    // Nothing opens when UrlFile is null or empty.
                    if (!string.IsNullOrEmpty(obj.UrlFile))
                    {
                        App._common.OpenFileDocument(obj.FileName, obj.UrlFile.ToString(), "", "NhiemVu",false);
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Fetches, annotates, sorts and groups the schedules. IsLoading and IsHaveData drive the
        /// loading and empty states, and the catch block ends in the empty state.
        /// </summary>
        private async void InitLichCongTac()
        {
            try
            {
                IsLoading = true;
                IsHaveData = true;
                ListLichCongTac = new ObservableCollection<Grouping<string, LichCongTac_Service>>();

                var ListLichCongTac1 = await DashBoardMainDb.InitLichCongTac(LoaiLich.Equals("1")?"User": "DV");
                if (ListLichCongTac1 != null && ListLichCongTac1.Count > 0)
                {
                    foreach (var lich in ListLichCongTac1)
                    {
                        // The first "KhongCoLich" placeholder is removed and the loop stops
                        // immediately, which avoids modifying the list while it is enumerated.
                        // Items after it are left without a weekday suffix or shortened text.
                        if (lich.NgayHop.Equals("KhongCoLich"))
                        {
                            ListLichCongTac1.Remove(lich);
                            break;
                        }
                        if (lich != null && !string.IsNullOrEmpty(lich.NgayHop) && !lich.NgayHop.Equals("KhongCoLich"))
                        {
                            var ci = CultureInfo.GetCultureInfo("vi-VN");
                            // Only "dd/MM/yyyy" is accepted. ngayhopStr keeps the parsed date for
                            // sorting, and any other format throws into the catch.
                            lich.ngayhopStr = DateTime.ParseExact(lich.NgayHop, "dd/MM/yyyy", null);
                            // Gives a DayOfWeek value whose English name getNameDay maps, so a
                            // Monday becomes "<date> - Thứ 2".
                            var day = ci.Calendar.GetDayOfWeek(lich.ngayhopStr);

                            lich.NgayHop = lich.NgayHop + " - " + getNameDay(day.ToString());
                        }
                        // Text over 20 characters is cut to its first 20 plus "... " and gets the
                        // "xem thêm" link, so 25 characters show as 20 plus "... ".
                        if (lich.ThanhPhanThamDu?.Length > 20)
                        {
                            lich.ThanhPhanThamDuRutGon = lich.ThanhPhanThamDu?.Substring(0, 20) + "... ";
                            lich.TextXemThem = "xem thêm";
                        }
                        else
                        {
                            lich.ThanhPhanThamDuRutGon = lich.ThanhPhanThamDu;
                            lich.TextXemThem = "";
                        }

                    }
                    // Sorting by date first gives ordered groups, because GroupBy keeps keys in
                    // first-seen order. Each group is then sorted by giohop.
                    var groupLichCongTac = ListLichCongTac1.OrderBy(obj => obj.ngayhopStr).GroupBy(obj => obj.NgayHop).Select(listLich => new Grouping<string, LichCongTac_Service>(listLich.Key, listLich.OrderBy(x => x.giohop)));
                    ListLichCongTac = new ObservableCollection<Grouping<string, LichCongTac_Service>>(groupLichCongTac);
                }

                // Covers both a null or empty fetch result and one that held only the placeholder.
                if (ListLichCongTac == null || ListLichCongTac.Count == 0)
                {
                    IsHaveData = false;
                }
                IsLoading = false;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                IsHaveData = false;
                IsLoading = false;
            }
        }
        /// <summary>
        /// Maps English DayOfWeek names to Vietnamese labels. Anything unmatched, including
        /// "Sunday", becomes "Chủ nhật".
        /// </summary>
        private string getNameDay(string str)
        {
            switch (str)
            {
                case "Saturday":
                    return "Thứ 7";
                case "Friday":
                    return "Thứ 6";
                case "Thursday":
                    return "Thứ 5";
                case "Wednesday":
                    return "Thứ 4";
                case "Tuesday":
                    return "Thứ 3";
                case "Monday":
                    return "Thứ 2";
                default:
                    return "Chủ nhật";
            }
        }
    }
}
