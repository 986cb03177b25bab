// Stand-in for the Facebook SDK (Facebook.Unity): nothing in it is called, so the namespace only
// needs to exist.
namespace Facebook.Unity
{
    static class Marker
    {
    }
}
