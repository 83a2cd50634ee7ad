// Stand-in: namespaces of outside libraries (SRDebugger, M4u, uPromise, Photon's ExitGames libs, ...)
// that some files import with a using directive and take nothing from. Empty on purpose.
namespace Master {}
namespace SRDebugger.UI.Controls {}
namespace uPromise {}
namespace XmlSetting {}
namespace UI {}
namespace SpreadSheet.EnumTypes {}
namespace PokerUtil {}
namespace Partner {}
namespace PN {}
namespace Models {}
namespace MobileLoginSDK {}
namespace Mix {}
namespace MenuUtility {}
namespace MajinAttackType {}
namespace M4uHelper {}
namespace M4u {}
namespace FittingData {}
namespace ExitGamesLibs {}
namespace CommonProject {}
namespace Boomlagoon.JSON {}
