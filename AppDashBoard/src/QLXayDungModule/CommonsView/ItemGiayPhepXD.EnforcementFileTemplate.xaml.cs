/*
 * Builds in code a DataTemplate that renders each item of a file list as an indented two-column
 * row: a green download icon and the item's displayed file name. Tapping the row raises
 * XemFileTHQuyetDinh_Tapped with the item as command parameter.
 */
using QLXayDungModule.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ItemGiayPhepXD : ContentView
	{
		public ItemGiayPhepXD()
		{
			InitializeComponent();
		}

		private DataTemplate CreateFileTHQuyetDinhTemplate()
		{
			// The factory method runs once for each item view the template creates, so every row
			// gets its own grid, labels and gesture.
			return new DataTemplate(LoadFileTHQuyetDinhItem);
		}

		private object LoadFileTHQuyetDinhItem()
		{
			var grid = new Grid
			{
				Margin = new Thickness(40, 0, 0, 0)
			};

			var tapGesture = new TapGestureRecognizer();
			tapGesture.Tapped += XemFileTHQuyetDinh_Tapped;
			// Binding "." makes the row's own data item the gesture's CommandParameter.
			tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			grid.GestureRecognizers.Add(tapGesture);

			// The fixed 20-unit column holds the icon; the star column takes the remaining width
			// for the name.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var iconLabel = new Label
			{
				Text = "cloud_download",
				FontFamily = FindStaticResource("MaterialIcons") as string,
				TextColor = Color.Green,
				VerticalOptions = LayoutOptions.Center
			};
			grid.Children.Add(iconLabel);

			var fileNameLabel = new Label
			{
				TextColor = Color.Green,
				FontAttributes = FontAttributes.Italic
			};
			Grid.SetColumn(fileNameLabel, 1);
			// The converter turns the whole bound item into the text shown.
			fileNameLabel.SetBinding(Label.TextProperty, new Binding(".", converter: new GetFileNameConverter()));
			grid.Children.Add(fileNameLabel);

			return grid;
		}

		/// <summary>
		/// Looks in this view's resources first, then the application's, and returns null if
		/// neither has the key.
		/// </summary>
		private object FindStaticResource(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}
