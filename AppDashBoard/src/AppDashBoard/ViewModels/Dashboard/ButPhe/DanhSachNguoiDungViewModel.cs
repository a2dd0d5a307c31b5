/*
 * Builds a pick list of departments and users for the signed-in user's unit, lets the user filter
 * it and tick entries, and hands the ticked entries back to the previous page. OnNavigationAsync
 * loads both lists from QuanLyVanBanDb and sorts them by name into a "Phòng ban" group and a
 * "Người dùng" group. It ticks entries that match picks passed in under "Model", then stores the
 * groups in dataSearch_Last, the full copy that searches filter, and in DanhbaGrouped, the bound
 * view. DanhbaItem keeps dataSearch_Last_RollBack in step with the ticks, and GoCommand returns
 * that list with text_damnhiem. A command started while IsBusy is set returns at once.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.ButPhe;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.ButPhe
{
    public class DanhSachNguoiDungViewModel : ViewModelBase
    {
        private QuanLyVanBanDb quanLyVanBanDb;
        private string _donviID = "";
        private string _PhongbanID = "";
        /// <summary>
        /// Read from the incoming "text_damnhiem" parameter and passed back unchanged by GoCommand.
        /// </summary>
        private string text_damnhiem = "";
        public DanhSachNguoiDungViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsLoadingInit = true;
            quanLyVanBanDb = new QuanLyVanBanDb();
        }
        private ObservableCollection<NguoiDung_PhongBan_Model> _danhbaGrouped;
        public ObservableCollection<NguoiDung_PhongBan_Model> DanhbaGrouped
        {
            get => _danhbaGrouped;
            set => SetProperty(ref _danhbaGrouped, value);
        }
        /// <summary>
        /// Each read of this property builds a new Command; the same holds for the other command
        /// properties below.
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
                    IsLoading = true;
                    if (!string.IsNullOrEmpty(text))
                    {

                        // The search text is lowercased before RemoveUnicode, while each name gets
                        // RemoveUnicode first and is lowercased after.
                        var textSearch = App._common.RemoveUnicode(text.ToLower());
                        ObservableCollection<NguoiDung_PhongBan_Model> ob = new ObservableCollection<NguoiDung_PhongBan_Model>();
                        // Filters the full groups, not the current view, so each search starts
                        // from everything loaded. Before OnNavigationAsync has filled
                        // dataSearch_Last, a search finds nothing.
                        foreach (var item in dataSearch_Last)
                        {
                            foreach (var item2 in item.ObjectModel)
                            {
                                if (App._common.RemoveUnicode(item2.TenNguoiDungOrPhongBan).ToLower().Contains(textSearch))
                                {
                                    // Builds new groups holding the same entry objects, so ticks
                                    // made in a filtered view are still set when the full list
                                    // comes back. For example, if "Phòng ban" holds A and B and
                                    // only B matches, the result is one "Phòng ban" group holding
                                    // only B.
                                    if (ob.Where(x => x.keyloai == item.keyloai).Count() > 0)
                                    {
                                        ob.Where(x => x.keyloai == item.keyloai).FirstOrDefault().ObjectModel.Add(item2);
                                    }
                                    else
                                    {
                                        ob.Add(new NguoiDung_PhongBan_Model()
                                        {
                                            keyloai = item.keyloai,
                                            ObjectModel = new List<ObjectNguoiDungPhongBanModel>()
                                        });
                                        ob.Where(x => x.keyloai == item.keyloai).FirstOrDefault().ObjectModel.Add(item2);
                                    }
                                }
                            }
                        }
                        // A group with no matches is never created, so it is absent from the
                        // result rather than shown empty.
                        DanhbaGrouped = new ObservableCollection<NguoiDung_PhongBan_Model>(ob);
                    }
                    else
                        DanhbaGrouped = new ObservableCollection<NguoiDung_PhongBan_Model>(dataSearch_Last);
                    IsLoading = false;
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Full, unfiltered groups from the last load; only OnNavigationAsync replaces it.
        /// </summary>
        ObservableCollection<NguoiDung_PhongBan_Model> dataSearch_Last = new ObservableCollection<NguoiDung_PhongBan_Model>();
        /// <summary>
        /// Entries ticked so far. This list is what GoCommand hands back.
        /// </summary>
        List<ObjectNguoiDungPhongBanModel> dataSearch_Last_RollBack;
        public Command DanhbaItem
        {
            get
            {
                return new Command<ObjectNguoiDungPhongBanModel>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Any exception in the toggle is swallowed, so IsBusy is still cleared below
                    // and the command does not stay locked.
                    try
                    {
                        // Ticking adds the item object itself. Unticking removes that object, or
                        // else the first pick with the same user ID and department ID, so picks
                        // loaded earlier are still found even when they are different objects.
                        obj.isCheck = !obj.isCheck;
                        if (obj.isCheck)
                            dataSearch_Last_RollBack.Add(obj);
                        else

                            dataSearch_Last_RollBack.Remove(dataSearch_Last_RollBack.Contains(obj) ? obj : dataSearch_Last_RollBack.Where(x => x.NguoiDungID == obj.NguoiDungID && x.PhongBanID == obj.PhongBanID).FirstOrDefault());
                    }
                    catch (Exception)
                    {

                    }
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
                    NavigationParameters parameters = new NavigationParameters();

                    // The picks are passed back under the same "Model" key this page reads them
                    // from.
                    parameters.Add("Model", dataSearch_Last_RollBack);
                    parameters.Add("text_damnhiem", text_damnhiem);
                    await NavigationService.NavigateBackAsync(parameters);

                    IsBusy = false;
                });
            }
        }
        public Command isVisibleGroupCommand
        {
            get
            {
                return new Command<string>((key) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Acts like an accordion: each group whose keyloai contains key is toggled,
                    // and every other group is hidden. For example, the key "Người" toggles "Người
                    // dùng" and collapses "Phòng ban". Only the groups in the current, possibly
                    // filtered, view are touched.
                    foreach (var item in DanhbaGrouped)
                    {
                        if (item.keyloai.Contains(key))
                            item.isVisible = !item.isVisible;
                        else
                            item.isVisible = false;
                    }
                    IsBusy = false;
                });
            }
        }
        public async override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                IsHaveData = false;
                // Reset before any call that can throw, so DanhbaItem and GoCommand always have a
                // list, even after a failed load.
                dataSearch_Last_RollBack = new List<ObjectNguoiDungPhongBanModel>();
                var ListphongBan = await quanLyVanBanDb.ListPhongBan(App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());
                var ListNguoiDung = await quanLyVanBanDb.GetDanhSachNguoiDung(App._appSetting.DonViID, App._appSetting.PhongBanID.ToString());
                var AllListMoi = new ObservableCollection<NguoiDung_PhongBan_Model>();
                // The ?. test lets a null result skip sorting, and the null check below then skips
                // building the department group.
                if (ListphongBan?.Count > 0)
                {
                    ListphongBan = ListphongBan.OrderBy(x => x.TenDonVi).ToList();
                }
                ObservableCollection<ObjectNguoiDungPhongBanModel> model;
                if (ListphongBan != null)
                foreach (var item in ListphongBan)
                {
                    // The group is created only when the first department arrives, so an empty
                    // list yields no group and the count test near the end can report that nothing
                    // loaded.
                    if (AllListMoi?.Where(x => x.keyloai == "Phòng ban")?.Count() <= 0)
                    {
                        AllListMoi.Add(new NguoiDung_PhongBan_Model()
                        {
                            keyloai = "Phòng ban",
                            ObjectModel = new List<ObjectNguoiDungPhongBanModel>()
                        });
                    }
                    AllListMoi.Where(x => x.keyloai == "Phòng ban").FirstOrDefault().ObjectModel.Add(new ObjectNguoiDungPhongBanModel()
                    {
                        TenNguoiDungOrPhongBan = item.TenDonVi,
                        NguoiDungID = item.NguoiDungID,
                        PhongBanID = item.PhongBanID
                    });

                }
                if (ListNguoiDung?.Count > 0)
                {
                    ListNguoiDung = ListNguoiDung.OrderBy(x => x.HoTen).ToList();
                    foreach (var item in ListNguoiDung)
                    {
                        if (AllListMoi?.Where(x => x.keyloai == "Người dùng")?.Count() <= 0)
                            AllListMoi.Add(new NguoiDung_PhongBan_Model()
                            {
                                keyloai = "Người dùng",
                                ObjectModel = new List<ObjectNguoiDungPhongBanModel>()
                            });
                        AllListMoi.Where(x => x.keyloai == "Người dùng").FirstOrDefault().ObjectModel.Add(new ObjectNguoiDungPhongBanModel()
                        {
                            TenNguoiDungOrPhongBan = item.HoTen,
                            NguoiDungID = item.NguoiDungID,
                            PhongBanID = item.PhongBanID
                        });
                    }
                }
        
                // A null value skips the marking. A value of any other type throws, and the outer
                // catch skips the rest, leaving DanhbaGrouped unset.
                model = (ObservableCollection<ObjectNguoiDungPhongBanModel>)parameters["Model"];
                if (model != null)
                {
                    try
                    {
                        // The picks are copied into a new list, so ticking and unticking here
                        // never change the caller's collection. The list still holds the caller's
                        // objects, not the freshly built entries.
                        dataSearch_Last_RollBack = new List<ObjectNguoiDungPhongBanModel>(model);
                        foreach (var item in AllListMoi)
                        {
                            foreach (var item2 in model)
                            {
                                // Each earlier pick is matched in every group by user ID and
                                // department ID together, and only the first match in each group
                                // gets ticked.
                                var pick = item.ObjectModel.FirstOrDefault(x => x.NguoiDungID == item2.NguoiDungID && x.PhongBanID == item2.PhongBanID);
                                if (pick != null)
                                    pick.isCheck = true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // If marking fails partway, the copied picks stay in place, but some
                        // entries may not be ticked.
                        Debugger.Break();
                    }

                }
                // IsHaveData is set true only when neither list produced an entry. For example,
                // zero departments and zero users leave AllListMoi empty, and the empty state is
                // shown.
                if (AllListMoi?.Count > 0)
                {
                    dataSearch_Last = new ObservableCollection<NguoiDung_PhongBan_Model>(AllListMoi);
                    DanhbaGrouped = new ObservableCollection<NguoiDung_PhongBan_Model>(AllListMoi);
                    IsHaveData = false;
                }
                else
                {
                    IsHaveData = true;
                }
                // Read after the lists are built, so an exception earlier leaves text_damnhiem at
                // its previous value.
                text_damnhiem = parameters["text_damnhiem"]?.ToString();
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // On failure both flags are cleared, so the page shows neither the loading state
                // nor the empty state.
                IsLoadingInit = false;
                IsHaveData = false;
                Debugger.Break();
            }
            base.OnNavigationAsync(parameters, navigationType);
        }
    }
}
