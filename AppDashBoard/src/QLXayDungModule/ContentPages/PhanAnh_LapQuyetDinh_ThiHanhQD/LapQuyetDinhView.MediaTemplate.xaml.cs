/*
 * Builds the item view for the media list, binding an image control's picture, upload state,
 * progress and file name to each item and routing taps and long presses to the list's commands.
 */
using AppDashBoard.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    public partial class LapQuyetDinhView : ContentPage
    {
        private DataTemplate CreateMediaItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new ImageViewLoading();
                image.SetBinding(ImageViewLoading.ImageViewSourceProperty, "IMGShow");
                image.SetBinding(ImageViewLoading.IsLoadingProperty, "IsUpload");
                image.SetValue(ImageViewLoading.IsUseProgressBarProperty, true);
                image.SetBinding(ImageViewLoading.ProgressCunrentProperty, "Progress");
                image.SetBinding(ImageViewLoading.TenImageProperty, "TenFile");
                // Bound through listmedia because each item's BindingContext is the media item
                // itself, while the commands live on the list's BindingContext.
                image.SetBinding(ImageViewLoading.ClickedCommandProperty, new Binding("BindingContext.ClickedCommand", source: listmedia));
                // "." binds the whole item, so the command receives the tapped item.
                image.SetBinding(ImageViewLoading.ClickedCommandParameterProperty, ".");
                image.SetBinding(ImageViewLoading.LongClickedCommandProperty, new Binding("BindingContext.LongClickedCommand", source: listmedia));
                image.SetBinding(ImageViewLoading.LongClickedCommandParameterProperty, ".");
                return image;
            });
        }
    }
}
