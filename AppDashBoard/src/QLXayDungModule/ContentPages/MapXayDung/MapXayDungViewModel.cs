/*
 * Shows a route from the user's current position to a destination passed in at navigation. On
 * first navigation it reads the destination coordinates and address, then starts locating the
 * user. Once a location is found it raises AddPinHandler for the current position and then
 * searches for a route. If the destination coordinates are missing or zero, the address is looked
 * up first. A found route is raised through AddPolylineHandler, which the view draws.
 */
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.Interfaces;
using AppDashBoard.Utils;
using NugetNavigation;
using NugetNavigation.Mvvm;
using QLXayDungModule.Interfaces;
using QLXayDungModule.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.MapXayDung
{
    class MapXayDungViewModel : MainViewModelBase
    {
        private readonly ISettingPrompt settingPrompt;
        private readonly ICommon common;
        private readonly IMapXayDungAPI mapXayDungAPI;

        public const string LATITUDE_TO = "lat_to";
        public const string LONGITUDE_TO = "long_to";
        public const string ADDRESS_TO = "address_to";

        /// <summary>
        /// These hold the destination; they come from navigation parameters or from the address
        /// search in TimDuongDi.
        /// </summary>
        double? lat_to;
        double? long_to;
        string address;

        public EventHandler<LoaiCustomPin> AddPinHandler;
        public EventHandler<List<Coordinates>> AddPolylineHandler;

        Location LocationTemp;

        private Location _locationCurrent;
        public Location LocationCurrent
        {
            get { return _locationCurrent; }
            set { SetProperty(ref _locationCurrent, value); }
        }

        public ICommand GoBackCommand { get; private set; }

        public MapXayDungViewModel(ISettingPrompt settingPrompt, ICommon common, IMapXayDungAPI mapXayDungAPI)
        {
            this.settingPrompt = settingPrompt;
            this.common = common;
            this.mapXayDungAPI = mapXayDungAPI;
            GoBackCommand = new Command(async () =>
            {
                await NavigationService.NavigateBackAsync();
            });
        }

        public async override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey(LATITUDE_TO))
                {
                    // The longitude is read only when the latitude key is present, so both are
                    // expected to arrive together.
                    lat_to = (double?)parameters[LATITUDE_TO];
                    long_to = (double?)parameters[LONGITUDE_TO];
                }
                // The address parameter must always be supplied, because indexing a missing key
                // fails before ToString is reached.
                address = parameters[ADDRESS_TO].ToString();
                InitLocation();
            }
            await base.OnNavigationAsync(parameters, navigationType);
        }

        private async void InitLocation()
        {
            await ConfigUtils.CheckAndRequestPermissionLocationAsync();

            // The configured default coordinates stand in until a real fix is obtained, so
            // LocationCurrent is never null when the route is requested.
            LocationCurrent = new Location(App.Config.CommonUrl.LatitudeCurrent, App.Config.CommonUrl.LongitudeCurrent);

            // The GPS callback lets a later change in the location setting trigger another lookup;
            // it is removed after its first call and again in Destroy.
            settingPrompt.GpsSettingCallback += OnGpsSettingCallback;
            var checkEnableGPS = await settingPrompt.CheckLocationServices();
            if (checkEnableGPS == true)
            {
                // Both outcomes of the GPS check start a location lookup right away.
                OnGetLocationCurrent();
            }
            else
            {
                OnGetLocationCurrent();
            }

        }
        private async void OnGpsSettingCallback(object sender, bool isEnable)
        {
            if (isEnable)
            {
               await OnGetLocationCurrent();
            }

            settingPrompt.GpsSettingCallback -= OnGpsSettingCallback;

        }

        public async Task OnGetLocationCurrent()
        {
            // The last known fix is tried first. A fresh high-accuracy request is made only when
            // none exists, and an exception there is treated as no location. With no location at
            // all, the method returns without adding a pin or requesting a route.
            Location location = await Geolocation.GetLastKnownLocationAsync();

            if (location == null)
            {
                try
                {
                    location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.High));
                }
                catch (Exception)
                {
                    location = null;
                }
                if (location == null)
                {
                    return;
                }
                LocationCurrent = location;
            }
            else
            {
                LocationCurrent = location;
            }
            // The pin ID is the integer value of the LocationCurrent pin kind.
            var coordinates = new Coordinates(Convert.ToInt32(LoaiCustomPin.LocationCurrent), LocationCurrent.Latitude, LocationCurrent.Longitude);
            AddPinHandler?.Invoke(coordinates, LoaiCustomPin.LocationCurrent);
            TimDuongDi();
        }

        private async void TimDuongDi()
        {
            ConfigUtils.ShowLoading();
            // A null or zero coordinate counts as missing, and the destination is then searched by
            // its address instead.
            if (lat_to == null || lat_to == 0 || long_to == null || long_to == 0)
            {
                var vietbando = await mapXayDungAPI.SearchMapAPI(new MapAPI { Keyword = address });
                if (vietbando != null && vietbando.Count > 0)
                {
                    // The first result with a non-empty street or name wins, and the second result
                    // is checked the same way. For example, with three results whose first two
                    // have both fields empty, the third is used without checking it.
                    if (vietbando[0].street != "" || vietbando[0].name != "")
                    {
                        lat_to = vietbando[0].latitude;
                        long_to = vietbando[0].longitude;
                    }
                    else if (vietbando.Count > 1 && (vietbando[1].street != "" || vietbando[1].name != ""))
                    {
                        lat_to = vietbando[1].latitude;
                        long_to = vietbando[1].longitude;
                    }
                    else if (vietbando.Count > 2)
                    {
                        lat_to = vietbando[2].latitude;
                        long_to = vietbando[2].longitude;
                    }
                }
            }


            // If the search resolved nothing, the loading indicator is hidden and no route is
            // requested.
            if (lat_to == null || long_to == null)
            {
                ConfigUtils.HideLoading();
                return;
            }
            // This casts lat_to and long_to to double once the parameters or the search have
            // produced coordinates.
            TimDuongDiMapAPI request = new TimDuongDiMapAPI {TuX=LocationCurrent.Latitude, TuY=LocationCurrent.Longitude, DenX=(double)lat_to, Deny=(double)long_to };
            var map = await mapXayDungAPI.TimDuongDiMapApi(request);
            if (map != null)
            {
                // The request is passed as the sender so the view can place the destination pin
                // from it.
                AddPolylineHandler?.Invoke(request, map);
            }
            ConfigUtils.HideLoading();
        }

        public override void Destroy()
        {
            // This removes the GPS callback in case it never fired.
            settingPrompt.GpsSettingCallback -= OnGpsSettingCallback;
            base.Destroy();
        }
    }
}
