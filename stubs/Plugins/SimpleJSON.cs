// Stand-in for the SimpleJSON library: src only names its namespace (a using directive).
namespace SimpleJSON
{
}
