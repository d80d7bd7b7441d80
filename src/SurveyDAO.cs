using Norvezo.Helper;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL;
using Norvezo.Rest.TELRIREL.Model;
using Norvezo.Rest.TELRIREL.Response;
using Iridium.DB;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Norvezo
{
    /// <summary>
    /// Holds the listener and a TelrirelApiRest client for survey data.
    /// </summary>
    public class SurveyDAO : BaseDAO
    {

        IAsyncDataListener<Survey> _listener;
        private TelrirelApiRest rest;
        
        public SurveyDAO(IAsyncDataListener<Survey> listener)
        {
            _listener = listener;
            rest = new TelrirelApiRest();

        }

        /// <summary>
        /// The event's surveys, as SurveysViewModel gets them: the stored ones, then the event's
        /// from the server when online.
        /// </summary>
        public async Task LoadData(int eventId)
        {
            _listener.OnDataRetrieved(GetLocalData<Survey>().Where(x => x.EventId == eventId).ToList());
            if (App.HasInternetConnection)
            {
                try
                {
                    var cloudEvent = await rest.GetEvent(Settings.SessionToken, eventId);
                    Persist<Survey>(cloudEvent.Surveys);
                    _listener.OnDataRetrieved(cloudEvent.Surveys.ToList());
                }
                catch (System.Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
            }
        }
    }
}
