/*
 * Page that shows the image at the given address in a zoomable view with pinch, double-tap zoom
 * and scrolling enabled, scaled to fit. The same address also feeds the page's view model.
 */
using Norvezo.Controls;
using Norvezo.ViewModel;
using Xamarin.Forms;

namespace Norvezo.Views
{
    public partial class ImageWebView : ContentPage
    {
        public ImageWebView(string url)
        {
            InitializeComponent();
            this.BindingContext = new ImageWebViewModel(url);

            ZoomImage image = new ZoomImage
            {
                ZoomEnabled = true,
                ScrollEnabled = true,
                DoubleTapToZoomEnabled = true,
                Source = url,
                Aspect = Aspect.AspectFit
            };
            content.Children.Add(image);
        }
    }
}
