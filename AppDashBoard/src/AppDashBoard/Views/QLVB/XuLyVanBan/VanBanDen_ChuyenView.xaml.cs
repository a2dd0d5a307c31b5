/*
 * Builds the page from its XAML, then shows or hides listmedia2 whenever MessagingCenter delivers
 * a "VisibleDSMedia" or "NullMedia" message whose sender is a string.
 */
namespace AppDashBoard.Views.QLVB.XuLyVanBan {
	
	
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class VanBanDen_ChuyenView : global::Xamarin.Forms.ContentPage {
		
		public VanBanDen_ChuyenView() {
			this.InitializeComponent();
			// The callback ignores the string sender, so every such message shows the list.
			global::Xamarin.Forms.MessagingCenter.Subscribe<string>(this, "VisibleDSMedia", (global::System.Action<string>)((loai) => {
				this.listmedia2.IsVisible = true;
			}
			));
			global::Xamarin.Forms.MessagingCenter.Subscribe<string>(this, "NullMedia", (global::System.Action<string>)((loai) => {
				this.listmedia2.IsVisible = false;
			}
			));
		}
	}
}
