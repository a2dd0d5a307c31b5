/*
 * Shows a title and an image text in a reusable view. Setting TitleText or TitleImage, directly or
 * through a binding, stores the value in a bindable property. That property's change callback then
 * copies the value into the txtTitle or imgTitle element that the XAML creates.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrameThongKeView : ContentView
    {
        public FrameThongKeView()
        {
            // This must run before either callback fires, because both callbacks write into
            // elements that this call creates.
            InitializeComponent();
        }

        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set
            { SetValue(TitleTextProperty, value); }
        }

        private static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            FrameThongKeView box = (FrameThongKeView)bindable;
            // A null value is skipped, so clearing the property leaves the old text showing. The
            // empty default never reaches this callback, because it only runs when the value
            // changes.
            if (box != null && newValue != null)
            {
                box.txtTitle.Text = newValue.ToString();
            }
        }

        /// <summary>
        /// The binding is two-way by default, so values set on TitleText flow back to a bound
        /// source.
        /// </summary>
        private static BindableProperty TitleTextProperty =
            BindableProperty.Create("TitleText", typeof(string), typeof(FrameThongKeView),
                defaultValue: "", defaultBindingMode: BindingMode.TwoWay, propertyChanged: TitleTextPropertyChanged);

        public string TitleImage
        {
            get { return (string)GetValue(TitleImageProperty); }
            set
            { SetValue(TitleImageProperty, value); }
        }

        private static void titleImagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            FrameThongKeView box = (FrameThongKeView)bindable;
            // This follows the same null rule as the title callback: setting null keeps the old
            // imgTitle text.
            if (box != null && newValue != null)
            {
                box.imgTitle.Text = newValue.ToString();
            }
        }

        private static BindableProperty TitleImageProperty =
            BindableProperty.Create("TitleImage", typeof(string), typeof(FrameThongKeView),
                defaultValue: "", defaultBindingMode: BindingMode.TwoWay, propertyChanged: titleImagePropertyChanged);
    }
}
