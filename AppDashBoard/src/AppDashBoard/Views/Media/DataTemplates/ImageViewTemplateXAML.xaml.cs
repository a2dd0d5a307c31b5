/*
 * A StackLayout control that shows an image: its ImageSource bindable property forwards each
 * non-null value into the imgMedia element built by InitializeComponent. Setting the CLR property
 * calls SetValue, which raises the static change callback that performs the copy.
 */
using AppDashBoard.Models.Media;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Media.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageViewTemplateXAML : StackLayout
    {
        /// <summary>
        /// Defaults to two-way binding, so a value set on the control can flow back to the bound
        /// source.
        /// </summary>
        public static BindableProperty ImageSourceProperty = BindableProperty.Create("ImageSource", typeof(ImageSource), typeof(ImageViewTemplateXAML), defaultBindingMode: BindingMode.TwoWay, propertyChanged: ImageSourcePropertyChanged);
        private static void ImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var imageViewTemplate = (ImageViewTemplateXAML)bindable;

            if (imageViewTemplate != null)
            {
                // A null value is skipped, so clearing the property leaves the previously shown
                // image on screen.
                if (newValue != null)
                {
                    imageViewTemplate.imgMedia.Source = (ImageSource)newValue;
                }
            }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }

            set
            {
                SetValue(ImageSourceProperty, value);
            }
        }
        public ImageViewTemplateXAML()
        {
            InitializeComponent();
        }
    }
}
