using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{
    /// <summary>
    /// A frame with a material shadow depth (Elevation) that its platform renderer draws.
    /// </summary>
    public class MaterialFrame : Frame
    {
        public static readonly BindableProperty ElevationProperty =
            BindableProperty.Create(nameof(Elevation), typeof(float), typeof(MaterialFrame), 4.0f);

        public float Elevation
        {
            get { return (float)GetValue(ElevationProperty); }
            set { SetValue(ElevationProperty, value); }
        }
    }
}
