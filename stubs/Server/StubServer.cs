// Replacement for the app's servers: the event API (src/Rest/TELRIREL/IRestApiClient.cs under /api), the
// about page, the service/get_* pages, the social feed (/graph), images, material downloads and the sign-in service.
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Norvezo.Stubs.Server
{
    public static class StubServer
    {
        /// <summary>The store of the last server built (for in-process tests).</summary>
        public static Store Current { get; private set; }

        /// <summary>Builds and starts the server in-process; app.Urls then holds the bound address.</summary>
        public static WebApplication Start(string url = "http://127.0.0.1:0", string seedPath = null)
        {
            var app = Build(url, seedPath);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        public static WebApplication Build(string url, string seedPath = null)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var store = Current = Store.Load(seedPath);
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            MapApi(app.MapGroup("/api"), store);
            MapPages(app, store);
            SignIn.Map(app, store);
            return app;
        }

        // ---- event API ----

        static void MapApi(RouteGroupBuilder api, Store s)
        {
            api.MapGet("/event", (HttpContext ctx) => Api(ctx, s, c => new JArray(s.Events.OrderBy(e => (int?)e["Order"] ?? 0).Select(e => s.EventOut(e, c)))));
            api.MapGet("/event/{id:int}", (HttpContext ctx, int id) => Api(ctx, s, c => Maybe(s.ById(s.Events, "EventId", id), e => s.EventOut(e, c))));
            api.MapGet("/event/{id:int}/checkin", (HttpContext ctx, int id) => Api(ctx, s, c =>
            {
                s.EventCheckins.Add(new JObject { ["customerId"] = c, ["eventId"] = id, ["time"] = DateTime.Now });
                return new JObject();
            }));

            api.MapGet("/activity/{id:int}", (HttpContext ctx, int id) => Api(ctx, s, c => Maybe(s.ById(s.Activities, "ActivityId", id), a => s.ActivityOut(a, c))));
            api.MapGet("/event/{eventId:int}/activities", (HttpContext ctx, int eventId, string q) =>
                Api(ctx, s, c => s.ActivitiesOut(s.Activities.Where(a => (int)a["EventId"] == eventId && Store.Matches(a["Title"], q)), c)));
            api.MapGet("/panelist/{speakerId:int}/activities", (HttpContext ctx, int speakerId) =>
                Api(ctx, s, c => s.ActivitiesOut(s.Activities.Where(a => s.PanelistIdsOf(a).Contains(speakerId)), c)));
            api.MapGet("/event/{eventId:int}/activities/today", (HttpContext ctx, int eventId) =>
                Api(ctx, s, c => s.ActivitiesOut(s.Activities.Where(a => (int)a["EventId"] == eventId
                    && DateTime.Parse((string)a["Date"]).AddHours(-3).Date == DateTime.Today), c)));
            api.MapPost("/activity/{activityId:int}/favorite", async Task<IResult> (HttpContext ctx, int activityId) =>
            {
                var body = await ReadJson(ctx);
                return Api(ctx, s, c =>
                {
                    if (s.ById(s.Activities, "ActivityId", activityId) == null)
                    {
                        return null;
                    }
                    if (!s.Favorites.TryGetValue(c, out var favs))
                    {
                        s.Favorites[c] = favs = new HashSet<int>();
                    }
                    if (body["favorited"]?.Type == JTokenType.Boolean && (bool)body["favorited"])
                    {
                        favs.Add(activityId);
                    }
                    else
                    {
                        favs.Remove(activityId);
                    }
                    return new JObject { ["favorited"] = favs.Contains(activityId) };
                });
            });
            api.MapGet("/favorites", (HttpContext ctx) => Api(ctx, s, c =>
                s.ActivitiesOut(s.Activities.Where(a => s.Favorites.TryGetValue(c, out var f) && f.Contains((int)a["ActivityId"])), c)));

            api.MapGet("/panelist/{id:int}", (HttpContext ctx, int id) => Api(ctx, s, c => Maybe(s.ById(s.Panelists, "PanelistId", id), Store.Clean)));
            api.MapGet("/event/{eventId:int}/panelists", (HttpContext ctx, int eventId, string q) =>
                Api(ctx, s, c => new JArray(s.PanelistsOfEvent(eventId).Where(p => Store.Matches(p["Name"], q)))));
            api.MapGet("/activity/{activityId:int}/panelists", (HttpContext ctx, int activityId) => Api(ctx, s, c =>
                Maybe(s.ById(s.Activities, "ActivityId", activityId), a => s.ActivityOut(a, c)["Panelists"])));

            api.MapGet("/partner/{id:int}", (HttpContext ctx, int id) => Api(ctx, s, c => Maybe(s.ById(s.Partners, "PartnerId", id), p => s.PartnerOut(p, c))));
            api.MapGet("/event/{eventId:int}/partners", (HttpContext ctx, int eventId, string q) => Api(ctx, s, c => new JObject
            {
                ["Items"] = new JArray(s.Partners.Where(p => (int)p["EventId"] == eventId && Store.Matches(p["Name"], q)).Select(p => s.PartnerOut(p, c))),
                ["Pages"] = 1
            }));
            api.MapGet("/partner/{partnerId:int}/checkin/{eventId:int}", (HttpContext ctx, int partnerId, int eventId) => Api(ctx, s, c =>
            {
                var partner = s.ById(s.Partners, "PartnerId", partnerId);
                if (partner == null)
                {
                    return null;
                }
                s.PartnerCheckins.Add(c + "/" + partnerId);
                return s.PartnerOut(partner, c);
            }));

            api.MapGet("/participant/{id:int}", (HttpContext ctx, int id) => Api(ctx, s, c => Maybe(s.ById(s.Participants, "participantId", id), Store.Clean)));
            api.MapGet("/event/{eventId:int}/participants", (HttpContext ctx, int eventId, string q) =>
                Api(ctx, s, c => new JArray(s.ParticipantsOfEvent(eventId).Where(p => Store.Matches(p["Name"], q)).OrderBy(p => (string)p["Name"]).Select(Store.Clean))));
            api.MapPost("/participant", (HttpContext ctx) => Api(ctx, s, c => Store.Clean(s.ParticipantOf(c))));
            api.MapPost("/uploadimage", async Task<IResult> (HttpContext ctx) =>
            {
                var body = await ReadJson(ctx);
                return Api(ctx, s, c =>
                {
                    var participant = s.ParticipantOf(c);
                    participant["ImageURL"] = s.SavePhoto((int)participant["participantId"], (string)body["photo"]);
                    return Store.Clean(participant);
                });
            });

            api.MapGet("/material/{eventId:int}", (HttpContext ctx, int eventId) => Api(ctx, s, c =>
                new JArray(s.Materials.Where(m => (int)m["EventId"] == eventId).Select(m =>
                {
                    var o = Store.Clean(m);
                    o["Url"] = "/material/download/" + eventId + "/" + m["MaterialId"];
                    return o;
                }))));

            api.MapGet("/event/{eventId:int}/message", (HttpContext ctx, int eventId) => Api(ctx, s, c =>
                Maybe(s.Messages.Where(m => (int)m["EventId"] == eventId).OrderBy(m => (string)m["Created"]).LastOrDefault(),
                    m => s.MessageOut(m, (int)s.ParticipantOf(c)["participantId"]))));
            api.MapGet("/participant/{participantId:int}/message-view", (HttpContext ctx, int participantId, int messageId) => Api(ctx, s, c =>
            {
                var message = s.ById(s.Messages, "MessageId", messageId);
                if (message == null)
                {
                    return null;
                }
                s.MessageViews[messageId].Add(participantId);
                return s.MessageOut(message, participantId);
            }));
            api.MapGet("/participant/{participantId:int}/messages/{eventId:int}", (HttpContext ctx, int participantId, int eventId) => Api(ctx, s, c =>
                new JArray(s.Messages.Where(m => (int)m["EventId"] == eventId).OrderByDescending(m => (string)m["Created"]).Select(m => s.MessageOut(m, participantId)))));

            api.MapPost("/registermobile", async Task<IResult> (HttpContext ctx) => Keep(ctx, s, s.Devices, await ReadJson(ctx)));
            api.MapPost("/Question", async Task<IResult> (HttpContext ctx) => Keep(ctx, s, s.Questions, await ReadJson(ctx)));

            api.MapGet("/search/all", (HttpContext ctx, string q) => Api(ctx, s, c => s.Search(q, c)));
        }

        static IResult Keep(HttpContext ctx, Store s, List<JObject> list, JObject body) => Api(ctx, s, c =>
        {
            body["customerId"] = c;
            list.Add(body);
            return new JObject();
        });

        // ---- pages outside the event API ----

        static void MapPages(WebApplication app, Store s)
        {
            app.MapGet("/api/sobre", () => Json(s.About));
            app.MapGet("/service/get_fables", (string event_id) => Service(s, s.Fables, event_id));
            app.MapGet("/service/get_insights", (string event_id) => Service(s, s.Insights, event_id));
            app.MapGet("/service/get_releases", (string event_id) => Service(s, s.Releases, event_id));

            // The page segment is ignored, so every page gets the same feed, whereas the Graph API
            // returns the posts of the page named. No access token is checked here, while the
            // Graph API refuses calls without one. The answer holds only data, with no paging
            // object beside it as the Graph API gives.
            app.MapGet("/graph/{page}/feed", (string page, int? limit, int? offset) =>
            {
                lock (s.Lock)
                {
                    var posts = s.Feed.OrderByDescending(p => (string)p["created_time"]).Skip(offset ?? 0).Take(limit ?? 25);
                    return Json(new JObject { ["data"] = new JArray(posts.Select(Store.Clean)) });
                }
            });
            // No access token is checked here, unlike the Graph API, which requires one for an
            // object lookup.
            app.MapGet("/graph/{postId}", (HttpContext ctx, string postId) =>
            {
                lock (s.Lock)
                {
                    if (!s.Feed.Any(p => (string)p["object_id"] == postId))
                    {
                        return Json(new JObject { ["error"] = new JObject { ["message"] = "Unknown object " + postId, ["code"] = 100 } }, 404);
                    }
                    // Each known post gets a single image entry holding only a source, while the
                    // Graph API lists the photo in several sizes, each with height and width
                    // beside the source.
                    return Json(new JObject { ["images"] = new JArray(new JObject { ["source"] = "/images/feed/" + postId + ".png" }) });
                }
            });

            app.MapGet("/images/{**path}", (string path) => Image(s, "/images/" + path));
            app.MapGet("/uploads/{**path}", (string path) => Image(s, "/uploads/" + path));
            app.MapGet("/pages/{**path}", (string path) => Results.Content("<html><body><h1>" + path + "</h1></body></html>", "text/html", Encoding.UTF8));

            app.MapGet("/material/download/{eventId:int}/{materialId:int}", (int eventId, int materialId) =>
            {
                var m = s.Materials.FirstOrDefault(x => (int)x["MaterialId"] == materialId && (int)x["EventId"] == eventId);
                if (m == null)
                {
                    return Results.NotFound();
                }
                var type = ((string)m["FileType"] ?? "").ToLowerInvariant();
                var text = "Material " + materialId + " do evento " + eventId + ": " + m["Path"] + "\n";
                var bytes = type == "pdf"
                    ? Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj <<>> endobj\ntrailer <<>>\n%%EOF\n")
                    : Encoding.UTF8.GetBytes(text);
                var contentType = type switch
                {
                    "pdf" => "application/pdf",
                    "ppt" => "application/vnd.ms-powerpoint",
                    "xml" => "application/xml",
                    "txt" => "text/plain",
                    _ => "application/octet-stream"
                };
                return Results.File(bytes, contentType, (string)m["Path"]);
            });

            // What clients posted, for a look from outside.
            app.MapGet("/stub/questions", () => Json(new JArray(s.Questions)));
            app.MapGet("/stub/devices", () => Json(new JArray(s.Devices)));
            app.MapGet("/stub/checkins", () => Json(new JObject
            {
                ["events"] = new JArray(s.EventCheckins),
                ["partners"] = new JArray(s.PartnerCheckins)
            }));
        }

        static IResult Service(Store s, List<JObject> list, string eventId)
        {
            lock (s.Lock)
            {
                return Json(new JObject { ["data"] = new JArray(list.Where(x => eventId == null || (string)x["event_id"] == eventId).Select(Store.Clean)) });
            }
        }

        static IResult Image(Store s, string path)
        {
            lock (s.Lock)
            {
                if (s.Files.TryGetValue(path, out var bytes))
                {
                    return Results.File(bytes, bytes.Length > 2 && bytes[0] == 0xFF && bytes[1] == 0xD8 ? "image/jpeg" : "image/png");
                }
            }
            return Results.File(Placeholder, "image/png");
        }

        // ---- plumbing ----

        /// <summary>Runs an event API call for the customer of the x-access-token session: 401 without one, 404 when the answer is null.</summary>
        static IResult Api(HttpContext ctx, Store s, Func<string, JToken> answer)
        {
            lock (s.Lock)
            {
                var customer = s.CustomerOf(ctx.Request.Headers["x-access-token"]);
                if (customer == null)
                {
                    return Json(new JObject { ["message"] = "Sessão inválida" }, 401);
                }
                var result = answer(customer);
                return result == null ? Json(new JObject { ["message"] = "Não encontrado" }, 404) : Json(result);
            }
        }

        static JToken Maybe(JObject o, Func<JObject, JToken> f) => o == null ? null : f(o);

        public static async Task<JObject> ReadJson(HttpContext ctx)
        {
            using (var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8))
            {
                var text = await reader.ReadToEndAsync();
                try
                {
                    return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
                }
                catch (JsonException)
                {
                    return new JObject();
                }
            }
        }

        /// <summary>
        /// Host-relative addresses in fields the app opens as they are (survey and sign-up pages, links,
        /// feed images, about images) are made absolute with the address the request came to.
        /// </summary>
        static readonly string[] Absolute = { "Url", "url", "SignupURL", "link", "source", "imagens", "Site" };

        public static IResult Json(JToken body, int status = 200)
            => new JsonResult(body.DeepClone(), status);

        class JsonResult : IResult
        {
            readonly JToken body;
            readonly int status;

            public JsonResult(JToken body, int status)
            {
                this.body = body;
                this.status = status;
            }

            public Task ExecuteAsync(HttpContext ctx)
            {
                var host = ctx.Request.Scheme + "://" + ctx.Request.Host;
                foreach (var p in ((body as JContainer)?.DescendantsAndSelf() ?? Enumerable.Empty<JToken>()).OfType<JProperty>().Where(p => Absolute.Contains(p.Name)).ToList())
                {
                    foreach (var v in p.Value is JArray a ? a.OfType<JValue>().ToList() : new List<JValue> { p.Value as JValue })
                    {
                        if (v?.Value is string str && str.StartsWith("/"))
                        {
                            v.Value = host + str;
                        }
                    }
                }
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                return ctx.Response.WriteAsync(body.ToString(Formatting.None));
            }
        }

        /// <summary>A 32×32 light grey PNG, written here so no image file is needed.</summary>
        public static readonly byte[] Placeholder = MakePng(32, 32, 0xDD);

        static byte[] MakePng(int width, int height, byte grey)
        {
            var raw = new byte[height * (width * 3 + 1)];
            for (int y = 0; y < height; y++)
            {
                for (int i = 1; i <= width * 3; i++)
                {
                    raw[y * (width * 3 + 1) + i] = grey;
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8; // bit depth
            header[9] = 2; // truecolour
            Chunk(png, "IHDR", header);
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                z.Write(raw);
            }
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buffer = new byte[data.Length + 12];
            WriteInt(buffer, 0, data.Length);
            Encoding.ASCII.GetBytes(type).CopyTo(buffer, 4);
            data.CopyTo(buffer, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= buffer[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            WriteInt(buffer, data.Length + 8, (int)~crc);
            s.Write(buffer);
        }

        static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }
    }
}
