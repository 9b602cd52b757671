// Stand-in for the Facebook SDK (Facebook.Unity): the scripts only import its namespace.
namespace Facebook.Unity
{
    static class Imported { }
}
