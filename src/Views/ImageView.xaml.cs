/*
 * Page that shows the image at the given address in a crop view scaled to fit, added to the layout
 * named content.
 */
using Norvezo.Controls;
using Xamarin.Forms;

namespace Norvezo.Views
{
    public partial class ImageView : ContentPage
    {
        public ImageView(string imageUrl)
        {
            InitializeComponent();
            ImageCropView image = new ImageCropView()
            {
                Source = imageUrl,
                Aspect = Aspect.AspectFit
            };
            content.Children.Add(image);


        }
    }
}
