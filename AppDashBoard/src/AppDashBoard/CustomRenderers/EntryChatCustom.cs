/*
 * Despite its name, this derives from Editor and mirrors the expandable editor. It has three
 * bindable flags with the same defaults, and a TextChanged handler that invalidates the measure
 * when IsExpandable is true, so the control is resized as text is typed.
 */
using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{
    public class EntryChatCustom : Editor
    {
        public static BindableProperty HasRoundedCornerProperty =
            BindableProperty.Create("HasRoundedCorner", typeof(bool), typeof(EntryChatCustom), false);

        public static BindableProperty IsExpandableProperty =
            BindableProperty.Create("IsExpandable", typeof(bool), typeof(EntryChatCustom), false);

        /// <summary>
        /// Defaults to true, unlike the rounded-corner and expandable flags.
        /// </summary>
        public static BindableProperty IsLineBottomProperty =
           BindableProperty.Create("IsLineBottom", typeof(bool), typeof(EntryChatCustom), true);


        public bool IsLineBottom
        {
            get { return (bool)GetValue(IsLineBottomProperty); }
            set { SetValue(IsLineBottomProperty, value); }
        }

        public bool IsExpandable
        {
            get { return (bool)GetValue(IsExpandableProperty); }
            set { SetValue(IsExpandableProperty, value); }
        }

        public bool HasRoundedCorner
        {
            get { return (bool)GetValue(HasRoundedCornerProperty); }
            set { SetValue(HasRoundedCornerProperty, value); }
        }

        public EntryChatCustom()
        {
            // Wires the resize handler once per instance, at construction.
            TextChanged += OnTextChanged;
        }

        ~EntryChatCustom()
        {
            TextChanged -= OnTextChanged;
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // The check runs on every edit, so a change to IsExpandable applies from the next
            // keystroke.
            if (IsExpandable)
                InvalidateMeasure();
        }
    }
}
