// Stand-in for Rotorz.Games.Collections, UniExtensions and Spine: namespaces the game only names in using lines.
namespace Rotorz.Games.Collections { internal static class NamespaceMarker { } }
namespace UniExtensions { internal static class NamespaceMarker { } }
namespace Spine { internal static class NamespaceMarker { } }
