/*
 * Code-behind for a search page that slides a filter frame up from the bottom of its container and
 * back down. A toggle flag picks the direction; a tap gesture always closes it, and the view
 * model's ShowModelRight event hides both views at once without animation. The view model comes
 * from BindingContext when the page appears, and its handler is removed when the page disappears.
 */
namespace AppDashBoard.Views.Chats
{
	using System;
	using Xamarin.Forms;
	using AppDashBoard.ViewModels.Chats;
	using AppDashBoard.Controls;

	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class ChatLichSuView : SearchPage
	{
		private bool isShowFilter;
		ChatLichSuViewModel viewModel;
		public ChatLichSuView()
		{
			InitializeComponent();
		}

		void GoOptionMenu(object sender, EventArgs e)
		{
			stackContainFilter.IsVisible = false;
			frameThuTuc.IsVisible = false;

		}

		void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
		{
			isShowFilter = false;
			OnAnimationViewFilterState();
		}

		/// <summary>
		/// Showing snaps the frame to 100 units above the container's bottom, reveals the
		/// container, then slides the frame to zero. Hiding slides first and hides both views
		/// after.
		/// </summary>
		async void OnAnimationViewFilterState(uint timeHidden = 500)
		{
			var heightScreen = this.stackContainFilter.Height;

			if (isShowFilter)
			{
				frameThuTuc.IsVisible = true;
				await this.frameThuTuc.TranslateTo(0, (heightScreen - 100), 0);
				stackContainFilter.IsVisible = true;
				await this.frameThuTuc.TranslateTo(0, 0, timeHidden, Easing.SinIn);
			}
			else
			{
				await this.frameThuTuc.TranslateTo(0, (heightScreen - 100), timeHidden, Easing.SinOut);

				stackContainFilter.IsVisible = false;
				frameThuTuc.IsVisible = false;
			}
		}

		void ImageButton_Clicked(object sender, System.EventArgs e)
		{
			isShowFilter = !isShowFilter;
			OnAnimationViewFilterState();
			viewModel.IsModelRight = false;
		}
		void ClosedModal(object sender, System.EventArgs e)
		{
			viewModel.IsModelRight = false;
		}


		/// <summary>
		/// Each appearance resets both views to hidden. The subscription here pairs with the
		/// removal in OnDisappearing, so repeated visits don't stack handlers.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			viewModel = this.BindingContext as ChatLichSuViewModel;
			stackContainFilter.IsVisible = false;
			frameThuTuc.IsVisible = false;
			if (viewModel != null)
				viewModel.ShowModelRight += GoOptionMenu;
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			if (viewModel != null)
				viewModel.ShowModelRight -= GoOptionMenu;
		}
	}
}
