/*
 * Loads the single About record for a listener. A cached copy in the local database is delivered
 * when it has a Title. Otherwise, when online, the about endpoint is fetched, its JSON is mapped
 * to an About, stored through BaseDAO.Persist and then delivered. Each path ends in an
 * OnDetailRetrieved call, with null when offline, on an empty body or on any exception.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Norvezo.Helper;
using Norvezo.Rest.TELRIREL;
using Norvezo.Model;
using Newtonsoft.Json.Linq;
using System.Net;
using System.IO;

namespace Norvezo
{
    public class AboutDAO : BaseDAO
    {
        private IAsyncDataListener<About> _listener;

        /// <summary>
        /// {0} is filled with App.BASE_API_URL, so the request goes to the sobre path under that
        /// base.
        /// </summary>
        private string _path = "{0}/sobre";

        public AboutDAO(IAsyncDataListener<About> listener)
        {
            _listener = listener;
        }

        public async Task LoadDetail()
        {
            try
            {
                About localAbout = GetLocalDetail<About>();
                // GetLocalDetail returns a new About when the table is empty, so a null Title
                // marks a missing cache; a cached record is reused and the network is never asked.
                if (localAbout.Title != null) 
                {
                    _listener.OnDetailRetrieved(localAbout);
                    return;
                }

                if (!App.HasInternetConnection)
                {
                    _listener.OnDetailRetrieved(null);
                    return;    
                }

                HttpWebRequest request = WebRequest.Create(string.Format(_path, App.BASE_API_URL)) as HttpWebRequest;
                request.ContentType = "text/plain";
                request.Method = "GET";
                using (HttpWebResponse response = await request.GetResponseAsync() as HttpWebResponse)
                {
                    // A non-OK status is only logged; the body is still read and parsed below.
                    if (response.StatusCode != HttpStatusCode.OK)
                        Console.Out.WriteLine("Erro buscando dados da api: {0}", response.StatusCode);

                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        string content = reader.ReadToEnd();
                        if (string.IsNullOrWhiteSpace(content))
                        {
                            Console.Out.WriteLine("Response contained empty body...");
                            _listener.OnDetailRetrieved(null);
                            return;
                        }

                        About about = ParseJsonToAbout(content);
                        // Stored before the listener is called, so the next LoadDetail finds it in
                        // the cache.
                        Persist(about);
                        _listener.OnDetailRetrieved(about);
                    }
                }
            }catch(Exception e){
                // Any failure, including a parse error, is logged and the listener gets null.
                Console.WriteLine(e.Message);
                _listener.OnDetailRetrieved(null);
            }
        }

        private About ParseJsonToAbout(string content)
        {
            JToken json = JToken.Parse(content);
            // The cast throws when the top-level JSON is not an object, e.g. an array, and that
            // error reaches LoadDetail's catch.
            JObject wrapper = (JObject) json;

            About about = new About();
            // Every parsed About gets the same Id, "1".
            about.Id = "1";
            about.Title = (string) wrapper["titulo"];
            // An absent or empty "imagens" leaves no image.
            about.Image = (string) wrapper["imagens"]?.FirstOrDefault();
            about.Content = (string) wrapper["conteudo"];

            return about;
        }
    }
}
