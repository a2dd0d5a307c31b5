/*
 * Builds the visual for one step of a process as a two-column Xamarin.Forms grid wrapped in a
 * ViewCell. The narrow left column draws a timeline: a vertical line with a bullet image on top.
 * The right column stacks four labels, each pairing a bold fixed caption with a value bound to the
 * cell's BindingContext. No state is kept between calls, so each call returns a new, independent
 * cell.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppDashBoard.Views.Dashboard.KhieuNaiToCao
{
	public partial class KhieuNaiToCao_DetailView : ContentPage
	{
		private sealed class StepItemTemplate
		{
			internal object LoadDataTemplate()
			{
				// Row 0 takes the step's text. Row 1 is a fixed 5-unit strip that the line also
				// fills, so the line runs on to the cell's bottom edge.
				Grid _grid = new Grid()
				{
					RowSpacing = 10,
					ColumnSpacing = 0,
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
						new RowDefinition { Height = new GridLength(5, GridUnitType.Absolute) },
					},
					ColumnDefinitions =
					{
						new ColumnDefinition() { Width = new GridLength(30, GridUnitType.Absolute)},
						new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
					}
				};

				StackLayout stackLayout = new StackLayout()
				{
					Margin = new Thickness() { Left = 10, Right = 10 }
				};
				// The stack has no row set, so it sits in row 0, to the right of the 30-unit
				// timeline column.
				Grid.SetColumn(stackLayout, 1);
				//configSheetStackLayout
				#region configSheetStackLayout
				#region ten buoc
				var label1 = new Label();
				var formattedString1 = new FormattedString();
				// The "SpanBold", "SpanNormal", "ColorBlue" and "ColorRed" resources must exist in
				// the application resources with these types, or building the cell fails.
				formattedString1.Spans.Add(new Span { Text = "Tên bước: ", Style = (Style)Application.Current.Resources["SpanBold"] });
				var span1 = new Span { Style = (Style)Application.Current.Resources["SpanNormal"], };
				// The path is resolved against the cell's BindingContext, so the bound item needs
				// a TenBuoc property.
				span1.SetBinding(Span.TextProperty, new Binding { Path = "TenBuoc" });
				formattedString1.Spans.Add(span1);
				label1.SetValue(Label.FormattedTextProperty, formattedString1);
				stackLayout.Children.Add(label1);
				#endregion

				#region ngay nhan
				var label2 = new Label();
				var formattedString2 = new FormattedString();
				formattedString2.Spans.Add(new Span { Text = "Ngày nhận: ", Style = (Style)Application.Current.Resources["SpanBold"] });
				var span2 = new Span { TextColor = (Color)Application.Current.Resources["ColorBlue"], Style = (Style)Application.Current.Resources["SpanNormal"] };
				// StringFormat renders a date such as 5 March 2024 as "05/03/2024".
				span2.SetBinding(Span.TextProperty, new Binding { Path = "NgayNhan", StringFormat = "{0:dd/MM/yyyy}" });
				formattedString2.Spans.Add(span2);
				label2.SetValue(Label.FormattedTextProperty, formattedString2);
				stackLayout.Children.Add(label2);
				#endregion

				#region ngay xu ly
				var label3 = new Label();
				var formattedString3 = new FormattedString();
				formattedString3.Spans.Add(new Span { Text = "Ngày xử lý: ", Style = (Style)Application.Current.Resources["SpanBold"] });
				var span3 = new Span { TextColor = (Color)Application.Current.Resources["ColorRed"], Style = (Style)Application.Current.Resources["SpanNormal"] };
				span3.SetBinding(Span.TextProperty, new Binding { Path = "NgayXuLy", StringFormat = "{0:dd/MM/yyyy}" });
				formattedString3.Spans.Add(span3);
				label3.SetValue(Label.FormattedTextProperty, formattedString3);
				stackLayout.Children.Add(label3);
				#endregion

				#region Nguoi xu ly
				var label4 = new Label();
				var formattedString4 = new FormattedString();
				formattedString4.Spans.Add(new Span { Text = "Người xử lý: ", Style = (Style)Application.Current.Resources["SpanBold"] });
				var span4 = new Span { TextColor = (Color)Application.Current.Resources["ColorBlue"], Style = (Style)Application.Current.Resources["SpanNormal"] };
				span4.SetBinding(Span.TextProperty, new Binding { Path = "NguoiXuLy" });
				formattedString4.Spans.Add(span4);
				label4.SetValue(Label.FormattedTextProperty, formattedString4);
				stackLayout.Children.Add(label4);
				#endregion
				#endregion
				_grid.Children.Add(stackLayout);

				#region line divide
				var boxView = new BoxView()
				{
					BackgroundColor = Color.FromRgb(228, 182, 195),
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Fill,
					WidthRequest = 3
				};
				// Spanning both rows lets the 3-unit line cover the full cell height, including
				// the 5-unit strip.
				Grid.SetRowSpan(boxView, 2);
				Grid.SetColumn(boxView, 0);

				_grid.Children.Add(boxView);

				// The image is also in column 0, row 0, and is added after the line, so it draws
				// over the line's top.
				var indicator = new Image()
				{
					VerticalOptions = LayoutOptions.StartAndExpand,
					Source = ImageSource.FromFile("Bullet.png")
				};
				Grid.SetColumn(indicator, 0);
				_grid.Children.Add(indicator);
				#endregion

				return new ViewCell { View = _grid };
			}
		}
	}

}
