/*
 * Content page base whose Navigate pushes a given page onto this page's navigation stack.
 */
using Xamarin.Forms;
using Norvezo.ViewModel;

namespace Norvezo.Views
{
    public class BaseContentPage : ContentPage, NavigationListener
    {
        public void Navigate(ContentPage view)
        {
            Navigation.PushAsync(view);
        }

        public BaseContentPage()
        {
        }
    }
}
