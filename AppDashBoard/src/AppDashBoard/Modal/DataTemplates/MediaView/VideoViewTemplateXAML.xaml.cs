/*
 * Grid for items whose LoaiFile is "2"; tapping it opens a FullscreenVideo page modally.
 */
using AppDashBoard.Extensions.MediaView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Modal.DataTemplates.MediaView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoViewTemplateXAML : Grid
    {
        public VideoViewTemplateXAML()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The tap parameter is used as the video URL, and a null parameter is passed on as null.
        /// The push is not awaited and runs without animation.
        /// </summary>
        private void VideoPlay_Tapped(object sender, System.EventArgs e)
        {
            // Truyen vao URL video
            FullscreenVideo fullscreenVideo = new FullscreenVideo(((TappedEventArgs)e).Parameter?.ToString());

            // Navigation diag
            Navigation.PushModalAsync(fullscreenVideo, false);
        }
    }
}
