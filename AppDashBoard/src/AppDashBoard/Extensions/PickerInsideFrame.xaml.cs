/*
 * Code-behind for a picker control whose elements pickerview, imageButton and activity are created
 * by InitializeComponent. The constructor relays the inner picker's selection and focus changes
 * outward. On each selection change it copies the picker's SelectedItem into this control's
 * SelectedItem, runs SelectedIndexChangedCommand with it and raises SelectedIndexChanged.
 * Bindable-property callbacks push Placeholder, Items and SelectedItem into the picker and keep
 * the image button's visibility and icon in line with IsDelete, IsLoading and the current
 * selection. The image button either clears the selection or opens the picker, depending on
 * IsDelete.
 */
using System;
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickerInsideFrame : ContentView
    {
        public event EventHandler SelectedIndexChanged;
        public event EventHandler<FocusEventArgs> PickerFocused;
        public event EventHandler<FocusEventArgs> PickerUnfocused;

        /// <summary>
        /// Gives callers the inner Picker so they can reach members this wrapper does not forward.
        /// </summary>
        public Picker GetUnderlyingPicker()
        {
            return pickerview;
        }

        public ICommand SelectedIndexChangedCommand
        {
            get { return (ICommand)GetValue(SelectedIndexChangedCommandProperty); }
            set { SetValue(SelectedIndexChangedCommandProperty, value); }
        }
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }
        public bool IsDelete
        {
            get { return (bool)GetValue(IsDeleteProperty); }
            set { SetValue(IsDeleteProperty, value); }
        }
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }
        public IList Items
        {
            get { return (IList)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }
        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        /// <summary>
        /// This is a plain CLR property that reads and writes the picker's ItemDisplayBinding
        /// directly, so it has no bindable property and cannot be a binding target.
        /// </summary>
        public BindingBase ItemDisplay
        {
            get => pickerview.ItemDisplayBinding;
            set => pickerview.ItemDisplayBinding = value;
        }


        public PickerInsideFrame()
        {
            InitializeComponent();
            // Any bindings declared on pickerview therefore resolve against this control's own
            // properties, not the surrounding page's context.
            pickerview.BindingContext = this;
            pickerview.SelectedIndexChanged += (sender, e) =>
            {
                // SelectedItem is updated first so that the command and event handlers see the new
                // value; its changed callback writes the same item back to the picker, which
                // already holds it.
                SelectedItem = pickerview.SelectedItem;
                SelectedIndexChangedCommand?.Execute(pickerview.SelectedItem);
                SelectedIndexChanged?.Invoke(sender, e);
            };
            pickerview.Focused += (s, a) =>
            {
                // The event is re-raised with this control as sender instead of the inner picker.
                PickerFocused?.Invoke(this, a);
            };
            pickerview.Unfocused += (s, a) =>
            {
                PickerUnfocused?.Invoke(this, a);
            };
        }

        public static BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(PickerInsideFrame), null,
       BindingMode.OneWay,
       null,
       (bindable, oldVal, newval) =>
       {
           (bindable as PickerInsideFrame).pickerview.Title = (string)newval;
       });

        public static BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(IList), typeof(PickerInsideFrame), null, BindingMode.TwoWay,
      null, (bindable, oldVal, newval) =>
       {
           (bindable as PickerInsideFrame).pickerview.ItemsSource = (IList)newval;
       });





        public static BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(PickerInsideFrame), 0, BindingMode.OneWay);


        /// <summary>
        /// Default null and TwoWay, so a bound view model both receives the user's picks and can
        /// set the selection from outside.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(PickerInsideFrame), default(object), BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var @this = (PickerInsideFrame)bindable;
            // With a selection the button is always shown; with none it is shown only when
            // IsDelete is false. For example, IsDelete true with newValue null hides it, since in
            // delete mode the button would clear an empty selection.
            if (newValue != null)
            {
                @this.imageButton.IsVisible = true;
            }
            else
            {
                @this.imageButton.IsVisible = !@this.IsDelete;
            }
            // This is applied after the visibility update, so an outside assignment to
            // SelectedItem drives the picker's selection.
            @this.pickerview.SelectedItem = newValue;
        });

        public static BindableProperty SelectedIndexChangedCommandProperty = BindableProperty.Create(nameof(SelectedIndexChangedCommand), typeof(ICommand), typeof(PickerInsideFrame), null, BindingMode.TwoWay);

        public static BindableProperty IsDeleteProperty = BindableProperty.Create(nameof(IsDelete), typeof(bool), typeof(PickerInsideFrame), default(bool), BindingMode.TwoWay,
            null, propertyChanged: (bindable, oldValue, newValue) =>
            {
                var @this = (PickerInsideFrame)bindable;
                var status = (bool)newValue;
                // The icon depends only on IsDelete, choosing one glyph for true and another for
                // false; the application resources must hold "MaterialIcons" as OnPlatform<string>
                // and "ColorGrey" as Color, or the lookup or cast throws whenever IsDelete
                // changes.
                var fontIcon = new FontImageSource
                {
                    Glyph = status ? '\uE5CD'.ToString() : '\uE313'.ToString(),
                    FontFamily = (OnPlatform<string>)Application.Current.Resources["MaterialIcons"],
                    Size = 32,
                    Color = (Color)Application.Current.Resources["ColorGrey"],
                };
                @this.imageButton.Source = fontIcon;
            });


        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(PickerInsideFrame), default(bool), BindingMode.TwoWay,
            null, propertyChanged: (bindable, oldValue, newValue) =>
            {
                var @this = (PickerInsideFrame)bindable;
                var status = (bool)newValue;
                // The activity indicator's visibility follows IsLoading directly.
                @this.activity.IsVisible = status;
                // Does not hide the button while loading; it reapplies the same rule as a selection
                // change.
                @this.imageButton.IsVisible = @this.SelectedItem != null || !@this.IsDelete;
            });



        void SelectButton_Clicked(object sender, EventArgs e)
        {
            // Focusing the picker is how this control opens its selection list.
            pickerview.Focus();
        }

        void ClearButton_Clicked(object sender, EventArgs e)
        {
            // Clearing the picker raises its SelectedIndexChanged when an index was selected, so the
            // command and event run from that handler; otherwise they run below.
            var hadSelection = pickerview.SelectedIndex != -1;
            // Null is pushed to the picker first, and this control's SelectedItem is then read
            // back from the picker, so its changed callback updates the button's visibility.
            pickerview.SelectedItem = null;
            this.SelectedItem = pickerview.SelectedItem;
            if (!hadSelection)
            {
                // After clearing, the picker's SelectedItem is null, so the command receives null
                // here just as it does from the picker's own handler.
                SelectedIndexChangedCommand?.Execute(pickerview.SelectedItem);
                SelectedIndexChanged?.Invoke(sender, e);
            }
        }

        /// <summary>
        /// IsDelete true clears and false opens the picker. Sender and e are passed through, so
        /// when nothing was selected, ClearButton_Clicked raises SelectedIndexChanged with the
        /// image button as sender rather than the picker.
        /// </summary>
        private void imageButton_Clicked(object sender, EventArgs e)
        {
            if (IsDelete)
            {
                this.ClearButton_Clicked(sender, e);
                return;
            }
            this.SelectButton_Clicked(sender, e);
        }
    }
}
