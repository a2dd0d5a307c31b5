// Stand-in for the other namespaces of the CardsView package that the app imports without using a
// type from them; these keep those using lines valid.
namespace PanCardView.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace PanCardView.EventArgs
{
    internal static class NamespaceAnchor
    {
    }
}

namespace PanCardView.EventArg
{
    internal static class NamespaceAnchor
    {
    }
}

namespace PanCardView.Processors
{
    internal static class NamespaceAnchor
    {
    }
}

namespace PanCardView.Effects
{
    internal static class NamespaceAnchor
    {
    }
}
