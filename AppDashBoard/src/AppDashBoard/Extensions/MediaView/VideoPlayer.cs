/*
 * Declares a cross-platform video view: three bindable properties describe what to play and how,
 * and Play, Pause and Stop only raise the matching event. Whoever subscribes to those events does
 * the actual playback.
 */
using System;
using Xamarin.Forms;

namespace AppDashBoard.Extensions.MediaView
{
    /// <summary>
    /// A video view: Source is the video's path or link; the platform renderer plays it (at once
    /// when AutoPlay) and answers Play/Pause/Stop through the *Requested events.
    /// </summary>
    public class VideoPlayer : View
    {
        /// <summary>
        /// Raised by Play, Pause and Stop respectively; with no subscriber each call does nothing.
        /// </summary>
        public event EventHandler PlayRequested;
        public event EventHandler PauseRequested;
        public event EventHandler StopRequested;

        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(VideoPlayer), null);
        /// <summary>
        /// Both AutoPlay and AreTransportControlsEnabled default to true, so a player with only
        /// Source set starts on its own and shows controls.
        /// </summary>
        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(VideoPlayer), true);
        public static readonly BindableProperty AreTransportControlsEnabledProperty =
            BindableProperty.Create(nameof(AreTransportControlsEnabled), typeof(bool), typeof(VideoPlayer), true);

        public string Source { get => (string)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public bool AutoPlay { get => (bool)GetValue(AutoPlayProperty); set => SetValue(AutoPlayProperty, value); }
        public bool AreTransportControlsEnabled { get => (bool)GetValue(AreTransportControlsEnabledProperty); set => SetValue(AreTransportControlsEnabledProperty, value); }

        public void Play() => PlayRequested?.Invoke(this, EventArgs.Empty);
        public void Pause() => PauseRequested?.Invoke(this, EventArgs.Empty);
        public void Stop() => StopRequested?.Invoke(this, EventArgs.Empty);
    }
}
