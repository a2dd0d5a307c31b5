using Xamarin.Forms;

namespace AppDashBoard.Effects
{
    /// <summary>
    /// Text shadow of a label; the platform effect "BackgroundEntryLineEffect.LabelShadowEffect" draws it.
    /// </summary>
    public class LabelShadowEffect : RoutingEffect
    {
        public float Radius { get; set; }
        public Color Color { get; set; }
        public float DistanceX { get; set; }
        public float DistanceY { get; set; }

        public LabelShadowEffect() : base("BackgroundEntryLineEffect.LabelShadowEffect")
        {
        }
    }
}
