/*
 * A view whose drag state is driven from outside through DragStarted, then OnDragging any number
 * of times, then DragEnded. Each call updates the bindable state and then raises the matching
 * event. IsDragging is true between start and end, and IsInsideRemoveZone holds the value from the
 * last OnDragging call. If a drag ends inside the remove zone, the view is hidden and the zone
 * flag is cleared for the next drag.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{
    /// <summary>
    /// A floating view that the platform renderer lets the user drag (after a touch or a long press,
    /// in DragDirection). The renderer calls DragStarted, OnDragging and DragEnded and sets
    /// RestorePositionCommand; dropping it inside the RemoveSizeButton zone hides it.
    /// </summary>
    public class DraggableViewCustom : ContentView
    {
        /// <summary>
        /// Each event starts with an empty delegate, so the drag methods can raise it without a
        /// null check even when nothing has subscribed.
        /// </summary>
        public event EventHandler DragStart = delegate { };
        public event EventHandler Dragging = delegate { };
        public event EventHandler DragEnd = delegate { };

        public static readonly BindableProperty DragDirectionProperty =
            BindableProperty.Create(nameof(DragDirection), typeof(DragDirectionType), typeof(DraggableViewCustom), DragDirectionType.All);
        public static readonly BindableProperty DragModeProperty =
            BindableProperty.Create(nameof(DragMode), typeof(DragMode), typeof(DraggableViewCustom), DragMode.LongPress);
        public static readonly BindableProperty IsDraggingProperty =
            BindableProperty.Create(nameof(IsDragging), typeof(bool), typeof(DraggableViewCustom), false);
        public static readonly BindableProperty IsInsideRemoveZoneProperty =
            BindableProperty.Create(nameof(IsInsideRemoveZone), typeof(bool), typeof(DraggableViewCustom), false);
        public static readonly BindableProperty RemoveSizeButtonProperty =
            BindableProperty.Create(nameof(RemoveSizeButton), typeof(int), typeof(DraggableViewCustom), 0);
        /// <summary>
        /// OneWayToSource sends a command set on the view out to the bound source, and never from
        /// the source into the view.
        /// </summary>
        public static readonly BindableProperty RestorePositionCommandProperty =
            BindableProperty.Create(nameof(RestorePositionCommand), typeof(ICommand), typeof(DraggableViewCustom), null, BindingMode.OneWayToSource);

        public DragDirectionType DragDirection { get => (DragDirectionType)GetValue(DragDirectionProperty); set => SetValue(DragDirectionProperty, value); }
        public DragMode DragMode { get => (DragMode)GetValue(DragModeProperty); set => SetValue(DragModeProperty, value); }
        public bool IsDragging { get => (bool)GetValue(IsDraggingProperty); set => SetValue(IsDraggingProperty, value); }
        public bool IsInsideRemoveZone { get => (bool)GetValue(IsInsideRemoveZoneProperty); set => SetValue(IsInsideRemoveZoneProperty, value); }
        public int RemoveSizeButton { get => (int)GetValue(RemoveSizeButtonProperty); set => SetValue(RemoveSizeButtonProperty, value); }
        public ICommand RestorePositionCommand { get => (ICommand)GetValue(RestorePositionCommandProperty); set => SetValue(RestorePositionCommandProperty, value); }

        public void DragStarted()
        {
            // The flag is set before the event, so DragStart handlers already see IsDragging as
            // true.
            IsDragging = true;
            DragStart(this, EventArgs.Empty);
        }

        public void OnDragging(bool isInsideRemoveZone)
        {
            // Each call overwrites the flag, so only the position at the last call decides whether
            // DragEnded hides the view.
            IsInsideRemoveZone = isInsideRemoveZone;
            Dragging(this, EventArgs.Empty);
        }

        public void DragEnded()
        {
            IsDragging = false;
            // The zone flag has to be read here, before it is reset below.
            if (IsInsideRemoveZone)
                IsVisible = false;
            // Resetting the flag means a later drag that ends without any OnDragging call does not
            // hide the view.
            IsInsideRemoveZone = false;
            // DragEnd is raised last, so its handlers see IsDragging false, the zone flag cleared
            // and the view already hidden if it was dropped inside the zone.
            DragEnd(this, EventArgs.Empty);
        }
    }
}
