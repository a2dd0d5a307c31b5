/*
 * Round image control whose bindable properties hold the picture, border colour and thickness,
 * shadow size and shadow thickness. Setting CircleImageSource copies the value into Image.Source
 * through a property-changed callback. The border and shadow values are only stored on the
 * control: white border colour by default, and zero thicknesses and size.
 */
using Xamarin.Forms;

namespace AppDashBoard.Controls
{
    /// <summary>
    /// A round image with a border and a shadow; CircleImageSource is the picture shown.
    /// </summary>
    public class ImageCircleShadow : Image
    {
        /// <summary>
        /// The copy goes one way only. Setting Source directly leaves CircleImageSource unchanged,
        /// and the callback fires only when the value really changes.
        /// </summary>
        public static readonly BindableProperty CircleImageSourceProperty =
            BindableProperty.Create(nameof(CircleImageSource), typeof(ImageSource), typeof(ImageCircleShadow), null,
                propertyChanged: (b, o, n) => ((ImageCircleShadow)b).Source = (ImageSource)n);
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ImageCircleShadow), Color.White);
        /// <summary>
        /// BorderThickness, ShadowSize and ShadowThickness are floats, so bound values must be
        /// float; the defaults are written as 0f.
        /// </summary>
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(float), typeof(ImageCircleShadow), 0f);
        public static readonly BindableProperty ShadowSizeProperty =
            BindableProperty.Create(nameof(ShadowSize), typeof(float), typeof(ImageCircleShadow), 0f);
        public static readonly BindableProperty ShadowThicknessProperty =
            BindableProperty.Create(nameof(ShadowThickness), typeof(float), typeof(ImageCircleShadow), 0f);

        public ImageSource CircleImageSource { get => (ImageSource)GetValue(CircleImageSourceProperty); set => SetValue(CircleImageSourceProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public float BorderThickness { get => (float)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public float ShadowSize { get => (float)GetValue(ShadowSizeProperty); set => SetValue(ShadowSizeProperty, value); }
        public float ShadowThickness { get => (float)GetValue(ShadowThicknessProperty); set => SetValue(ShadowThicknessProperty, value); }

        public ImageCircleShadow()
        {
            // AspectFill scales the picture to cover the whole area and crops the overflow, so a
            // non-square picture still fills the round frame.
            Aspect = Aspect.AspectFill;
        }
    }
}
