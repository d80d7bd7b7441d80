// Replacement for the app's sign-in service (routes of src/Rest/GaldaLor/Contract/ILoginGaldaLorService.cs):
// a plain stand-in that makes a 6-digit challenge code, prints it as the SMS/e-mail it would send, and checks it.
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;

namespace Norvezo.Stubs.Server
{
    /// <summary>
    /// Login and account creation each run as a start call followed by a complete call. Each start
    /// call stores a Pending under a fresh random token and sends a code. The matching complete
    /// call checks the posted challenge against that code, removes the Pending and opens a session
    /// in the Store.
    /// </summary>
    public static class SignIn
    {
        /// <summary>The last code sent, whatever it was for.</summary>
        public static string LastCode { get; private set; }
        /// <summary>Last code sent per login/creation token and per identifier (e-mail or phone as sent).</summary>
        public static readonly ConcurrentDictionary<string, string> Codes = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Shared by every request, so NewCode locks it, because Random is not safe for concurrent
        /// use.
        /// </summary>
        static readonly Random random = new Random();

        /// <summary>
        /// One unfinished attempt. CustomerId is set for a login and NewCustomer for an account
        /// creation. Identifier is the e-mail or phone as the client sent it, and it also keys
        /// SignIn.Codes.
        /// </summary>
        class Pending
        {
            public string CustomerId;
            public JObject NewCustomer;
            public string Code;
            public string Identifier;
        }

        public static void Map(WebApplication app, Store store)
        {
            // Captured by every route below. It is a plain Dictionary, so each handler touches it
            // only inside store.Lock. An entry leaves it only on a successful complete, so a wrong
            // code can be retried with the same token.
            var pending = new Dictionary<string, Pending>();

            app.MapPost("/v2/api/login/start", async Task<IResult> (HttpContext ctx) =>
            {
                var body = await StubServer.ReadJson(ctx);
                // A missing identifier becomes "", which has no '@' and no digits, so Find returns
                // null and the call ends with the not-found error.
                var identifier = (string)body["identifier"] ?? "";
                lock (store.Lock)
                {
                    var customer = Find(store, identifier);
                    if (customer == null)
                    {
                        return Error("3.25", "Usuário não encontrado");
                    }
                    var token = Guid.NewGuid().ToString("N");
                    var p = new Pending { CustomerId = (string)customer["customerId"], Identifier = identifier, Code = NewCode() };
                    pending[token] = p;
                    // Only an explicit JSON false asks for e-mail: a missing, string or other
                    // non-boolean sendSms counts as SMS. Send may still switch channel when the
                    // chosen one has no address.
                    Send(p, token, customer, body["sendSms"]?.Type != JTokenType.Boolean || (bool)body["sendSms"]);
                    // Each field named in requiredAccountData whose value on the customer is
                    // missing, null or empty is returned in LackingAccountData.
                    var required = (body["requiredAccountData"] as JArray ?? new JArray()).Select(x => (string)x);
                    return StubServer.Json(new JObject
                    {
                        ["LoginToken"] = token,
                        ["MaskedPhone"] = MaskPhone((string)customer["phoneNumber"]),
                        ["MaskedEmailAddress"] = MaskEmail((string)customer["emailAddress"]),
                        ["LackingAccountData"] = new JArray(required.Where(f => string.IsNullOrEmpty((string)customer[f])))
                    });
                }
            });

            app.MapPost("/v2/api/customerCreation/start", async Task<IResult> (HttpContext ctx) =>
            {
                var body = await StubServer.ReadJson(ctx);
                var email = (string)body["emailAddress"];
                var phone = (string)body["phoneNumber"];
                lock (store.Lock)
                {
                    // Creation is refused if either the given e-mail or the given phone already
                    // matches a customer, using the same matching as login, so a phone that only
                    // differs by country code also counts.
                    if ((!string.IsNullOrEmpty(email) && Find(store, email) != null) || (!string.IsNullOrEmpty(phone) && Find(store, phone) != null))
                    {
                        return Error("3.20", "Usuário já cadastrado");
                    }
                    var customer = new JObject { ["emailAddress"] = email, ["phoneNumber"] = phone };
                    var token = Guid.NewGuid().ToString("N");
                    // The e-mail is preferred as identifier, and the phone is used when no e-mail
                    // was sent.
                    var p = new Pending { NewCustomer = customer, Identifier = email ?? phone, Code = NewCode() };
                    pending[token] = p;
                    // The code goes by SMS when a phone was given, otherwise by e-mail.
                    Send(p, token, customer, !string.IsNullOrEmpty(phone));
                    return StubServer.Json(new JObject { ["creationToken"] = token, ["pinRequired"] = false });
                }
            });

            // Both complete routes share Complete and differ only in the body field that carries
            // the token.
            app.MapPost("/v2/api/login/complete", async Task<IResult> (HttpContext ctx) =>
                Complete(store, pending, await StubServer.ReadJson(ctx), "loginToken"));
            app.MapPost("/v2/api/customerCreation/complete", async Task<IResult> (HttpContext ctx) =>
                Complete(store, pending, await StubServer.ReadJson(ctx), "creationToken"));

            // Resend always reads loginToken, but creation tokens live in the same dictionary, so
            // they are accepted there too.
            app.MapPost("/v2/api/login/sms", async Task<IResult> (HttpContext ctx) => Resend(store, pending, await StubServer.ReadJson(ctx), true));
            app.MapPost("/v2/api/login/email", async Task<IResult> (HttpContext ctx) => Resend(store, pending, await StubServer.ReadJson(ctx), false));

            app.MapMethods("/v2/api/session", new[] { "PATCH" }, async Task<IResult> (HttpContext ctx) =>
            {
                var body = await StubServer.ReadJson(ctx);
                lock (store.Lock)
                {
                    // An unknown or missing session token is ignored, and the reply is 204 either
                    // way.
                    store.Sessions.Remove((string)body["sessionToken"] ?? "");
                }
                return Results.NoContent();
            });
        }

        /// <summary>
        /// Checks run in this order: the token first, then the challenge. A failed check leaves the
        /// Pending in place. On success the customer is created if needed, account data is merged,
        /// and a session is opened.
        /// </summary>
        static IResult Complete(Store store, Dictionary<string, Pending> pending, JObject body, string tokenField)
        {
            lock (store.Lock)
            {
                var token = (string)body[tokenField] ?? "";
                if (!pending.TryGetValue(token, out var p))
                {
                    return Error("1.11", "Token inválido ou expirado");
                }
                if ((string)body["challenge"] != p.Code)
                {
                    return Error("1.10", "Código inválido");
                }
                pending.Remove(token);
                var customer = p.NewCustomer ?? store.Customer(p.CustomerId);
                if (p.NewCustomer != null)
                {
                    // New id is the largest numeric customerId plus one, with non-numeric ids
                    // counting as 0 and an empty list as 1000. For example, ids "1001" and "1002"
                    // give "1003", and no customers gives "1001".
                    customer["customerId"] = (store.Customers.Select(c => int.TryParse((string)c["customerId"], out var n) ? n : 0).DefaultIfEmpty(1000).Max() + 1).ToString();
                    store.Customers.Add(customer);
                }
                // Posted accountData fields are copied onto the customer, overwriting what it had.
                // Empty values are skipped, and so is a phoneNumber with fewer than 10 digits,
                // such as "(11) 9876", which has 6.
                foreach (var field in (body["accountData"] as JObject ?? new JObject()).Properties())
                {
                    var value = (string)field.Value;
                    // A value too short to be a phone number is not stored as one.
                    if (string.IsNullOrEmpty(value) || (field.Name == "phoneNumber" && Store.Digits(value).Length < 10))
                    {
                        continue;
                    }
                    customer[field.Name] = value;
                }
                var customerId = (string)customer["customerId"];
                // Runs after the merge, so a participant made here picks up the new name, phone
                // and other data.
                store.ParticipantOf(customerId);
                var sessionToken = Guid.NewGuid().ToString("N");
                // Only the session token is kept, mapped to the customer. The sessionId is random
                // and is not stored.
                store.Sessions[sessionToken] = customerId;
                return StubServer.Json(new JObject { ["sessionToken"] = sessionToken, ["sessionId"] = Guid.NewGuid().ToString() });
            }
        }

        static IResult Resend(Store store, Dictionary<string, Pending> pending, JObject body, bool sms)
        {
            lock (store.Lock)
            {
                var token = (string)body["loginToken"] ?? "";
                if (!pending.TryGetValue(token, out var p))
                {
                    return Error("1.11", "Token inválido ou expirado");
                }
                Send(p, token, p.NewCustomer ?? store.Customer(p.CustomerId), sms);
                return Results.Ok();
            }
        }

        static JObject Find(Store store, string identifier)
        {
            // E-mails match case-insensitively against the trimmed identifier, and the stored
            // address is compared as it is.
            if (identifier.Contains('@'))
            {
                return store.Customers.FirstOrDefault(c => string.Equals((string)c["emailAddress"], identifier.Trim(), StringComparison.OrdinalIgnoreCase));
            }
            var digits = Store.Digits(identifier);
            // Fewer than 8 digits never matches, which also keeps a short input from matching the
            // tail of many numbers.
            if (digits.Length < 8)
            {
                return null;
            }
            // Phones match on their digits, with or without the country code.
            return store.Customers.FirstOrDefault(c =>
            {
                var d = Store.Digits((string)c["phoneNumber"]);
                // Either number may be the suffix of the other. For example, stored "+55 11
                // 98765-4321" has digits 5511987654321, which end with the input 11987654321, so
                // the two match.
                return d.Length >= 8 && (d == digits || d.EndsWith(digits) || digits.EndsWith(d));
            });
        }

        static string NewCode()
        {
            lock (random)
            {
                // Gives 0 to 999999, and D6 pads with zeros, so 4217 becomes "004217".
                return random.Next(0, 1000000).ToString("D6");
            }
        }

        static void Send(Pending p, string token, JObject customer, bool sms)
        {
            var phone = (string)customer?["phoneNumber"];
            var email = (string)customer?["emailAddress"];
            // && binds tighter than ||, so this switches channel when the chosen one has no
            // address. The switch happens only once, so with neither address set the message still
            // prints for the other channel, with an empty address.
            if (sms && string.IsNullOrEmpty(phone) || !sms && string.IsNullOrEmpty(email))
            {
                sms = !sms;
            }
            Console.WriteLine(sms
                ? "SMS to " + MaskPhone(phone) + ": your code is " + p.Code
                : "E-mail to " + email + ": your code is " + p.Code);
            // Updated on every send and resend and never cleared, so these always hold the newest
            // code, even after the attempt completes.
            LastCode = p.Code;
            Codes[token] = p.Code;
            if (!string.IsNullOrEmpty(p.Identifier))
            {
                Codes[p.Identifier] = p.Code;
            }
        }

        static string MaskPhone(string phone)
        {
            // Fewer than 4 digits gives null. With 12 or more digits the country code, area code
            // and first digit stay visible. For example, 5511987654321 becomes "+55 11
            // 9****-4321", while the 11-digit 11987654321 becomes "****-4321".
            var d = Store.Digits(phone);
            if (d.Length < 4)
            {
                return null;
            }
            var last = d.Substring(d.Length - 4);
            return d.Length >= 12 ? "+" + d.Substring(0, 2) + " " + d.Substring(2, 2) + " " + d[4] + "****-" + last : "****-" + last;
        }

        static string MaskEmail(string email)
        {
            // Null, no '@', or '@' as the first character gives null. Otherwise the first
            // character, "***" and everything from '@' on are kept.
            var at = email?.IndexOf('@') ?? -1;
            return at < 1 ? null : email[0] + "***" + email.Substring(at);
        }

        /// <summary>
        /// Every failure is a 400 whose body carries the error code and message in an "error"
        /// object.
        /// </summary>
        static IResult Error(string code, string message)
            => StubServer.Json(new JObject { ["error"] = new JObject { ["code"] = code, ["message"] = message } }, 400);
    }
}
