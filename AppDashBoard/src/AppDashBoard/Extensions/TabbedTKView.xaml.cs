/*
 * A two-button tab switch: two text properties fill the button labels, and a string key decides
 * which button is drawn active using the app's ColorTertiary, ColorSecondary and ColorPrimary
 * resources. Setting TapActive repaints through its change callback. A click repaints the same way
 * and then passes its key to TappedCommand, which decides what the choice means.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedTKView : ContentView
    {

        /// <summary>
        /// Each label's change callback copies a non-null value into the matching button's Text,
        /// while null keeps the old label.
        /// </summary>
        public static BindableProperty TextTap1Property =
         BindableProperty.Create(nameof(TextTap1), typeof(String), typeof(TabbedView), null, BindingMode.OneWay, null, TextTap1PropertyChange);
        public static BindableProperty TextTap2Property =
         BindableProperty.Create(nameof(TextTap2), typeof(String), typeof(TabbedView), null, BindingMode.OneWay, null, TextTap2PropertyChange);


        /// <summary>
        /// Selection key: "CH" marks the first button active and any other non-null value marks the
        /// second.
        /// </summary>
        public static readonly BindableProperty TapActiveProperty =
        BindableProperty.Create(nameof(TapActive), typeof(string), typeof(TabbedView), "", BindingMode.OneWay, null, TapActivePropertyChanged);

        /// <summary>
        /// Receives "CH" or "QH" from the button clicks; when it is null, a click only repaints.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(System.Windows.Input.ICommand), typeof(TabbedView), null, BindingMode.TwoWay);



        public TabbedTKView()
        {
            InitializeComponent();
        }

        public string TextTap1
        {
            get => (string)GetValue(TextTap1Property);
            set => SetValue(TextTap1Property, value);
        }

        public string TextTap2
        {
            get => (string)GetValue(TextTap2Property);
            set => SetValue(TextTap2Property, value);
        }


        /// <summary>
        /// The active button gets ColorTertiary text on a ColorSecondary fill, and the other gets
        /// ColorPrimary text on a transparent fill. For example, "QH" takes the else branch, so
        /// button 2 is filled and button 1 is cleared.
        /// </summary>
        private static void TapActivePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TabbedTKView)bindable;
            if (control != null && newValue != null)
            {
                // The comparison is exact and case-sensitive, so "ch" selects the second button.
                if (newValue.ToString() == "CH")
                {
                    control.TextTap1_Btn.TextColor = (Color)Application.Current.Resources["ColorTertiary"];
                    control.TextTap1_Btn.BackgroundColor = (Color)Application.Current.Resources["ColorSecondary"];

                    control.TextTap2_Btn.TextColor = (Color)Application.Current.Resources["ColorPrimary"];
                    control.TextTap2_Btn.BackgroundColor = Color.Transparent;
                }
                else
                {
                    control.TextTap2_Btn.TextColor = (Color)Application.Current.Resources["ColorTertiary"];
                    control.TextTap2_Btn.BackgroundColor = (Color)Application.Current.Resources["ColorSecondary"];

                    control.TextTap1_Btn.TextColor = (Color)Application.Current.Resources["ColorPrimary"];
                    control.TextTap1_Btn.BackgroundColor = Color.Transparent;
                }
            }
        }

        public string TapActive
        {
            get => (string)GetValue(TapActiveProperty);
            set => SetValue(TapActiveProperty, value);
        }

        public System.Windows.Input.ICommand TappedCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        private static void TextTap1PropertyChange(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TabbedTKView)bindable;
            if (control != null && newValue != null)
            {
                control.TextTap1_Btn.Text = newValue.ToString();
            }
        }
        private static void TextTap2PropertyChange(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TabbedTKView)bindable;
            if (control != null && newValue != null)
            {
                control.TextTap2_Btn.Text = newValue.ToString();
            }
        }

        private void TextTap1_Btn_Clicked(object sender, EventArgs e)
        {
            // The highlight is moved before the command runs, so it has already moved when the
            // command sees the choice. Tapping the already active button sends the command again.
            TapActivePropertyChanged(this, TapActive, "CH");
            TappedCommand?.Execute("CH");
        }

        private void TextTap2_Btn_Clicked(object sender, EventArgs e)
        {
            // Same order as the first button: repaint for "QH", then run the command with "QH".
            TapActivePropertyChanged(this, TapActive, "QH");
            TappedCommand?.Execute("QH");
        }
    }
}
