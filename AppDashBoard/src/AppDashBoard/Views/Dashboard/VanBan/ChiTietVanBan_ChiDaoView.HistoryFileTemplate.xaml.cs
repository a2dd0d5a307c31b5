/*
 * Builds the row shown for one attachment: a grid with a 30-unit icon column, an auto-width
 * divider column and a star-width file-name column. Styles, fonts and colours are looked up
 * through parentValues, then application resources. The file name binds to TenFile. Tapping it
 * runs the TapTinDinhKiem command from the BindingContext of the element named ListFile, with the
 * tapped item as parameter. parentValues must be assigned before LoadDataTemplate runs, because
 * both lookups enumerate it.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AppDashBoard.Views.Dashboard.VanBan
{
	public partial class ChiTietVanBan_ChiDaoView : ContentPage
	{
		private sealed partial class ChiDaoItemTemplate
		{
			internal sealed class AttachmentItemTemplate
			{
				/// <summary>
				/// Searched in array order by both lookups, so a match in an earlier element
				/// shadows the same key or name in later ones.
				/// </summary>
				internal object[] parentValues;

				internal ChiTietVanBan_ChiDaoView root;

				internal object LoadDataTemplate()
				{
					Grid grid = new Grid();
					NameScope.SetNameScope(grid, new NameScope());
					grid.Margin = new Thickness(10.0, 0.0, 0.0, 0.0);
					grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30.0) });
					grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
					grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

					Label icon = new Label();
					icon.Text = "attach_file";
					icon.FontFamily = (string)(OnPlatform<string>)FindResource("MaterialIcons");
					icon.TextColor = (Color)FindResource("ColorPrimary");
					icon.VerticalOptions = LayoutOptions.CenterAndExpand;
					icon.HorizontalOptions = LayoutOptions.CenterAndExpand;
					icon.FontSize = 24.0;
					grid.Children.Add(icon);

					BoxView divider = new BoxView();
					Grid.SetColumn(divider, 1);
					divider.WidthRequest = 1.0;
					divider.VerticalOptions = LayoutOptions.FillAndExpand;
					divider.BackgroundColor = new Color(0.8666666746139526, 0.8666666746139526, 0.8666666746139526, 1.0);
					grid.Children.Add(divider);

					Label fileName = new Label();
					Grid.SetColumn(fileName, 2);
					fileName.VerticalOptions = LayoutOptions.CenterAndExpand;
					fileName.Style = (Style)FindResource("LabelNormal");
					fileName.TextDecorations = TextDecorations.Underline;
					fileName.FontAttributes = FontAttributes.Italic;
					fileName.SetBinding(Label.TextProperty, "TenFile");

					TapGestureRecognizer tap = new TapGestureRecognizer();
					// ListFile is resolved once, while the template is built, so every tap in this
					// row uses that element's context rather than the row item's own.
					tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: FindByName("ListFile")));
					// Path "." binds the whole row item, not one of its properties, as the command
					// parameter.
					tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
					fileName.GestureRecognizers.Add(tap);
					grid.Children.Add(fileName);

					return grid;
				}

				/// <summary>
				/// Throws KeyNotFoundException when no parent element and no application resource
				/// holds the key.
				/// </summary>
				private object FindResource(string key)
				{
					foreach (object value in parentValues)
					{
						if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object resource))
						{
							return resource;
						}
					}
					if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object appResource))
					{
						return appResource;
					}
					throw new KeyNotFoundException("StaticResource not found for key " + key);
				}

				private object FindByName(string name)
				{
					foreach (object value in parentValues)
					{
						if (value is BindableObject element)
						{
							INameScope scope = NameScope.GetNameScope(element);
							object found = scope?.FindByName(name);
							if (found != null)
							{
								return found;
							}
						}
					}
					// Yields null when no parent scope has the name and root is null or also lacks
					// it.
					return root?.FindByName<object>(name);
				}
			}
		}
	}
}
