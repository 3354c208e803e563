// Namespaces of the studio's shared libraries that the scripts import; nothing from them is used.
namespace KJFramework.Net { }
namespace Beltelio { }
namespace NxNet { }
namespace Ability.Normal { }
namespace Extensions { }
namespace gamestate { }
namespace BulletXNA.BulletCollision { }
namespace SgLib { }
namespace SgLib.UI { }
