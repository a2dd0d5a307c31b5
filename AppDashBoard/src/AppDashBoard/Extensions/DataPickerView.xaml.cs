/*
 * Shows a date and an image in a reusable view. Three bindable properties hold the text color, the
 * date and the image file name, and each property's changed callback copies the new value onto the
 * child controls lb_ngay and SourceImage.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataPickerView : ContentView
    {
        public DataPickerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to black. Like the other callbacks here, the changed handler runs only when a
        /// value different from the current one is set, so the default itself is not pushed to
        /// lb_ngay.
        /// </summary>
        public static BindableProperty textColorProperty = BindableProperty.Create("textColor", typeof(Color), typeof(DataPickerView),Color.Black, BindingMode.OneWay, null,  textColorPropertyChanged, null, null);

        public Color textColor
        {
            get { return (Color)GetValue(textColorProperty); }
            set { SetValue(textColorProperty, value); }
        }

        private static void textColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The cast throws if bindable is another type, so the null check only guards against a
            // null bindable.
            DataPickerView DataPickerView = (DataPickerView)bindable;
            if (DataPickerView != null && newValue != null)
            {
                var hex = ((Xamarin.Forms.Color)newValue).ToHex();
                DataPickerView.lb_ngay.TextColor = Xamarin.Forms.Color.FromHex(hex);
            }
        }

        /// <summary>
        /// DateTime.Now is read once, when the static field is created, and that value is the
        /// default for every instance.
        /// </summary>
        public static BindableProperty DatetimeProperty = BindableProperty.Create("Datetime", typeof(DateTime), typeof(DataPickerView), DateTime.Now, BindingMode.OneWay, null, DatetimePropertyChanged, null, null);

        public DateTime Datetime
        {
            get { return (DateTime)GetValue(DatetimeProperty); }
            set { SetValue(DatetimeProperty, value); }
        }

        private static void DatetimePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            DataPickerView DataPickerView = (DataPickerView)bindable;
            if (DataPickerView != null && newValue != null)
            {
                DateTime date = (DateTime)newValue;
                // The '/' in the format is the current culture's date separator, so the text may
                // show dots or dashes instead; the day and month always take two digits and the
                // year four.
                DataPickerView.lb_ngay.Text = date.ToString("dd/MM/yyyy");
            }
        }

        public static BindableProperty sourceImageProperty = BindableProperty.Create("sourceImage", typeof(string), typeof(DataPickerView), "ic_calender.png", BindingMode.OneWay, null, sourceImagePropertyChanged, null, null);

        public string sourceImage
        {
            get { return (string)GetValue(sourceImageProperty); }
            set { SetValue(sourceImageProperty, value); }
        }

        private static void sourceImagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            DataPickerView DataPickerView = (DataPickerView)bindable;
            if (DataPickerView != null && newValue != null)
            {
                // ImageSource's implicit conversion from string turns the file name into an image
                // source.
                DataPickerView.SourceImage.Source = (ImageSource)newValue.ToString();
            }
        }
    }
}
