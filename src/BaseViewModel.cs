/*
 * Base for the view models. SetProperty stores a new value and raises PropertyChanged only when
 * the value differs. It also holds shared loading and offline flags, taking the initial offline
 * state from App.HasInternetConnection at construction, and a TryAgain command that subclasses may
 * set.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Xml.Serialization;
using Xamarin.Forms;

namespace Norvezo
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        protected bool _isLoading;
        protected bool _isOffline;

        public event PropertyChangedEventHandler PropertyChanged;

        [XmlIgnore]
        public ICommand TryAgain { get; set; }

        public BaseViewModel()
        {
            _isLoading = false;
            IsOffline = !App.HasInternetConnection;
        }

        /// <summary>
        /// Compares with object.Equals, so an equal value, including null over null, raises nothing
        /// and returns false. The property name comes from the calling setter through
        /// CallerMemberName.
        /// </summary>
        protected bool SetProperty<T>(
            ref T storage,
            T value,
            [CallerMemberName] string propertyName = null)
        {
            if (object.Equals(storage, value)) return false;

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copied to a local first, so a handler removed between the null check and the call
            // cannot cause a null invocation.
            var changed = PropertyChanged;
            changed?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }

        public void StartLoading()
        {
            if (!IsLoading)
            {
                IsLoading = true;
            }
        }

        public void StopLoading()
        {
            if (IsLoading)
            {
                IsLoading = false;
            }
        }

        public bool IsOffline
        {
            get { return _isOffline; }
            set { SetProperty(ref _isOffline, value); }
        }
    }
}
