/*
 * Lets the user drag a Forms view around the screen with a finger. A long press or a touch down
 * starts a drag. Moves follow raw screen coordinates and are kept within the screen width and
 * within the height left after the status bar and action bar. On lift, the view snaps to the
 * nearer side edge. The Forms element is told about the drag through DragStarted, OnDragging and
 * DragEnded, and RestorePositionCommand puts the view back where it was when first dragged. The
 * touch handlers share touchedDown, the grip offsets and the start point across events.
 */
using AppDashBoard.CustomRenderers;
using AppDashBoard.Droid.CustomRenderers;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static AndroidX.Core.View.ViewCompat;
using static Android.Views.View;
using AndroidX.Core.View;
using Android.Views.Animations;
using Java.Lang.Reflect;
using MainActivity = AppDashBoard.Droid.MainActivity;
using Object = Android.Views.InputMethods.IInputContentInfo;

[assembly: ExportRenderer(typeof(AppDashBoard.CustomRenderers.DraggableViewCustom), typeof(DraggableViewCustomRenderer))]
namespace AppDashBoard.Droid.CustomRenderers
{
    [System.Obsolete]
    public class DraggableViewCustomRenderer : VisualElementRenderer<Xamarin.Forms.View>
    {
        /// <summary>
        /// True until the first drag records the original position; until then
        /// RestorePositionCommand does nothing.
        /// </summary>
        private bool firstTime = true;
        private float originalX;
        private float originalY;
        /// <summary>
        /// Offset between the finger's raw point and the view's top-left at touch down, so the view
        /// keeps the same grip point while moving.
        /// </summary>
        private float dX;
        private float dY;
        /// <summary>
        /// Screen size in pixels, read on every element change.
        /// </summary>
        private float maxX;
        private float maxY;
        /// <summary>
        /// Usable bottom limit: screen height minus the status bar and the action bar heights.
        /// </summary>
        private float discountedY;

        /// <summary>
        /// A down/up pair that moved at most 20 pixels on each axis counts as a click.
        /// </summary>
        private int CLICK_ACTION_THRESHOLD = 20;
        private float startX;
        private float startY;
        /// <summary>
        /// Set by a long click, or by the first Move after a plain touch down; while false, Move
        /// events do not move the view.
        /// </summary>
        private bool touchedDown = false;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);

            // Unsubscribing from the old element before subscribing for the new one keeps a single
            // LongClick handler.
            if (e.OldElement != null)
            {
                LongClick -= HandleLongClick;
            }
            if (e.NewElement != null)
            {
                LongClick += HandleLongClick;
              
                 
                var draggableRenderer = Element as DraggableViewCustom;

                // The command captures this renderer, so restoring moves this native view back to
                // the X and Y recorded on the first drag.
                draggableRenderer.RestorePositionCommand = new Command(() =>
                {
                    if (!firstTime)
                        {
                        this.SetX(originalX);
                        this.SetY(originalY);
                    }
                });
            }

            var windowManager = Android.Runtime.Extensions.JavaCast<IWindowManager>(Context.GetSystemService(Context.WindowService));
            var display = windowManager.DefaultDisplay;
            var size = new Android.Graphics.Point();
            display.GetSize(size);

            maxX = size.X;
            maxY = size.Y;

            // Example: screen height 1920, status bar 63 and action bar 168 give discountedY =
            // 1920 - 231 = 1689.
            discountedY = maxY - (GetStatusBarHeight() + MainActivity.ActionBarHeight);

        }

        private int GetStatusBarHeight()
        {
            int result = 0;
            // Looks up the platform dimension resource; if it is not found, the id is 0 and the
            // height counts as 0.
            var resourceId = Resources.GetIdentifier("status_bar_height", "dimen", "android");
            if (resourceId > 0)
            {
                result = Resources.GetDimensionPixelSize(resourceId);
            }
            return result;
        }

        private void HandleClick()
        {
        }

        /// <summary>
        /// Records the original position on the first drag, notifies the element, and sets
        /// touchedDown so the next Move events drag right away.
        /// </summary>
        private void HandleLongClick(object sender, LongClickEventArgs e)
        {
            var draggableRenderer = Element as DraggableViewCustom;
            if (firstTime)
            {
                originalX = GetX();
                originalY = GetY();

                firstTime = false;
            }

            draggableRenderer.DragStarted();

            touchedDown = true;
        }


        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var draggableRenderer = Element as DraggableViewCustom;

            base.OnElementPropertyChanged(sender, e);
        }

        protected override void OnVisibilityChanged(global::Android.Views.View changedView, [GeneratedEnum] ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);

        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            float x = e.RawX;
            float y = e.RawY;

            var draggableRenderer = Element as DraggableViewCustom;

            switch (e.Action)
            {
                case MotionEventActions.Down:

                    // If a long click has already started the drag, DragStarted is not raised a
                    // second time.
                    if (!touchedDown)
                    {
                        if (firstTime)
                        {
                            originalX = GetX();
                            originalY = GetY();

                            firstTime = false;
                        }
                        draggableRenderer.DragStarted();
                    }

                    startX = x;
                    startY = y;

                    // Example: finger raw X 500 with view X 420 gives dX 80; when the finger moves
                    // to 600, newX is 520.
                    dX = x - GetX();
                    dY = y - GetY();

                    break;
                case MotionEventActions.Move:
                    if (touchedDown)
                    {
                        var newX = x - dX;
                        // Each axis is checked on its own; a position past a bound is ignored, so
                        // that axis stays at its last value and does not clamp to the edge.
                        if (newX <= maxX - Width && newX >= 0)
                        {
                            this.SetX(newX);
                        }

                        var newY = y - dY;
                        if (newY <= discountedY - Height && newY >= 0)
                        {
                            this.SetY(newY);
                        }

                        bool isInsideRemoveZone = false;

                        int removeSize = draggableRenderer.RemoveSizeButton;
                        // Remove zone: the view overlaps a band removeSize wide on each side of
                        // the screen's horizontal center, and the finger's raw Y is within
                        // removeSize of discountedY. Example: maxX 1080 and removeSize 100 give
                        // the band 440 to 640.
                        if (GetX() <= (maxX / 2) + removeSize && GetX() + Width >= (maxX / 2) - removeSize && y >= discountedY - removeSize)
                        {
                            isInsideRemoveZone = true;
                        }

                        draggableRenderer.OnDragging(isInsideRemoveZone);

                    }
                    else
                    {
                        // After a plain touch down, the first Move only arms dragging; the view
                        // starts following on the next Move.
                        touchedDown = true;
                    }
                    break;
                case MotionEventActions.Up:
                    var endX = e.RawX;
                    var endY = e.RawY;

                    if (IsActionClick(startX, endX, startY, endY))
                    {
                        HandleClick();
                    }

                    // The drop edge comes from the finger's X, not the view's: right of center
                    // snaps the view flush to the right edge, otherwise to X 0.
                    float finalX = x > maxX / 2 ? maxX - Width : 0;

                    var newY2 = y - dY;
                    SetX(finalX);

                    // The vertical drop uses the same bounds as Move; out of range keeps the
                    // current Y.
                    if (newY2 <= discountedY - Height && newY2 >= 0)
                    {
                        this.SetY(newY2);
                    }

                    touchedDown = false;

                    draggableRenderer.DragEnded();


                    break;
                case MotionEventActions.Cancel:
                    // Cancel clears the drag without snapping and without raising DragEnded.
                    touchedDown = false;
                    break;
            }

            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// The comparison is inclusive: a movement of exactly 20 pixels still counts as a click.
        /// </summary>
        private bool IsActionClick(float startX, float endX, float startY, float endY)
        {
            float differenceX = Math.Abs(startX - endX);
            float differenceY = Math.Abs(startY - endY);

            if (!(differenceX > CLICK_ACTION_THRESHOLD) && !(differenceY > CLICK_ACTION_THRESHOLD))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returning true routes every touch to this view's OnTouchEvent instead of its children,
        /// and BringToFront raises the view above its siblings on each touch.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            BringToFront();
            return true;
        }
    }
}
