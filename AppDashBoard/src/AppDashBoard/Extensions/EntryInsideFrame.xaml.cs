/*
 * A Xamarin.Forms view that wraps the XAML-defined Entry named entryView and exposes its settings
 * as bindable properties, each of whose propertyChanged callback copies the new value onto the
 * inner entry. Text flows both ways: setting Text pushes into entryView, and typing writes back
 * into Text and raises TextChanged. Focus events are re-raised with this view as sender. Completed
 * handlers are attached directly to the inner entry's Completed event rather than stored here.
 */
using System;
using AppDashBoard.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EntryInsideFrame : ContentView {
        public static BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(EntryInsideFrame), defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldVal, newval) => {
                EntryInsideFrame control = (EntryInsideFrame)bindable;

                var data = (string)newval;
                // Exactly "0" blanks the entry instead of displaying it; if the entry held text,
                // its TextChanged handler then writes "" back into Text, so Text ends as empty
                // rather than "0". Null and all other strings are shown as given.
                if (data == "0") {
                    control.entryView.Text = string.Empty;
                    return;
                }
                else {
                    control.entryView.Text = data;
                }

            });

        /// <summary>
        /// This and the forwarding properties below use the same pattern: the callback casts the
        /// bindable to this view and assigns the cast value to the matching entryView property.
        /// </summary>
        public static BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(EntryInsideFrame), defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldVal, newval) => {
                EntryInsideFrame control = (EntryInsideFrame)bindable;

                control.entryView.Placeholder = (string)newval;
            });

        public static BindableProperty ReturnTypeProperty = BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(EntryInsideFrame), ReturnType.Default,
            propertyChanged: (BindableObject bindable, object oldVal, object newVal) => {
                EntryInsideFrame control = (EntryInsideFrame)bindable;

                control.entryView.ReturnType = (ReturnType)newVal;
            });

        public static BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(EntryInsideFrame), 0,
            propertyChanged: (BindableObject bindable, object oldVal, object newVal) => {
                EntryInsideFrame control = (EntryInsideFrame)bindable;

                control.entryView.MaxLength = (int)newVal;
            });

        public static BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(EntryInsideFrame), false,
            propertyChanged: (BindableObject bindable, object oldVal, object newVal) => {
                EntryInsideFrame control = (EntryInsideFrame)bindable;

                control.entryView.IsPassword = (bool)newVal;
            });

        public static BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(EntryInsideFrame), Keyboard.Default,
          propertyChanged: (BindableObject bindable, object oldVal, object newVal) => {
              EntryInsideFrame control = (EntryInsideFrame)bindable;

              control.entryView.Keyboard = (Keyboard)newVal;
          });

        /// <summary>
        /// The callback routes the value through the Completed setter, so each new value adds a
        /// handler to entryView.Completed; earlier handlers are not removed.
        /// </summary>
        public static BindableProperty CompletedProperty = BindableProperty.Create(nameof(Completed), typeof(EventHandler), typeof(EntryInsideFrame), default(EventHandler),
           propertyChanged: (bindable, oldValue, newValue) => {
               var control = (EntryInsideFrame)bindable;
               control.Completed = (EventHandler)newValue;
           });
        public Keyboard Keyboard {
            get { return (Keyboard)GetValue(KeyboardProperty); }
            set { SetValue(KeyboardProperty, value); }
        }
        public ReturnType ReturnType {
            get { return (ReturnType)GetValue(ReturnTypeProperty); }
            set { SetValue(ReturnTypeProperty, value); }
        }
        /// <summary>
        /// Both events are raised with this view as sender, not the inner entry.
        /// </summary>
        public event EventHandler<FocusEventArgs> EntryFocused;
        public event EventHandler<FocusEventArgs> EntryUnfocused;

        public bool IsPassword {
            get { return (bool)GetValue(IsPasswordProperty); }
            set { SetValue(IsPasswordProperty, value); }
        }

        public int MaxLength {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        /// <summary>
        /// The getter always returns null, so reading this never yields the attached handlers.
        /// </summary>
        public EventHandler Completed {
            get {
                return null;
            }
            set {
                entryView.Completed += value;
            }
        }

        /// <summary>
        /// Unlike the focus events, this is raised with the inner entry as sender.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public string Placeholder {
            get { return (string)GetValue(PlaceholderProperty); }

            set { SetValue(PlaceholderProperty, value); }
        }


        public EntryInsideFrame() {
            InitializeComponent();

            // Makes bindings declared on entryView resolve against this view's properties.
            entryView.BindingContext = this;
            // Copying the entry's text back into Text lets a TwoWay binding on Text see what the
            // user types, before subscribers are notified.
            entryView.TextChanged += (s, a) => {
                Text = entryView.Text;
                TextChanged?.Invoke(s, a);
            };
            entryView.Focused += (s, a) => {
                EntryFocused?.Invoke(this, a);
            };
            entryView.Unfocused += (s, a) => {
                // The entry is told to unfocus again before EntryUnfocused is raised.
                entryView.Unfocus();
                EntryUnfocused?.Invoke(this, a);
            };
        }
    }
}
