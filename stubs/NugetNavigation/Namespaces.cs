// Stand-in for the NugetNavigation package: namespaces that the app imports but takes no type
// from. Each holds one internal marker so that the namespace exists.
namespace NugetNavigation.Attributes { internal static class NamespaceMarker { } }
namespace NugetNavigation.Constant { internal static class NamespaceMarker { } }
namespace NugetNavigation.Extensions { internal static class NamespaceMarker { } }
namespace NugetNavigation.Facade { internal static class NamespaceMarker { } }
namespace NugetNavigation.Interfaces { internal static class NamespaceMarker { } }
namespace NugetNavigation.Interfaces.ViewModel { internal static class NamespaceMarker { } }
namespace NugetNavigation.Mvvm.Events { internal static class NamespaceMarker { } }
namespace NugetNavigation.Navigation { internal static class NamespaceMarker { } }
namespace NugetNavigation.Nuget.Helper { internal static class NamespaceMarker { } }
namespace NugetNavigation.PageExtend { internal static class NamespaceMarker { } }
namespace NugetNavigation.Services { internal static class NamespaceMarker { } }
