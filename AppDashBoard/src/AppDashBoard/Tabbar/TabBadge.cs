/*
 * Defines five attached properties that a page can carry to describe a badge on its tab, with
 * static Get/Set pairs that read and write them on any bindable object. The class only stores the
 * values; drawing happens in whatever code reads these getters.
 */
using Xamarin.Forms;

namespace AppDashBoard.Tabbar
{
    /// <summary>
    /// Attached badge of a tab page: its text (an empty text shows no badge), margin and position
    /// on the tab icon. The tab bar renderer (and the device stand-in) read them.
    /// </summary>
    public static class TabBadge
    {
        /// <summary>
        /// Defaults to null, so a page never given text has no badge.
        /// </summary>
        public static readonly BindableProperty BadgeTextProperty =
            BindableProperty.CreateAttached("BadgeText", typeof(string), typeof(TabBadge), default(string));
        /// <summary>
        /// Color.Default for both colours marks them as unset, leaving the actual colour to the
        /// code that draws the badge.
        /// </summary>
        public static readonly BindableProperty BadgeColorProperty =
            BindableProperty.CreateAttached("BadgeColor", typeof(Color), typeof(TabBadge), Color.Default);
        public static readonly BindableProperty BadgeTextColorProperty =
            BindableProperty.CreateAttached("BadgeTextColor", typeof(Color), typeof(TabBadge), Color.Default);
        /// <summary>
        /// Defaults to a zero margin on every side.
        /// </summary>
        public static readonly BindableProperty BadgeMarginProperty =
            BindableProperty.CreateAttached("BadgeMargin", typeof(Thickness), typeof(TabBadge), new Thickness(0));
        /// <summary>
        /// A page without a position set reports the top-right corner.
        /// </summary>
        public static readonly BindableProperty BadgePositionProperty =
            BindableProperty.CreateAttached("BadgePosition", typeof(BadgePosition), typeof(TabBadge), BadgePosition.PositionTopRight);

        /// <summary>
        /// Each getter casts the stored value, so values set through SetValue must be of the
        /// declared type.
        /// </summary>
        public static string GetBadgeText(BindableObject view) => (string)view.GetValue(BadgeTextProperty);
        public static void SetBadgeText(BindableObject view, string value) => view.SetValue(BadgeTextProperty, value);
        public static Color GetBadgeColor(BindableObject view) => (Color)view.GetValue(BadgeColorProperty);
        public static void SetBadgeColor(BindableObject view, Color value) => view.SetValue(BadgeColorProperty, value);
        public static Color GetBadgeTextColor(BindableObject view) => (Color)view.GetValue(BadgeTextColorProperty);
        public static void SetBadgeTextColor(BindableObject view, Color value) => view.SetValue(BadgeTextColorProperty, value);
        public static Thickness GetBadgeMargin(BindableObject view) => (Thickness)view.GetValue(BadgeMarginProperty);
        public static void SetBadgeMargin(BindableObject view, Thickness value) => view.SetValue(BadgeMarginProperty, value);
        public static BadgePosition GetBadgePosition(BindableObject view) => (BadgePosition)view.GetValue(BadgePositionProperty);
        public static void SetBadgePosition(BindableObject view, BadgePosition value) => view.SetValue(BadgePositionProperty, value);
    }
}
