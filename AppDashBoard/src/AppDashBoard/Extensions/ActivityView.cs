/*
 * Puts a bindable boolean flag on a content view, so bindings or styles can set whether an
 * activity is running; it defaults to false.
 */
using Xamarin.Forms;

namespace AppDashBoard.Extensions
{
    public class ActivityView : ContentView
    {
        #region Properties

        public static readonly BindableProperty IsRunningActivityProperty =
                BindableProperty.Create(nameof(IsRunningActivity),
                                        typeof(bool),
                                        typeof(ActivityView),
                                        false);

        public bool IsRunningActivity
        {
            // Reads from the bindable property store rather than a field, so bound values take
            // effect.
            get => (bool)GetValue(IsRunningActivityProperty);
            set => SetValue(IsRunningActivityProperty, value);
        }



        #endregion
    }
}
