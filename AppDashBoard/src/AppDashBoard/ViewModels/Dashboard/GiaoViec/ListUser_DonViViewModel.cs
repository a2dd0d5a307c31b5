/*
 * Shows a paged, searchable list of ListUser_DonVi_Result entries and lets the user tick entries
 * to send back to the previous page. Ticked entries are kept in _lsttemp, which arrives through
 * navigation under "UserDonVi" and leaves the same way from GoOK. Each call to methodAdd builds a
 * fresh InfiniteScrollCollection with the ticked entries on top. GetListUser then loads page 1
 * into it, and the collection's OnLoadMore fetches later pages. In both loads, server entries that
 * match a ticked entry are skipped so nothing appears twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models.Main;
using NugetNavigation;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.GiaoViec
{
    public class ListUser_DonViViewModel : ViewModelBase
    {
        /// <summary>
        /// Entries the user has tapped at least once; deselecting only clears IsSelected and never
        /// removes the entry, so GoOK must filter on IsSelected.
        /// </summary>
        List<ListUser_DonVi_Result> _lsttemp;
        #region Properties
        private InfiniteScrollCollection<ListUser_DonVi_Result> _lstUser;
        public InfiniteScrollCollection<ListUser_DonVi_Result> LstUser
        {
            get { return _lstUser; }
            set { SetProperty(ref _lstUser, value); }
        }
        /// <summary>
        /// Filter sent to the server: null for "all", true for "dv", false for "cn"; it is appended
        /// to a string, so it is sent as "", "True" or "False".
        /// </summary>
        bool? _isDonVi;
        #endregion
        #region Command

        /// <summary>
        /// A tapped entry is matched against _lsttemp by DonViID for IsDonVi entries and by UserID
        /// otherwise; when a match exists, the stored entry is the one whose IsSelected flips, and
        /// the tapped object is left untouched.
        /// </summary>
        public Command ItemTappedCommand
        {
            get
            {
                return new Command<ListUser_DonVi_Result>((obj) =>
                {
                    try
                    {
                        // The IsBusy guard drops taps that arrive while another command holds the
                        // flag.
                        if (IsBusy)
                        {

                            return;
                        }
                        IsBusy = true;

                        if (_lsttemp == null)
                        {
                            _lsttemp = new List<ListUser_DonVi_Result>();
                            obj.IsSelected = !obj.IsSelected;
                            _lsttemp.Add(obj);


                        }
                        else
                        {
                            if (!obj.IsDonVi)
                            {
                                var found = _lsttemp.Find(x => x.UserID == obj.UserID);
                                if (found != null)
                                {
                                    found.IsSelected = !found.IsSelected;
                                }
                                else
                                {
                                    obj.IsSelected = !obj.IsSelected;
                                    _lsttemp.Add(obj);
                                }
                            }
                            else
                            {
                                var found = _lsttemp.Find(x => x.IsDonVi == true && x.DonViID == obj.DonViID);
                                if (found != null)
                                {
                                    found.IsSelected = !found.IsSelected;
                                }
                                else
                                {
                                    obj.IsSelected = !obj.IsSelected;
                                    _lsttemp.Add(obj);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors only break into an attached debugger; IsBusy is still reset below
                        // because the catch does not return.
                        System.Diagnostics.Debugger.Break();
                    }
                    IsBusy = false;
                });
            }
        }
        public Command GoOK => new Command(async () =>
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            NavigationParameters navigationParameters = new NavigationParameters();
            // Yields null when nothing was ever tapped, so the receiving page can get null rather
            // than an empty list.
            var a = _lsttemp?.Where(x => x.IsSelected)?.ToList();
            navigationParameters.Add("UserDonVi", a);
            // The page argument 1 is passed through to NavigateToAsyncWithPage unchanged.
            await NavigationService.NavigateToAsyncWithPage(navigationParameters, 1);
            IsBusy = false;
        });
        public Command GoFilter
        {
            get
            {
                return new Command<string>(param =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    // An unrecognised parameter reloads nothing and only toggles IsBusy.
                    switch (param)
                    {
                        case "all":
                            _isDonVi = null;
                            methodAdd();
                            break;
                        case "dv":
                            _isDonVi = true;
                            methodAdd();
                            break;
                        case "cn":
                            _isDonVi = false;
                            methodAdd();
                            break;
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// pageSize also decides whether more pages exist: a reply with fewer than 50 items ends
        /// paging.
        /// </summary>
        private int pageSize = 50;
        private int pageIndex = 1;
        private string keySearch = "";
        public Command TimKiemCanBo
        {
            get
            {
                // Unlike the other commands, this one has no IsBusy guard, so a search can rebuild
                // the list while a load is running.
                return new Command<string>((key) =>
                {
                    keySearch = key;
                        methodAdd();
                });
            }
        }
        #endregion
        #region Contructor
        public ListUser_DonViViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Start state is "loading, data not yet judged", until GetListUser finishes.
            IsLoadingInit = true;
            IsHaveData = false;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // A list is built only for a fresh navigation that carries "UserDonVi"; the
                // incoming list becomes the ticked set.
                if (parameters.ContainsKey("UserDonVi"))
                {
                    _lsttemp = (List<ListUser_DonVi_Result>)parameters["UserDonVi"];
                    methodAdd();
                }

            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        #region Method

        /// <summary>
        /// Rebuilds LstUser from scratch, so any filter or search change discards every loaded page
        /// and starts again from page 1.
        /// </summary>
        void methodAdd()
        {
            LstUser = new InfiniteScrollCollection<ListUser_DonVi_Result>
            {
                OnLoadMore = async () =>
                {
                    IsLoading = true;
                    // pageIndex is incremented before the fetch; because GetListUser resets it to
                    // 1, the first scroll asks for page 2.
                    pageIndex++;

                    var list = await DashBoardMainDb.App_GetListUser_DonVi(keySearch, pageIndex + "", _isDonVi + "", pageSize + "");

                    if(list?.Count > 0)
                    {
                        if(_lsttemp?.Count >0 )
                        {
                            foreach (var a in list)
                            {
                                // An entry is skipped when a pinned entry of the same kind
                                // matches it, by DonViID for departments and UserID for people.
                                var findIs = _lsttemp.Find(x => x.IsDonVi == a.IsDonVi && (x.IsDonVi ? x.DonViID == a.DonViID : x.UserID == a.UserID));
                                if(findIs == null)
                                {
                                    if (!a.IsDonVi)
                                    {
                                        // Only non-DonVi entries get the fixed prefix before their
                                        // Avatar value.
                                        a.Avatar = "http://portal.example/App.Portal/website/" + a.Avatar;
                                    }
                                    LstUser.Add(a);
                                }
                            }
                        }
                        else
                        {
                            foreach (var a in list)
                            {
                                if (!a.IsDonVi)
                                {
                                    a.Avatar = "http://portal.example/App.Portal/website/" + a.Avatar;
                                }
                                LstUser.Add(a);
                            }
                        }
                        
                    }

                    // Kiểm tra nếu hết dữ liệu
                    IsPhanTrang = list?.Count >= pageSize;

                    IsLoading = false;
                    return list;
                },
                OnCanLoadMore = () =>
                {
                    return IsPhanTrang;
                }
            };
            // Each ticked entry is inserted at index 0, so the order is reversed: [A, B, C] shows
            // as C, B, A above the server results.
            if (_lsttemp?.Count > 0)
            {
                foreach (var a in _lsttemp)
                {
                    LstUser.Insert(0, a);
                }
            }
#pragma warning disable CS4014
            // Starts without waiting; the pinned entries are already shown while
            // the first page loads.
            GetListUser(keySearch, isDonVi: _isDonVi);
#pragma warning restore CS4014
        }
        /// <summary>
        /// Always fetches page 1 and appends the results to the current LstUser after the ticked
        /// entries methodAdd already placed there.
        /// </summary>
        async void GetListUser(string keySearch, bool? isDonVi = null)
        {
            pageIndex = 1;
            // The collection is captured before awaiting; if methodAdd has since replaced LstUser,
            // this reply is stale and is dropped, so it cannot mix into the new list.
            var target = LstUser;
            try
            {
                var list = await DashBoardMainDb.App_GetListUser_DonVi(keySearch, pageIndex + "", isDonVi + "", pageSize + "");
                if (target != LstUser)
                {
                    return;
                }
                if (list != null)
                {
                        if (_lsttemp?.Count > 0)
                        {
                            foreach (var A in list)
                        {
                            // i becomes 1 when a ticked entry of the same kind matches, by DonViID
                            // for IsDonVi entries and by UserID otherwise; this is the same rule
                            // OnLoadMore applies with Find.
                            int i = 0;
                             foreach (var b in _lsttemp)
                            {
                                if (b.IsDonVi != A.IsDonVi)
                                {
                                    continue;
                                }
                                if (b.IsDonVi)
                                {
                                    if (b.DonViID != A.DonViID)
                                    {
                                        continue;
                                    }
                                    i = 1;
                                    break;
                                }
                                else
                                {
                                    if (b.UserID == A.UserID)
                                    {
                                        i = 1;
                                        break;
                                    }
                                }
                            }
                            if (i == 0)
                            {

                                if (!A.IsDonVi)
                                {
                                    A.Avatar = "http://portal.example/App.Portal/website/" + A.Avatar;
                                }
                                LstUser.Add(A);
                            }
                        }
                        }
                        else
                        {
                        foreach (var A in list)
                        {
                          

                                if (!A.IsDonVi)
                                {
                                    A.Avatar = "http://portal.example/App.Portal/website/" + A.Avatar;
                                }
                                LstUser.Add(A);
                            }
                        }

                }

                IsPhanTrang = list?.Count >= pageSize;
                // IsHaveData is set true when the reply is null or empty and false when it has
                // items, e.g. 0 items gives true.
                IsHaveData = list?.Count > 0 ? false : true;
                IsLoadingInit = false;
            }
            catch (Exception e)
            {
                // On failure the page is left in the same state as an empty reply, with loading
                // ended.
                IsHaveData = true;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }


        #endregion
    }
}
