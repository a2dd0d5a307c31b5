/*
 * Builds, in code, a timeline-style list cell for one processing-history entry. Labels bind to the
 * bound item's nguoiXuLy, lastUpdDate, noiDungXuLy and tenLoaiXuLy, and each label's visibility
 * goes through CheckNullConverter. Attachments in Lst_FileDinhKem are expanded into nested rows by
 * CreateFileDinhKemCell. Bold label prefixes take their style from FindStaticStyle, which checks
 * the page's resources before the application's.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using System.IO;
using AppDashBoard.Models;
using Xamarin.Forms.Internals;
using AppDashBoard.Services;
using AppDashBoard.Controls;
using AppDashBoard.Converters;
using AppDashBoard.Effects;
using FFImageLoading.Forms;
using Xamarin.Essentials;

using PanCardView;
using FFImageLoading.Transformations;

namespace AppDashBoard.Views.Dashboard.VanBan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChiTietVanBan_ChiDaoView : ContentPage
	{
		/// <summary>
		/// The return type is object so the method can serve as a DataTemplate factory; each call
		/// builds a new view tree, so no two items share controls.
		/// </summary>
		private object CreateChiDaoCell()
		{
			var grid = new Grid
			{
				ColumnSpacing = 0,
				RowSpacing = 10
			};
			// Column 0 is a fixed 30 wide and holds the vertical line and the bullet; column 1
			// takes the remaining width for the text.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			// This 5-high row is empty; the line spans it, so the line continues into the gap
			// below the text.
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

			var content = new StackLayout
			{
				Spacing = 2,
				Margin = new Thickness(10, 0)
			};
			Grid.SetColumn(content, 1);

			// Người xử lý
			var nguoiXuLyLabel = new Label();
			nguoiXuLyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("nguoiXuLy", converter: new CheckNullConverter()));
			var nguoiXuLyText = new FormattedString();
			// If no SpanBold style is found, FindStaticStyle returns null and the prefix is drawn
			// unstyled.
			nguoiXuLyText.Spans.Add(new Span { Text = "Người xử lý: ", Style = FindStaticStyle("SpanBold") });
			var nguoiXuLySpan = new Span();
			nguoiXuLySpan.SetBinding(Span.TextProperty, new Binding("nguoiXuLy"));
			// A dynamic resource keeps following ColorBlue if that resource is replaced later.
			nguoiXuLySpan.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
			nguoiXuLyText.Spans.Add(nguoiXuLySpan);
			var loaiXuLySpan = new Span();
			// The format adds a separator, so a tenLoaiXuLy of "X" shows as " - X" right after the
			// handler's name.
			loaiXuLySpan.SetBinding(Span.TextProperty, new Binding("tenLoaiXuLy", stringFormat: " - {0}"));
			loaiXuLySpan.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
			nguoiXuLyText.Spans.Add(loaiXuLySpan);
			nguoiXuLyLabel.FormattedText = nguoiXuLyText;
			nguoiXuLyLabel.Effects.Add(new TappedAndLongTappedEffect());
			content.Children.Add(nguoiXuLyLabel);

			// Ngày xử lý
			var ngayXuLyLabel = new Label();
			ngayXuLyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("lastUpdDate", converter: new CheckNullConverter()));
			var ngayXuLyText = new FormattedString();
			ngayXuLyText.Spans.Add(new Span { Text = "Ngày xử lý: ", Style = FindStaticStyle("SpanBold") });
			var ngayXuLySpan = new Span { TextColor = Color.Red };
			// The space after the colon is part of the custom format, so the date text begins with
			// a space.
			ngayXuLySpan.SetBinding(Span.TextProperty, new Binding("lastUpdDate", stringFormat: "{0: dd/MM/yyyy}"));
			ngayXuLyText.Spans.Add(ngayXuLySpan);
			ngayXuLyLabel.FormattedText = ngayXuLyText;
			ngayXuLyLabel.Effects.Add(new TappedAndLongTappedEffect());
			content.Children.Add(ngayXuLyLabel);

			// Nội dung xử lý
			var noiDungLabel = new Label();
			// Visibility follows noiDungXuLy, so this line shows only when the content itself is
			// present.
			noiDungLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("noiDungXuLy", converter: new CheckNullConverter()));
			var noiDungText = new FormattedString();
			noiDungText.Spans.Add(new Span { Text = "Nội dung xử lý: ", Style = FindStaticStyle("SpanBold") });
			var noiDungSpan = new Span();
			noiDungSpan.SetBinding(Span.TextProperty, new Binding("noiDungXuLy"));
			noiDungSpan.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
			noiDungText.Spans.Add(noiDungSpan);
			var noiDungLoaiSpan = new Span();
			noiDungLoaiSpan.SetBinding(Span.TextProperty, new Binding("tenLoaiXuLy", stringFormat: " - {0}"));
			noiDungText.Spans.Add(noiDungLoaiSpan);
			noiDungLabel.FormattedText = noiDungText;
			noiDungLabel.Effects.Add(new TappedAndLongTappedEffect());
			content.Children.Add(noiDungLabel);

			// File đính kèm
			var listFile = new StackLayout
			{
				StyleId = "ListFile",
				Margin = new Thickness(10),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex("#EEEEEE")
			};
			Grid.SetRow(listFile, 4);
			// BindableLayout adds one child per element of Lst_FileDinhKem, each built by
			// CreateFileDinhKemCell.
			listFile.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Lst_FileDinhKem"));
			BindableLayout.SetItemTemplate(listFile, new DataTemplate(CreateFileDinhKemCell));
			content.Children.Add(listFile);

			grid.Children.Add(content);

			var line = new BoxView
			{
				BackgroundColor = Color.FromRgb(228, 182, 195),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Fill,
				WidthRequest = 3
			};
			// Spanning both rows lets the line run the full height of the cell, so consecutive
			// cells form a continuous timeline.
			Grid.SetRowSpan(line, 2);
			Grid.SetColumn(line, 0);
			grid.Children.Add(line);

			var bullet = new Image
			{
				VerticalOptions = LayoutOptions.StartAndExpand,
				Source = ImageSource.FromFile("Bullet.png")
			};
			// The bullet shares column 0 with the line and is added after it, so it is drawn on
			// top.
			Grid.SetColumn(bullet, 0);
			grid.Children.Add(bullet);

			return new ViewCell { View = grid };
		}

		/// <summary>
		/// Page-level resources take priority; a key missing from both dictionaries, or holding
		/// something other than a Style, yields null.
		/// </summary>
		private Style FindStaticStyle(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value as Style;
			// Application.Current is checked first because it can be null, and its Resources are
			// read only after that check.
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value as Style;
			return null;
		}
	}
}
