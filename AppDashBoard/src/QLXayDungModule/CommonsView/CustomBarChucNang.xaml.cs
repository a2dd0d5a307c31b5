#pragma warning disable 1591

namespace QLXayDungModule.CommonsView {
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CustomBarChucNang : Xamarin.Forms.ContentView {

        public CustomBarChucNang()
        {
            // The change callbacks below write to fields such as imgXuLy and spanText_1, which
            // this call assigns. Values from XAML or bindings can only reach those elements after
            // it has run.
            InitializeComponent();
        }

        /// <summary>
        /// Visibility follows the flag. The callback fires only when the value changes, so while
        /// IsXuLy stays at its default of false the icon keeps whatever visibility the XAML gives
        /// it.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty IsXuLyProperty = Xamarin.Forms.BindableProperty.Create("IsXuLy", typeof(bool), typeof(QLXayDungModule.CommonsView.CustomBarChucNang), false, Xamarin.Forms.BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((QLXayDungModule.CommonsView.CustomBarChucNang)bindable).imgXuLy.IsVisible = (bool)newValue;
        });

        /// <summary>
        /// Works the same way as IsXuLy, but for the map icon.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty IsMapProperty = Xamarin.Forms.BindableProperty.Create("IsMap", typeof(bool), typeof(QLXayDungModule.CommonsView.CustomBarChucNang), false, Xamarin.Forms.BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((QLXayDungModule.CommonsView.CustomBarChucNang)bindable).imgMap.IsVisible = (bool)newValue;
        });

        public static Xamarin.Forms.BindableProperty Text_1Property = Xamarin.Forms.BindableProperty.Create("Text_1", typeof(string), typeof(QLXayDungModule.CommonsView.CustomBarChucNang), default(string), Xamarin.Forms.BindingMode.TwoWay, propertyChanged: Text_1PropertyChanged);
        /// <summary>
        /// A null value clears the first span; any other value is shown in its ToString form.
        /// </summary>
        private static void Text_1PropertyChanged(Xamarin.Forms.BindableObject bindable, object oldValue, object newValue)
        {
            var view = (QLXayDungModule.CommonsView.CustomBarChucNang)bindable;
            if (view != null && newValue != null)
            {
                view.spanText_1.Text = newValue.ToString();
            }
            else
            {
                view.spanText_1.Text = null;
            }
        }

        public static Xamarin.Forms.BindableProperty Text_2Property = Xamarin.Forms.BindableProperty.Create("Text_2", typeof(string), typeof(QLXayDungModule.CommonsView.CustomBarChucNang), default(string), Xamarin.Forms.BindingMode.TwoWay, propertyChanged: Text_2PropertyChanged);
        private static void Text_2PropertyChanged(Xamarin.Forms.BindableObject bindable, object oldValue, object newValue)
        {
            var view = (QLXayDungModule.CommonsView.CustomBarChucNang)bindable;
            // Null or empty text clears the span, so no bare "()" is shown. Any other value is
            // wrapped with a leading space, so "5" becomes " (5)" and sits right after the first
            // span.
            if (view != null && newValue != null && (string)newValue != "")
            {
                view.spanText_2.Text = " (" + newValue.ToString() + ")";
            }
            else
            {
                view.spanText_2.Text = null;
            }
        }

        /// <summary>
        /// OneWay binding, so the color flows only from the source into frameView's background.
        /// </summary>
        public static Xamarin.Forms.BindableProperty BackgroundColorFrameProperty = Xamarin.Forms.BindableProperty.Create("BackgroundColorFrame", typeof(Xamarin.Forms.Color), typeof(QLXayDungModule.CommonsView.CustomBarChucNang), Xamarin.Forms.Color.Default, Xamarin.Forms.BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((QLXayDungModule.CommonsView.CustomBarChucNang)bindable).frameView.BackgroundColor = (Xamarin.Forms.Color)newValue;
        });

        /// <summary>
        /// Any non-null command makes the chat icon visible. Setting the command back to null
        /// returns early and leaves the icon as it was.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty TappedChatProperty = Xamarin.Forms.BindableProperty.Create("TappedChat", typeof(System.Windows.Input.ICommand), typeof(QLXayDungModule.CommonsView.CustomBarChucNang), null, Xamarin.Forms.BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            if (newValue == null)
            {
                return;
            }
            ((QLXayDungModule.CommonsView.CustomBarChucNang)bindable).imgChat.IsVisible = (true);
        });

        /// <summary>
        /// Same as TappedChat, but for the detail icon.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty TappedChiTietProperty = Xamarin.Forms.BindableProperty.Create("TappedChiTiet", typeof(System.Windows.Input.ICommand), typeof(QLXayDungModule.CommonsView.CustomBarChucNang), null, Xamarin.Forms.BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            if (newValue == null)
            {
                return;
            }
            ((QLXayDungModule.CommonsView.CustomBarChucNang)bindable).imgChiTiet.IsVisible = (true);
        });

        /// <summary>
        /// One shared value, passed to every command and used as the sender of
        /// TappedXuLyEventHandler.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty TappedCommandParamProperty = Xamarin.Forms.BindableProperty.Create("TappedCommandParam", typeof(object), typeof(QLXayDungModule.CommonsView.CustomBarChucNang), null, Xamarin.Forms.BindingMode.OneWay);

        /// <summary>
        /// There is no change callback, so the map icon's visibility comes only from IsMap, not
        /// from whether this command is set.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty GoMapCommandProperty = Xamarin.Forms.BindableProperty.Create("GoMapCommand", typeof(System.Windows.Input.ICommand), typeof(QLXayDungModule.CommonsView.CustomBarChucNang), null, Xamarin.Forms.BindingMode.OneWay, propertyChanged: null);

        /// <summary>
        /// Also has no callback; the processing icon's visibility comes from IsXuLy.
        /// </summary>
        public static Xamarin.Forms.BindableProperty XuLyCommandProperty = Xamarin.Forms.BindableProperty.Create("XuLyCommand", typeof(System.Windows.Input.ICommand), typeof(QLXayDungModule.CommonsView.CustomBarChucNang), null, Xamarin.Forms.BindingMode.TwoWay);

        public object TappedCommandParam
        {
            get => GetValue(TappedCommandParamProperty);
            set => SetValue(TappedCommandParamProperty, value);
        }

        public Xamarin.Forms.Color BackgroundColorFrame
        {
            get => (Xamarin.Forms.Color)GetValue(BackgroundColorFrameProperty);
            set => SetValue(BackgroundColorFrameProperty, value);
        }

        public System.Windows.Input.ICommand TappedChat
        {
            get => (System.Windows.Input.ICommand)GetValue(TappedChatProperty);
            set => SetValue(TappedChatProperty, value);
        }

        public System.Windows.Input.ICommand TappedChiTiet
        {
            get => (System.Windows.Input.ICommand)GetValue(TappedChiTietProperty);
            set => SetValue(TappedChiTietProperty, value);
        }

        public System.Windows.Input.ICommand GoMapCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(GoMapCommandProperty);
            set => SetValue(GoMapCommandProperty, value);
        }

        public string Text_1
        {
            get => (string)GetValue(Text_1Property);
            set => SetValue(Text_1Property, value);
        }

        public string Text_2
        {
            get => (string)GetValue(Text_2Property);
            set => SetValue(Text_2Property, value);
        }

        /// <summary>
        /// Does nothing when no command is bound. CanExecute is not checked before Execute.
        /// </summary>
        void GoChat_Tapped(object sender, System.EventArgs e)
        {
            if (TappedChat != null)
            {
                TappedChat.Execute(TappedCommandParam);
            }
        }



        /// <summary>
        /// Mirrors the chat handler for the detail icon, using the same shared parameter.
        /// </summary>
        void GoChiTiet_Tapped(object sender, System.EventArgs e)
        {
            if (TappedChiTiet != null)
            {
                TappedChiTiet.Execute(TappedCommandParam);
            }
        }

        /// <summary>
        /// Xu ly
        /// </summary>
        public bool IsXuLy
        {
            get => (bool)GetValue(IsXuLyProperty);
            set => SetValue(IsXuLyProperty, value);
        }

        /// <summary>
        /// Goi ban do
        /// </summary>
        public bool IsMap
        {
            get => (bool)GetValue(IsMapProperty);
            set => SetValue(IsMapProperty, value);
        }

        /// <summary>
        /// Action Xu ly
        /// </summary>
        public System.Windows.Input.ICommand XuLyCommand
        {
            // The getter casts to ICommand, matching the type the property was registered with.
            get => (System.Windows.Input.ICommand)GetValue(XuLyCommandProperty);
            set => SetValue(XuLyCommandProperty, value);
        }

        /// <summary>
        /// The sender argument is TappedCommandParam, not this view, so subscribers get the bound
        /// item directly.
        /// </summary>
        public event System.EventHandler TappedXuLyEventHandler;

        void GoXuLy_Tapped(object sender, System.EventArgs e)
        {
            // The event is raised before the command runs, so subscribers see the tap first. Both
            // the event and the command receive the same parameter.
            TappedXuLyEventHandler?.Invoke(TappedCommandParam, e);
            if (XuLyCommand != null)
            {
                XuLyCommand.Execute(TappedCommandParam);
            }
        }

        /// <summary>
        /// Runs GoMapCommand with the shared parameter; a tap is ignored when no command is bound.
        /// </summary>
        void GoMap_Tapped(object sender, System.EventArgs e)
        {
            if (GoMapCommand != null)
            {
                GoMapCommand.Execute(TappedCommandParam);
            }
        }
    }
}

#pragma warning restore 1591
