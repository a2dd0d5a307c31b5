/*
 * Filter page for the group screen: it receives unit and position lists as parameters, shows one
 * of two tabs, and records ticked ids in App.listSearches for units and App.listSearches_CV for
 * positions. Those shared lists are its only output. GoFilter navigates back with no parameters,
 * and the previous view model reads the lists in its next OnNavigationAsync. The lists arrive as
 * the caller's own collection objects, so IsSelected flags set here stay on them for the next
 * visit.
 */
using AppDashBoard.Models.Chats;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Chats.Modal
{
    public class Chat_SearchDonVi_ChucVuViewModel : ViewModelBase
    {
        public Chat_SearchDonVi_ChucVuViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        ObservableCollection<ListDonVi> _listDV;
        public ObservableCollection<ListDonVi> ListDonVi { get => _listDV; set => SetProperty(ref _listDV, value); }

        ObservableCollection<ListChucVu> _listCV;

        public ObservableCollection<ListChucVu> ListChucVu { get => _listCV; set => SetProperty(ref _listCV, value); }

        /// <summary>
        /// "1" selects the unit tab; ChonLoaiNhom treats any other value as the position tab.
        /// </summary>
        string _loaiDV = "1";
        public string LoaiDV { get => _loaiDV; set => SetProperty(ref _loaiDV, value); }


        bool _isDV = true;
        public bool IsDV { get => _isDV; set { _isDV = value; OnPropertyChanged(); } }


        bool _isCV;
        public bool IsCV { get => _isCV; set { _isCV = value; OnPropertyChanged(); } }

        /// <summary>
        /// A key that is missing from the parameters leaves that list as it was; IsLoadingInit is
        /// cleared only once the main-thread block runs.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            IsLoadingInit = true;
            // The lists are set on the UI thread, so the property change events are raised there.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (parameters.ContainsKey("ListDV"))
                {
                    ListDonVi = (ObservableCollection<ListDonVi>)parameters["ListDV"];
                }
                if (parameters.ContainsKey("ListCV"))
                {
                    ListChucVu = (ObservableCollection<ListChucVu>)parameters["ListCV"];
                }
                IsLoadingInit = false;
            });
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public Command ChonLoaiNhom
        {
            get
            {
                return new Command<string>((id) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    IsLoadingInit = true;
                    LoaiDV = id;
                    // Only the exact string "1" shows units; every other id shows positions.
                    if (id == "1")// click in DV
                    {
                        IsCV = false;
                        IsDV = true;
                    }
                    else
                    {
                        IsCV = true;
                        IsDV = false;
                    }
                    IsLoadingInit = false;
                    IsBusy = false;
                   
                });
            }
        }
        public Command CheckedItemDV
        {
            get
            {
                return new Command<ListDonVi>(async (item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    // The flag is flipped first, then the unit id is added when ticked and removed
                    // when unticked; for example, ticking unit 7 adds "7" and unticking it removes
                    // one "7".
                    item.IsSelected = !item.IsSelected;
                    if (item.IsSelected == true)
                    {
                        App.listSearches.Add(item.DonViID.ToString());
                    }
                    else
                    {
                        App.listSearches.Remove(item.DonViID.ToString());
                    }
                    IsBusy = false;
                });
            }
        }

        public Command CheckedItemCV
        {
            get
            {
                // Same as CheckedItemDV, for positions, using item.id and App.listSearches_CV.
                return new Command<ListChucVu>((item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    item.IsSelected = !item.IsSelected;
                    if (item.IsSelected == true)
                    {
                        App.listSearches_CV.Add(item.id.ToString());
                    }
                    else
                    {
                        App.listSearches_CV.Remove(item.id.ToString());
                    }
                    IsBusy = false;
                });
            }
        }

     
        /// <summary>
        /// Goes back without parameters; the caller finds the filter choices only in the shared App
        /// lists.
        /// </summary>
        public Command GoFilter
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;
             
                await NavigationService.NavigateBackAsync(null);
                IsBusy = false;
            });
        }
    }
}
