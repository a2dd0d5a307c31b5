// Stand-in for PanCardView.CardsView and PanCardView.CarouselView (CardsView package): a view that
// shows the item at SelectedIndex of ItemsSource, made from ItemTemplate (a DataTemplateSelector is
// asked for the item's template) with the item as its BindingContext, or the item itself when it is
// a View and there is no template. With no finger to swipe, the shown card changes when SelectedIndex
// or the items change.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace PanCardView
{
    public class CardsView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CardsView), null,
                propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView), null,
                propertyChanged: (b, o, n) => ((CardsView)b).ShowSelected());

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CardsView)b).ShowSelected());

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (CardsView)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= view.OnItemsChanged;
            if (newValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += view.OnItemsChanged;
            view.ShowSelected();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => ShowSelected();

        private void ShowSelected()
        {
            object item = null;
            var found = false;
            if (ItemsSource != null && SelectedIndex >= 0)
            {
                var i = 0;
                foreach (var candidate in ItemsSource)
                {
                    if (i++ == SelectedIndex)
                    {
                        item = candidate;
                        found = true;
                        break;
                    }
                }
            }
            Content = found ? CreateView(item) : null;
        }

        private View CreateView(object item)
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            if (template == null)
                return item as View;
            var content = template.CreateContent();
            var view = content is ViewCell cell ? cell.View : content as View;
            if (view != null)
                view.BindingContext = item;
            return view;
        }
    }

    /// <summary>
    /// CarouselView here is only a plain CardsView with no members of its own, unlike the package,
    /// where it gets its own pan processors and lays the cards out side by side.
    /// </summary>
    public class CarouselView : CardsView
    {
    }
}
