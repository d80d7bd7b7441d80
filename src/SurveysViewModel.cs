/*
 * Supplies a survey list. It can either load an event's surveys through NorveZoDAO and fill them
 * in OnDetailRetrieved, or take a ready list. Picking a survey opens DetailContentWebView with its
 * Url and Title through the navigation listener, then clears the selection.
 */
using Norvezo;
using Norvezo.Views;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Serialization;
using Xamarin.Forms;

namespace Norvezo
{
	public class SurveysViewModel:BaseViewModel,IAsyncDataListener<Model.Event>
	{
		private readonly NorveZoDAO _eventDao;
		private List<Survey> _surveys;
		private Survey _selectedItem;
        private ViewModel.NavigationListener _listener;
        private int _eventId;
        [XmlIgnore]
        public ICommand TryAgain { get;private set; }
        public SurveysViewModel(int eventId, ViewModel.NavigationListener listener)
		{
			_listener = listener;
			_eventId = eventId;
			_eventDao = new NorveZoDAO(this);
			LoadData(_eventId);

            TryAgain = new Command(()=> {
                LoadData(_eventId);
            });
		}

		/// <summary>
		/// This path makes no DAO and assigns no TryAgain. _eventId stays 0, and that 0 is passed
		/// to DetailContentWebView.
		/// </summary>
		public SurveysViewModel(List<Survey> surveys, ViewModel.NavigationListener listener)
		{
			_listener = listener;
			Surveys = surveys;
		}
		
		private void LoadData(int _eventId) {
			StartLoading();
			
			Task.Run(() => _eventDao.LoadDetail(_eventId));

		}

		public Survey SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			set
			{
				SetProperty(ref _selectedItem, value);
				GoToSurvey(SelectedItem);
			}
		}

		public List<Survey> Surveys
		{
			get
			{
				if (_surveys == null)
					_surveys = new List<Survey>();

				return _surveys;
			}
			set
			{
				SetProperty(ref _surveys, value);
			}
		}
		
		private void GoToSurvey(Survey selectedItem)
		{
			if (selectedItem == null) return;
			var page = new DetailContentWebView(selectedItem.Url, selectedItem.Title, _eventId);

			_listener.Navigate(page);
			
			
			// Resetting re-enters the setter, and the null check in GoToSurvey stops a second
			// navigation.
			SelectedItem = null;
		}

		public void OnDataRetrieved (IEnumerable<Model.Event> data)
		{}
		
		public void OnDetailRetrieved (Model.Event detail)
		{
			StopLoading();
			// Detail must not be null. ToList gives a new list, and the setter raises the change.
			Surveys = detail.Surveys.ToList();
		}
	}
}
