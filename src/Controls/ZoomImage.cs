using Xamarin.Forms;

namespace Norvezo.Controls
{
    /// <summary>
    /// An image that may be zoomed and scrolled. The shared code only sets these flags; zooming
    /// itself is left to the platform.
    /// </summary>
    public class ZoomImage : Image
    {
        public bool ZoomEnabled { get; set; }

        public bool ScrollEnabled { get; set; }

        public bool DoubleTapToZoomEnabled { get; set; }
    }
}
