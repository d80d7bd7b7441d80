using Norvezo.Helper;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL;
using Norvezo.Rest.TELRIREL.Model;
using Norvezo.Rest.TELRIREL.Response;
using Iridium.DB;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;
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

        public async Task LoadData()
        {
        }
    }
}
