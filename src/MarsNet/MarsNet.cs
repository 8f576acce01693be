// The network library's namespace as the game's files import it; they use nothing from it by name.
namespace MarsNet
{
}
