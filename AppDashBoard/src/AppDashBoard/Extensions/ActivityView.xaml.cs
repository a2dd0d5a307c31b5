/*
 * Wraps an activity element in a reusable view and exposes IsRunningActivity, a bindable bool
 * whose every change is pushed onto that element's IsRunning.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityView : ContentView
    {
        public ActivityView()
        {
            // Must run before IsRunningActivity changes, because both the setter and the change
            // callback dereference activity.
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to false, binds two-way, and mirrors changes onto the indicator.
        /// </summary>
        public static readonly BindableProperty IsRunningActivityProperty = BindableProperty.Create(nameof(IsRunningActivity),
        typeof(bool), typeof(ActivityView), false, propertyChanged: (bindable, oldValue, newValue) => ((ActivityView)bindable).activity.IsRunning = (bool)newValue, defaultBindingMode: BindingMode.TwoWay);
        public bool IsRunningActivity
        {
            set
            {
                SetValue(IsRunningActivityProperty, value);
                // Bindings set the value through SetValue without calling this setter, so the
                // callback covers that path and this line repeats its write.
                activity.IsRunning = value;
            }
            get => ((bool)GetValue(IsRunningActivityProperty));
        }
    }
}
