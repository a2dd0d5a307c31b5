namespace AppDashBoard.Views.QLVB.XuLyVanBan {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DSVanBan_DXLView : global::Xamarin.Forms.ContentPage {

        public DSVanBan_DXLView() {
            InitializeComponent();
        }
    }
}
