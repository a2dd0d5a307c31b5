/*
 * A dashboard tile whose five string bindable properties push their values into named elements of
 * the XAML layout: counts, a module name, an icon and an option that hides the total. Each change
 * callback casts the bindable object back to the tile and writes straight to an element built by
 * InitializeComponent. The default empty string does not raise the callbacks, so the layout shows
 * whatever the XAML defines until a binding or setter supplies a value.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrameDashboard_MainView : ContentView
    {
        public static BindableProperty IsVisibleTongProperty =
                BindableProperty.Create("IsVisibleTong", typeof(string), typeof(FrameDashboard_MainView), "", propertyChanged: IsVisibleTongPropertyChanged);
        /// <summary>
        /// Any non-empty string, whatever its text, hides the total label and pushes the icon down
        /// with a top margin of 20 and a bottom margin of 5. Setting the value back to empty or
        /// null does not show the label again or restore the margin.
        /// </summary>
        static void IsVisibleTongPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var label = (FrameDashboard_MainView)bindable;
            if (label != null && newValue != null && !String.IsNullOrEmpty((string)newValue))
            {
                label.lblSoTong.IsVisible = false;
                label.imgModule.Margin = new Thickness(0, 20, 0, 5);
            }

        }
        public string IsVisibleTong
        {
            get { return (string)GetValue(IsVisibleTongProperty); }
            set { SetValue(IsVisibleTongProperty, value); }
        }

        public static BindableProperty SoTongTextProperty =
                BindableProperty.Create("SoTongText", typeof(string), typeof(FrameDashboard_MainView), "", propertyChanged: SoTongTextPropertyChanged);
        public string SoTongText
        {
            get { return (string)GetValue(SoTongTextProperty); }
            set { SetValue(SoTongTextProperty, value); }
        }
        /// <summary>
        /// A null value is ignored, so the span keeps its previous text rather than being cleared.
        /// </summary>
        static void SoTongTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var label = (FrameDashboard_MainView)bindable;
            if (label != null && newValue != null)
            {
                label.spanTong.Text = newValue.ToString();
            }

        }

        public static BindableProperty IconSourceProperty =
                BindableProperty.Create("IconSource", typeof(string), typeof(FrameDashboard_MainView), "", propertyChanged: IconSourcePropertyChanged);
        public string IconSource
        {
            get { return (string)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }
        /// <summary>
        /// The string is turned into an ImageSource by its implicit conversion: an absolute URI
        /// becomes a URI source, and anything else is treated as a file or resource name.
        /// </summary>
        static void IconSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var label = (FrameDashboard_MainView)bindable;
            if (label != null && newValue != null)
            {
                label.imgModule.Source = newValue.ToString();
            }

        }

        public static BindableProperty QuaHanTextProperty =
                BindableProperty.Create("QuaHanText", typeof(string), typeof(FrameDashboard_MainView), "", propertyChanged: QuaHanTextPropertyChanged);
        public string QuaHanText
        {
            get { return (string)GetValue(QuaHanTextProperty); }
            set { SetValue(QuaHanTextProperty, value); }
        }
        /// <summary>
        /// Fills the span named spanQuaHan; as with the other text properties, a null value leaves
        /// the span unchanged.
        /// </summary>
        static void QuaHanTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var label = (FrameDashboard_MainView)bindable;
            if (label != null && newValue != null)
            {
                label.spanQuaHan.Text = newValue.ToString();
            }

        }

        public static BindableProperty TenModuleTextProperty =
                BindableProperty.Create("TenModuleText", typeof(string), typeof(FrameDashboard_MainView), "", propertyChanged: TenModuleTextPropertyChanged);
        public string TenModuleText
        {
            get { return (string)GetValue(TenModuleTextProperty); }
            set { SetValue(TenModuleTextProperty, value); }
        }
        static void TenModuleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var label = (FrameDashboard_MainView)bindable;
            if (label != null && newValue != null)
            {
                label.lblTenModule.Text = newValue.ToString();
            }

        }

        /// <summary>
        /// InitializeComponent creates the named elements that every change callback writes to.
        /// </summary>
        public FrameDashboard_MainView()
        {
            InitializeComponent();
        }
    }
}
