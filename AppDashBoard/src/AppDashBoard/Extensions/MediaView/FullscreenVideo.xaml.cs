/*
 * Plays the video at the given path on a full-screen page, closes the modal page when the done
 * button is clicked, and stops playback whenever the page leaves the screen.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions.MediaView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FullscreenVideo : ContentPage
    {
        public FullscreenVideo(string path)
        {
            InitializeComponent();
            this.videoPlayer.Source = path;
        }
        
        void DoneButtonClicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stopping here covers every way off the page, including back navigation, not only the
            // done button.
            this.videoPlayer.Stop();
        }
    }
}
