/*
 * Loads the current event's insights from the store first. LoadData hands the stored list to the
 * listener; then, when online, it fetches the service's list, stores it with Persist and hands
 * that on as well, so the listener can be called twice. ParseJsonToList and ParseJsonToItem turn
 * the JSON "data" array into Insight objects, and a failure falls back to the stored list.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net;
using System.IO;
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
    public class InsightDAO : BaseDAO
    {

        private IAsyncDataListener<Insight> _listener;

        private string _path = "{0}/service/get_insights?event_id={1}";

        public InsightDAO(IAsyncDataListener<Insight> listener)
        {
            _listener = listener;
        }

        public async Task LoadData()
        {
            try
            {
				List<Insight> _local = GetLocalData <Insight>();

                // The cached list is delivered when it is non-empty or there is no network; an
                // empty cache online waits for the network.
                if ((_local != null && _local.Count > 0) || !App.HasInternetConnection)
                {
                    _listener.OnDataRetrieved(_local);
                }
                if (App.HasInternetConnection)
                {
                    // Same URL shape as the other per-event lists: {0} is URL_BASE and {1} the
                    // app's EVENT_ID.
                    WebRequest request = WebRequest.Create(string.Format(_path, URL_BASE, App.EVENT_ID));
                    request.ContentType = "text/plain";
                    request.Method = "GET";
                    using (System.Net.WebResponse response = await request.GetResponseAsync())
                    using (HttpWebResponse httpResponse = response as HttpWebResponse)
                    {
                        // A non-OK status is only logged; the body is still read.
                        if (httpResponse.StatusCode != HttpStatusCode.OK)
                        {
                            Console.Out.WriteLine("Erro buscando dados da api: {0}", httpResponse.StatusCode);
                        }

                        using (StreamReader sr = new StreamReader(httpResponse.GetResponseStream()))
                        {
                            string content = sr.ReadToEnd();
                            if (string.IsNullOrWhiteSpace(content))
                            {
                                Console.Out.WriteLine("Response contained empty body...");
                                // An empty body hands on the stored list again, even when it was
                                // already delivered above, and persists nothing.
                                _listener.OnDataRetrieved(_local);
                            }
                            else
                            {
                                    List<Insight> _onlineData = ParseJsonToList(content);
                                
                                // If Persist throws, the listener gets the stored list from the
                                // catch instead of the online one.
                                Persist<Insight>(_onlineData);
                                _listener.OnDataRetrieved(_onlineData);
                            }
                        }
                    }
                }
            }catch (Exception e)
            {
                // A failed request or a body without "data" hands on the cached list.
                Console.WriteLine(e.Message);
                // _local is scoped to the try, so the catch reads the store again; this may be the
                // listener's second call.
                _listener.OnDataRetrieved(GetLocalData<Insight>());
            }
        }

        private List<Insight> ParseJsonToList(string content)
        {
            List<Insight> _Insights = new List<Insight>();
            JToken _response = JToken.Parse(content);
            // A missing "data" makes Children() throw, which lands in LoadData's catch.
            JToken _list = _response["data"];

            foreach (JToken InsightJson in _list.Children())
            {
                _Insights.Add(ParseJsonToItem(InsightJson));
            }

            return _Insights;
        }

        private Insight ParseJsonToItem(JToken content)
        {
            // Elements that are not objects throw; absent keys give null strings.
            JObject _InsightJson = (JObject)content;

            Insight insight = new Insight();
            
            insight.Id = (string)_InsightJson["id"];
            insight.Title = (string)_InsightJson["title"];
            insight.Url =(string) _InsightJson["url"];
            return insight;
        }
    }
}
