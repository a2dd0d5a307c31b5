/*
 * Builds, in code, two item templates for lists: one shows an uploaded image or file with its
 * loading state and upload progress, the other shows a history row with an index, a check date and
 * a content text. Each template binds to properties of whatever item it is given, so the items
 * must expose those property names. Each method returns a new DataTemplate whose factory builds
 * one view per displayed cell.
 */
using System;
using Xamarin.Forms;
using QLXayDungModule.CommonsView;
using AppDashBoard.Extensions;
using Acr.UserDialogs;
using Xamarin.Essentials;
using System.Net.Http;
using Newtonsoft.Json;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    public partial class KiemTraCongTrinhView : ContentPage
    {
        #region Commanding
        DataTemplate LoadImageDataTemplate()
        {
            // Return the DataTemplate.
            return new DataTemplate(() =>
            {
                var CtrlImg = new ImageViewLoading();
                CtrlImg.SetBinding(ImageViewLoading.ImageViewSourceProperty, new Binding(path: "IMGShow"));
                CtrlImg.SetBinding(ImageViewLoading.IsLoadingProperty, new Binding(path: "IsUpload"));
                // The progress bar is switched on for every cell; only whether loading shows and
                // the progress value follow the item.
                CtrlImg.SetValue(ImageViewLoading.IsUseProgressBarProperty, true);
                CtrlImg.SetBinding(ImageViewLoading.ProgressCunrentProperty, new Binding(path: "Progress"));
                CtrlImg.SetBinding(ImageViewLoading.TenImageProperty, new Binding(path: "TenFile"));
                // The commands come from listmedia's BindingContext rather than the cell's,
                // because the cell's context is the media item; the path "." then passes that item
                // itself as the command parameter.
                CtrlImg.SetBinding(ImageViewLoading.ClickedCommandProperty, new Binding(path: "BindingContext.ClickedCommand", source: listmedia));
                CtrlImg.SetBinding(ImageViewLoading.ClickedCommandParameterProperty, new Binding(path: "."));
                CtrlImg.SetBinding(ImageViewLoading.LongClickedCommandProperty, new Binding(path: "BindingContext.LongClickedCommand", source: listmedia));
                CtrlImg.SetBinding(ImageViewLoading.LongClickedCommandParameterProperty, new Binding(path: "."));
                return CtrlImg;
            });
        }

        DataTemplate LoadDataTemplate()
        {
            // Return the DataTemplate.
            return new DataTemplate(() =>
            {
                // Three columns (a fixed 50 units, sized to content, then the rest of the width)
                // over two rows: the text on top and a 0.5-high row below for the divider.
                var grid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    ColumnDefinitions = {

                        new ColumnDefinition { Width = new GridLength(50) },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions = {
                        new RowDefinition { Height = GridLength.Auto},
                        new RowDefinition { Height = 0.5}
                    }
                };
                var STTLabel = new Label()
                {
                    // Center it
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.Red,
                };
                STTLabel.SetBinding(Label.TextProperty, new Binding("STT"));
                // This is added without a position, so it lands in column 0, row 0.
                grid.Children.Add(STTLabel);
                var NgayKhaoSatLabel = new Label()
                {
                    // Center it
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.Blue,
                };
                // The date shows as a two-digit day and month followed by a four-digit year,
                // separated by slashes.
                NgayKhaoSatLabel.SetBinding(Label.TextProperty, new Binding(path: "NgayKiemTra", stringFormat: "{0:dd/MM/yyyy}"));
                grid.Children.Add(NgayKhaoSatLabel, 1, 0);


                var ContentLabel = new Label()
                {
                    // Center it
                    HorizontalOptions = LayoutOptions.Center,
                };
                ContentLabel.SetBinding(Label.TextProperty, new Binding("NoiDung")); 
                grid.Children.Add(ContentLabel, 2, 0);
                // The arguments are left 0, right 3, top 1 and bottom 2, so the gray line fills
                // all three columns of the second row and separates consecutive entries.
                grid.Children.Add(new BoxView { Color = Color.Gray }, 0, 3, 1, 2);
                return grid;
            });
        }
        #endregion
    }
}
