/*
 * Lets the user pick recipients, both people and departments, from full lists fetched through
 * App.QLVanBanDb, and returns the picks to the previous page. Init keeps the full lists in DataXLC
 * and DataPB, shows them through DSUser and DSPhongBan, and pre-marks entries passed in under
 * "lstUser" and "lstPhongBan". TimKiemCommand rebuilds the shown collections with a name filter
 * and reapplies those marks; the shown and full lists hold the same item objects, so ticks made
 * while filtered survive. ChonCommand reads ticks from the full lists, adds the earlier entries,
 * and navigates back, or alerts when nothing is chosen.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using Autofac;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.QLVB.XuLyVanBan
{
    public class DanhSachUserViewModel : ViewModelBase
    {
        #region ParamProperies
        /// <summary>
        /// DS User
        /// </summary>
        ObservableCollection<DanhSachUserC> _dsUser;
        /// <summary>
        /// Users currently shown; each search replaces this collection, while DataXLC keeps the
        /// unfiltered list.
        /// </summary>
        public ObservableCollection<DanhSachUserC> DSUser
        {
            get { return _dsUser; }
            set { SetProperty(ref _dsUser, value); }
        }

        /// <summary>
        /// DS PhongBan
        /// </summary>
        ObservableCollection<PhongBan_Model> _dSPhongBan;
        public ObservableCollection<PhongBan_Model> DSPhongBan
        {
            get { return _dSPhongBan; }
            set { SetProperty(ref _dSPhongBan, value); }
        }
        /// <summary>
        /// Full lists from the last fetch that returned data; they stay null if a fetch returns
        /// nothing, which is why ChonCommand falls back to empty lists when looping over them.
        /// </summary>
        List<DanhSachUserC> DataXLC;
        List<PhongBan_Model> DataPB;
        /// <summary>
        /// Built by ChonCommand and sent back as "LstSelect" and "LstPBSelect".
        /// </summary>
        List<Model_XLChinh_Phu> lstParams;
        List<Model_PB_XLChinh_Phu> lstPBParams;
        /// <summary>
        /// Dự lịch trước
        /// </summary>
        List<Model_XLChinh> lstParamsTruoc;
        List<Model_PB_XLChinh> lstPBParamsTruoc;
        /// <summary>
        /// Read from the "IsChinh" parameter: when true, pre-marked entries are also flagged
        /// IsXuLyChinh, and new picks in ChonCommand are returned with IsXuLyChinh true.
        /// </summary>
        bool _isChinh;
        #endregion


        #region Constructor
        /// <summary>
        /// IsLoadingInit starts true, so the loading state shows until Init finishes.
        /// </summary>
        public DanhSachUserViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsLoadingInit = true;
            lstPBParamsTruoc = new List<Model_PB_XLChinh>();
            lstParamsTruoc = new List<Model_XLChinh>();
        }
        #endregion
        #region Event
        /// <summary>
        /// Runs synchronously; a search that arrives while another command holds IsBusy is ignored.
        /// </summary>
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((text) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsLoadingInit = true;
                    try
                    {

                        // Matching is a case-insensitive substring test on lowered text; for
                        // example, "phòng" matches a department named "Phòng Tổng hợp".
                        if (!string.IsNullOrEmpty(text))
                        {
                            DSPhongBan = new ObservableCollection<PhongBan_Model>(DataPB.Where(x => x.TenPhongBan.ToLower().Contains(text.ToLower())).ToList());
                            DSUser = new ObservableCollection<DanhSachUserC>(DataXLC.Where(x=>x.FullName.ToLower().Contains(text.ToLower())).ToList());
                            // The caller's entries are marked again on the filtered items; because
                            // the items are shared with the full list, a pre-marked entry the user
                            // unticked is ticked again by any search.
                            foreach (Model_XLChinh i in lstParamsTruoc)
                            {
                                if (_isChinh)
                                {
                                    foreach (var item in DSUser)
                                    {
                                        if (item.UserId == i.nguoiNhanId)
                                        {
                                            item.IsSelect = true;
                                            item.IsXuLyChinh = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // When not in main mode only IsSelect is set, and a caller's
                                    // id missing from the filtered list is skipped.
                                    var user = DSUser.Where(x => x.UserId == i.nguoiNhanId).FirstOrDefault();
                                    if (user != null)
                                        user.IsSelect = true;
                                }
                            }
                            foreach (Model_PB_XLChinh i in lstPBParamsTruoc)
                            {
                                if (_isChinh)
                                {
                                    foreach (var item in DSPhongBan)
                                    {
                                        if (item.PhongBanId == i.phongBanNhanId)
                                        {
                                            item.IsSelect = true;
                                            item.IsXuLyChinh = true;
                                        }
                                    }
                                }
                                else
                                {
                                    var phongBan = DSPhongBan.Where(x => x.PhongBanId == i.phongBanNhanId).FirstOrDefault();
                                    if (phongBan != null)
                                        phongBan.IsSelect = true;
                                }
                            }
                        }
                        else
                        {
                            // Empty text shows the full lists again and reapplies the same marks
                            // as the filtered branch.
                            DSUser = new ObservableCollection<DanhSachUserC>(DataXLC);
                            DSPhongBan = new ObservableCollection<PhongBan_Model>(DataPB);
                            foreach (Model_XLChinh i in lstParamsTruoc)
                            {
                                if (_isChinh)
                                {
                                    foreach (var item in DSUser)
                                    {
                                        if (item.UserId == i.nguoiNhanId)
                                        {
                                            item.IsSelect = true;
                                            item.IsXuLyChinh = true;
                                        }
                                    }
                                }
                                else
                                {
                                    DSUser.Where(x => x.UserId == i.nguoiNhanId).FirstOrDefault().IsSelect = true;
                                }
                            }
                            foreach (Model_PB_XLChinh i in lstPBParamsTruoc)
                            {
                                if (_isChinh)
                                {
                                    foreach (var item in DSPhongBan)
                                    {
                                        if (item.PhongBanId == i.phongBanNhanId)
                                        {
                                            item.IsSelect = true;
                                            item.IsXuLyChinh = true;
                                        }
                                    }
                                }
                                else
                                {
                                    DSPhongBan.Where(x => x.PhongBanId == i.phongBanNhanId).FirstOrDefault().IsSelect = true;
                                }
                            }
                        }



                    }
                    catch (Exception)
                    {

                        System.Diagnostics.Debugger.Break();
                    }

                    // Also reached after the catch, so the loading flag and IsBusy are cleared
                    // however the search ends.
                    IsLoadingInit = false;
                    IsBusy = false;
                });
            }
        }
        public Command XLCSelect_Command
        {
            get
            {
                // Finds the shown user with the same UserId and sets its IsSelect to the opposite
                // of the tapped item's value; with shared objects this also updates DataXLC, which
                // ChonCommand reads.
                return new Command<DanhSachUserC>((obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    DSUser.Where(x => x.UserId == obj.UserId).FirstOrDefault().IsSelect = !obj.IsSelect;
                    IsBusy = false;
                });
            }
        }
        public Command XLPSelect_Command
        {
            get
            {
                // Same toggle for departments, matched by PhongBanId.
                return new Command<PhongBan_Model>((obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    DSPhongBan.Where(x => x.PhongBanId == obj.PhongBanId).FirstOrDefault().IsSelect = !obj.IsSelect;
                    IsBusy = false;
                });
            }
        }
        public Command GoCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsBusy = false;

                });
            }
        }
        #endregion


        #region Function
        /// <summary>
        /// Init is started without being awaited, so navigation completes while the lists are still
        /// loading.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            Init(parameters);
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Any exception from the fetches ends in the catch, which clears the loading flags.
        /// </summary>
        private async void Init(INavigationParameters parameters)
        {
            try
            {
                IsHaveData = false;
                // Users are fetched first; the department fetch starts only after this one
                // finishes.
                var data = await App.QLVanBanDb.Get_DS_User();
                if (data?.Count > 0)
                {
                    DataXLC = data;
                    DSUser = new ObservableCollection<DanhSachUserC>(DataXLC);
                    // Marking is queued on the main thread; "IsChinh" must be present whenever
                    // "lstUser" is, since it is cast to bool without a check.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (parameters.ContainsKey("lstUser"))
                        {
                            _isChinh = (bool)parameters["IsChinh"];
                            // The caller's list object is kept as is and later read by searches
                            // and by ChonCommand.
                            lstParamsTruoc = (List<Model_XLChinh>)parameters["lstUser"];
                            foreach (Model_XLChinh i in lstParamsTruoc)
                            {
                                if (_isChinh)
                                {
                                    foreach (var item in DSUser)
                                    {
                                        if (item.UserId == i.nguoiNhanId)
                                        {
                                            item.IsSelect = true;
                                            item.IsXuLyChinh = true;
                                        }
                                    }
                                }
                                else
                                {
                                    var user = DSUser.Where(x => x.UserId == i.nguoiNhanId).FirstOrDefault();
                                    if (user != null)
                                        user.IsSelect = true;
                                }
                            }

                        }
                    });
                }
                // Departments go through the same steps as users, using "lstPhongBan" and reading
                // "IsChinh" again.
                var dataPB = await App.QLVanBanDb.Get_DS_PhongBan();
                if (dataPB?.Count > 0)
                {
                    DataPB = dataPB;
                    DSPhongBan = new ObservableCollection<PhongBan_Model>(DataPB);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (parameters.ContainsKey("lstPhongBan"))
                        {
                            _isChinh = (bool)parameters["IsChinh"];
                            lstPBParamsTruoc = (List<Model_PB_XLChinh>)parameters["lstPhongBan"];
                            foreach (Model_PB_XLChinh i in lstPBParamsTruoc)
                            {
                                if (_isChinh)
                                {
                                    foreach (var item in DSPhongBan)
                                    {
                                        if (item.PhongBanId == i.phongBanNhanId)
                                        {
                                            item.IsSelect = true;
                                            item.IsXuLyChinh = true;
                                        }
                                    }
                                }
                                else
                                {
                                    var phongBan = DSPhongBan.Where(x => x.PhongBanId == i.phongBanNhanId).FirstOrDefault();
                                    if (phongBan != null)
                                        phongBan.IsSelect = true;
                                }
                            }
                        }
                    });

                }

                // Cleared only after both fetches have run.
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                IsLoadingInit = false;
                IsHaveData = false;
                System.Diagnostics.Debugger.Break();
            }

        }
        #endregion
        public Command ChonCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // The loading overlay is hidden after either outcome below, navigation back or
                    // the alert.
                    App._common.ShowLoading("Đang xử lý");
                    lstParams = new List<Model_XLChinh_Phu>();
                    foreach (var item in DataXLC ?? new List<DanhSachUserC>())
                    {
                        // A ticked user becomes a new pick only if it is not among the caller's
                        // entries; new picks take _isChinh as their flag.
                        if (item.IsSelect && !lstParamsTruoc.Any(j => j.nguoiNhanId == item.UserId))
                        {
                            lstParams.Add(new Model_XLChinh_Phu()
                            {
                                UserID = item.UserId,
                                FullName = item.FullName,
                                IsXuLyChinh = _isChinh
                            });
                        }
                    }
                    // Earlier entries are appended here; the loop above skips them, so each
                    // appears once.
                    lstParamsTruoc.ForEach(j =>
                    {
                        // Names are looked up in the full list, not the filtered one; an id
                        // missing from DataXLC leaves the name empty.
                        var next = DataXLC.Where(x => x.UserId == j.nguoiNhanId).FirstOrDefault();
                        // Earlier entries keep their own xuLyChinh flag and are appended even if
                        // unticked here. Example: the caller passed user 5 as main; the user ticks
                        // 5 and 7 with _isChinh false; the result is 7 (not main), then 5 (main).
                        lstParams.Add(new Model_XLChinh_Phu()
                        {
                            UserID = j.nguoiNhanId,
                            FullName = next?.FullName,
                            IsXuLyChinh = j.xuLyChinh
                        });
                    });
                    // Departments follow the same two passes: ticked new ones first with _isChinh,
                    // then the caller's entries with their own flag and a name looked up in
                    // DataPB.
                    lstPBParams = new List<Model_PB_XLChinh_Phu>();
                    foreach (var item in DataPB ?? new List<PhongBan_Model>())
                    {
                        if (item.IsSelect && !lstPBParamsTruoc.Any(j => j.phongBanNhanId == item.PhongBanId))
                        {
                            lstPBParams.Add(new Model_PB_XLChinh_Phu()
                            {
                                PhongBanId = item.PhongBanId,
                                TenPhongBan = item.TenPhongBan,
                                IsXuLyChinh = _isChinh
                            });
                        }
                    }
                    lstPBParamsTruoc.ForEach(j =>
                    {
                        var next = DataPB.Where(x => x.PhongBanId == j.phongBanNhanId).FirstOrDefault();
                        lstPBParams.Add(new Model_PB_XLChinh_Phu()
                        {
                            PhongBanId = j.phongBanNhanId,
                            TenPhongBan = next?.TenPhongBan,
                            IsXuLyChinh = j.xuLyChinh
                        });
                    });
                    // The caller's entries count toward this check, so any earlier entry is enough
                    // to go back; with nothing at all, an alert asks for a choice and the page
                    // stays open.
                    if (lstParams?.Count > 0 || lstPBParams?.Count > 0)
                    {
                        var parameters = new NavigationParameters();
                        parameters.Add("LstSelect", lstParams);
                        parameters.Add("LstPBSelect", lstPBParams);
                        parameters.Add("IsChinh", _isChinh);
                        // The previous page receives both lists and the _isChinh value.
                        await NavigationService.NavigateBackAsync(parameters);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng chọn thành phần chuyển", "Đồng ý");
                    }
                    // IsBusy is cleared only after the navigation or the alert has returned.
                    App._common.HideLoading();
                    IsBusy = false;
                });
            }
        }
    }
}
