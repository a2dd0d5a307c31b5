/*
 * Date picker subclass that declares four bindable properties with defaults and exposes each
 * through a typed wrapper. Reads and writes go through GetValue and SetValue, so bindings and
 * styles can set these values. The class only stores them and never uses them itself.
 */
using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{
    public class DatePickerBorderlessCustom : DatePicker
    {
        public static readonly BindableProperty IsBorderProperty =
             BindableProperty.Create(nameof(IsBorder), typeof(bool), typeof(DatePickerBorderlessCustom), false);

        /// <summary>
        /// Defaults to an empty string rather than null.
        /// </summary>
        public static readonly BindableProperty ImageProperty =
             BindableProperty.Create(nameof(Image), typeof(string), typeof(DatePickerBorderlessCustom), string.Empty);

        /// <summary>
        /// Height and width both default to 35; the unit is not set here.
        /// </summary>
        public static readonly BindableProperty ImageHeightProperty =
            BindableProperty.Create(nameof(ImageHeight), typeof(int), typeof(DatePickerBorderlessCustom), 35);


        public static readonly BindableProperty ImageWidthProperty =
            BindableProperty.Create(nameof(ImageWidth), typeof(int), typeof(DatePickerBorderlessCustom), 35);

        public bool IsBorder
        {
            get { return (bool)GetValue(IsBorderProperty); }
            set { SetValue(IsBorderProperty, value); }
        }

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        /// <summary>
        /// The getter casts the stored object back to int, so the stored value must be an int.
        /// </summary>
        public int ImageWidth
        {
            get { return (int)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public int ImageHeight
        {
            get { return (int)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }
    }
}
