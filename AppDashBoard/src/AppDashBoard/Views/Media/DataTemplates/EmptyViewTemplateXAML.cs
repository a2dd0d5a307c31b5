using Xamarin.Forms;

namespace AppDashBoard.Views.Media.DataTemplates
{
    /// <summary>
    /// Shown in the media viewer for an item that is neither an image, a video nor a document.
    /// </summary>
    public class EmptyViewTemplateXAML : StackLayout
    {
        public EmptyViewTemplateXAML()
        {
            VerticalOptions = LayoutOptions.CenterAndExpand;
            Children.Add(new Label { Text = "Không có dữ liệu", HorizontalTextAlignment = TextAlignment.Center });
        }
    }
}
