/*
 * Shows a web page through a DetailContentWebViewModel and keeps its IsLoading flag true from the
 * start of each navigation until that navigation finishes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    public partial class DetailContentWebView : BaseContentPage
    {
        public DetailContentWebView(string path, string title, int _eventId)
        { 
            InitializeComponent();
         
            // Every navigation, including links followed inside the page, toggles the flag again.
            webview.Navigated += WebView_Navigated;
            webview.Navigating += Webview_Navigating;

            BindingContext = new DetailContentWebViewModel( path, title, _eventId);

        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            (BindingContext as DetailContentWebViewModel).IsLoading = false;
        }

        private void Webview_Navigating(object sender, WebNavigatingEventArgs e)
        {
            (BindingContext as DetailContentWebViewModel).IsLoading = true;
        }
    }
}
