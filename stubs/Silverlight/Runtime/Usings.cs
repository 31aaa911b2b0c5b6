// Stand-in for Silverlight's runtime (the plug-in can't be had here): namespaces that the
// application names in its usings and uses nothing of.
namespace System.Windows.Ink
{
    public class Stroke
    {
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard
    {
    }
}
