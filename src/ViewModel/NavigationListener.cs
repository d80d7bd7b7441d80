using Xamarin.Forms;

namespace Norvezo.ViewModel
{
    /// <summary>
    /// Navigation listener.
    /// </summary>
    public interface NavigationListener
    {
        /// <summary>
        /// Pushes a ContentPage; narrower than BaseListener, which takes any Page.
        /// </summary>
        void Navigate(ContentPage view);
    }
}
