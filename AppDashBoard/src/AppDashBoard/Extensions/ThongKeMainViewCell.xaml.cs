/*
 * A Xamarin.Forms list cell that shows a name and two counts and turns taps into command calls.
 * The bindable properties Ten, QuaHan_2 and ConHan_2 each have a change callback that writes the
 * new value into the XAML controls lblTen, btnQuaHan_2 and btnConHan_2. The two counts are parsed
 * as integers, formatted with the vi-VN culture and coloured from application resources. Each tap
 * handler runs its own ICommand and passes the shared TappedCommandParam, which is null when it is
 * not set.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeMainViewCell : ViewCell
    {

        public ThongKeMainViewCell()
        {
            // Creates the named controls that the property-changed callbacks write into.
            InitializeComponent();
        }
        /// <summary>
        /// Static and shared by every cell. It sets the number separators, so 12345 is shown as
        /// "12.345".
        /// </summary>
        static CultureInfo culture = CultureInfo.GetCultureInfo("vi-VN");

        /// <summary>
        /// The callback runs only when the stored value changes, so setting the same text again
        /// does not refresh the label.
        /// </summary>
        public static BindableProperty TenProperty = BindableProperty.Create("Ten", typeof(string), typeof(ThongKeMainViewCell), null,BindingMode.TwoWay, null, TenPropertyChanged);
        public static BindableProperty QuaHan_2Property = BindableProperty.Create("QuaHan_2", typeof(string), typeof(ThongKeMainViewCell),null, BindingMode.TwoWay, null, QuaHan_2PropertyChanged);
        public static BindableProperty ConHan_2Property = BindableProperty.Create("ConHan_2", typeof(string), typeof(ThongKeMainViewCell),null, BindingMode.TwoWay, null, ConHan_2PropertyChanged);
        public static readonly BindableProperty TenTappedProperty = BindableProperty.Create("TenTapped", typeof(ICommand), typeof(ThongKeMainViewCell));
        public static readonly BindableProperty QuaHan_2TappedProperty = BindableProperty.Create("QuaHan_2Tapped", typeof(ICommand), typeof(ThongKeMainViewCell));
        public static readonly BindableProperty ConHan_2TappedProperty = BindableProperty.Create("ConHan_2Tapped", typeof(ICommand), typeof(ThongKeMainViewCell));
        /// <summary>
        /// Passed unchanged to whichever of the three tap commands fires, so one bound item can
        /// serve all three.
        /// </summary>
        public static readonly BindableProperty TappedCommandParamProperty =
            BindableProperty.Create(
                propertyName: nameof(TappedCommandParam),
                returnType: typeof(object),
                declaringType: typeof(ThongKeMainViewCell));
        public object TappedCommandParam
        {
            get => GetValue(TappedCommandParamProperty);
            set => SetValue(TappedCommandParamProperty, value);
        }
        public ICommand TenTapped
        {
            get { return (ICommand)GetValue(TenTappedProperty); }
            set { SetValue(TenTappedProperty, value); }
        }
        public ICommand QuaHan_2Tapped
        {
            get { return (ICommand)GetValue(QuaHan_2TappedProperty); }
            set { SetValue(QuaHan_2TappedProperty, value); }
        }
        public ICommand ConHan_2Tapped
        {
            get { return (ICommand)GetValue(ConHan_2TappedProperty); }
            set { SetValue(ConHan_2TappedProperty, value); }
        }
        public string Ten
        {
            get { return (string)GetValue(TenProperty); }
            set { SetValue(TenProperty, value); }
        }

        public string QuaHan_2
        {
            get { return (string)GetValue(QuaHan_2Property); }
            set { SetValue(QuaHan_2Property, value); }
        }

        public string ConHan_2
        {
            get { return (string)GetValue(ConHan_2Property); }
            set { SetValue(ConHan_2Property, value); }
        }

        private static void TenPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ThongKeMainViewCell)bindable;
            // A null value is skipped, so the label keeps the text it already had.
            if (view != null && newValue!= null)
            {
                view.lblTen.Text = newValue.ToString();
            }

        }
        private static void QuaHan_2PropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ThongKeMainViewCell)bindable;
            if (view != null && newValue != null)
            {
                // The value is converted with Convert.ToInt32, so a string like "1500" becomes
                // 1500 and a non-numeric string throws. The "#,##0.####" format then shows 1500 as
                // "1.500"; the decimal part never appears for an int.
                int số= System.Convert.ToInt32(newValue);
                // Only positive counts get the red status colour. For zero or a negative number
                // the raw value is shown as given, and the text colour is left as it was.
                if (số > 0)
                {
                    view.btnQuaHan_2.IsVisible = true;
                    view.btnQuaHan_2.Text = số.ToString("#,##0.####", culture.NumberFormat);
                    view.btnQuaHan_2.TextColor = TrangThaiColor("qh");
                }
                else
                {
                    view.btnQuaHan_2.Text = $"{newValue}";
                    view.btnQuaHan_2.IsVisible = true;
                    view.btnQuaHan_2.IsEnabled = true;
                }

            }
        }
        private static void ConHan_2PropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ThongKeMainViewCell)bindable;
            if (view != null && newValue != null)
            {
                // Same parsing as the overdue count: "2000" becomes 2000 and is shown as "2.000".
                int số = System.Convert.ToInt32(newValue);
                // Positive counts are coloured blue through the "ch" key. Other values keep their
                // current colour and show the raw text.
                if (số > 0)
                {
                    view.btnConHan_2.IsVisible = true;
                    view.btnConHan_2.Text = số.ToString("#,##0.####", culture.NumberFormat);
                    view.btnConHan_2.TextColor = TrangThaiColor("ch");
                }
                else
                {
                    view.btnConHan_2.Text = $"{newValue}";
                    view.btnConHan_2.IsVisible = true;
                    view.btnConHan_2.IsEnabled = true;
                }

            }
        }
        /// <summary>
        /// "ch" maps to the ColorBlue resource, and any other key, including "qh", maps to
        /// ColorRed. The lookup uses Application.Current.Resources, so both keys must exist there.
        /// </summary>
        private static Color TrangThaiColor(string parameter)
        {
            if (parameter == "ch")
            {
                return (Color)Application.Current.Resources["ColorBlue"];
            }
            else
            {
                return (Color)Application.Current.Resources["ColorRed"];
            }
        }

        void lblTen_Clicked(System.Object sender, System.EventArgs e)
        {
            // With no command bound, the tap does nothing.
            TenTapped?.Execute(TappedCommandParam);
        }

        void btnConHan_2_Clicked(System.Object sender, System.EventArgs e)
        {
            // The null check means a cell without a bound command ignores taps.
            if (ConHan_2Tapped != null)
            {
                ConHan_2Tapped.Execute(TappedCommandParam);
            }
        }

        void btnQuaHan_2_Clicked(System.Object sender, System.EventArgs e)
        {
            // Like the other two handlers, it runs the command with TappedCommandParam rather than
            // with the sender or the event data.
            if (QuaHan_2Tapped != null)
            {
                QuaHan_2Tapped.Execute(TappedCommandParam);
            }
        }
    }
}
