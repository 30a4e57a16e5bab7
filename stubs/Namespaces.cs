// Stands in for the libraries the game's scripts import but use nothing from (UnityEngine.UI, DOTween,
// SmartFoxServer 2X, tk2d's tile map and curve utility, Anti-Cheat Toolkit's Storage). A namespace only
// exists for another assembly if it holds a type, hence one tiny internal class in each (Sfs2X comes
// with its sub-namespaces).
namespace UnityEngine.UI { internal static class Placeholder { } }
namespace DG.Tweening { internal static class Placeholder { } }
namespace Sfs2X.Util { internal static class Placeholder { } }
namespace Sfs2X.Requests { internal static class Placeholder { } }
namespace Sfs2X.Entities.Variables { internal static class Placeholder { } }
namespace Sfs2X.Entities.Data { internal static class Placeholder { } }
namespace tk2dRuntime.TileMap { internal static class Placeholder { } }
namespace tk2dSpriteAnimationCurveUtility { internal static class Placeholder { } }
namespace CodeStage.AntiCheat.Storage { internal static class Placeholder { } }
