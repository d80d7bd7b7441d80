/*
 * Callback that tells a view to start loading or to navigate to a page.
 */
using Xamarin.Forms;


namespace Norvezo.ViewModel
{
    public interface OnReadyForLoad
    {
        void load();
        void navigate(ContentPage page);
    }
}
