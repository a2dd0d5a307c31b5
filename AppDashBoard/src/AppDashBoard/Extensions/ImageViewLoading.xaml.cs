/*
 * A reusable Xamarin.Forms content view that exposes bindable settings for an image source, a text
 * value, a loading flag and a progress bar with an integer value, plus separate tap and long-press
 * commands that each have their own parameter. Every setting is stored through the
 * BindableProperty system, so bindings and styles can set it and the wrapper properties read it
 * back. Two event handlers turn click and long-click events into calls on the bound commands.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageViewLoading : ContentView {
        /// <summary>
        /// Each registration here pairs a property name with its value type and a default; OneWay
        /// means a binding only pushes values from the source into this control.
        /// </summary>
        public static readonly BindableProperty ImageViewSourceProperty = BindableProperty.Create("ImageViewSource",
            typeof(ImageSource),
            typeof(ImageViewLoading),
            default(ImageSource),
            BindingMode.OneWay);

        public static readonly BindableProperty TenImageProperty = BindableProperty.Create("TenImage",
            typeof(string),
            typeof(ImageViewLoading),
            default(string),
            BindingMode.OneWay);

        public static readonly BindableProperty IsUseProgressBarProperty = BindableProperty.Create("IsUseProgressBar",
            typeof(bool),
            typeof(ImageViewLoading),
            false,
            BindingMode.OneWay);

        /// <summary>
        /// Unlike the other properties, this one is TwoWay, so a value set on the control also
        /// flows back to the bound source. The default of 0 matches the int type.
        /// </summary>
        public static readonly BindableProperty ProgressCunrentProperty = BindableProperty.Create("ProgressCunrent",
            typeof(int),
            typeof(ImageViewLoading),
            0,BindingMode.TwoWay
            ,propertyChanged:ProgressCunrentPropertyChanged
            );

        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create("IsLoading",
            typeof(bool),
            typeof(ImageViewLoading),
            false,
            BindingMode.OneWay);

        /// <summary>
        /// Both command properties default to null, which leaves the matching gesture with no
        /// effect until a command is bound.
        /// </summary>
        public static readonly BindableProperty ClickedCommandProperty = BindableProperty.Create("ClickedCommand",
            typeof(System.Windows.Input.ICommand),
            typeof(ImageViewLoading),
            null,
            BindingMode.OneWay);

        public static readonly BindableProperty LongClickedCommandProperty = BindableProperty.Create("LongClickedCommand",
            typeof(System.Windows.Input.ICommand),
            typeof(ImageViewLoading),
            null,
            BindingMode.OneWay);

        public static readonly BindableProperty ClickedCommandParameterProperty = BindableProperty.Create("ClickedCommandParameter",
            typeof(object),
            typeof(ImageViewLoading),
            null,
            BindingMode.OneWay);

        public static readonly BindableProperty LongClickedCommandParameterProperty = BindableProperty.Create("LongClickedCommandParameter",
            typeof(object),
            typeof(ImageViewLoading),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// The wrapper properties only forward to GetValue and SetValue, so bindings and code see
        /// the same stored value.
        /// </summary>
        public System.Windows.Input.ICommand ClickedCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(ClickedCommandProperty); }
            set { SetValue(ClickedCommandProperty, value); }
        }

        public System.Windows.Input.ICommand LongClickedCommand {
            get { return (System.Windows.Input.ICommand)GetValue(LongClickedCommandProperty); }
            set { SetValue(LongClickedCommandProperty, value); }
        }

        public object ClickedCommandParameter
        {
            get { return GetValue(ClickedCommandParameterProperty); }
            set { SetValue(ClickedCommandParameterProperty, value); }
        }

        public object LongClickedCommandParameter {
            get { return GetValue(LongClickedCommandParameterProperty); }
            set { SetValue(LongClickedCommandParameterProperty, value); }
        }

        public ImageSource ImageViewSource {
            get { return (ImageSource)GetValue(ImageViewSourceProperty); }
            set { SetValue(ImageViewSourceProperty, value); }
        }

        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        public bool IsUseProgressBar {
            get { return (bool)GetValue(IsUseProgressBarProperty); }
            set { SetValue(IsUseProgressBarProperty,value ); }
        }

        /// <summary>
        /// The cast to int cannot meet null, because the property is registered as int with a
        /// default of 0.
        /// </summary>
        public int ProgressCunrent {
            get { return  (int)GetValue(ProgressCunrentProperty); }
            set { SetValue(ProgressCunrentProperty, value); }
        }

        public string TenImage {
            get { return (string)GetValue(TenImageProperty); }
            set { SetValue(TenImageProperty, value); }
        }

        /// <summary>
        /// InitializeComponent builds the visual tree declared in the XAML, so child elements do
        /// not exist before this call.
        /// </summary>
        public ImageViewLoading() {
            InitializeComponent();
        }

        private static void ProgressCunrentPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            if (bindable is ImageViewLoading ) { 
            }
        }

        private void View_ClickEvent(object sender, EventArgs e) {
            // When no command is bound, the null-conditional call makes a tap do nothing. Execute
            // is called without first checking CanExecute.
            ClickedCommand?.Execute(ClickedCommandParameter);
        }

        private void View_LongClickEvent(object sender, EventArgs e) {
            // This handler works like the click handler but passes its own parameter, so a tap and
            // a long press can send different values.
            LongClickedCommand?.Execute(LongClickedCommandParameter);
        }
    }
}
