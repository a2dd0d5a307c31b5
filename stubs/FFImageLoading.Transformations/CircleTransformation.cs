// Stand-in for FFImageLoading.Transformations.CircleTransformation: a round crop with a border of
// BorderSize in the colour BorderHexColor. It holds its settings; there is no bitmap to crop here.
using System.Globalization;
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public double BorderSize { get; set; }

        public string BorderHexColor { get; set; }

        public string Key => string.Format(CultureInfo.InvariantCulture,
            "CircleTransformation,borderSize={0},borderHexColor={1}", BorderSize, BorderHexColor);
    }
}
