/*
 * Shows a date as formatted text in a field backed by a date picker, with a clear button. Focusing
 * the text field hands focus to the picker, and choosing a date or leaving the picker writes Date
 * and reformats the text with CustomDateFormat. A Date set through binding updates the picker, the
 * text and the clear button's visibility. Clearing empties the text and resets Date to null or
 * DateTime.MinValue, depending on IsDateNull.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatePickerInsideFrame : ContentView
    {
        /// <summary>
        /// Null by default, so the first formatting call replaces it with _defaultDateFormat and
        /// stores that value.
        /// </summary>
        public static BindableProperty CustomDateFormatProperty =
            BindableProperty.Create(nameof(CustomDateFormat), typeof(string), typeof(DatePickerInsideFrame), null, BindingMode.OneWay);

        public string CustomDateFormat
        {
            get { return (string)GetValue(CustomDateFormatProperty); }
            set { SetValue(CustomDateFormatProperty, value); }
        }

        /// <summary>
        /// Decides whether clearing writes null or DateTime.MinValue to Date.
        /// </summary>
        public static BindableProperty IsDateNullProperty =
            BindableProperty.Create(nameof(IsDateNull), typeof(bool), typeof(DatePickerInsideFrame), false, BindingMode.OneWay);

        public bool IsDateNull
        {
            get { return (bool)GetValue(IsDateNullProperty); }
            set { SetValue(IsDateNullProperty, value); }
        }

        static string _defaultDateFormat = "dd/MM/yyyy";

        public static BindableProperty DateProperty =
            BindableProperty.Create(nameof(Date), typeof(DateTime?), typeof(DatePickerInsideFrame), null, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
            {
                var control = bindable as DatePickerInsideFrame;
                // Null and DateTime.MinValue both count as no date: the clear button is hidden and
                // the picker and text are left as they were.
                if (newValue != null && newValue is DateTime)
                {
                    var date = (DateTime)newValue;
                    if (date != DateTime.MinValue)
                    {
                        control.datepickerView.Date = date;
                        control.imageButtonClear.IsVisible = true;
                        control.DateSelected(date);
                    }
                    else
                        control.imageButtonClear.IsVisible = false;
                }
                else
                    control.imageButtonClear.IsVisible = false;
            });

        public DateTime? Date
        {
            get { return (DateTime?)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        public static BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(DatePickerInsideFrame), null, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
            {
                var control = bindable as DatePickerInsideFrame;
                // A null or empty placeholder keeps the previous one instead of blanking it.
                var str = (string)newValue;
                if (!string.IsNullOrEmpty(str))
                    control.labelView.Placeholder = str;
            });

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public DatePickerInsideFrame()
        {
            InitializeComponent();

            datepickerView.BindingContext = this;
            labelView.Focused += (s, a) =>
            {
                // Queued on the main thread so the picker takes focus and the text field is not
                // left focused for typing.
                Device.BeginInvokeOnMainThread(() =>
                {
                    datepickerView.Focus();
                    labelView.Unfocus();
                });
            };

            datepickerView.Unfocused += (s, a) =>
            {
                // Closing the picker without changing the date still commits the picker's current
                // date to Date and the text.
                Picker_DateSelected(s, new DateChangedEventArgs(datepickerView.Date, datepickerView.Date));
            };

            datepickerView.DateSelected += Picker_DateSelected;
        }

        private void Picker_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Setting Date runs its change callback, which formats the text too; the next line
            // formats it again.
            Date = e.NewDate;
            DateSelected(e.NewDate);
        }

        void DateSelected(DateTime newValue)
        {
            if (string.IsNullOrEmpty(CustomDateFormat))
                CustomDateFormat = _defaultDateFormat;
            // With the default format, day 5 of month 3 shows as 05/03/ followed by the four-digit
            // year.
            labelView.Text = newValue.ToString(CustomDateFormat, CultureInfo.CurrentCulture);
        }

        private void imageButtonClear_Clicked(object sender, EventArgs e)
        {
            labelView.Text = null;
            if (IsDateNull)
                Date = null;
            else
                Date = DateTime.MinValue;
        }
    }
}
