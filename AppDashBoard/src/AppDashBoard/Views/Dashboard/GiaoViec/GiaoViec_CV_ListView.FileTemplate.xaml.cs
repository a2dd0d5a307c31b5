/*
 * Builds the view for one attachment row: an icon beside the attachment's name, where tapping the
 * name runs a command from the list's binding context.
 */
namespace AppDashBoard.Views.Dashboard.GiaoViec
{
  using global::Xamarin.Forms;

  public partial class GiaoViec_CV_ListView : ContentPage
  {
    private View CreateAttachmentItemView()
    {
      var grid = new Grid
      {
        Margin = new Thickness(10, 0, 0, 0)
      };
      grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
      grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

      // Looks in the page's resources first and then the application's. If neither has the key,
      // iconFont stays null and so does FontFamily.
      object iconFont;
      if (!Resources.TryGetValue("MaterialIcons", out iconFont) && Application.Current != null)
      {
        Application.Current.Resources.TryGetValue("MaterialIcons", out iconFont);
      }

      var icon = new Label
      {
        Text = "attach_file",
        TextColor = Color.Gray,
        FontSize = 18,
        VerticalOptions = LayoutOptions.Center,
        FontFamily = iconFont as string
      };
      grid.Children.Add(icon);

      var nameLabel = new Label();
      Grid.SetColumn(nameLabel, 1);
      nameLabel.SetBinding(Label.TextProperty, "name");

      var tap = new TapGestureRecognizer();
      // The command is read from listGiaoViec's binding context rather than the row's, while "."
      // passes the row's own item as the parameter.
      tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
      tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
      nameLabel.GestureRecognizers.Add(tap);
      grid.Children.Add(nameLabel);

      return grid;
    }
  }
}
