/*
 * Platform effect that turns taps and long presses into the tapped and long-tap commands stored on
 * the element through the shared TappedAndLongTappedEffect properties. OnAttached hooks Click and
 * LongClick handlers on the native control, or on the container when there is no control.
 * OnDetached removes them, choosing the view by the same rule. The _attached flag stops either
 * method from running twice in a row. Each handler reads the command and its parameter from the
 * element when the event fires, so later changes apply without reattaching.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AppDashBoard.Droid.Effects;
using Android.Views;




[assembly: ExportEffect(typeof(TappedAndLongTappedEffect), "TappedAndLongTappedEffect")]
namespace AppDashBoard.Droid.Effects
{
    public class TappedAndLongTappedEffect : PlatformEffect
    {
        #region Constructors

        #endregion
        #region Fields

        /// <summary>
        /// True while handlers are subscribed; without it a second attach would subscribe again and
        /// run each command twice per event.
        /// </summary>
        bool _attached = false;

        #endregion
        #region Methods

        /// <summary>
        /// Invóked for Initialize the effect
        /// </summary>
        public static void Initialize()
        {}

        protected override void OnAttached()
        {
            if (!_attached)
            {
                if (Control != null)
                {
                    Control.Clickable = true;
                    Control.Click += Control_Click;
                    Control.LongClickable = true;
                    Control.LongClick += Control_LongClick;
                }
                else
                {
                    Container.Clickable = true;
                    Container.Click += Control_Click;
                    Container.LongClickable = true;
                    Container.LongClick += Control_LongClick;
                }
                _attached = true;
            }
        }

        private void Control_LongClick(object sender, Android.Views.View.LongClickEventArgs e)
        {
            System.Console.WriteLine("Invoking long click command");
            var command = AppDashBoard.Effects.TappedAndLongTappedEffect.GetCommand(Element);
            // A null command is skipped; CanExecute is not consulted before Execute.
            command?.Execute(AppDashBoard.Effects.TappedAndLongTappedEffect.GetCommandParameter(Element));
        }

        private void Control_Click(object sender, EventArgs args)
        {
            System.Console.WriteLine("Invoking long click command");
            var command = AppDashBoard.Effects.TappedAndLongTappedEffect.GetTappedCommand(Element);
            if (command != null)
            {
                command.Execute(AppDashBoard.Effects.TappedAndLongTappedEffect.GetTappedCommandParameter(Element));
            }
        }

        protected override void OnDetached()
        {
            if (_attached)
            {
                if (Control != null)
                {
                    // Clickable and LongClickable stay true after detaching; only the handlers are
                    // removed.
                    Control.Clickable = true;
                    Control.Click -= Control_Click;
                    Control.LongClickable = true;
                    Control.LongClick -= Control_LongClick;
                }
                else
                {
                    Container.Clickable = true;
                    Container.Click -= Control_Click;
                    Container.LongClickable = true;
                    Container.LongClick -= Control_LongClick;
                }
                _attached = false;
            }
        }

        #endregion
    }
}
