/*
 * Wraps content so that a tap can play a short press animation, run a bound command and raise an
 * event. The constructor attaches a single tap recognizer. On each tap, the view first starts a
 * shrink-and-restore scale animation if IsAnimation is true. It then executes Command with
 * CommandParameter and raises TappedView, passing CommandParameter as the sender rather than the
 * view itself.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.Extensions
{
    public class TappedViewAnimation : ContentView
    {
        public event EventHandler TappedView;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public bool IsAnimation
        {
            get { return (bool)GetValue(IsAnimationProperty); }
            set { SetValue(IsAnimationProperty, value); }
        }

        /// <summary>
        /// Scale reached at the midpoint of the press animation: 0.9 shrinks the view to 90% of its
        /// size before it returns to 1.
        /// </summary>
        double animScale = 0.9;
        /// <summary>
        /// Total animation length in milliseconds, split evenly between the halves: 125 ms scaling
        /// down, then 125 ms scaling up.
        /// </summary>
        uint animTime = 250;

        public TappedViewAnimation()
        {
            InitView();
        }

        void InitView()
        {
            var tapped = new TapGestureRecognizer();
            tapped.Tapped += (s, e) =>
            {
                if (IsAnimation)
                {
                    //Scale the Element
                    AnimationView();
                }

                // The animation is started but not awaited, so the command and the event run while
                // the view is still scaling.
                Command?.Execute(CommandParameter);
                TappedView?.Invoke(CommandParameter, new EventArgs());
            };
            GestureRecognizers.Add(tapped);
        }

        void AnimationView()
        {
            var parentAnimation = new Animation();
            var scaleDown = new Animation(v => Scale = v, 1, animScale);
            var scaleUp = new Animation(v => Scale = v, animScale, 1);
            parentAnimation.Add(0f, 0.5f, scaleDown);
            parentAnimation.Add(0.5f, 1f, scaleUp);
            // Updates run every 16 ms across animTime. The two child animations fill the first and
            // second halves of that time.
            parentAnimation.Commit(this, "TappedViewAnimation", 16, animTime, null, null, null);
        }

        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(TappedViewAnimation), null, BindingMode.TwoWay);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(TappedViewAnimation), null, BindingMode.TwoWay);
        /// <summary>
        /// Defaults to true, so the press animation plays unless a binding or setter turns it off.
        /// </summary>
        public static readonly BindableProperty IsAnimationProperty = BindableProperty.Create("IsAnimation", typeof(bool), typeof(TappedViewAnimation), true, BindingMode.TwoWay);
    }
}
