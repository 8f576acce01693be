// The design tables' namespace as ProcHeroInfo.2.cs imports it; the tables themselves are global
// (TableManager matches them by their plain type names), so nothing is used from it by name.
namespace DataTable
{
}
