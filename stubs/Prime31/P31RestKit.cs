// Stand-in for Prime31's P31RestKit: the game's files import its namespaces but use none of their types.
namespace P31RestKit
{
    internal static class Namespace
    {
    }
}

namespace P31RestKit.Reports
{
    internal static class Namespace
    {
    }
}
