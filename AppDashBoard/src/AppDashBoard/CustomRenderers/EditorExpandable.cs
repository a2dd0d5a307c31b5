/*
 * Editor that can grow with its content. When IsExpandable is true, each text change invalidates
 * its measure, so layout asks for a new size. The constructor attaches the handler and the
 * finalizer detaches it. The other two flags are only stored here.
 */
using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{
    public class ExpandableEditorCustom : Editor
    {
        public static BindableProperty HasRoundedCornerProperty =
            BindableProperty.Create("HasRoundedCorner", typeof(bool), typeof(ExpandableEditorCustom), false);

        public static BindableProperty IsExpandableProperty =
            BindableProperty.Create("IsExpandable", typeof(bool), typeof(ExpandableEditorCustom), false);

        /// <summary>
        /// The only flag here that defaults to true.
        /// </summary>
        public static BindableProperty IsLineBottomProperty =
           BindableProperty.Create("IsLineBottom", typeof(bool), typeof(ExpandableEditorCustom), true);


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

        /// <summary>
        /// Subscribes to its own TextChanged event so that OnTextChanged runs on every edit.
        /// </summary>
        public ExpandableEditorCustom()
        {
            TextChanged += OnTextChanged;
        }

        ~ExpandableEditorCustom()
        {
            TextChanged -= OnTextChanged;
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // The flag is read on each change, so toggling IsExpandable takes effect at the next
            // edit without resubscribing. While it is false, edits never trigger a remeasure.
            if (IsExpandable)
                InvalidateMeasure();
        }
    }
}
