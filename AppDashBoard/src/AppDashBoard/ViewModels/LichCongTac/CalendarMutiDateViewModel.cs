/*
 * A view model for a modal date-range picker. It holds a start date (TuNgay) and an end date
 * (DenNgay), and offers two commands that close the modal. GoBack closes it with nothing, while
 * GoSelectedRange passes both dates back under "dateStart" and "dateEnd". Both commands return at
 * once while IsBusy is set, so a second tap during the awaited navigation does nothing.
 */
using AppDashBoard.Commons;
using NugetNavigation;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.LichCongTac
{
    class CalendarMutiDateViewModel : ViewModelBase
    {
        /// <summary>
        /// Both dates start at DateTime.MinValue rather than null, so a caller reading the range
        /// back gets MinValue for a date that was never picked.
        /// </summary>
        DateTime? _tuNgay = DateTime.MinValue;
        public DateTime? TuNgay { get => _tuNgay; set => SetProperty(ref _tuNgay, value); }
        DateTime? _denNgay = DateTime.MinValue;
        public DateTime? DenNgay { get => _denNgay; set => SetProperty(ref _denNgay, value); }
        public ICommand GoBack
        {
            get
            {
                return new Command(async () => {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await NavigationService.NavigateBackAsync(PageMode.Modal);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Each read of this property builds a new Command, so the binding holds whichever instance
        /// it read.
        /// </summary>
        public Command GoSelectedRange
        {
            get
            {
                return new Command(async () => {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var param = new NavigationParameters();
                    param.Add("dateStart", TuNgay);
                    param.Add("dateEnd", DenNgay);
                    // The dates are passed back as nullable DateTime values exactly as bound, with
                    // no check that the start comes before the end.
                    await NavigationService.NavigateBackAsync(param, PageMode.Modal);
                    IsBusy = false;
                });
            }
        }
        public CalendarMutiDateViewModel(INavigationService navigationService) : base(navigationService)
        {

        }
    }
}
