/*
 * Holds one image address, set at construction, as a bindable property that raises change
 * notification when it is replaced.
 */
namespace Norvezo.ViewModel
{
    public class ImageWebViewModel: BaseViewModel
    {
        private string _imageUrl;

        public ImageWebViewModel(string url)
        {
            ImageUrl = url;
        }

        public string ImageUrl
        {
            get
            {
                return _imageUrl;
            }
            set
            {
                SetProperty(ref _imageUrl, value);
            }
        }

    }
}
