// Stand-in: namespaces of outside libraries (SRDebugger, M4u, uPromise, Photon's ExitGames libs, ...)
// that some files import with a using directive and take nothing from. Empty on purpose.
namespace Master {}
