/*
 * Pages through an event's posts from a graph feed service, seven at a time. loadData resolves the
 * feed id from the stored event, requests one page and has ParseJsonToFeed turn the JSON into Post
 * objects; for photo posts, getPostImageUrl makes a further request for the image URL. _page is
 * the only state kept between calls, so the same instance must be reused to get later pages.
 */
using System;

using System.Threading.Tasks;
using System.Collections.Generic;

using Norvezo.Model;
using Norvezo.Util;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using System.Globalization;
using CocosSharp;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using static Norvezo.Util.Constants;
using System.Linq;

namespace Norvezo
{
	public class FeedDAO : BaseDAO
	{
		private IAsyncDataListener<Post> _listener;
		/// <summary>
		/// A property, not a field, so the URL is rebuilt on each use from the current App values;
		/// {0} is the feed id, {1} the limit and {2} the offset.
		/// </summary>
		private static string _urlFeed => App.FEED_GRAPH_URL + "/{0}/feed?access_token=" + App.FEED_ACCESS_TOKEN + "&limit={1}&offset={2}";

		/// <summary>
		/// With 7 per page, _page 2 asks for limit=7&amp;offset=14.
		/// </summary>
		int _postsPerPage = 7;
		int _page;

		public FeedDAO(IAsyncDataListener<Post> listener)
		{
			_listener = listener;
		}

		public async Task  loadData(int _eventId)
		{
			// The page counter advances only when a page has come back, so offline or on a failure
			// the same page is asked again.
			if (!App.HasInternetConnection)
			{
				_listener.OnDataRetrieved(null);
				return;
			}

			try
			{
				// If no stored event has this Id, Find returns null, the next line throws on
				// FacebookEventId, and the catch hands on null.
				Model.Event currentEvent = GetLocalData<Model.Event>().Find(x=> x.Id==_eventId);

				WebRequest request = WebRequest.Create(string.Format(_urlFeed, string.IsNullOrEmpty( currentEvent.FacebookEventId) ?App.FEED_URL:currentEvent.FacebookEventId, _postsPerPage, _postsPerPage * _page));
					request.ContentType = "text/plain";
					request.Method = "GET";
					using (System.Net.WebResponse response = await request.GetResponseAsync())
					using (HttpWebResponse httpResponse = response as HttpWebResponse)
						{
							// A non-OK status is only logged; the body is still read and parsed
							// below.
							if (httpResponse.StatusCode != HttpStatusCode.OK)
							{
								Console.Out.WriteLine("Erro buscando dados posts do facebook: {0}", httpResponse.StatusCode);
							}

						using (StreamReader sr = new StreamReader(httpResponse.GetResponseStream()))
							{
								string content = sr.ReadToEnd();
								if (string.IsNullOrWhiteSpace(content))
								{
									Console.Out.WriteLine("Response contained empty body...");
									_listener.OnDataRetrieved(null);
									return;
								}
								else
								{
									var posts = ParseJsonToFeed(content);

									_page += 1;
									_listener.OnDataRetrieved(posts);
								}
							}
						}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				_listener.OnDataRetrieved(null);
			}
		}

		private IEnumerable<Post> ParseJsonToFeed(string content)
		{
            List<Post> posts = new List<Post>();

            try
            {
                JToken response = JToken.Parse(content);

                JToken list = response["data"];
                Post post;

                foreach (JToken feedJson in list.Children())
                {
                    // This cast sits outside the per-post try, so an element that is not an object
                    // ends the loop and the posts gathered before it are returned.
                    JObject postJson = (JObject)feedJson;

                    // Each post is parsed in its own try: a missing or differently formatted
                    // created_time, a "from" that is not an object, or a failed image lookup drops
                    // only that post.
                    try
                    {
                        JObject from = (JObject)postJson["from"];
                        

                        post = new Post();

                        post.Id = (string)postJson["object_id"];
                        post.Message = (string)postJson["message"];
                        // Only this exact pattern in the invariant culture parses; anything else
                        // throws into the per-post catch.
                        post.Date = DateTime.ParseExact((string)postJson["created_time"], "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                        string type = (string)postJson["type"];

                        // caso o post seja apenas de compartilhamento de um imagem
                        if (type == "photo")
                        {
                            // A blocking request for each photo post, made while the loop runs;
                            // anything it throws is caught by the per-post catch.
                            post.ImagePath = getPostImageUrl(post.Id);
                        }

                        post.Link = (string)postJson["link"];

                        posts.Add(post);
                    }
                    catch (Exception)
                    {
                        // se o post for tipo apenas de status, nao devem existir campos de id, data e link
                    }
                }
            }
            catch(Exception e)
            {
                Console.Write("e+ => " + e.Message);
            }

            return posts;
		}

		private string getPostImageUrl(string postId)
		{
			WebRequest request = WebRequest.Create(Path.Combine(App.FEED_GRAPH_URL + "/", postId, "?access_token=" + App.FEED_ACCESS_TOKEN));
			request.ContentType = "text/plain";
			request.Method = "GET";
			using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
			{
				if (response.StatusCode != HttpStatusCode.OK)
				{
					Console.Out.WriteLine("Error fetching data. Server returned status code: {0}", response.StatusCode);
				}

				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				{
					var content = reader.ReadToEnd();
					if (string.IsNullOrWhiteSpace(content))
					{
						Console.Out.WriteLine("Response contained empty body...");
					}
					else
					{
                        try
                        {
                            JToken _response = JToken.Parse(content);

                            // Only the first entry of "images" is used; a missing "images" leaves
                            // imgs null, the indexer throws, and "" is returned.
                            JArray imgs = (JArray)_response["images"];

                            return (string)imgs[0]["source"];
                        }
                        catch (Exception e)
                        {
                            Console.Write("e+ => " + e.Message);

                            return "";
                        }
					}
				}
			}

            // An empty body falls through to here, so a photo post then gets "" as its ImagePath.
            return "";
		}
	}
}
