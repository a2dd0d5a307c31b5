/*
 * Provides a two-button tab strip whose captions come from the bindable TextTap1 and TextTap2
 * properties and whose highlighted button follows TapActive. Clicking a button sets TapActive to
 * "1" or "2", which restyles both buttons through its property-changed callback, then runs
 * TappedCommand and raises TappedEventHandler with that same string. Each callback writes to
 * TextTap1_Btn and TextTap2_Btn, which InitializeComponent creates from the XAML.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedView : ContentView
    {
        public TabbedView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised after TappedCommand runs, with the tab string "1" or "2" passed as the sender
        /// instead of the control.
        /// </summary>
        public event EventHandler TappedEventHandler;


        public static BindableProperty TextTap1Property = BindableProperty.Create(nameof(TextTap1), typeof(string), typeof(TabbedView), null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: TextTap1PropertyChange);

        public string TextTap1
        {
            get => (string)GetValue(TextTap1Property);
            set => SetValue(TextTap1Property, value);
        }


        public static BindableProperty TextTap2Property = BindableProperty.Create(nameof(TextTap2), typeof(string), typeof(TabbedView), null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: TextTap2PropertyChange);

        public string TextTap2
        {
            get => (string)GetValue(TextTap2Property);
            set => SetValue(TextTap2Property, value);
        }


        public static readonly BindableProperty TapActiveProperty = BindableProperty.Create(nameof(TapActive), typeof(string), typeof(TabbedView), string.Empty, propertyChanged: TapActivePropertyChanged, defaultBindingMode: BindingMode.TwoWay);


        /// <summary>
        /// Any non-null value other than "1" highlights the second tab, so "2", "0" or "x" all
        /// select tab 2, while null leaves both buttons unchanged. The default empty string does
        /// not fire this callback, so the buttons keep their XAML styling until a value is set.
        /// </summary>
        private static void TapActivePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var tabbedView = bindable as TabbedView;
            if (tabbedView is object && newValue is object)
                if (newValue.ToString() == "1")
                {
                    tabbedView.TextTap1_Btn.TextColor = Color.White;
                    // The cast requires a ColorSecondary entry of type Color in the application
                    // resources; setting "1" gives button 1 white text on that color and button 2
                    // that color as text on a transparent background.
                    tabbedView.TextTap1_Btn.BackgroundColor = (Color)Application.Current.Resources["ColorSecondary"];
                    tabbedView.TextTap2_Btn.TextColor = (Color)Application.Current.Resources["ColorSecondary"];
                    tabbedView.TextTap2_Btn.BackgroundColor = Color.Transparent;
                }
                else
                {
                    tabbedView.TextTap2_Btn.TextColor = Color.White;
                    tabbedView.TextTap2_Btn.BackgroundColor = (Color)Application.Current.Resources["ColorSecondary"];
                    tabbedView.TextTap1_Btn.TextColor = (Color)Application.Current.Resources["ColorSecondary"];
                    tabbedView.TextTap1_Btn.BackgroundColor = Color.Transparent;
                }
        }

        public string TapActive
        {
            get => (string)GetValue(TapActiveProperty);
            set => SetValue(TapActiveProperty, value);
        }


        public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(nameof(TappedCommand), 
        typeof(ICommand), typeof(TabbedView), default(ICommand), defaultBindingMode: BindingMode.OneWay);
        public ICommand TappedCommand
        {
            get => (ICommand)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }


        /// <summary>
        /// Copies the new caption onto the first button; a null value keeps the previous caption.
        /// </summary>
        private static void TextTap1PropertyChange(BindableObject bindable, object oldValue, object newValue)
        {
            var tabbedView = bindable as TabbedView;
            if (tabbedView is object && newValue is object)
                tabbedView.TextTap1_Btn.Text = newValue.ToString();
        }
        private static void TextTap2PropertyChange(BindableObject bindable, object oldValue, object newValue)
        {
            var tabbedView = bindable as TabbedView;
            if (tabbedView is object && newValue is object)
                tabbedView.TextTap2_Btn.Text = newValue.ToString();
        }

        void TextTap1_Btn_Clicked(object sender, System.EventArgs e)
        {
            // TapActive is set first so the buttons are restyled before handlers run; if it is
            // already "1", no restyle happens, but the command and event still fire.
            TapActive = "1";
            TappedCommand?.Execute("1");
            TappedEventHandler?.Invoke("1", e);
        }

        void TextTap2_Btn_Clicked(object sender, System.EventArgs e)
        {
            // Mirrors the first button's handler with "2", selecting the second tab before
            // notifying the command and event handlers.
            TapActive = "2";
            TappedCommand?.Execute("2");
            TappedEventHandler?.Invoke("2", e);
        }
    }
}
