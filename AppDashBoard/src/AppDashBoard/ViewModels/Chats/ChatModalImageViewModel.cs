/*
 * Shows one chat image full screen. OnNavigationAsync stores the "myUrl" parameter in UrlImage,
 * and ShareImage passes that same address on, under the same key, to the page that shares it to a
 * chat.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using NugetNavigation;
using NugetNavigation.Mvvm;

namespace AppDashBoard.ViewModels.Chats
{
    /// <summary>
    /// One image full screen (ChatModalImageView): the address comes as "myUrl"; ShareImage hands it
    /// to the share-to-a-chat screen.
    /// </summary>
    public class ChatModalImageViewModel : ViewModelBase
    {
        public ChatModalImageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        private string _urlImage;
        public string UrlImage
        {
            get => _urlImage;
            set => SetProperty(ref _urlImage, value);
        }

        public Command ShareImage => new Command(async () =>
        {
            var p = new NavigationParameters();
            p.Add("myUrl", UrlImage);
            await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(p);
        });

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Without the key, UrlImage keeps its earlier value. A null parameter value sets it to
            // null.
            if (parameters.ContainsKey("myUrl"))
                UrlImage = parameters["myUrl"]?.ToString();
            return base.OnNavigationAsync(parameters, navigationType);
        }
    }
}
