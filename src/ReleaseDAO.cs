/*
 * Builds Release objects for the current event from the service's JSON "data" array. LoadData
 * passes the URL, the listener and ParseJsonToList to the inherited LoadPage, and ParseJsonToItem
 * maps each element.
 */
using System;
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
    public class ReleaseDAO : BaseDAO
    {

        private IAsyncDataListener<Release> _listener;

        /// <summary>
        /// Filled with URL_BASE and the app's EVENT_ID, like the other per-event lists.
        /// </summary>
        private string _path = "{0}/service/get_releases?event_id={1}";

        public ReleaseDAO(IAsyncDataListener<Release> listener)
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

        private List<Release> ParseJsonToList(string content)
        {
            List<Release> releases = new List<Release>();
            JToken _response = JToken.Parse(content);
            // A missing "data" makes Children() throw, and there is no per-item catch, so one bad
            // element fails the whole list.
            JToken _list = _response["data"];

            foreach (JToken releaseJson in _list.Children())
            {
                releases.Add(ParseJsonToItem(releaseJson));
            }

            return releases;
        }


        private Release ParseJsonToItem(JToken response)
        {
            JObject releaseJson = (JObject)response;

            Release release = new Release();

			release.Id = (string) releaseJson["id"];
			// scheduleDate must match App.FORMAT_DATETIME exactly; a missing or differently
			// formatted value throws and fails the whole list.
			release.ScheduleDate = DateTime.ParseExact((string)releaseJson["scheduleDate"], App.FORMAT_DATETIME, System.Globalization.CultureInfo.InvariantCulture);
			release.Subtitle = (string)releaseJson["subtitle"];
			release.Title = (string)releaseJson["title"];
			release.Description = (string)releaseJson["description"];
			release.Mediator = (string)releaseJson["mediator"];
			// The role comes from the "mediator_description" key.
			release.MediatorRole = (string)releaseJson["mediator_description"];
			// As with the other images, the stored path goes after URL_BASE and a slash; a missing
			// releaseImage leaves URL_BASE + "/".
			release.ReleaseImage = URL_BASE + "/" + ((string)releaseJson["releaseImage"]);

			return release;
        }
    }
}
