/*
 * Wraps a Xamarin.Forms Picker and a dropdown-arrow ImageButton in a transparent Frame holding a
 * two-column Grid, with the picker in the wide first column and the icon in a 30-unit column on
 * the right. Bindable properties pass the placeholder text, the item display binding and the item
 * list on to the inner picker. Every selection change runs the TappedSelectedItem command with the
 * picker's selected item. Tapping the arrow focuses the picker, unfocusing it first if it already
 * has focus.
 */
using System;
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.Extensions
{
    public class PickerIcon_ArrowDownView : ContentView
    {
        public PickerIcon_ArrowDownView()
        {
            _viewPicker = new Picker();

            AddViews();
        }
        public event EventHandler EventTimKiem;

        private Picker _viewPicker { get; set; }

        private static readonly BindableProperty PlaceholderTextProperty =
BindableProperty.Create<PickerIcon_ArrowDownView, string>
(w => w.PlaceholderText, "", BindingMode.TwoWay);

        private static readonly BindableProperty ItemDisplayProperty =
BindableProperty.Create<PickerIcon_ArrowDownView, BindingBase>
(w => w.ItemDisplay, null, BindingMode.TwoWay);

        /// <summary>
        /// Changes go through ItemsChanged, which hands the new list to the inner picker's
        /// ItemsSource.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IList), typeof(PickerIcon_ArrowDownView), null, BindingMode.TwoWay, null, ItemsChanged);
        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set
            {
                SetValue(PlaceholderTextProperty, value);
                // The text reaches the picker's Title only in this setter, because
                // PlaceholderTextProperty is created without a changed callback.
                _viewPicker.Title = value;
            }
        }

        public BindingBase ItemDisplay
        {
            get => (BindingBase)GetValue(ItemDisplayProperty);
            set
            {
                SetValue(ItemDisplayProperty, value);
                // As with PlaceholderText, the binding is copied to the picker only when this CLR
                // setter runs.
                _viewPicker.ItemDisplayBinding = value;
            }
        }

        public static readonly BindableProperty TappedSelectedItemProperty = BindableProperty.Create("TappedSelectedItem", typeof(ICommand), typeof(TimKiem_InputView), null, BindingMode.TwoWay);

        public ICommand TappedSelectedItem
        {
            get { return (ICommand)GetValue(TappedSelectedItemProperty); }
            set { SetValue(TappedSelectedItemProperty, value); }
        }
        /// <summary>
        /// The type check skips any other bindable, and newValue is cast to IList to match the
        /// property's declared type.
        /// </summary>
        private static void ItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is PickerIcon_ArrowDownView control)
                control._viewPicker.ItemsSource = (IList)newValue;
            return;
        }

        private void AddViews()
        {
            var frame = new Frame()
            {
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                Padding = 5,
                Margin = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            var gridMain = new Grid()
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(5, 0, 0, 0)
            };

            gridMain.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });

            gridMain.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            // The icon gets a fixed 30-unit column, and the picker's Star column takes all
            // remaining width.
            gridMain.ColumnDefinitions.Add(new ColumnDefinition() { Width = 30 });

            _viewPicker = new Picker()
            {
                BackgroundColor = Color.Transparent,
                Margin = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            var iconDropdown = new ImageButton()
            {
                Source = "arrowdown_gray_32dp.png",
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.End,
                Margin = 2,
                Padding = 5
            };
            // This runs on every index change, including a change to -1; in that case SelectedItem
            // is null and the command receives null.
            _viewPicker.SelectedIndexChanged += (s, a) =>
            {
                OnTimKiemHoSo(s, a, _viewPicker.SelectedItem);
            };
            iconDropdown.Clicked += (s, a) =>
            {
                // Unfocusing first means a tap while the picker already has focus still calls
                // Focus from an unfocused state, so the picker opens again instead of the tap
                // doing nothing.
                if (_viewPicker.IsFocused)
                {
                    _viewPicker.Unfocus();
                }
                _viewPicker.Focus();
            };

            // The picker goes at column 0, row 0 and the icon at column 1, row 0 of the single
            // star row.
            gridMain.Children.Add(_viewPicker, 0, 0);
            gridMain.Children.Add(iconDropdown, 1, 0);

            frame.Content = gridMain;
            this.Content = frame;
        }
        void OnTimKiemHoSo(object sender, EventArgs e, object param)
        {
            // With no command bound the selection is silently dropped; sender and e are not used.
            TappedSelectedItem?.Execute(param);
        }
    }
}
