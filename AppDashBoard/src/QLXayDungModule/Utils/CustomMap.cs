/*
 * Extends the Forms map with two bindable properties, pin helpers and handler fields that let the
 * page react to marker taps. Setting LocationCurrent recenters the map. Pins are identified by
 * Label: "-1" for the current location, "-2" for the reported-violation pin, and "<type>_<id>" for
 * construction pins. Tapping an XDSP pin raises its handler and rebuilds the pin collection so
 * that only the tapped pin is marked selected. PushModalPhanAnhXDKPHandler is invoked without a
 * null check, so it has to be assigned before AddPinPhanAnhXDKPToMaps is called.
 */
using QLXayDungModule.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace QLXayDungModule.Utils
{
    public class CustomMap : Map
    {
        /// <summary>
        /// Two-way bindable property; its change callback moves the camera.
        /// </summary>
        public static BindableProperty LocationCurrentProperty =
           BindableProperty.CreateAttached(propertyName: nameof(LocationCurrent), typeof(Location), typeof(CustomMap), null,
               BindingMode.TwoWay, propertyChanged: LocationCurrentPropertyChanged);

        /// <summary>
        /// Holds a command for camera changes; nothing in this class executes it.
        /// </summary>
        public static BindableProperty CameraChangeCommandProperty =
             BindableProperty.CreateAttached(propertyName: nameof(CameraChangeCommand), typeof(ICommand), typeof(CustomMap), null,
                 BindingMode.TwoWay);
        /// <summary>
        /// Public handler fields that the page assigns. The snapshot and camera-position handlers
        /// are not raised anywhere in this class.
        /// </summary>
        public EventHandler PushModalGiayPhepXDDetailHandler;
        public EventHandler CloseModalGiayPhepXDDetailHandler;

        public EventHandler<LoaiCustomPin> PushSnapshotHandler;
        public EventHandler<CustomPin> ReceiverSnapshotHandler;

        public EventHandler PushCameraPositionTargetHandler;
        public EventHandler<Location> ReceiverCameraPositionTargetHandler;

        public EventHandler PushModalPhanAnhXDKPHandler;
        public EventHandler PushModalXDKPDetailHandler;

        public Location LocationCurrent
        {
            get => GetValue(LocationCurrentProperty) as Location;
            set => SetValue(LocationCurrentProperty, value);
        }
        public ICommand CameraChangeCommand
        {
            get => GetValue(CameraChangeCommandProperty) as ICommand;
            set => SetValue(CameraChangeCommandProperty, value);
        }
        private static void LocationCurrentPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CustomMap customMap = bindable as CustomMap;
            // Skips null and reference-equal values, so assigning the same Location object again
            // does not move the map.
            if (newValue != null && newValue != oldValue)
            {
                int zoomLevel = 15;
                // Span in degrees for zoom level 15: 360 / 2^15 = 360 / 32768 ≈ 0.011 degrees,
                // used for both latitude and longitude.
                double dblResult = 360 / Math.Pow(2, zoomLevel);
                var newLocation = newValue as Location;
                customMap.MoveToRegion(new MapSpan(new Position(newLocation.Latitude, newLocation.Longitude), dblResult, dblResult));
            }
        }
        public List<CustomPin> CustomPins { get; set; }
        public void AddPinXayDungMaps(long id, double lat, double lng, LoaiCustomPin loaiCustomPin)
        {
            var position = new Position(lat, lng);
            // The label combines the enum name and the id, so type XDSP with id 42 gives
            // "XDSP_42". OnChangeStatePin matches pins by label, so two pins with the same type
            // and id would be selected together.
            var pin = new CustomPin
            {
                Type = PinType.Place,
                Position = position,
                Label = loaiCustomPin + "_" + id,
                LoaiPin = loaiCustomPin
            };
            // Only pins added here get the tap handler that opens detail modals.
            pin.MarkerClicked += OnMarkerXayDungClicked;
            this.Pins.Add(pin);
        }
        public void AddPinLocationToMaps(double lat, double lng)
        {
            // Removes any earlier current-location pin first, so repeated calls keep a single "-1"
            // pin. This pin gets no tap handler.
            var pin = this.Pins.FirstOrDefault(x => x.Label == (-1).ToString());
            if(pin!= null) this.Pins.Remove(pin);
            var position = new Position(lat, lng);
            var pinLocationCurrent = new CustomPin
            {
                Type = PinType.Place,
                Position = position,
                Label = (-1).ToString(),
                LoaiPin = LoaiCustomPin.LocationCurrent
            };

            this.Pins.Add(pinLocationCurrent);
        }
        public void AddPinPhanAnhXDKPToMaps(double lat, double lng, string address = null)
        {
            // Clears any earlier "-2" pin, so only one reported pin exists. The push-modal handler
            // then receives the new pin as sender before the pin is added to the map.
            RemovePhanAnhXDKPToMaps();
            var position = new Position(lat, lng);
            var pinPhanAnhXDKP = new CustomPin
            {
                Type = PinType.Place,
                Position = position,
                Label = (-2).ToString(),
                LoaiPin = LoaiCustomPin.XDKP,
                IsNotReplaceIcon = true,
                Address = address
            };
            pinPhanAnhXDKP.MarkerClicked += OnMarkerXDKPClicked;
            PushModalPhanAnhXDKPHandler.Invoke(pinPhanAnhXDKP, null);
            this.Pins.Add(pinPhanAnhXDKP);
        }
        public void RemovePhanAnhXDKPToMaps()
        {
            var pin = this.Pins.FirstOrDefault(x => x.Label == (-2).ToString());
            if (pin != null)
            this.Pins.Remove(pin);
        }
        private void OnMarkerXDKPClicked(object sender, PinClickedEventArgs e)
        {
            // Suppresses the info window and does nothing else for this pin.
            e.HideInfoWindow = true;
        }

        public void OnMarkerXayDungClicked(object sender, PinClickedEventArgs e)
        {
            // Relies on sender being a CustomPin, which holds for pins added by AddPinXayDungMaps.
            var selectedPin = sender as CustomPin;
            e.HideInfoWindow = true;
            switch (selectedPin.LoaiPin)
            {
                case LoaiCustomPin.XDSP:
                    PushModalGiayPhepXDDetailHandler?.Invoke(selectedPin, new EventArgs());
                    // The detail handler runs first, then pin states are reset with this pin
                    // selected.
                    OnChangeStatePin(PinStateSelect.PinSelected, selectedPin);
                    break;
                case LoaiCustomPin.XDKP:
                    PushModalXDKPDetailHandler?.Invoke(selectedPin, new EventArgs());
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// When a pin is given, each pin whose Label matches it becomes PinSelected and the rest
        /// become PinUnSelected; with no pin given, all pins become unselected. Each pin is removed
        /// and re-added after its state changes. Iterating a ToList copy allows the live collection
        /// to change during the loop, and pins end in their original relative order.
        /// </summary>
        public void OnChangeStatePin(PinStateSelect stateSelect, CustomPin custompin = null)
        {
            if (this.Pins.Count == 0)
                return;
            if (custompin != null)
            {
                foreach (var item in this.Pins.ToList())
                {
                    var pinItem = item as CustomPin;
                    this.Pins.Remove(pinItem);
                    pinItem.PinState = (pinItem.Label == custompin.Label) ? PinStateSelect.PinSelected : PinStateSelect.PinUnSelected;
                    this.Pins.Add(pinItem);
                }
            }
            else
            {
                foreach (var item in this.Pins.ToList())
                {
                    var pinItem = item as CustomPin;
                    this.Pins.Remove(pinItem);
                    pinItem.PinState = PinStateSelect.PinUnSelected;
                    this.Pins.Add(pinItem);
                }
            }
        }
    }
}
