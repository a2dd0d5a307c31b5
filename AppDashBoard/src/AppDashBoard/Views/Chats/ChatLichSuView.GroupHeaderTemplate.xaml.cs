/*
 * Builds a page with a grouped-list header template made in code. The template gives each group a
 * grey row, 30 units high, with one label. The label shows the group's bound key and its contact
 * count as two spans. Colors and styles come from dynamic resources.
 */
using AppDashBoard.Controls;
using AppDashBoard.Extensions;
using AppDashBoard.MVVM.Model;
using AppDashBoard.ViewModels.Chats;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatLichSuView : SearchPage
    {        
		public ChatLichSuView ()
		{
			// Loads the compiled XAML layout; named XAML elements are unset until this runs.
			InitializeComponent();
           
        }

        // Group header: the group's key followed by the number of contacts in the group.
        private DataTemplate CreateGroupHeaderTemplate()
        {
            // The factory runs for each header, so every group gets fresh views whose bindings
            // resolve against that group object, which must expose Key and DanhBas.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(5),
                    BackgroundColor = Color.FromRgb(227, 227, 227)
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

                var keySpan = new Span();
                keySpan.SetBinding(Span.TextProperty, "Key");
                // Dynamic resources follow later changes to these resource keys instead of copying
                // the values once.
                keySpan.SetDynamicResource(Span.StyleProperty, "SpanBold");
                keySpan.SetDynamicResource(Span.TextColorProperty, "ColorBlue");

                var countSpan = new Span();
                // A group holding 3 contacts gives " (3)", so the header reads as the key followed
                // by "(3)".
                countSpan.SetBinding(Span.TextProperty, "DanhBas.Count", stringFormat: " ({0})");
                countSpan.SetDynamicResource(Span.StyleProperty, "SpanBold");
                countSpan.SetDynamicResource(Span.TextColorProperty, "ColorRed");

                var formattedText = new FormattedString();
                formattedText.Spans.Add(keySpan);
                formattedText.Spans.Add(countSpan);

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FormattedText = formattedText
                };
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            });
        }
	}
}
