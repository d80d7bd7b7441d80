// Replacement for the app's servers (event API, sign-in service, service pages, feed): the in-memory store,
// loaded from seed.json and kept, with what clients post, for the rest of the run.
using System.Globalization;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Norvezo.Stubs.Server
{
    /// <summary>
    /// Seed sections are kept as lists of the seed's own JObjects, next to state that exists only
    /// for this run. Nothing here locks by itself, so callers such as SignIn take Lock around reads
    /// and writes.
    /// </summary>
    public class Store
    {
        /// <summary>Seed-only fields that never go out on the wire.</summary>
        static readonly string[] Internal = { "PanelistIds", "EventIds", "ViewedBy" };
        /// <summary>
        /// ShiftDates looks for these names at any depth of the seed, not only at the top level.
        /// </summary>
        static readonly string[] DateFields = { "BeginDate", "EndDate", "Date", "Created", "created_time", "scheduleDate" };

        public readonly object Lock = new object();
        public List<JObject> Events, Activities, Panelists, Partners, Participants, Materials, Messages;
        public List<JObject> Customers, Fables, Insights, Releases, Feed;
        public JObject About;
        /// <summary>session token → customerId</summary>
        public Dictionary<string, string> Sessions = new Dictionary<string, string>();
        /// <summary>customerId → favorited activity ids</summary>
        public Dictionary<string, HashSet<int>> Favorites = new Dictionary<string, HashSet<int>>();
        /// <summary>"customerId/partnerId" of each partner check-in</summary>
        public HashSet<string> PartnerCheckins = new HashSet<string>();
        /// <summary>messageId → ids of the participants who viewed it</summary>
        public Dictionary<int, HashSet<int>> MessageViews = new Dictionary<int, HashSet<int>>();
        public List<JObject> EventCheckins = new List<JObject>(), Questions = new List<JObject>(), Devices = new List<JObject>();
        /// <summary>path ("/uploads/…") → bytes of the stored file</summary>
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

        /// <summary>
        /// DateParseHandling.None keeps dates as string tokens. Without it Json.NET would make them
        /// Date tokens, ShiftDates would skip them for not being strings, and their text format
        /// would be lost.
        /// </summary>
        public static Store Load(string seedPath = null)
        {
            var text = ReadSeed(seedPath);
            var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None };
            var seed = JObject.Load(reader);
            var reference = DateTime.ParseExact((string)seed["referenceDate"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            // A reference day three days before today gives 3, which moves every seed date three
            // days forward.
            ShiftDates(seed, (DateTime.Today - reference).Days);

            var store = new Store();
            // A missing or non-array section becomes an empty list, and any entry that is not an
            // object is dropped.
            List<JObject> list(string name) => (seed[name] as JArray ?? new JArray()).OfType<JObject>().ToList();
            store.Events = list("events");
            store.Activities = list("activities");
            store.Panelists = list("panelists");
            store.Partners = list("partners");
            store.Participants = list("participants");
            store.Materials = list("materials");
            store.Messages = list("messages");
            store.Customers = list("customers");
            store.Fables = list("fables");
            store.Insights = list("insights");
            store.Releases = list("releases");
            store.Feed = list("feed");
            store.About = seed["about"] as JObject ?? new JObject();
            foreach (var s in list("sessions"))
            {
                // Seeded sessions let a client start out already signed in with a known token.
                store.Sessions[(string)s["token"]] = (string)s["customerId"];
            }
            foreach (var m in store.Messages)
            {
                // Each seeded message needs an integer MessageId, and MessageOut looks up this
                // entry without checking that it exists.
                store.MessageViews[(int)m["MessageId"]] = new HashSet<int>((m["ViewedBy"] as JArray ?? new JArray()).Select(x => (int)x));
            }
            return store;
        }

        static string ReadSeed(string seedPath)
        {
            // Tried in order: the explicit path, the assembly's folder, then the base directory.
            // The first existing file wins, and the embedded resource is used only when none
            // exists.
            var candidates = new[]
            {
                seedPath,
                Path.Combine(Path.GetDirectoryName(typeof(Store).Assembly.Location) ?? "", "seed.json"),
                Path.Combine(AppContext.BaseDirectory, "seed.json")
            };
            foreach (var path in candidates)
            {
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    return File.ReadAllText(path);
                }
            }
            using (var stream = typeof(Store).Assembly.GetManifestResourceStream("seed.json"))
            using (var sr = new StreamReader(stream))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Moves every date of the seed by the given days. Activity dates also go out 3 h later: the
        /// old server sent them as UTC for Brasília time and RestActivityMapper subtracts 3 h.
        /// </summary>
        static void ShiftDates(JObject root, int days)
        {
            // ToList is needed because assigning p.Value below changes the tree, which cannot
            // happen while Descendants is still being enumerated.
            foreach (var p in root.Descendants().OfType<JProperty>().ToList())
            {
                // Null, number or nested values under a date name are left untouched.
                if (!DateFields.Contains(p.Name) || p.Value.Type != JTokenType.String)
                {
                    continue;
                }
                var s = (string)p.Value;
                var date = DateTime.Parse(s, CultureInfo.InvariantCulture).AddDays(days);
                if (p.Name == "Date")
                {
                    // Only the "Date" field is moved, so an activity written as 10:00 in the seed
                    // goes out as 13:00.
                    date = date.AddHours(3);
                }
                // The separator is kept: a space at index 10 stays a space, and anything else is
                // written with T. A date-only value such as yyyy-MM-dd comes back with T00:00:00,
                // and any fractional seconds or offset are dropped.
                var format = s.Length > 10 && s[10] == ' ' ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-ddTHH:mm:ss";
                p.Value = date.ToString(format, CultureInfo.InvariantCulture);
            }
        }

        // ---- helpers ----

        public static JObject Clean(JObject o)
        {
            // A deep copy, so removing internal fields here and adding wire fields in the callers
            // never changes the stored object.
            var c = (JObject)o.DeepClone();
            foreach (var name in Internal)
            {
                c.Remove(name);
            }
            return c;
        }

        /// <summary>Lower case without accents, so "sessao" finds "Sessão".</summary>
        public static string Fold(string s)
        {
            var sb = new StringBuilder();
            // FormD splits an accented letter into its base letter plus a combining mark, and the
            // marks are dropped here.
            foreach (var c in (s ?? "").Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(char.ToLowerInvariant(c));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// An empty query matches everything, and null text folds to "", which matches only an
        /// empty query.
        /// </summary>
        public static bool Matches(JToken text, string q) => string.IsNullOrEmpty(q) || Fold((string)text).Contains(Fold(q));

        public static string Digits(string s) => new string((s ?? "").Where(char.IsDigit).ToArray());

        /// <summary>
        /// An object with no array under that name counts as being in every list, so a participant
        /// without EventIds belongs to every event.
        /// </summary>
        static bool InList(JObject o, string name, int id) => !(o[name] is JArray a) || a.Any(x => (int)x == id);

        /// <summary>
        /// Null or unknown tokens give null rather than throwing.
        /// </summary>
        public string CustomerOf(string token) => token != null && Sessions.TryGetValue(token, out var c) ? c : null;

        public JObject Customer(string customerId) => Customers.FirstOrDefault(c => (string)c["customerId"] == customerId);

        /// <summary>
        /// The int? cast lets objects without the key simply not match instead of throwing.
        /// </summary>
        public JObject ById(List<JObject> list, string key, int id) => list.FirstOrDefault(x => (int?)x[key] == id);

        /// <summary>
        /// An empty list gives 1, and otherwise the result is the largest id plus one.
        /// </summary>
        public int NextId(List<JObject> list, string key) => list.Select(x => (int)x[key]).DefaultIfEmpty(0).Max() + 1;

        // ---- wire shapes ----

        public JObject ActivityOut(JObject a, string customerId)
        {
            var o = Clean(a);
            // Sent as 1 or 0, not as a boolean. A customer with no favorites gets 0.
            o["Favorited"] = Favorites.TryGetValue(customerId, out var f) && f.Contains((int)a["ActivityId"]) ? 1 : 0;
            // Panelist ids with no matching panelist are dropped silently.
            o["Panelists"] = new JArray(PanelistIdsOf(a).Select(id => ById(Panelists, "PanelistId", id)).Where(p => p != null).Select(Clean));
            o["Surveys"] = o["Surveys"] ?? new JArray();
            return o;
        }

        public IEnumerable<int> PanelistIdsOf(JObject a) => (a["PanelistIds"] as JArray ?? new JArray()).Select(x => (int)x);

        /// <summary>
        /// Ordering by the Date text follows time order because every value starts with the same
        /// yyyy-MM-dd HH layout.
        /// </summary>
        public JArray ActivitiesOut(IEnumerable<JObject> activities, string customerId)
            => new JArray(activities.OrderBy(a => (string)a["Date"]).Select(a => ActivityOut(a, customerId)));

        public JObject EventOut(JObject e, string customerId)
        {
            var o = Clean(e);
            o["Activities"] = ActivitiesOut(Activities.Where(a => (int)a["EventId"] == (int)e["EventId"]), customerId);
            return o;
        }

        public JArray PanelistsOfEvent(int eventId)
        {
            // Gathers the PanelistIds of all the event's activities, each id once, and returns the
            // panelists in the order of the Panelists list.
            var ids = Activities.Where(a => (int)a["EventId"] == eventId).SelectMany(PanelistIdsOf).Distinct().ToList();
            return new JArray(Panelists.Where(p => ids.Contains((int)p["PanelistId"])).Select(Clean));
        }

        public JObject PartnerOut(JObject p, string customerId)
        {
            var o = Clean(p);
            // Looks up the "customerId/partnerId" key, with the same layout as the entries in
            // PartnerCheckins.
            o["CheckIn"] = PartnerCheckins.Contains(customerId + "/" + (int)p["PartnerId"]) ? 1 : 0;
            return o;
        }

        public IEnumerable<JObject> ParticipantsOfEvent(int eventId) => Participants.Where(p => InList(p, "EventIds", eventId));

        public JObject MessageOut(JObject m, int participantId)
        {
            var o = Clean(m);
            // Viewed is only added, never removed, so a Viewed value written in the seed stays
            // even for a participant who has not viewed the message.
            if (MessageViews[(int)m["MessageId"]].Contains(participantId))
            {
                o["Viewed"] = true;
            }
            return o;
        }

        /// <summary>The participant of a customer, made from the customer's account data on first use.</summary>
        public JObject ParticipantOf(string customerId)
        {
            var customer = Customer(customerId);
            // A non-numeric customerId parses to 0, and the participant is then looked up and
            // created under customerId 0.
            int.TryParse(customerId, out var cid);
            var p = Participants.FirstOrDefault(x => (int)x["customerId"] == cid);
            if (p == null)
            {
                // New participants get the next participantId and an image path built from it,
                // such as "/images/participantes/5.png" for id 5.
                var id = NextId(Participants, "participantId");
                p = new JObject
                {
                    ["participantId"] = id,
                    ["customerId"] = cid,
                    ["ImageURL"] = "/images/participantes/" + id + ".png",
                    ["Active"] = true
                };
                Participants.Add(p);
            }
            if (customer != null)
            {
                // Only absent properties are filled in, so a participant's existing values win
                // over later changes to the customer's account data.
                p["Name"] = p["Name"] ?? customer["fullName"];
                p["Phone"] = p["Phone"] ?? customer["phoneNumber"];
                p["Email"] = p["Email"] ?? customer["emailAddress"];
                p["Position"] = p["Position"] ?? customer["jobPosition"];
                p["Company"] = p["Company"] ?? customer["employer"];
            }
            return p;
        }

        public JArray Search(string q, string customerId)
        {
            // Results come in a fixed order of events, activities, panelists, then partners. Only
            // the title or name is matched, and an empty query returns everything.
            var results = new JArray();
            foreach (var e in Events.Where(e => Matches(e["Title"], q)))
            {
                results.Add(new JObject { ["Id"] = e["EventId"], ["Title"] = e["Title"], ["Description"] = e["Desc"], ["ImageURL"] = e["ImageURL"], ["Type"] = "event" });
            }
            foreach (var a in Activities.Where(a => Matches(a["Title"], q)))
            {
                results.Add(new JObject { ["Id"] = a["ActivityId"], ["Title"] = a["Title"], ["Description"] = a["Description"], ["ImageURL"] = null, ["Type"] = "activity" });
            }
            foreach (var p in Panelists.Where(p => Matches(p["Name"], q)))
            {
                results.Add(new JObject { ["Id"] = p["PanelistId"], ["Title"] = p["Name"], ["Description"] = p["Occupation"], ["ImageURL"] = p["ImageURL"], ["Type"] = "panelist" });
            }
            foreach (var p in Partners.Where(p => Matches(p["Name"], q)))
            {
                results.Add(new JObject { ["Id"] = p["PartnerId"], ["Title"] = p["Name"], ["Description"] = p["Description"], ["ImageURL"] = p["ImageUrl"], ["Type"] = "partner" });
            }
            return results;
        }

        /// <summary>Stores a posted photo (base64 if it decodes, else the string's bytes) at a new path.</summary>
        public string SavePhoto(int participantId, string photo)
        {
            byte[] bytes;
            try
            {
                // An empty or null photo decodes to zero bytes. Text that is not valid base64 is
                // stored as its UTF-8 bytes instead.
                bytes = Convert.FromBase64String(photo ?? "");
            }
            catch (FormatException)
            {
                bytes = Encoding.UTF8.GetBytes(photo ?? "");
            }
            // Bytes starting with FF D8 get .jpg, and anything else, including empty data, gets
            // .png.
            var ext = bytes.Length > 2 && bytes[0] == 0xFF && bytes[1] == 0xD8 ? ".jpg" : ".png";
            // The counter comes from Files.Count + 1, so the first save for participant 7 lands at
            // "/uploads/participante-7-1.png".
            var path = "/uploads/participante-" + participantId + "-" + (Files.Count + 1) + ext;
            Files[path] = bytes;
            return path;
        }
    }
}
