// Namespaces that some files import but take nothing from; C# needs one type in a namespace for
// its using line to resolve, so each holds an empty class and nothing else.

namespace NetGame
{
    // Only lets `using NetGame;` resolve (MapNetObject, MaskLayer, NetBox, NetBullet, netBombLogic).
    internal static class NetGameNamespace
    {
    }
}

namespace scene
{
    // Only lets `using scene;` resolve (ixbeNex/ShopView).
    internal static class SceneNamespace
    {
    }
}
