/*
 * Chooses how a media item is rendered by mapping a MediaModel's LoaiFile to the image, video or
 * file template set on this selector.
 */
using AppDashBoard.Models.Media;
using Xamarin.Forms;

namespace AppDashBoard.Views.Media.DataTemplates
{
    public class MediaViewTemplate : DataTemplateSelector
    {
        public DataTemplate ImageViewTemplate { get; set; }
        public DataTemplate VideoViewTemplate { get; set; }
        public DataTemplate FileViewTemplate { get; set; }
        public DataTemplate EmptyViewTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is MediaModel media)
            {
                switch (media.LoaiFile)
                {
                    case LoaiTapTin.Image:
                        return ImageViewTemplate;
                    case LoaiTapTin.Video:
                        return VideoViewTemplate;
                    case LoaiTapTin.Documents:
                        return FileViewTemplate;
                }
            }
            // Reached for non-MediaModel items, including null, and for any LoaiFile outside the
            // three cases; yields null if EmptyViewTemplate was never assigned.
            return EmptyViewTemplate;
        }
    }
}
