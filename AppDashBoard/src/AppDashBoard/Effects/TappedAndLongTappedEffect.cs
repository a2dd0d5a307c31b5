/*
 * Declares a routing effect resolved by name to a platform implementation, plus four attached
 * properties that store, on the view carrying the effect, the commands and parameters for tap and
 * long press. The static Get/Set pairs only read and write those values on the given view; nothing
 * in this class runs a command.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.Effects
{
    /// <summary>
    /// A tap runs TappedCommand(TappedCommandParameter) and a long press runs Command(CommandParameter).
    /// The attached properties hold the commands; the platform effect
    /// "BackgroundEntryLineEffect.TappedAndLongTappedEffect" reads them (and so does the device stand-in).
    /// </summary>
    public class TappedAndLongTappedEffect : RoutingEffect
    {
        /// <summary>
        /// The name must match the resolution group and effect name the platform effect is exported
        /// under, or no platform effect is found.
        /// </summary>
        public TappedAndLongTappedEffect() : base("BackgroundEntryLineEffect.TappedAndLongTappedEffect")
        {
        }

        /// <summary>
        /// All four properties default to null, so a view without a value set returns null from its
        /// getter.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TappedAndLongTappedEffect), null);
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(TappedAndLongTappedEffect), null);
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.CreateAttached("TappedCommand", typeof(ICommand), typeof(TappedAndLongTappedEffect), null);
        public static readonly BindableProperty TappedCommandParameterProperty =
            BindableProperty.CreateAttached("TappedCommandParameter", typeof(object), typeof(TappedAndLongTappedEffect), null);

        /// <summary>
        /// The getters cast the stored value, so a value set through SetValue must already be of
        /// the declared type.
        /// </summary>
        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);
        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);
        public static object GetCommandParameter(BindableObject view) => view.GetValue(CommandParameterProperty);
        public static void SetCommandParameter(BindableObject view, object value) => view.SetValue(CommandParameterProperty, value);
        public static ICommand GetTappedCommand(BindableObject view) => (ICommand)view.GetValue(TappedCommandProperty);
        public static void SetTappedCommand(BindableObject view, ICommand value) => view.SetValue(TappedCommandProperty, value);
        public static object GetTappedCommandParameter(BindableObject view) => view.GetValue(TappedCommandParameterProperty);
        public static void SetTappedCommandParameter(BindableObject view, object value) => view.SetValue(TappedCommandParameterProperty, value);
    }
}
