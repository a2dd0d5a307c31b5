/*
 * Defines a reusable menu-row view whose icon text, name, detail, tap command and command
 * parameter are bindable properties. Each property is stored in the Xamarin.Forms
 * bindable-property system rather than a field, so a parent page can set or bind it in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XuLyViPhamMain_MenuItem : ContentView
    {
        public string TextIconMaterial
        {
            get { return (string)GetValue(TextIconMaterialProperty); }
            set { SetValue(TextIconMaterialProperty, value); }
        }
        /// <summary>
        /// Registered with a null default and OneWay mode, so values flow from the binding source
        /// into the view but are not written back. The other four properties follow the same
        /// pattern.
        /// </summary>
        public static readonly BindableProperty TextIconMaterialProperty =
            BindableProperty.Create(nameof(TextIconMaterial), typeof(string), typeof(XuLyViPhamMain_MenuItem), null, BindingMode.OneWay);


        public string TextNameMenu
        {
            get { return (string)GetValue(TextNameMenuProperty); }
            set { SetValue(TextNameMenuProperty, value); }
        }
        public static readonly BindableProperty TextNameMenuProperty =
            BindableProperty.Create(nameof(TextNameMenu), typeof(string), typeof(XuLyViPhamMain_MenuItem), null, BindingMode.OneWay);

        public string TextDetail
        {
            get { return (string)GetValue(TextDetailProperty); }
            set { SetValue(TextDetailProperty, value); }
        }
        public static readonly BindableProperty TextDetailProperty =
            BindableProperty.Create(nameof(TextDetail), typeof(string), typeof(XuLyViPhamMain_MenuItem), null, BindingMode.OneWay);


        /// <summary>
        /// Typed as the general ICommand interface, so any command implementation can be bound.
        /// </summary>
        public System.Windows.Input.ICommand TapMenuCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(TapMenuCommandProperty); }
            set { SetValue(TapMenuCommandProperty, value); }
        }
        public static readonly BindableProperty TapMenuCommandProperty =
            BindableProperty.Create(nameof(TapMenuCommand), typeof(System.Windows.Input.ICommand), typeof(XuLyViPhamMain_MenuItem), null, BindingMode.OneWay);


        /// <summary>
        /// Stored as a string, so a bound parameter is text.
        /// </summary>
        public string TapMenuParameter
        {
            get { return (string)GetValue(TapMenuParameterProperty); }
            set { SetValue(TapMenuParameterProperty, value); }
        }
        public static readonly BindableProperty TapMenuParameterProperty =
            BindableProperty.Create(nameof(TapMenuParameter), typeof(string), typeof(XuLyViPhamMain_MenuItem), null, BindingMode.OneWay);


        public XuLyViPhamMain_MenuItem()
        {
            // Loads the XAML layout, which is compiled ahead of time because of the
            // XamlCompilation attribute.
            InitializeComponent();
        }

    }
}
