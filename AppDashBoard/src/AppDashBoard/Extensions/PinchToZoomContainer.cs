/*
 * Wraps one Content view and changes only its Scale and Translation on pinch and pan gestures,
 * leaving layout untouched. Four fields carry state between gesture events: the scale reached so
 * far, the scale when the current pinch began, and the translation saved at the end of the last
 * pinch or pan, which the next gesture starts from. Translation is clamped between zero and minus
 * the extra size the zoom adds, so the scaled content is not pulled inside its unscaled edges.
 */
using System;
using Xamarin.Forms;

namespace AppDashBoard.Extensions
{
    /// <summary>
    /// Holds one view (an image) that a pinch scales (1x to 4x) about the pinch point and a pan moves
    /// while zoomed in.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        private double currentScale = 1;
        private double startScale = 1;
        private double xOffset;
        private double yOffset;

        public PinchToZoomContainer()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(pan);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
                return;
            switch (e.Status)
            {
                case GestureStatus.Started:
                    startScale = Content.Scale;
                    // Anchoring at the top-left makes Scale grow right and down, so translation
                    // alone positions the zoomed content.
                    Content.AnchorX = 0;
                    Content.AnchorY = 0;
                    break;
                case GestureStatus.Running:
                    // The scale change of each update is added, weighted by startScale: at
                    // startScale 1 a step of 1.1 adds 0.1, at startScale 2 it adds 0.2.
                    currentScale += (e.Scale - 1) * startScale;
                    // Clamped to the 1x–4x range, e.g. 4.3 becomes 4 and 0.8 becomes 1.
                    currentScale = Math.Max(1, Math.Min(currentScale, 4));
                    double renderedX = Content.X + xOffset;
                    double deltaX = renderedX / Width;
                    double deltaWidth = Width / (Content.Width * startScale);
                    // ScaleOrigin is a fraction of the container; this converts it to a fraction
                    // of the content's width at startScale.
                    double originX = (e.ScaleOrigin.X - deltaX) * deltaWidth;
                    double renderedY = Content.Y + yOffset;
                    double deltaY = renderedY / Height;
                    double deltaHeight = Height / (Content.Height * startScale);
                    double originY = (e.ScaleOrigin.Y - deltaY) * deltaHeight;
                    // Shifts the content so the pinch point stays under the fingers as the scale
                    // moves from startScale to currentScale.
                    double targetX = xOffset - (originX * Content.Width) * (currentScale - startScale);
                    double targetY = yOffset - (originY * Content.Height) * (currentScale - startScale);
                    // For a content width of 300 at scale 2, TranslationX is held between -300 and
                    // 0.
                    Content.TranslationX = Math.Min(0, Math.Max(targetX, -Content.Width * (currentScale - 1)));
                    Content.TranslationY = Math.Min(0, Math.Max(targetY, -Content.Height * (currentScale - 1)));
                    Content.Scale = currentScale;
                    break;
                case GestureStatus.Completed:
                    // Saved so the next pan or pinch continues from where this one left the
                    // content.
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // Panning is ignored at 1x, since there is nothing outside the view to move to.
            if (Content == null || Content.Scale <= 1)
                return;
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // TotalX is cumulative since the pan started, so it is added to the saved
                    // offset rather than to the current translation.
                    Content.TranslationX = Math.Min(0, Math.Max(xOffset + e.TotalX, -Content.Width * (Content.Scale - 1)));
                    Content.TranslationY = Math.Min(0, Math.Max(yOffset + e.TotalY, -Content.Height * (Content.Scale - 1)));
                    break;
                case GestureStatus.Completed:
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }
    }
}
