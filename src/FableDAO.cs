/*
 * Builds Fable objects for the current event from the service's JSON "data" array. LoadData passes
 * the URL, the listener and ParseJsonToList to the inherited LoadPage, and ParseJsonToItem maps
 * each element of the array.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using Norvezo.Rest.TELRIREL;
using Norvezo.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Iridium.DB;
using Plugin.Settings.Abstractions;
using Norvezo.Util;
using Norvezo.Rest.TELRIREL.Response;
using Norvezo.Rest.TELRIREL.Model;
using Norvezo.Model;
using static Norvezo.Util.Constants;

namespace Norvezo
{
    public class FableDAO : BaseDAO
    {

        private IAsyncDataListener<Fable> _listener;

        /// <summary>
        /// {0} takes URL_BASE and {1} the app's EVENT_ID, so event 7 gives URL_BASE +
        /// "/service/get_fables?event_id=7".
        /// </summary>
        private string _path = "{0}/service/get_fables?event_id={1}";

        public FableDAO(IAsyncDataListener<Fable> listener)
        {
            _listener = listener;
        }

        /// <summary>
        /// Fetches the app event's list, stores it and hands it on; offline or on failure the
        /// listener gets null.
        /// </summary>
        public async Task LoadData()
        {
            await LoadPage(string.Format(_path, URL_BASE, App.EVENT_ID), ParseJsonToList, _listener);
        }

        private List<Fable> ParseJsonToList(string content)
        {
            List<Fable> _fables = new List<Fable>();
            JToken _response = JToken.Parse(content);
            // A body without "data" leaves _list null and Children() throws, so the whole parse
            // fails rather than returning an empty list.
            JToken _list = _response["data"];

            foreach (JToken fableJson in _list.Children())
            {
                _fables.Add(ParseJsonToItem(fableJson));
            }

            return _fables;
        }

        private Fable ParseJsonToItem(JToken content)
        {
            // An element that is not an object throws InvalidCastException here; absent keys cast
            // to null strings instead of throwing.
            JObject _fableJson = (JObject)content;

            Fable fable = new Fable();
            
            fable.Id = (string)_fableJson["id"];
            fable.Title = (string)_fableJson["title"];
            fable.Description =(string) _fableJson["description"];
            // The stored path goes after a slash: "img/a.png" gives URL_BASE + "/img/a.png", and a
            // missing fableImage leaves just URL_BASE + "/".
            fable.ImageUrl = URL_BASE + "/" + ((string)_fableJson["fableImage"]);
            return fable;
        }
    }
}
