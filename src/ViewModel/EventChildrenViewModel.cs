/*
 * Lists the child events of one parent event and navigates into whichever is tapped. The
 * constructor and RefreshCommand both run the DAO's LoadChildren on a background task.
 * OnDataRetrieved then swaps the list in on the UI thread and clears the loading flag. When a row
 * is selected, a child that has children of its own opens another children view of this kind, and
 * one without opens the event splash view. The selection is then reset.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Norvezo.Model;
using Norvezo.Views;
using Xamarin.Forms;

namespace Norvezo.ViewModel
{
    public class EventChildrenViewModel : BaseViewModel, IAsyncDataListener<Event>
    {
        private Event _selectedItem;
        private NorveZoDAO dao;
        private List<Event> _events;
        private NavigationListener _listener;

        public EventChildrenViewModel(Event parent, NavigationListener listener)
        {
            Parent = parent;
            _listener = listener;
            dao = new NorveZoDAO(this);
            Task.Run(() => dao.LoadChildren(parent.Id));
            RefreshCommand = new Command(DoRefresh);
        }

        public ICommand RefreshCommand { get; set; }

        public Event Parent { get; set; }

        public void DoRefresh()
        {
            StartLoading();
            Task.Run(() => dao.LoadChildren(Parent.Id));
        }

        public List<Event> Events
        {
            get
            {
                // A fresh empty list is returned but not stored, so a binding never sees null.
                return _events ?? new List<Event>();
            }
            set
            {
                SetProperty(ref _events, value);
            }
        }

        public Event SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                SetProperty(ref _selectedItem, value);
                if (value != null)
                {
                    NavigateToEventOrChildren(value);
                    // Clearing the selection lets the same row be tapped again. The nested setter
                    // call sees null and does not navigate.
                    SelectedItem = null;
                }
            }
        }

        public void NavigateToEventOrChildren(Event value)
        {
            if (dao.HasChildren(value.Id))
            {
                _listener.Navigate(new EventChildrenView(value));
                return;
            }
            _listener.Navigate(new EventSplashView(value));
        }

        public void OnDataRetrieved(IEnumerable<Event> data)
        {
            Device.BeginInvokeOnMainThread(() => {
                // The cast needs the DAO to hand over a List<Event>; any other IEnumerable throws
                // here.
                Events = (List<Event>)data;
                IsLoading = false;
            });
        }

        public void OnDetailRetrieved(Event detail)
        {
        }

    }
}
