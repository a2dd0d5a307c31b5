/*
 * Shows a checkable list of participants grouped by NameSort, with search, and returns the checked
 * items to the previous page. OnNavigationAsync receives the full list under "Model", keeps it as
 * the search source, and seeds the selection with items already marked isCheck. Tapping an item
 * flips its isCheck flag and adds it to or removes it from the selection. GoCommand navigates back
 * with the selection under the same "Model" key.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.LichCongTac;
using AppDashBoard.Services.Http;
using NugetNavigation;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.LichCongTac.DuyetLich
{
    class Show_ThanhPhanThamDuViewModel : ViewModelBase
    {
        LichCongTacDb lichCongTacDb;

        /// <summary>
        /// Built by sorting items by Ten before grouping by NameSort; GroupBy keeps that order, so
        /// groups appear in the order of their alphabetically first member, and members stay sorted
        /// within each group.
        /// </summary>
        private ObservableCollection<Grouping<string, ThanhPhanThamDu_DiaDiem_Model>> _danhbaGrouped;
        public ObservableCollection<Grouping<string, ThanhPhanThamDu_DiaDiem_Model>> DanhbaGrouped
        {
            get { return _danhbaGrouped; }
            set { SetProperty(ref _danhbaGrouped, value, "DanhbaGrouped"); }
        }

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
                    // An empty search text restores the full list.
                    if (dataSearch_Last != null)
                    {
                        // An empty or null text gives an empty keyword, and every name contains
                        // the empty string, so the full list is shown again.
                        string keyword = string.IsNullOrEmpty(text) ? string.Empty : App._common.RemoveUnicode(text.ToLower());
                        if (dataSearch_Last?.Count > 0)
                        {
                            // Accent-stripped names are compared case-insensitively with the
                            // keyword, so typing without diacritics still matches names that have
                            // them.
                            var dt = dataSearch_Last.Where(x => App._common.RemoveUnicode(x.Ten).ToLower().Contains(keyword))?.ToList();
                            // Items whose NameSort is null are never displayed, but they stay in
                            // the source list and in the selection if they were already checked.
                            var groupedData = dt.Where(danhba => danhba.NameSort != null).OrderBy(danhba => danhba.Ten).GroupBy(danhba => danhba.NameSort)
                                                    .Select(danhbaGroup => new Grouping<string, ThanhPhanThamDu_DiaDiem_Model>(danhbaGroup.Key, danhbaGroup));
                            DanhbaGrouped = new ObservableCollection<Grouping<string, ThanhPhanThamDu_DiaDiem_Model>>(groupedData);
                        }
                    }
                    IsLoading = false;
                    IsBusy = false;
                });
            }
        }

        #region -- Public Properties --
        /// <summary>
        /// This is the same collection instance the caller passed in, because the cast and the
        /// assignment do not copy it, so toggling isCheck changes the caller's items.
        /// </summary>
        private ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> dataSearch_Last;
        /// <summary>
        /// Created in the constructor and never replaced, so the tap and return commands can use it
        /// without a null check.
        /// </summary>
        private ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> dataSearch_Last_RollBack;
        #endregion

        public Command DanhbaItem
        {
            get
            {
                return new Command<ThanhPhanThamDu_DiaDiem_Model>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Tapping a pre-checked item unchecks it and removes it from the selection, so
                    // the selection stays in step with the flags.
                    obj.isCheck = !obj.isCheck;
                    if (obj.isCheck)
                    {
                        dataSearch_Last_RollBack.Add(obj);
                    }
                    else
                    {
                        dataSearch_Last_RollBack.Remove(obj);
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
                    NavigationParameters _up = new NavigationParameters();
                    // Returns the selection under the same "Model" key that was used to pass the
                    // full list in.
                    _up.Add("Model", dataSearch_Last_RollBack);
                    await NavigationService.NavigateBackAsync(_up);
                    IsBusy = false;
                });
            }
        }

        #region -- Constructor --
        public Show_ThanhPhanThamDuViewModel(INavigationService navigationService, IHttpService httpService) : base(navigationService)
        {
            dataSearch_Last_RollBack = new ObservableCollection<ThanhPhanThamDu_DiaDiem_Model>();
            // Stays true until OnNavigationAsync has grouped the received data or failed.
            IsLoadingInit = true;
        }
        #endregion

        #region -- Public helpers --
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                // A value of any other type makes the cast throw, and the catch block below
                // handles it.
                ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> getData = (ObservableCollection<ThanhPhanThamDu_DiaDiem_Model>)parameters["Model"];

                dataSearch_Last = getData;
                if (getData?.Count > 0)
                {
                    foreach (var item in getData)
                    {
                        if (item.isCheck == true)
                        {
                            // Seeds the selection so that items checked on an earlier visit remain
                            // selected when the user confirms without changes.
                            dataSearch_Last_RollBack.Add(item);
                        }
                    }

                    var groupedData = getData.Where(danhba => danhba.NameSort != null).OrderBy(danhba => danhba.Ten).GroupBy(danhba => danhba.NameSort)
                                            .Select(danhbaGroup => new Grouping<string, ThanhPhanThamDu_DiaDiem_Model>(danhbaGroup.Key, danhbaGroup));
                    DanhbaGrouped = new ObservableCollection<Grouping<string, ThanhPhanThamDu_DiaDiem_Model>>(groupedData);


                    // On this screen IsHaveData is set to false when items exist and to true when
                    // the list is empty or loading fails.
                    IsHaveData = false;
                }
                else
                    IsHaveData = true;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                IsLoadingInit = false;
                IsHaveData = true;
                Debugger.Break();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion
    }
}
