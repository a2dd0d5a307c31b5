/*
 * Wraps the XAML-declared editorView in a reusable view and exposes its text, placeholder, max
 * length and keyboard as bindable properties. Property-changed callbacks push each new value down
 * into the editor. The constructor's handlers copy typed text back into Text and re-raise the
 * editor's text and focus events to listeners of this view. Completed handlers are only ever added
 * to the editor; nothing here reads them back or removes them.
 */
using System;
using AppDashBoard.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditorInsideFrame : ContentView
    {
        public event EventHandler<FocusEventArgs> EditorFocused;
        public event EventHandler<FocusEventArgs> EditorUnfocused;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public EditorInsideFrame()
        {

            InitializeComponent();
            // Points the editor's bindings at this view, so any bindings on the editor resolve
            // against these properties.
            this.editorView.BindingContext = this;
            editorView.TextChanged += (s, a) =>
            {
                // Writing Text back updates any two-way source. TextProperty's callback then sets
                // the editor to the string it already holds, which raises no further change, so
                // the loop stops.
                Text = editorView.Text;
                TextChanged?.Invoke(s, a);
            };
            editorView.Focused += (s, a) =>
            {
                // The sender is replaced with the inner editor rather than passed through as on
                // text change.
                EditorFocused?.Invoke(editorView, a);
            };
            editorView.Unfocused += (s, a) =>
            {
                EditorUnfocused?.Invoke(editorView, a);
            };

        }
        public static new BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text),
                typeof(string),
                typeof(EditorInsideFrame),
                null,
                BindingMode.TwoWay,
                null,
                (bindable, oldVal, newval) => { ((EditorInsideFrame)bindable).editorView.Text = (string)newval; },
                null,
                null);
        public static new BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder),
                typeof(string),
                typeof(EditorInsideFrame),
                null,
                BindingMode.OneWay,
                null,
                (bindable, oldVal, newval) => { ((EditorInsideFrame)bindable).editorView.Placeholder = (string)newval; },
                null,
                null);
        /// <summary>
        /// The callback runs only when the value changes, so the default 0 is never pushed into the
        /// editor. The editor keeps its own limit until MaxLength is set.
        /// </summary>
        public static new BindableProperty MaxLengthProperty =
            BindableProperty.Create(nameof(MaxLength),
                typeof(int),
                typeof(EditorInsideFrame),
                0,
                BindingMode.TwoWay,
                null,
                (bindable, oldVal, newVal) => { ((EditorInsideFrame)bindable).editorView.MaxLength = (int)newVal; },
                null,
                null);
        public static new BindableProperty KeyboardProperty =
            BindableProperty.Create(nameof(Keyboard),
                typeof(Keyboard),
                typeof(EditorInsideFrame),
                Keyboard.Default,
                BindingMode.TwoWay,
                null,
                (bindable, oldVal, newVal) => { ((EditorInsideFrame)bindable).editorView.Keyboard = (Keyboard)newVal; },
                null,
                null);
        public new Keyboard Keyboard
        {
            get { return (Keyboard)GetValue(KeyboardProperty); }
            set { SetValue(KeyboardProperty, value); }
        }
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }
        public new string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }
        /// <summary>
        /// The getter always returns null. Each assignment adds another handler to the editor and
        /// keeps earlier ones, so assigning twice fires both.
        /// </summary>
        public new EventHandler Completed
        {
            get => null;
            set
            {
                editorView.Completed += value;
            }
        }
        /// <summary>
        /// A bound handler flows through the Completed setter. Replacing it adds the new handler
        /// without detaching the old one.
        /// </summary>
        public static BindableProperty CompletedProperty =
           BindableProperty.Create(nameof(Completed), typeof(EventHandler), typeof(EditorInsideFrame), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((EditorInsideFrame)bindable).Completed = (EventHandler)newValue);
    }
}
