/*
 * Displays a header made of three text labels: a title and two others named QuaHan and ConHan,
 * each set through its own bindable string property. Setting a property in code or through a
 * binding stores the value and fires that property's static change callback. The callback casts
 * the sender back to this view and copies the text into the matching label declared in the XAML.
 * Null values are skipped, so the label keeps its previous text.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class HeaderListView : ContentView
    {
        /// <summary>
        /// Registered under the name "TitleName", so bindings and styles refer to it by that name
        /// even though the field is TitleProperty.
        /// </summary>
        public static BindableProperty TitleProperty =
            BindableProperty.Create("TitleName", typeof(string), typeof(HeaderListView), null, BindingMode.OneWay, null, TitlePropertyChanged);
        /// <summary>
        /// Points to the same property object as TitleProperty, so either field can be passed to
        /// SetValue or used in a binding.
        /// </summary>
        public static BindableProperty TitleNameProperty = TitleProperty;
        public static BindableProperty QuaHanProperty =
            BindableProperty.Create(nameof(QuaHan),
                                    typeof(string),
                                    typeof(HeaderListView),
                                    default(string),
                                    BindingMode.OneWay,
                                    propertyChanged: QuaHanPropertyChanged);
        public static BindableProperty ConHanProperty =
                                    BindableProperty.Create(nameof(ConHan),
                                    typeof(string),
                                    typeof(HeaderListView),
                                    default(string),
                                    BindingMode.OneWay,
                                    propertyChanged: ConHanPropertyChanged);

        public string QuaHan
        {
            get { return (string)GetValue(QuaHanProperty); }
            set { SetValue(QuaHanProperty, value); }
        }
        public string ConHan
        {
            get { return (string)GetValue(ConHanProperty); }
            set { SetValue(ConHanProperty, value); }
        }
        public string TitleName
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Runs on each change of QuaHan, so setting it to "5" makes the quaHan label show "5".
        /// </summary>
        static void QuaHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var label = (HeaderListView)bindable;
            if (label == null) return;
            if (newValue != null)
            {
                label.quaHan.Text = newValue.ToString();
            }
        }
        /// <summary>
        /// Mirrors ConHan into the conHan label in the same way, ignoring null.
        /// </summary>
        static void ConHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var label = (HeaderListView)bindable;
            if (label == null) return;
            if (newValue != null)
            {
                label.conHan.Text = newValue.ToString();
            }
        }
        /// <summary>
        /// Copies TitleName into the title_Name label.
        /// </summary>
        static void TitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var label = (HeaderListView)bindable;
            if (label == null) return;
            if (newValue != null)
            {
                label.title_Name.Text = newValue?.ToString();
            }
        }

        /// <summary>
        /// InitializeComponent creates the labels the callbacks write to, and the null defaults
        /// mean no callback fires before it runs.
        /// </summary>
        public HeaderListView()
        {
            InitializeComponent();
        }
    }
}
