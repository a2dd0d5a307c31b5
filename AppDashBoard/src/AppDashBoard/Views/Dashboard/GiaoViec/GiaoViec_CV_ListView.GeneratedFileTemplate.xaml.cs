/*
 * Builds, in code, one list row for a file attachment: a grey paper-clip icon beside the
 * attachment's name, where tapping the name runs a command taken from the page. The row's own
 * values come through bindings to the attachment, while the tap command is bound through root, so
 * root must refer to the page before LoadDataTemplate runs.
 */
using Xamarin.Forms;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
	public partial class GiaoViec_CV_ListView : ContentPage
	{
		private sealed partial class GiaoViecItemTemplate
		{
			internal sealed class FileGiaoViecItemTemplate
			{
				internal object[] parentValues;

				internal GiaoViec_CV_ListView root;

				internal object LoadDataTemplate()
				{
					StackLayout layout = new StackLayout();
					Grid grid = new Grid();
					grid.Margin = new Thickness(10.0, 0.0, 0.0, 0.0);
					// The fixed 14-unit column holds the icon, and the star column gives the name
					// all remaining width.
					grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
					grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

					Label iconLabel = new Label();
					iconLabel.Text = "attach_file";
					iconLabel.TextColor = Color.Gray;
					iconLabel.FontSize = 18;
					iconLabel.VerticalOptions = LayoutOptions.Center;
					// A dynamic resource lets the font follow whatever the MaterialIcons resource
					// resolves to, including later changes.
					iconLabel.SetDynamicResource(Label.FontFamilyProperty, "MaterialIcons");
					// No column is set, so the icon stays in column 0.
					grid.Children.Add(iconLabel);

					Label nameLabel = new Label();
					Grid.SetColumn(nameLabel, 1);
					// Binds against the attachment in the row's BindingContext, so the attachment
					// must expose a "name" property.
					nameLabel.SetBinding(Label.TextProperty, "name");

					TapGestureRecognizer tapGesture = new TapGestureRecognizer();
					// The row's context is the attachment, so the command is read from the page's
					// BindingContext instead; "." passes the attachment itself.
					tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: root));
					tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
					nameLabel.GestureRecognizers.Add(tapGesture);
					grid.Children.Add(nameLabel);

					layout.Children.Add(grid);
					return layout;
				}
			}

			internal sealed partial class FileBaoCaoItemTemplate
			{
				internal object[] parentValues;

				internal GiaoViec_CV_ListView root;
			}
		}
	}
}
