/*
 * Base class that gives models INotifyPropertyChanged support. Setters go through SetProperty,
 * which stores a value and raises PropertyChanged only when it differs. OnPropertyChanged can be
 * called directly for computed properties.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Norvezo.Model
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] String propertyName = null)
        {
            // Object.Equals handles null on either side, so writing null over null raises nothing
            // and returns false.
            if (Object.Equals(storage, value))
                return false;

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local first keeps the null check and the call on the same
            // handler list, even if the last handler unsubscribes in between.
            PropertyChangedEventHandler changed = PropertyChanged;
            if (changed == null)
                return;

            changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
