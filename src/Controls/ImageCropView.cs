using Xamarin.Forms;

namespace Norvezo.Controls
{
    /// <summary>
    /// An image shown inside a crop frame. Its caller sets only Source and Aspect, both inherited
    /// from Image.
    /// </summary>
    public class ImageCropView : Image
    {
    }
}
