// Stand-in for the ImageCircle (Xam.Plugins.Forms.ImageCircle) package: a plain Xamarin.Forms Image.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
