/*
 * Wraps one event for a list cell and shares the event's name together with fixed promotional text
 * and store links through the device share service.
 */
using Norvezo.Model;
using Norvezo.Util;
using Xamarin.Forms;
using System.Windows.Input;
using Norvezo.Services;

namespace Norvezo.ViewModel
{
    public class EventItemViewModel:BaseViewModel
    {
        public EventItemViewModel(Event item)
        {
            Item = item;
            ShareCommand = new Command(() =>
            {
                ShareInfo();
            });
        }

        public string Title { get; set; }

        public Event Item { get; set; }
        public ICommand ShareCommand { get; set; }

        private void ShareInfo()
        {
            // {0} is replaced by the event name; the rest of the text never changes.
            var text = string.Format("{0}\nCompartilhado via Aplicativo TELRIREL Connect\nAndroid: https://share.example/android\niOS: https://share.example/ios", Item.Name);
            DependencyService.Get<IDeviceServices>().DoShare(text);
        }
    }
}
