using Xamarin.Forms;

namespace AppDashBoard.Effects
{
    /// <summary>
    /// Hides the underline of an entry or editor; the platform effect "BackgroundEntryLineEffect.EntryRemoveLineEffect" does it.
    /// </summary>
    public class EntryRemoveLineEffect : RoutingEffect
    {
        public EntryRemoveLineEffect() : base("BackgroundEntryLineEffect.EntryRemoveLineEffect")
        {
        }
    }
}
