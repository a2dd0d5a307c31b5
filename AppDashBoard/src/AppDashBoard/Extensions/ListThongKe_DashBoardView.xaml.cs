/*
 * A Xamarin.Forms content view that shows a title and three counters (QuaHan, ConHan, KhongHan),
 * each in its own frame. Counts arrive as strings through bindable properties, and their
 * property-changed callbacks copy them into labels and recolor them: gray text for "0", otherwise
 * white text on a colored frame. Two boolean properties show or hide the QuaHan and KhongHan
 * frames. Tapping a frame with a nonzero count first stamps a code into LoaiTK when
 * TappedCommandParam is a VANBANDEN_ThongKe_App_Model, then runs the matching command with that
 * parameter.
 */
using AppDashBoard.Models.ChiDao;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListThongKe_DashBoardView : ContentView
    {
        public ListThongKe_DashBoardView()
        {
            InitializeComponent();

        }

        #region isKhongHan

        /// <summary>
        /// Defaults to true, so the KhongHan frame shows unless a binding sets false. The callback
        /// runs only when the value changes, so the default itself never touches fm_KhongHan.
        /// </summary>
        public static BindableProperty isKhongHanProperty =
     BindableProperty.Create(nameof(isKhongHan), typeof(bool), typeof(ListThongKe_DashBoardView), true, BindingMode.TwoWay, propertyChanged: isKhongHanPropertyChanged);
        public bool isKhongHan
        {
            get
            {
                return (bool)GetValue(isKhongHanProperty);
            }
            set
            {
                SetValue(isKhongHanProperty, value);
            }
        }

        /// <summary>
        /// Maps the new boolean straight onto fm_KhongHan.IsVisible; other frames are untouched.
        /// </summary>
        private static void isKhongHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ListThongKe_DashBoardView;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.fm_KhongHan.IsVisible = (bool)newValue;
                }

            }
        }

        #endregion
        #region isQuaHan

        public static BindableProperty isQuaHanProperty =
     BindableProperty.Create(nameof(isQuaHan), typeof(bool), typeof(ListThongKe_DashBoardView), true, BindingMode.TwoWay, propertyChanged: isQuaHanPropertyChanged);
        public bool isQuaHan
        {
            get
            {
                return (bool)GetValue(isQuaHanProperty);
            }
            set
            {
                SetValue(isQuaHanProperty, value);
            }
        }

        /// <summary>
        /// Same pattern as isKhongHan, but drives fm_QuaHan.IsVisible.
        /// </summary>
        private static void isQuaHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ListThongKe_DashBoardView;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.fm_QuaHan.IsVisible = (bool)newValue;
                }

            }
        }

        #endregion
        #region Title

        public static BindableProperty TitleProperty =
     BindableProperty.Create(nameof(Title), typeof(string), typeof(ListThongKe_DashBoardView), null, BindingMode.TwoWay, propertyChanged: TitlePropertyChanged);
        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        /// <summary>
        /// A null title is skipped, so lb_Title keeps its previous text rather than being cleared.
        /// </summary>
        private static void TitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ListThongKe_DashBoardView;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.lb_Title.Text = newValue?.ToString();
                }

            }
        }

        #endregion

        #region intQuaHan

        /// <summary>
        /// The default "0" does not fire the callback, so lb_intQuaHan shows whatever the XAML
        /// gives it until a different value is bound.
        /// </summary>
        public static BindableProperty intQuaHanProperty =
     BindableProperty.Create(nameof(intQuaHan), typeof(string), typeof(ListThongKe_DashBoardView), "0", BindingMode.TwoWay, propertyChanged: intQuaHanPropertyChanged);
        public string intQuaHan
        {
            get
            {
                return (string)GetValue(intQuaHanProperty);
            }
            set
            {
                SetValue(intQuaHanProperty, value);
            }
        }

        /// <summary>
        /// Any object is accepted and shown through ToString(). Only the exact string "0" counts as
        /// zero; "00" or " 0" takes the colored branch.
        /// </summary>
        private static void intQuaHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ListThongKe_DashBoardView;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.lb_intQuaHan.Text = newValue.ToString();

                    // The zero branch resets only the text color, not the frame background. So
                    // after "5" then "0", fm_QuaHan stays red with gray text.
                    if (newValue.ToString() == "0")
                    {
                        control.lb_intQuaHan.TextColor = Color.Gray;
                    }
                    else
                    {
                        // A nonzero overdue count gets a red frame with white text for contrast.
                        control.fm_QuaHan.BackgroundColor = Color.Red;
                        control.lb_intQuaHan.TextColor = Color.White;
                    }
                }

            }
        }

        #endregion

        #region intConHan

        public static BindableProperty intConHanProperty =
     BindableProperty.Create(nameof(intConHan), typeof(string), typeof(ListThongKe_DashBoardView), "0", BindingMode.TwoWay, propertyChanged: intConHanPropertyChanged);
        public string intConHan
        {
            get
            {
                return (string)GetValue(intConHanProperty);
            }
            set
            {
                SetValue(intConHanProperty, value);
            }
        }

        /// <summary>
        /// Mirrors intQuaHan for lb_intConHan and fm_ConHan, using a blue background when nonzero.
        /// </summary>
        private static void intConHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ListThongKe_DashBoardView;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.lb_intConHan.Text = newValue.ToString();
                    // As with the other counters, returning to "0" leaves any blue background set
                    // earlier in place.
                    if (newValue.ToString() == "0")
                    {
                        control.lb_intConHan.TextColor = Color.Gray;
                    }
                    else
                    {
                        control.lb_intConHan.TextColor = Color.White;
                        control.fm_ConHan.BackgroundColor = Color.Blue;
                    }

                }

            }
        }

        #endregion

        #region intKhongHan

        public static BindableProperty intKhongHanProperty =
     BindableProperty.Create(nameof(intKhongHan), typeof(string), typeof(ListThongKe_DashBoardView), "0", BindingMode.TwoWay, propertyChanged: intKhongHanPropertyChanged);
        public string intKhongHan
        {
            get
            {
                return (string)GetValue(intKhongHanProperty);
            }
            set
            {
                SetValue(intKhongHanProperty, value);
            }
        }

        /// <summary>
        /// Mirrors intQuaHan for lb_intKhongHan and fm_KhongHan.
        /// </summary>
        private static void intKhongHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ListThongKe_DashBoardView;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.lb_intKhongHan.Text = newValue.ToString();
                    if (newValue.ToString() == "0")
                    {
                        control.lb_intKhongHan.TextColor = Color.Gray;
                    }
                    else
                    {
                        // Nonzero uses CornflowerBlue, which separates this frame from the blue
                        // ConHan frame.
                        control.fm_KhongHan.BackgroundColor = Color.CornflowerBlue;
                        control.lb_intKhongHan.TextColor = Color.White;
                    }

                }

            }
        }

        #endregion

        #region Binding Command
        /* ConHan Command */
        public ICommand ConHan_Tapped
        {
            get { return (ICommand)GetValue(ConHan_TappedProperty); }
            set { SetValue(ConHan_TappedProperty, value); }
        }
        /// <summary>
        /// No default command is set, so tapping does nothing until a command is bound; the
        /// handlers use ?. for that reason.
        /// </summary>
        public static readonly BindableProperty ConHan_TappedProperty = BindableProperty.Create(
            "ConHan_Tapped", typeof(ICommand), typeof(ListThongKe_DashBoardView), default(ICommand));

        /* KhongHan Command */
        public ICommand KhongHan_Tapped
        {
            get { return (ICommand)GetValue(KhongHan_TappedProperty); }
            set { SetValue(KhongHan_TappedProperty, value); }
        }
        public static readonly BindableProperty KhongHan_TappedProperty = BindableProperty.Create(
            "KhongHan_Tapped", typeof(ICommand), typeof(ListThongKe_DashBoardView), default(ICommand));
        /* QuaHan Command */
        public ICommand QuaHan_Tapped
        {
            get { return (ICommand)GetValue(QuaHan_TappedProperty); }
            set { SetValue(QuaHan_TappedProperty, value); }
        }
        public static readonly BindableProperty QuaHan_TappedProperty = BindableProperty.Create(
            "QuaHan_Tapped", typeof(ICommand), typeof(ListThongKe_DashBoardView), default(ICommand));

        /*  Command param */
        public object TappedCommandParam
        {
            // One parameter object is shared by all three commands. The tap handlers write LoaiTK
            // onto this same instance, so the object keeps the code from the most recent tap.
            get { return GetValue(TappedCommandParamProperty); }
            set { SetValue(TappedCommandParamProperty, value); }
        }

        /// <summary>
        /// The TappedCommandParam property.
        /// </summary>
        public static readonly BindableProperty TappedCommandParamProperty = BindableProperty.Create<ListThongKe_DashBoardView, object>(w => w.TappedCommandParam, default(object));

        #endregion

        #region Sự Kiện


        /// <summary>
        /// The gate reads the label text, not intQuaHan. The two match only after the callback has
        /// run, so an unchanged default leaves the XAML text in charge.
        /// </summary>
        private void fm_QuaHan_tapped(object sender, EventArgs e)
        {
            if (lb_intQuaHan.Text == "0")
            {
                return;
            }
            // The parameter is changed in place before Execute, so the bound command and anything
            // else holding this model see LoaiTK = "QH". A parameter of any other type passes
            // through unchanged.
            if (TappedCommandParam is VANBANDEN_ThongKe_App_Model ob)
            {
                ob.LoaiTK = "QH";
            }
            // Execute is called without checking CanExecute.
            QuaHan_Tapped?.Execute(TappedCommandParam);
        }

        /// <summary>
        /// Same flow as the QuaHan handler: skip when lb_intConHan reads "0", tag the model with
        /// "CH", then run ConHan_Tapped.
        /// </summary>
        private void fm_ConHan_tapped(object sender, EventArgs e)
        {
            if (lb_intConHan.Text == "0")
            {
                return;
            }
            if (TappedCommandParam is VANBANDEN_ThongKe_App_Model ob)
            {
                ob.LoaiTK = "CH";
            }
            ConHan_Tapped?.Execute(TappedCommandParam);
        }

        /// <summary>
        /// Same flow again for the KhongHan frame, gated on lb_intKhongHan.
        /// </summary>
        private void fm_KhongHan_tapped(object sender, EventArgs e)
        {
            if (lb_intKhongHan.Text == "0")
            {
                return;
            }
            // "KH" marks this tap; because the model is shared, it overwrites any "QH" or "CH"
            // left by an earlier tap.
            if (TappedCommandParam is VANBANDEN_ThongKe_App_Model ob)
            {
                ob.LoaiTK = "KH";
            }

            KhongHan_Tapped?.Execute(TappedCommandParam);
        }
        #endregion
    }
}
