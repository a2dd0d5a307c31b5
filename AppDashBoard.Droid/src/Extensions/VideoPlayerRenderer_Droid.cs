/*
 * Renders the shared VideoPlayer element on Android as a VideoView centered inside a
 * RelativeLayout. OnElementChanged builds that native view once, applies the element's
 * transport-control and source settings, and wires the element's play, pause and stop requests to
 * the VideoView. Handlers are detached from an element that is being replaced. Dispose stops
 * playback and disposes the VideoView before the base renderer disposes.
 */
using System;
using Android.Content;
using Android.Media;
using Android.Views;
using Android.Widget;
using AppDashBoard.Droid.Extensions;
using AppDashBoard.Extensions.MediaView;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Uri = Android.Net.Uri;

[assembly: ExportRenderer(typeof(VideoPlayer), typeof(VideoPlayerRenderer_Droid))]
namespace AppDashBoard.Droid.Extensions
{
    public class VideoPlayerRenderer_Droid : ViewRenderer<VideoPlayer, RelativeLayout>
    {
        /// <summary>
        /// Created together with the native control and reused for every later element; each helper
        /// below dereferences it, so they can only run after OnElementChanged has built it.
        /// </summary>
        VideoView videoView;
        MediaController mediaController;
        bool isPrepared;

        public VideoPlayerRenderer_Droid(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<VideoPlayer> args)
        {
            base.OnElementChanged(args);

            if (args.NewElement != null)
            {
                // The native view is built only for the first element; when the renderer is given
                // a new element, the existing VideoView is reconfigured instead of being
                // recreated.
                if (Control == null)
                {
                    videoView = new VideoView(Context);

                    var relativeLayout = new RelativeLayout(Context);
                    relativeLayout.AddView(videoView);

                    // MatchParent in both directions plus CenterInParent make the VideoView fill
                    // the layout and stay centered within it.
                    RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                    layoutParams.AddRule(LayoutRules.CenterInParent);
                    videoView.LayoutParameters = layoutParams;

                    SetNativeControl(relativeLayout);
                }

                // Both calls use the VideoView, so they must come after the block that creates it.
                SetAreTransportControlsEnabled();
                SetSource();

                args.NewElement.PlayRequested += OnPlayRequested;
                args.NewElement.PauseRequested += OnPauseRequested;
                args.NewElement.StopRequested += OnStopRequested;
            }

            // Detaching from the replaced element stops its requests from driving this renderer's
            // VideoView after the swap.
            if (args.OldElement != null)
            {
                args.OldElement.PlayRequested -= OnPlayRequested;
                args.OldElement.PauseRequested -= OnPauseRequested;
                args.OldElement.StopRequested -= OnStopRequested;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (Control != null && videoView != null)
            {
                videoView.StopPlayback();
                videoView.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// When controls are enabled, a new MediaController is attached in both directions. When
        /// they are disabled, the VideoView's controller is removed, and any existing controller is
        /// detached from the player and dropped.
        /// </summary>
        void SetAreTransportControlsEnabled()
        {
            if (Element.AreTransportControlsEnabled)
            {
                mediaController = new MediaController(Context);
                mediaController.SetMediaPlayer(videoView);
                videoView.SetMediaController(mediaController);
            }
            else
            {
                videoView.SetMediaController(null);

                if (mediaController != null)
                {
                    mediaController.SetMediaPlayer(null);
                    mediaController = null;
                }
            }
        }

        void SetSource()
        {
            this.isPrepared = false;
            var prepared = false;
            // A null, empty or all-whitespace source loads nothing and leaves prepared false, so
            // AutoPlay starts nothing.
            if (!string.IsNullOrEmpty(Element?.Source?.Trim()))
            {
                // A trimmed source containing the fixed media-host prefix is parsed into a URI.
                // Every other non-empty source is handed over as a file path.
                if (Element.Source.Trim().Contains("http://media.example/App/website/"))
                {
                    videoView.SetVideoURI(Uri.Parse(Element?.Source?.Trim()));
                    prepared = true;
                }
                else
                {
                    videoView.SetVideoPath(Element?.Source?.Trim());
                    prepared = true;
                }
            }

            if (prepared && Element.AutoPlay)
            {
                videoView.Start();
            }
        }

        void OnPlayRequested(object sender, EventArgs args)
        {
            videoView.Start();
        }

        void OnPauseRequested(object sender, EventArgs args)
        {
            videoView.Pause();
        }

        /// <summary>
        /// StopPlayback releases the player, and Resume then reopens the same video, so a later
        /// play request starts it again from the beginning.
        /// </summary>
        void OnStopRequested(object sender, EventArgs args)
        {
            videoView.StopPlayback();
            videoView.Resume();
        }
    }
}
