/*
 * Loads the fable list on a background task as soon as the view model is built, and the DAO passes
 * the result to OnDataRetrieved. When that result is null, the view model goes offline and shows a
 * single blank Fable. TryAgain clears the offline flag and loads again.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Norvezo
{
    public class FablesViewModel : BaseViewModel, IAsyncDataListener<Fable>
    {
        private readonly FableDAO _fableDao;
        public ICommand TryAgain { get; private set; }

        public FablesViewModel()
        {
            _fableDao = new FableDAO(this);

            LoadData();

            TryAgain = new Command(() =>
            {
                IsOffline = false;
                LoadData();
            });


        }

        private void LoadData()
        {

            Task.Run(() =>
            {
                // The returned task is never awaited; data reaches the view model only through the
                // listener callback given to FableDAO.
                return _fableDao.LoadData();
            });
        }

        private ObservableCollection<Fable> _fables;
        public ObservableCollection<Fable> Fables
        {
            get
            {
                return _fables ?? (_fables = new ObservableCollection<Fable>());
            }
            set
            {
                SetProperty(ref _fables, value);
            }

        }

        public void OnDataRetrieved(System.Collections.Generic.IEnumerable<Fable> data)
        {
            if (data == null)
            {
                IsOffline = true;
                Fables = new ObservableCollection<Fable>();
                // The blank Fable gives the list one row while offline.
                Fables.Add(new Fable() { });
            }
            else
            {
                IsOffline = false;
                // Each result replaces the collection instead of being appended to it.
                Fables = new ObservableCollection<Fable>();
                foreach (Fable fable in data)
                {
                    Fables.Add(fable);
                }



            }


        }

        public void OnDetailRetrieved(Fable detail)
        {
        }
    }
}
