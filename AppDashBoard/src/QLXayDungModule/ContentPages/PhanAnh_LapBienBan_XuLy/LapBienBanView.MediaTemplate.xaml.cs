/*
 * Builds the media list's item template: each entry gets an image view bound to its own picture,
 * upload state, progress and file name, while taps and long presses run commands read from the
 * list's binding context.
 */
using AppDashBoard.Extensions;
using Plugin.Calendars.Abstractions;
using QLXayDungModule.CommonsView;
using QLXayDungModule.Models;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    public partial class LapBienBanView : ContentPage
    {
        private DataTemplate CreateMediaItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new ImageViewLoading();
                image.SetBinding(ImageViewLoading.ImageViewSourceProperty, "IMGShow");
                image.SetBinding(ImageViewLoading.IsLoadingProperty, "IsUpload");
                // Set as a fixed value, not bound, so progress-bar mode is on for every item.
                image.SetValue(ImageViewLoading.IsUseProgressBarProperty, true);
                image.SetBinding(ImageViewLoading.ProgressCunrentProperty, "Progress");
                image.SetBinding(ImageViewLoading.TenImageProperty, "TenFile");
                // An item's binding context is its media entry, so the command is read from
                // listmedia instead; the "." parameter passes that entry itself.
                image.SetBinding(ImageViewLoading.ClickedCommandProperty, new Binding("BindingContext.ClickedCommand", source: listmedia));
                image.SetBinding(ImageViewLoading.ClickedCommandParameterProperty, ".");
                image.SetBinding(ImageViewLoading.LongClickedCommandProperty, new Binding("BindingContext.LongClickedCommand", source: listmedia));
                image.SetBinding(ImageViewLoading.LongClickedCommandParameterProperty, ".");
                return image;
            });
        }
    }
}
