// Namespaces of the studio's shared libraries that the scripts import; nothing from them is used.
namespace KJFramework.Net { }
namespace Beltelio { }
namespace NxNet { }
namespace SgLib { }
namespace SgLib.UI { }
