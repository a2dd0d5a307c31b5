using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{
    /// <summary>
    /// An entry whose platform renderer draws a bottom line when IsLineBottom is true.
    /// </summary>
    public class EntryCustom : Entry
    {
        public static readonly BindableProperty IsLineBottomProperty =
            BindableProperty.Create(nameof(IsLineBottom), typeof(bool), typeof(EntryCustom), true);

        public bool IsLineBottom
        {
            get { return (bool)GetValue(IsLineBottomProperty); }
            set { SetValue(IsLineBottomProperty, value); }
        }
    }
}
