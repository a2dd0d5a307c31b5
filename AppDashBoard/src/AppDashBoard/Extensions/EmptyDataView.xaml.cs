/*
 * A reusable Xamarin.Forms content view for the empty-data case, exposing a message text, a show
 * flag and a refresh command as bindable properties so a hosting page can bind them. The
 * constructor loads the XAML layout compiled at build time.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmptyDataView : ContentView
    {
        public static readonly BindableProperty RefreshCommandProperty =
            BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(EmptyDataView));

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(EmptyDataView));

        /// <summary>
        /// Registered with a default of false, so IsShow reads false until a binding or caller sets
        /// it.
        /// </summary>
        public static readonly BindableProperty IsShowProperty =
            BindableProperty.Create(nameof(IsShow), typeof(bool), typeof(EmptyDataView),false);

        public bool IsShow
        {
            // The wrappers only call GetValue and SetValue, so bindings and direct assignments
            // share one stored value; the casts rely on the types registered above.
            get { return (bool)GetValue(IsShowProperty); }
            set { SetValue(IsShowProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ICommand RefreshCommand
        {
            get { return (ICommand)GetValue(RefreshCommandProperty); }
            set { SetValue(RefreshCommandProperty, value); }
        }

        public EmptyDataView()
        {
            // Builds the elements declared in the XAML; named children exist only after this call.
            InitializeComponent();
        }
    }
}
