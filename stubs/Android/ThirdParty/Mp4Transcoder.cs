// Stands in for Xamarin.MP4Transcoder: the code imports the namespace and uses nothing from it
// (a namespace is only seen in another assembly through a type in it).
namespace Xamarin.MP4Transcoder
{
    internal static class Transcoder
    {
    }
}
