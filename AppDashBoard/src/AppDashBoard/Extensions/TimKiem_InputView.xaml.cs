/*
 * A search box: an entry with a clear button that is visible only while the entry holds text, a
 * placeholder fed by a bindable property, and a search button that hands the current text to a
 * bound command. Typing runs EventChangeText to toggle the clear button. Clearing empties the
 * entry, which raises the same handler and hides the button again.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimKiem_InputView : ContentView
    {
        public static readonly BindableProperty TappedTimKiemProperty =
              BindableProperty.Create("TappedTimKiem", typeof(ICommand), typeof(TimKiem_InputView), null,
                BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderTextProperty =
             BindableProperty.Create("PlaceholderText", typeof(string), typeof(TimKiem_InputView), null,
               BindingMode.TwoWay, propertyChanged:PlaceholderTextPropertyChanged);
        string valueTemp = "";
        public TimKiem_InputView()
        {
            InitializeComponent();
            // Text is reset before the handler is attached, so this assignment doesn't run
            // EventChangeText, and the button is hidden explicitly below.
            inputTimKiem.Text = "";
            inputTimKiem.TextChanged += EventChangeText;
            btnClear.IsVisible = false;
        }

        void EventChangeText(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(inputTimKiem.Text))
            {
                btnClear.IsVisible = true;
            }
            else
            {
                btnClear.IsVisible = false;
            }
        }
        static void PlaceholderTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TimKiem_InputView)bindable;
            if (control == null) return;
            // A null value is ignored, so clearing PlaceholderText leaves the previous placeholder
            // shown on the entry.
            if (newValue == null) return;
            control.inputTimKiem.Placeholder = newValue.ToString();
        }
        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        public ICommand TappedTimKiem
        {
            set { SetValue(TappedTimKiemProperty, value); }
            get { return (ICommand)GetValue(TappedTimKiemProperty); }
        }

        void btnTimKiem_Clicked(object sender, System.EventArgs e)
        {
            string searchText = inputTimKiem?.Text;
            // With no command bound the click does nothing; otherwise the text, possibly empty or
            // null, is stored in valueTemp and passed as the command parameter.
            if (TappedTimKiem != null)
            {
                valueTemp = searchText;
                TappedTimKiem?.Execute(valueTemp);
            }
        }

        void btnClear_Clicked(object sender, System.EventArgs e)
        {
            inputTimKiem.Text = "";
        }
    }
}
