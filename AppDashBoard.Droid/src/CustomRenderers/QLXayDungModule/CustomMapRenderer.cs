/*
 * Draws the shared CustomMap on Android through Google Maps and connects the two in both
 * directions. OnElementChanged hooks the map's push handlers and asks for the native map.
 * OnMapReady stores it and wires click, long-click and camera listeners, which pass events back to
 * the CustomMap's handlers and commands. CreateMarker replaces pin icons by pin type with scaled
 * bitmaps. A snapshot push drops a pin at the camera target, takes a snapshot, saves it to a fixed
 * file and hands the path and pin back. The push handlers read googleMap, so OnMapReady must have
 * run before they fire.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps.Android;
using QLXayDungModule.Utils;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using AppDashBoard.Droid.CustomRenderers.QLXayDungModule;
using Android.Graphics;
using static Android.Gms.Maps.GoogleMap;
using Xamarin.Forms.Maps;
using QLXayDungModule.Models;
using Xamarin.Essentials;

[assembly: ExportRenderer(typeof(CustomMap), typeof(CustomMapRenderer))]
namespace AppDashBoard.Droid.CustomRenderers.QLXayDungModule
{
    public class CustomMapRenderer : MapRenderer
    {
        /// <summary>
        /// Taken from the new element's CustomPins when it is attached. Nothing else in this class
        /// reads it.
        /// </summary>
        List<CustomPin> customPins;
        CustomMap formsMap;
        /// <summary>
        /// Stays null until OnMapReady. The push handlers read CameraPosition from it.
        /// </summary>
        GoogleMap googleMap;

        public CustomMapRenderer(Context context) : base(context)
        {
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            base.OnElementChanged(e);

            // Unhooking the old element stops a replaced map from driving this renderer.
            if (e.OldElement != null)
            {
                formsMap = (CustomMap)e.OldElement;
                formsMap.PushSnapshotHandler -= OnPushSnapshotHandler;
                formsMap.PushCameraPositionTargetHandler -= OnPushCameraPositionTargetHandler;
            }

            if (e.NewElement != null)
            {
                formsMap = (CustomMap)e.NewElement;
                customPins = formsMap.CustomPins;
                // Passes this renderer as the callback, so the native map arrives later through
                // OnMapReady.
                Control.GetMapAsync(this);
                formsMap.PushSnapshotHandler += OnPushSnapshotHandler;
                formsMap.PushCameraPositionTargetHandler += OnPushCameraPositionTargetHandler;
            }
        }
        [Obsolete]
        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);
            // The pushed-snapshot and camera-target handlers read this field.
            googleMap = map;
            map.UiSettings.ZoomControlsEnabled = false;
            map.UiSettings.MyLocationButtonEnabled = false;
            map.UiSettings.RotateGesturesEnabled = true;
            // The listener objects are Java adapters. Each one forwards its native callback to a
            // C# delegate, and the renderer attaches its handler to that delegate.
            OnCameraChangeListener cameraChangeListener = new OnCameraChangeListener();
            cameraChangeListener.CameraChangeHandler += OnCameraChangeHandler;
            map.SetOnCameraChangeListener(cameraChangeListener);
            OnMapClickListener clickListener = new OnMapClickListener();
            clickListener.MapClickHandler += OnMapClickHandler;
            map.SetOnMapClickListener(clickListener);
            OnMapLongClickListener longClickListener = new OnMapLongClickListener();
            longClickListener.MapLongClickHandler += OnMapLongClickHandler;
            map.SetOnMapLongClickListener(longClickListener);
        }
        /// <summary>
        /// Builds the native marker for each pin. Plain Pins, and CustomPins flagged
        /// IsNotReplaceIcon, keep the default marker. Other CustomPins get an icon chosen by
        /// LoaiPin and scaled to a square of the given size. For example, a selected FPVT pin gets
        /// iconfpvt_is_selected at 72×72 pixels.
        /// </summary>
        protected override MarkerOptions CreateMarker(Xamarin.Forms.Maps.Pin pin)
        {
            CustomPin _pin = pin as CustomPin;
            if (_pin == null || _pin.IsNotReplaceIcon)
                return base.CreateMarker(pin);
            MarkerOptions markerOptions = new MarkerOptions();            
            int iconResource = 0;
            int size = 0;
            switch (_pin.LoaiPin)
            {
                case LoaiCustomPin.FPVT:
                    iconResource = Resource.Drawable.iconfpvt;
                    size = 72;
                    if (_pin.PinState == PinStateSelect.Select)
                    {
                        iconResource = Resource.Drawable.iconfpvt_is_selected;
                    };
                    break;
                case LoaiCustomPin.GPXD:
                    iconResource = Resource.Drawable.iconxd;
                    size = 78;
                    break;
                case LoaiCustomPin.PNPA:
                    iconResource = Resource.Drawable.iconpa;
                    size = 36;
                    break;
            }
            markerOptions.SetIcon(GetCustomBitmapDescriptor(iconResource, size));
            markerOptions.SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude));
            return markerOptions;
        }

        /// <summary>
        /// Handles a snapshot request from the shared map. The temporary pin sits at the current
        /// camera target and is labelled with the enum's integer value as text. IsNotReplaceIcon
        /// makes CreateMarker give it the default marker.
        /// </summary>
        private void OnPushSnapshotHandler(object sender, LoaiCustomPin loai)
        {
            CustomPin customPin = new CustomPin
            {
                Label = ((int)loai).ToString(),
                Position = new Position(googleMap.CameraPosition.Target.Latitude, googleMap.CameraPosition.Target.Longitude),
                LoaiPin = loai,
                IsNotReplaceIcon = true
            };
            
            // Only GPXD pins are put on the map before the snapshot. They are removed in the
            // callback once the path has been passed on, so they show up in the image only for
            // that moment.
            if (loai == LoaiCustomPin.GPXD)
                formsMap.Pins.Add(customPin);
            
            SnapshotReadyCallback callback = new SnapshotReadyCallback();
            callback.SnapshotHandler += (object s, string path) => {
                formsMap.ReceiverSnapshotHandler?.Invoke(path, customPin);
                if (loai == LoaiCustomPin.GPXD)
                {
                    formsMap.Pins.Remove(customPin);
                };
            };
            // The snapshot runs asynchronously. The callback saves the bitmap and then runs the
            // lambda above with the file path.
            NativeMap.Snapshot(callback);
        }

        /// <summary>
        /// Answers a shared-code request for the current map centre by passing the camera target,
        /// as a Location, to ReceiverCameraPositionTargetHandler.
        /// </summary>
        private void OnPushCameraPositionTargetHandler(object sender, EventArgs e)
        {
            Location location = new Location(googleMap.CameraPosition.Target.Latitude, googleMap.CameraPosition.Target.Longitude);
            formsMap.ReceiverCameraPositionTargetHandler?.Invoke(this, location);
        }

        /// <summary>
        /// Decodes the drawable resource and copies it without its last pixel row and column. It
        /// then scales the copy to size×size pixels, ignoring the aspect ratio, wraps it as a
        /// marker descriptor and recycles the intermediate copy. For example, a 100×80 source
        /// becomes 99×79 and then 72×72.
        /// </summary>
        BitmapDescriptor GetCustomBitmapDescriptor(int iconresource, int size)
        {
            using (Paint paint = new Android.Graphics.Paint(PaintFlags.AntiAlias))
            using (Android.Graphics.Rect rect = new Android.Graphics.Rect())
            using (Bitmap background = BitmapFactory.DecodeResource(Resources, iconresource))
            {
                Bitmap bmp = Bitmap.CreateBitmap(background, 0, 0, background.Width - 1, background.Height - 1);

                Paint p = new Paint();
                Canvas c = new Canvas(bmp);
                c.DrawBitmap(bmp, 0, 0, p);

                Bitmap smallMarker = Bitmap.CreateScaledBitmap(bmp, size, size, false);
                BitmapDescriptor bitmapDescriptor = BitmapDescriptorFactory.FromBitmap(smallMarker);
                bmp.Recycle();
                return bitmapDescriptor;
            }
        }

        /// <summary>
        /// Any tap on empty map area asks the shared map to close its detail modal.
        /// </summary>
        private void OnMapClickHandler(object sender, LatLng e)
        {
            formsMap.CloseModalGiayPhepXDDetailHandler?.Invoke(this,null);
        }
        /// <summary>
        /// A long press passes its coordinates to the shared map, which adds a pin there.
        /// </summary>
        private void OnMapLongClickHandler(object sender, LatLng e)
        {
            formsMap.AddPinPhanAnhXDKPToMaps(e.Latitude, e.Longitude);
        }
        /// <summary>
        /// Every camera change sends the new centre as a Location to CameraChangeCommand, if one is
        /// set.
        /// </summary>
        private void OnCameraChangeHandler(object sender, CameraPosition e)
        {
            Location location = new Location(e.Target.Latitude, e.Target.Longitude);
            formsMap.CameraChangeCommand?.Execute(location);
        }
        /// <summary>
        /// Adds a circle of radius 1000 map units (metres in Google Maps) around the camera target,
        /// with a stroke width of 4.
        /// </summary>
        public void DrawCircle(CameraPosition position)
        {
            CircleOptions circle = new CircleOptions();
            circle.InvokeCenter(position.Target).InvokeRadius(1000);
            circle.InvokeStrokeWidth(4);
            circle.InvokeFillColor(0x66FF0000);
            circle.InvokeStrokeColor(0x660000FF);
            CameraUpdate cameraUpdate = CameraUpdateFactory.NewLatLngZoom(position.Target, position.Zoom);
            NativeMap.AddCircle(circle);
        }
    }

    [Obsolete]
    public class OnCameraChangeListener : Java.Lang.Object, IOnCameraChangeListener
    {
        public EventHandler<CameraPosition> CameraChangeHandler;
        public void OnCameraChange(CameraPosition position)
        {
            CameraChangeHandler?.Invoke(this, position);
        }
    }
    [Obsolete]
    public class OnMapLongClickListener : Java.Lang.Object, IOnMapLongClickListener
    {
        public EventHandler<LatLng> MapLongClickHandler;
        public void OnMapLongClick(LatLng point)
        {
            
            MapLongClickHandler?.Invoke(this, point);
        }
    }
    [Obsolete]
    public class OnMapClickListener : Java.Lang.Object, IOnMapClickListener
    {
        public EventHandler<LatLng> MapClickHandler;
        public void OnMapClick(LatLng point)
        {
            MapClickHandler?.Invoke(this, point);
        }
    }
    /// <summary>
    /// Receives the native snapshot bitmap, writes it to a file and raises SnapshotHandler with
    /// that file's path.
    /// </summary>
    public class SnapshotReadyCallback : Java.Lang.Object, ISnapshotReadyCallback
    {
        public EventHandler<string> SnapshotHandler;
        public void OnSnapshotReady(Bitmap snapshot)
        {
            string path = SaveImage(snapshot);
            SnapshotHandler?.Invoke(this, path);
        }
        /// <summary>
        /// Every snapshot goes to the same file under external storage, so each call overwrites the
        /// previous image. Receivers must read it before the next snapshot.
        /// </summary>
        public string SaveImage(Bitmap bitmap)
        {
            string filepath = Android.OS.Environment.ExternalStorageDirectory + "/DCIM/Camera/ImageMapTemp.png";
            Java.IO.File file = new Java.IO.File(filepath);

            // The old file is deleted first because FileMode.CreateNew throws when the file
            // already exists.
            if (file.Exists())
            {
                file.Delete();
            }
            using (System.IO.FileStream outStream = new System.IO.FileStream(filepath, System.IO.FileMode.CreateNew))
            {
                // The bitmap is written as JPEG at quality 95.
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 95, outStream);
            }

            return filepath;
        }
    }

    public class OnCameraMoveStartedListener : Java.Lang.Object, GoogleMap.IOnCameraMoveStartedListener
    {
        public EventHandler MoveStartedHandler;
        /// <summary>
        /// The reason code is not passed on. Subscribers get only the sender and null arguments.
        /// </summary>
        public void OnCameraMoveStarted(int reason)
        {
            MoveStartedHandler?.Invoke(this, null);
        }
    }
}
