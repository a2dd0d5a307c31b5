using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyHoSo
{
    /// <summary>
    /// Xử lý hồ sơ
    /// trang chuyển
    /// </summary>

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChuyenPAHSView : ContentPage
    {
        /// <summary>
        /// Sets no BindingContext, so the toolbar command and picker bindings rely on a context
        /// assigned elsewhere.
        /// </summary>
        public ChuyenPAHSView()
        {
            // Must run first, because it builds the XAML-declared toolbar, picker and editor.
            InitializeComponent();
        }
    }
}
