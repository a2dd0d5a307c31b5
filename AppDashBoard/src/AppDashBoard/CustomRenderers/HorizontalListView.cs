/*
 * Builds a scrollable strip of views, one per item of ItemsSource, from ItemTemplate. Setting
 * ItemsSource or ItemTemplate, or any change event of an observable ItemsSource, clears the inner
 * StackLayout and rebuilds every item view in Refresh. ListOrientation sets both the stack
 * direction and the scroll direction together. Each built view gets its item as binding context
 * and a tap recognizer that writes SelectedItem and then runs SelectedCommand with that item.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{
    /// <summary>
    /// A scrolling row (or column, by ListOrientation) of views made from ItemTemplate for each
    /// item of ItemsSource. A tap on an item sets SelectedItem and runs SelectedCommand(item).
    /// </summary>
    public class HorizontalListView : ScrollView
    {
        /// <summary>
        /// A new source moves the collection-change subscription from the old value to the new one,
        /// then rebuilds the strip.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(HorizontalListView), null,
                propertyChanged: (b, o, n) => ((HorizontalListView)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));
        /// <summary>
        /// Any new template rebuilds all item views, since existing ones were made from the
        /// previous template.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(HorizontalListView), null,
                propertyChanged: (b, o, n) => ((HorizontalListView)b).Refresh());
        public static readonly BindableProperty ListOrientationProperty =
            BindableProperty.Create(nameof(ListOrientation), typeof(StackOrientation), typeof(HorizontalListView), StackOrientation.Horizontal,
                propertyChanged: (b, o, n) => ((HorizontalListView)b).ApplyOrientation());
        /// <summary>
        /// TwoWay by default, so a tap's selection flows back to a bound view model property
        /// without the binding naming a mode.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(HorizontalListView), null, BindingMode.TwoWay);
        public static readonly BindableProperty SelectedCommandProperty =
            BindableProperty.Create(nameof(SelectedCommand), typeof(ICommand), typeof(HorizontalListView), null);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public StackOrientation ListOrientation { get => (StackOrientation)GetValue(ListOrientationProperty); set => SetValue(ListOrientationProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ICommand SelectedCommand { get => (ICommand)GetValue(SelectedCommandProperty); set => SetValue(SelectedCommandProperty, value); }

        /// <summary>
        /// Holds the item views; Spacing 0 adds no gap between them.
        /// </summary>
        private readonly StackLayout itemsLayout = new StackLayout { Spacing = 0 };

        public HorizontalListView()
        {
            Content = itemsLayout;
            // The default Horizontal value does not fire propertyChanged, so the constructor
            // applies it once here; without this call the stack and the scroll direction would not
            // be set from ListOrientation.
            ApplyOrientation();
        }

        private void ApplyOrientation()
        {
            itemsLayout.Orientation = ListOrientation;
            Orientation = ListOrientation == StackOrientation.Horizontal ? ScrollOrientation.Horizontal : ScrollOrientation.Vertical;
        }

        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // Unsubscribing the replaced collection keeps its later changes from rebuilding this
            // view.
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnCollectionChanged;
            Refresh();
        }

        /// <summary>
        /// Every kind of change (add, remove, move, reset) triggers a full rebuild; the event
        /// arguments are not read.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        private void Refresh()
        {
            // Clearing first means a null source or a null template leaves an empty strip rather
            // than stale views.
            itemsLayout.Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                // A DataTemplateSelector picks a template per item, so items of one source can use
                // different layouts.
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                // A ViewCell is unwrapped to its View; content that is neither a ViewCell nor a
                // View is skipped.
                View view = content is ViewCell cell ? cell.View : content as View;
                if (view == null)
                    continue;
                view.BindingContext = item;
                var tap = new TapGestureRecognizer();
                // The handler captures this iteration's item, so each view reports its own item
                // when tapped.
                tap.Tapped += (s, e) =>
                {
                    SelectedItem = item;
                    // SelectedItem is set even when the command is null or CanExecute returns
                    // false; only execution is skipped.
                    if (SelectedCommand?.CanExecute(item) == true)
                        SelectedCommand.Execute(item);
                };
                view.GestureRecognizers.Add(tap);
                itemsLayout.Children.Add(view);
            }
        }
    }
}
