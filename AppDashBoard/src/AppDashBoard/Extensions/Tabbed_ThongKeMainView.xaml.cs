/*
 * Implements a two-tab header whose tab labels, active tab and tap command are bindable
 * properties. Text set on TextTap1 or TextTap2 is copied into the matching button by the
 * OnPropertyChanged override. A change to TapActive paints the named tab in the active colors. A
 * button click recolors both tabs and passes the tab number, "1" or "2", to TappedCommand.
 * TapActive changes only through binding or its setter, because the click handlers read it but
 * never write it.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows;
#pragma warning disable XF0002
namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Tabbed_ThongKeMainView : ContentView
    {
        public Tabbed_ThongKeMainView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Built with the expression-based overload, so its PropertyName comes from the TextTap1
        /// accessor, which OnPropertyChanged compares against.
        /// </summary>
        private static readonly BindableProperty TextTap1Property =
              BindableProperty.Create<Tabbed_ThongKeMainView, string>(w => w.TextTap1, default(string), BindingMode.TwoWay);

        public string TextTap1
        {
            get { return (string)GetValue(TextTap1Property); }
            set { SetValue(TextTap1Property, value); }
        }

        private static readonly BindableProperty TextTap2Property =
            BindableProperty.Create<Tabbed_ThongKeMainView, string>(w => w.TextTap2, default(string), BindingMode.TwoWay);

        public string TextTap2
        {
            get { return (string)GetValue(TextTap2Property); }
            set { SetValue(TextTap2Property, value); }
        }

        public static readonly BindableProperty TapActiveProperty = BindableProperty.Create(nameof(TapActive), typeof(string),
          typeof(Tabbed_ThongKeMainView), string.Empty, BindingMode.TwoWay, propertyChanged: TapActivePropertyChanged);

        /// <summary>
        /// Any non-null value other than "1" highlights tab 2. Only the chosen tab is recolored,
        /// and the other tab keeps whatever colors it already had.
        /// </summary>
        static void TapActivePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Tabbed_ThongKeMainView)bindable;
            // A null new value leaves both tabs unchanged.
            if (control != null && newValue != null)
            {
              
                    if (newValue.ToString() == "1")
                    {
                        control.TextTap1_Btn.TextColor = Color.White;
                        control.Tap1_BoxView.BackgroundColor = Color.FromHex("#64DD17");
                    }
                    else
                    {
                        control.TextTap2_Btn.TextColor = Color.White;
                        control.Tap2_BoxView.BackgroundColor = Color.FromHex("#64DD17");
                    }
                
            }
        }

        public string TapActive
        {
            get { return (string)GetValue(TapActiveProperty); }
            set { SetValue(TapActiveProperty, value); }
        }

        /// <summary>
        /// The click handlers pass the tapped tab number, "1" or "2", as this command's parameter.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(Tabbed_ThongKeMainView), default(ICommand), BindingMode.TwoWay, null, null);
        public ICommand TappedCommand
        {
            get { return (ICommand)GetValue(TappedCommandProperty); }
            set { SetValue(TappedCommandProperty, value); }
        }

        /// <summary>
        /// Label text is pushed here by comparing the changed property name, not through
        /// propertyChanged callbacks, so each TextTap set updates its button's Text.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == TextTap1Property.PropertyName)
            {
                TextTap1_Btn.Text = TextTap1;
            }
            if (propertyName == TextTap2Property.PropertyName)
            {
                TextTap2_Btn.Text = TextTap2;
            }
        }

        private void TextTap1_Btn_Clicked(object sender, EventArgs e)
        {
            // Nothing happens when no command is bound or when TapActive is already "1", so
            // tapping the active tab does not run the command again. Tab 1 gets the active colors
            // and tab 2 the inactive ones before the command runs with "1".
            if (TappedCommand != null && TapActive != "1")
            {
                TextTap1_Btn.TextColor = Color.White;
                Tap1_BoxView.BackgroundColor = Color.FromHex("#64DD17");
                TextTap2_Btn.TextColor = Color.FromHex("#E0E0E0");
                Tap2_BoxView.BackgroundColor = Color.FromHex("#039BE5");
                TappedCommand.Execute("1");
            }
        }

        private void TextTap2_Btn_Clicked(object sender, EventArgs e)
        {
            // Mirrors the tab 1 handler: it is ignored when TapActive is already "2"; otherwise
            // tab 2 is highlighted, tab 1 is dimmed and the command gets "2".
            if (TappedCommand != null && TapActive != "2")
            {
                TextTap2_Btn.TextColor = Color.White;
                Tap2_BoxView.BackgroundColor = Color.FromHex("#64DD17");
                TextTap1_Btn.TextColor = Color.FromHex("#E0E0E0");
                Tap1_BoxView.BackgroundColor = Color.FromHex("#039BE5");
                TappedCommand.Execute("2");
            }
        }

    }
}
