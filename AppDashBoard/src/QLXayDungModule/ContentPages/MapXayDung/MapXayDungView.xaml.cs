/*
 * Draws the construction map's pins and route when its view model asks it to. The page subscribes
 * to the view model's two events while it is visible and unsubscribes when it disappears. Pin
 * events are dispatched by pin kind to the map's helper methods. Route events draw a polyline
 * along the returned points and add a destination pin taken from the route request.
 */
using AppDashBoard.Utils;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.MapXayDung
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MapXayDungView : ContentPage
	{
		MapXayDungViewModel viewModel;

		public MapXayDungView ()
		{
			InitializeComponent ();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// BindingContext must already be a MapXayDungViewModel when the page appears; the two
			// subscriptions below would fail otherwise.
			viewModel = BindingContext as MapXayDungViewModel;
			viewModel.AddPinHandler += OnAddPinHandler;
			viewModel.AddPolylineHandler += OnAddPolylineHandler;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// This guard skips unsubscribing when no view model was ever captured.
			if (viewModel != null)
			{
				viewModel.AddPinHandler -= OnAddPinHandler;
				viewModel.AddPolylineHandler -= OnAddPolylineHandler;
			}
		}

		private void OnAddPolylineHandler(object sender, List<Coordinates> coordinates)
		{
			Polyline polyline = new Polyline { StrokeColor = Color.IndianRed, StrokeWidth = 8 };
			foreach(var item in coordinates)
			{
				polyline.Geopath.Add(new Position(item.Lat, item.Lng));
			}
			// The sender is the route request, so its DenX and Deny values are used as the
			// destination's latitude and longitude.
			var timDuong = sender as TimDuongDiMapAPI;
			Pin pinDestination = new Pin
			{
				Label = "",
				Address = "",
				Type = PinType.Place,
				Position = new Position(timDuong.DenX, timDuong.Deny)
			};
			map.Pins.Add(pinDestination);
			map.MapElements.Add(polyline);
		}

		private void OnAddPinHandler(object sender, LoaiCustomPin loaipin)
		{
			// The sender is the Coordinates object carrying position, ID and address for the pin.
			var coordinate = sender as Coordinates;
			switch (loaipin)
			{
				case LoaiCustomPin.LocationCurrent:
					map.AddPinLocationToMaps(coordinate.Lat, coordinate.Lng);
					break;
				case LoaiCustomPin.PhanAnhXDKP:
					map.AddPinPhanAnhXDKPToMaps(coordinate.Lat,coordinate.Lng, coordinate.Address);
					break;
				case LoaiCustomPin.XDSP:
				case LoaiCustomPin.XDKP:
					// Both construction pin kinds share one helper, which receives the kind so it
					// can tell them apart.
					map.AddPinXayDungMaps(coordinate.ID,coordinate.Lat, coordinate.Lng, loaipin);
					break;
				default:
					break;
			}
		}
	}
}
