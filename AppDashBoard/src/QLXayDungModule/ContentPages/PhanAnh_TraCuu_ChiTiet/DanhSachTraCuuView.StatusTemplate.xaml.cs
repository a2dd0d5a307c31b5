/*
 * Builds in code the item template for a tappable status list, where each item is a tappable
 * wrapper around a bordered frame holding a centred label. A tap sends the item's own data to the
 * page's status-selection command. An IsSelected data trigger swaps the frame and text colours,
 * with colours resolved from resources.
 */
using Xamarin.Forms;
using AppDashBoard.Extensions;

namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
	public partial class DanhSachTraCuuView : ContentPage
	{
		/// <summary>
		/// Each read of this property creates a new template instance.
		/// </summary>
		private DataTemplate TinhTrangItemTemplate => new DataTemplate(CreateTinhTrangItem);

		private View CreateTinhTrangItem()
		{
			var item = new TappedViewAnimation { Padding = new Thickness(3) };
			// The item's own binding context is the data item, so the command is reached through
			// the page element found by that name.
			item.SetBinding(TappedViewAnimation.CommandProperty, new Binding("BindingContext.SelectedTinhTrangCommand", source: this.FindByName<Element>("contentpage")));
			item.SetBinding(TappedViewAnimation.CommandParameterProperty, new Binding("."));

			var frame = new Frame
			{
				BorderColor = (Color)FindResource("ColorGrey"),
				BackgroundColor = Color.White,
				HasShadow = false,
				HeightRequest = 50,
				Padding = new Thickness(2)
			};
			// When the item's IsSelected is true, the frame takes a white border and green fill.
			var frameTrigger = new DataTrigger(typeof(Frame)) { Binding = new Binding("IsSelected"), Value = "True" };
			frameTrigger.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = Color.White });
			frameTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource("ColorGreen") });
			frame.Triggers.Add(frameTrigger);

			var label = new Label
			{
				TextColor = (Color)FindResource("ColorBlack"),
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			label.SetBinding(Label.TextProperty, new Binding("TenTinhTrang"));
			var labelTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("IsSelected"), Value = "True" };
			labelTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
			label.Triggers.Add(labelTrigger);

			frame.Content = label;
			item.Content = frame;
			return item;
		}

		private object FindResource(string key)
		{
			// Page resources are searched before application resources, so a page key overrides an
			// application key of the same name.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			// Returns null when neither dictionary holds the key.
			return null;
		}
	}
}
