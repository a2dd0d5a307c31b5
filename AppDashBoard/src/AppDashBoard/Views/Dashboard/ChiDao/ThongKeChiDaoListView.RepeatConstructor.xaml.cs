/*
 * Code-behind for a statistics list page that drives loading through its view model and builds
 * attachment rows in code. Each time the page appears, it casts its BindingContext to
 * ThongKeChiDaoListViewModel and calls OnLoad. Resource lookups check the page's resources first,
 * then the application's. The attachment-row template shows an icon, a divider and an underlined
 * file name bound to FileName. Tapping the file name runs a command taken from the list's binding
 * context, with the tapped item as its parameter.
 */
using AppDashBoard.Resources.Strings;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using ShareXayDung.Services;
using ShareXayDung.Models;
using ShareControl;
using AppDashBoard.Controllers;
using AppDashBoard.ViewModels;
using AppDashBoard.ViewModels.ThongKe;

namespace AppDashBoard.Views.Dashboard.ChiDao
{
    [XamlCompilation(XamlCompilationOptions.Compile)] 
    public partial class ThongKeChiDaoListView : ContentPage
    {
        public ThongKeChiDaoListView()
        {
            InitializeComponent();
        }
		/// <summary>
		/// This runs on every appearance, not just when the page is first created, so OnLoad is
		/// called again when the user returns to the page.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
            var contextView = this.BindingContext as ThongKeChiDaoListViewModel;
            contextView.OnLoad();
		}

        /// <summary>
        /// Page resources take precedence over application resources. The method returns null when
        /// neither has the key, so callers use as-casts or type checks on the result.
        /// </summary>
        private object FindPageResource(string key)
        {
            object value;
            if (this.Resources != null && this.Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private object CreateTinDinhKemTemplate()
        {
            var grid = new Grid
            {
                Margin = new Thickness(10, 0, 0, 0)
            };
            // The three columns are a fixed 30-unit icon slot, an auto-width column sized by the
            // 1-unit divider, and the remaining width for the file name.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var icon = new Label
            {
                Text = "attach_file",
                FontFamily = FindPageResource("MaterialIcons") as string,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 24
            };
            var iconColor = FindPageResource("ColorPrimary");
            // The color is applied only when the resource is a Color. A missing key leaves the
            // label's default text color.
            if (iconColor is Color)
                icon.TextColor = (Color)iconColor;
            grid.Children.Add(icon);

            var divider = new BoxView
            {
                WidthRequest = 1,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#DDDDDD")
            };
            Grid.SetColumn(divider, 1);
            grid.Children.Add(divider);

            var fileName = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Style = FindPageResource("LabelNormal") as Style,
                TextDecorations = TextDecorations.Underline,
                FontAttributes = FontAttributes.Italic
            };
            Grid.SetColumn(fileName, 2);
            fileName.SetBinding(Label.TextProperty, new Binding("FileName"));

            var tap = new TapGestureRecognizer();
            // The row's own binding context is the attachment item, so the command is reached
            // through the list's BindingContext. The next binding passes the item itself as the
            // command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: list));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            fileName.GestureRecognizers.Add(tap);
            grid.Children.Add(fileName);

            return grid;
        }
	}
}
