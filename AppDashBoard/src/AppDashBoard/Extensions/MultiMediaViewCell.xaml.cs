/*
 * Multi-media counterpart of the single media cell, with the same bindable properties and tap
 * behaviour. A bound string updates the image, a bound flag drives the loading indicator, and a
 * tap executes the bound command with the bound CameraModel. The change callbacks push values
 * directly onto the imgShow and loading children, so these must already exist when a binding first
 * applies a value.
 */
using AppDashBoard.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiMediaViewCell : ContentView
    {
        public MultiMediaViewCell()
        {
            // Builds imgShow and loading, which the callbacks below depend on.
            InitializeComponent();
        }
        public static BindableProperty MediaSourceProperty = BindableProperty.Create(nameof(MediaSource), typeof(string), typeof(MultiMediaViewCell), null, BindingMode.TwoWay, null,
            (bindable, oldValue, newValue) =>
            {
                var _SlidingCell = bindable as MultiMediaViewCell;
                // Null values are skipped, so clearing MediaSource keeps the old image visible.
                if (_SlidingCell != null && newValue != null)
                {
                    // The string becomes a file or URI image source through the implicit
                    // ImageSource conversion.
                    _SlidingCell.imgShow.Source = newValue.ToString();
                }
            });
        public string MediaSource
        {
            get { return (string)GetValue(MediaSourceProperty); }
            set { SetValue(MediaSourceProperty, value); }
        }
        public static BindableProperty IsUploadMediaProperty = BindableProperty.Create(nameof(IsUploadMedia), typeof(bool), typeof(MultiMediaViewCell), null, BindingMode.TwoWay, null,
            (bindable, oldValue, newValue) =>
            {
                MultiMediaViewCell _SlidingCell = bindable as MultiMediaViewCell;
                if (_SlidingCell != null && newValue != null)
                {
                   bool IsShow = (bool)newValue;
                    // The same flag drives both visibility and the running state, so the indicator
                    // stops whenever it is hidden.
                    _SlidingCell.loading.IsVisible = IsShow;
                    _SlidingCell.loading.IsRunningActivity = IsShow;
                }
            });
        public bool IsUploadMedia
        {
            get { return (bool)GetValue(IsUploadMediaProperty); }
            set { SetValue(IsUploadMediaProperty, value); }
        }

        public static readonly BindableProperty SelectMediaProperty = BindableProperty.Create(nameof(SelectMedia), typeof(Command), typeof(MultiMediaViewCell), null, BindingMode.OneWay, null);
        public Command SelectMedia
        {
            get => (Command)GetValue(SelectMediaProperty);
            set => SetValue(SelectMediaProperty, value);
        }

        public static BindableProperty ParameterProperty = BindableProperty.Create(nameof(Parameter), typeof(CameraModel), typeof(MultiMediaViewCell), null, BindingMode.TwoWay, null, null, null, null, null);
        public CameraModel Parameter
        {
            get { return (CameraModel)GetValue(ParameterProperty); }
            set { SetValue(ParameterProperty, value); }
        }

        private void SelectMedia_Tapped(object sender, System.EventArgs e)
        {
            // A tap with no command bound is ignored.
            if (SelectMedia != null)
            {
                // Parameter is passed as it stands, so the command must handle a null argument.
                SelectMedia.Execute(Parameter);
            }
        }
    }
}
