/*
 * Loads the insight list in the background, exposes it for binding and opens a
 * DetailContentWebView for the tapped insight. LoadData sets the loading flags and starts the
 * InsightDAO on a worker task. The DAO holds this view model as its listener, and OnDataRetrieved
 * publishes the list and decides whether the offline state shows. TryAgain reruns the same load.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Xml.Serialization;
using Norvezo.Views;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Norvezo
{
    public class InsightsViewModel : BaseViewModel, IAsyncDataListener<Insight>
    {
        readonly InsightDAO _insightDao;

        public InsightsViewModel()
        {
            _insightDao = new InsightDAO(this);
            // The fetch starts inside the constructor; the lists arrive on a worker thread and are
            // shown from the UI thread.
            LoadData();

            TryAgain = new Command(() =>
            {
                LoadData();
            });
        }

        public void LoadData()
        {
            IsLoading = true;
            IsOffline = false;
            Task.Run(() =>
            {
                return _insightDao.LoadData();
            });
        }

        private List<Insight> _insights;

        public List<Insight> Insights
        {
            get
            {
                return _insights ?? (_insights = new List<Insight>());
            }
            set
            {
                SetProperty(ref _insights, value);
            }
        }

        Insight _selectedInsight;

        public Insight SelectedItem
        {
            get { return _selectedInsight; }
            set
            {
                // A non-null item navigates at once. GoToInsight then sets the property back to
                // null, which re-enters this setter and stops at the null check.
                SetProperty(ref _selectedInsight, value);
                GoToInsight(_selectedInsight);
            }
        }

        private void GoToInsight(Insight insight)
        {
            if (SelectedItem == null)
            {
                return;
            }

            var detailPage = new DetailContentWebView(SelectedItem.Url, "Insight", 0);
            App.AppNavigation.PushAsync(detailPage);

            SelectedItem = null;
        }

        [XmlIgnore]
        public ICommand TryAgain { get; private set; }

        public void OnDataRetrieved(IEnumerable<Insight> data)
        {
            // Arrives on the loading task's thread; bound properties change on the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                // The cast needs the DAO to hand over a List<Insight>; any other sequence type
                // throws InvalidCastException here.
                Insights = (List<Insight>)data;
                IsLoading = false;
                // The offline state shows only with no connection and nothing loaded: no
                // connection with 3 items gives false.
                IsOffline = (!App.HasInternetConnection && Insights.Count == 0);
            });
        }
        public void OnDetailRetrieved(Insight detail)
        {
        }
    }
}
