// Stand-in for Microsoft.Xna.Framework.Storage, the Xbox 360 storage API. The game names it only
// in a using directive (Ally.cs) and saves through EasyStorage instead, so the namespace is empty.
namespace Microsoft.Xna.Framework.Storage
{
}
