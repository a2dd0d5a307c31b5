// Stand-in for CarouselView.FormsPlugin.Abstractions.CarouselViewControl (CarouselView.FormsPlugin
// package): shows the item at Position of ItemsSource, made from ItemTemplate (a DataTemplateSelector
// is asked for the item's template) with the item as its BindingContext. With no finger to swipe, the
// shown page changes when Position or the items change; IsSwipeEnabled is held.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), null,
                propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl), null,
                propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowPosition());

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowPosition());

        public static readonly BindableProperty IsSwipeEnabledProperty =
            BindableProperty.Create(nameof(IsSwipeEnabled), typeof(bool), typeof(CarouselViewControl), true);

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

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        /// <summary>
        /// Stored but never read: the plugin's control lets the user swipe between pages while this
        /// is true, but here only code that sets Position changes the page shown.
        /// </summary>
        public bool IsSwipeEnabled
        {
            get => (bool)GetValue(IsSwipeEnabledProperty);
            set => SetValue(IsSwipeEnabledProperty, value);
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (CarouselViewControl)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= view.OnItemsChanged;
            if (newValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += view.OnItemsChanged;
            view.ShowPosition();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => ShowPosition();

        private void ShowPosition()
        {
            object item = null;
            var found = false;
            if (ItemsSource != null && Position >= 0)
            {
                var i = 0;
                foreach (var candidate in ItemsSource)
                {
                    if (i++ == Position)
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
}
