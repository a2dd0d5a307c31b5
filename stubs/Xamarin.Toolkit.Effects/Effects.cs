// Stand-in for the Xamarin.Toolkit.Effects package: the effects the app's editors attach to drop the
// native underline and border. They route to platform effects by id; with no platform here nothing
// is drawn, so attaching them changes nothing.
using Xamarin.Forms;

namespace Xamarin.Toolkit.Effects
{
    public class EntryRemoveLine : RoutingEffect
    {
        public EntryRemoveLine() : base("Xamarin.Toolkit.Effects.EntryRemoveLine")
        {
        }
    }

    public class EntryRemoveBorder : RoutingEffect
    {
        public EntryRemoveBorder() : base("Xamarin.Toolkit.Effects.EntryRemoveBorder")
        {
        }
    }
}
