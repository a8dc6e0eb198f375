// Stand-in for Google Calendar's server and Google sign-in, for runs and tests on this machine.
// Usage: CalendarServer.exe PORT STORE.json APPDIR
// Serves on http://127.0.0.1:PORT/calendar/v3/ the calendar list, a calendar's events between timeMin and
// timeMax (250 a page, the next page by pageToken), and insert, update and delete of an event; calendars
// and events are kept in STORE.json, read at start and written on each change. At start it writes into
// APPDIR the token of user "work" in FileDataStore's form (token/) and a client_secret.json, so that sign-in
// needs no browser; a request without that token gets 401.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalendarServer
{
    static class Program
    {
        static string storeFile;
        static JObject store;
        static string token = Guid.NewGuid().ToString("N");
        // events per page of a list, as Google's default maxResults
        const int pageSize = 250;

        static void Main(string[] args)
        {
            storeFile = args[1];
            store = JObject.Parse(File.ReadAllText(storeFile));
            writeSignIn(args[2]);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("listening on " + args[0]);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    handle(ctx);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    reply(ctx, 500, null);
                }
            }
        }

        static void writeSignIn(string appdir)
        {
            string dir = Path.Combine(appdir, "token");
            Directory.CreateDirectory(dir);
            JObject tok = new JObject();
            tok["access_token"] = token;
            tok["token_type"] = "Bearer";
            tok["expires_in"] = 10L * 365 * 24 * 3600;
            tok["refresh_token"] = "stand-in";
            tok["scope"] = "https://www.googleapis.com/auth/calendar";
            tok["Issued"] = DateTime.Now;
            tok["IssuedUtc"] = DateTime.UtcNow;
            File.WriteAllText(Path.Combine(dir, "Google.Apis.Auth.OAuth2.Responses.TokenResponse-work"), tok.ToString());
            JObject secret = new JObject();
            secret["installed"] = new JObject { ["client_id"] = "stand-in", ["client_secret"] = "stand-in" };
            File.WriteAllText(Path.Combine(appdir, "client_secret.json"), secret.ToString());
        }

        static void handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            if (req.Headers["Authorization"] != "Bearer " + token)
            {
                reply(ctx, 401, new JObject { ["error"] = "unauthorized" });
                return;
            }
            string[] path = req.RawUrl.Split('?')[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(Uri.UnescapeDataString).ToArray();
            // calendar/v3/users/me/calendarList, calendar/v3/calendars/{id}/events[/{eventId}]
            if (path.Length == 5 && path[2] == "users" && path[4] == "calendarList" && req.HttpMethod == "GET")
            {
                JArray items = new JArray();
                foreach (JObject cal in store["calendars"])
                {
                    items.Add(new JObject { ["id"] = cal["id"], ["summary"] = cal["summary"], ["accessRole"] = cal["accessRole"] });
                }
                reply(ctx, 200, new JObject { ["items"] = items });
                return;
            }
            if (path.Length < 5 || path[2] != "calendars" || path[4] != "events")
            {
                reply(ctx, 404, null);
                return;
            }
            JObject calendar = store["calendars"].Cast<JObject>().FirstOrDefault(c => (string)c["id"] == path[3]);
            if (calendar == null)
            {
                reply(ctx, 404, null);
                return;
            }
            JArray events = (JArray)calendar["events"];
            if (path.Length == 5 && req.HttpMethod == "GET")
            {
                // Google treats timeMin and timeMax as optional; here a missing one throws and the
                // request gets 500.
                DateTimeOffset min = DateTimeOffset.Parse(req.QueryString["timeMin"]);
                DateTimeOffset max = DateTimeOffset.Parse(req.QueryString["timeMax"]);
                // singleEvents is ignored: stored events come back as they are, where Google would
                // expand recurring ones into instances.
                JToken[] found = events.Where(ev => time(ev["start"]) < max && time(ev["end"]) > min).ToArray();
                int start = int.Parse(req.QueryString["pageToken"] ?? "0");
                JObject page = new JObject { ["items"] = new JArray(found.Skip(start).Take(pageSize)) };
                if (start + pageSize < found.Length)
                {
                    page["nextPageToken"] = (start + pageSize).ToString();
                }
                reply(ctx, 200, page);
                return;
            }
            // No access role is checked on writes, where Google answers 403 for a calendar the
            // user can only read.
            if (path.Length == 5 && req.HttpMethod == "POST")
            {
                JObject ev = body(req);
                ev["id"] = Guid.NewGuid().ToString("N");
                events.Add(ev);
                save();
                reply(ctx, 200, ev);
                return;
            }
            JToken old = path.Length == 6 ? events.FirstOrDefault(ev => (string)ev["id"] == path[5]) : null;
            if (old == null)
            {
                reply(ctx, 404, null);
            }
            else if (req.HttpMethod == "PUT")
            {
                JObject ev = body(req);
                ev["id"] = path[5];
                old.Replace(ev);
                save();
                reply(ctx, 200, ev);
            }
            else if (req.HttpMethod == "DELETE")
            {
                old.Remove();
                save();
                reply(ctx, 204, null);
            }
            else
            {
                reply(ctx, 404, null);
            }
        }

        // an all-day event has a date (local midnight), a timed one a dateTime
        static DateTimeOffset time(JToken t)
        {
            if (t["dateTime"] != null)
            {
                return DateTimeOffset.Parse((string)t["dateTime"]);
            }
            return new DateTimeOffset(DateTime.ParseExact((string)t["date"], "yyyy-MM-dd", null));
        }

        static JObject body(HttpListenerRequest req)
        {
            Stream s = req.InputStream;
            if (req.Headers["Content-Encoding"] == "gzip")
            {
                s = new GZipStream(s, CompressionMode.Decompress);
            }
            using (StreamReader sr = new StreamReader(s, Encoding.UTF8))
            {
                return JObject.Parse(sr.ReadToEnd());
            }
        }

        static void save()
        {
            File.WriteAllText(storeFile, store.ToString());
        }

        static void reply(HttpListenerContext ctx, int status, JObject json)
        {
            ctx.Response.StatusCode = status;
            if (json == null && status >= 400)
            {
                // Every error without a body reads "Not Found", a 500 included.
                json = new JObject { ["error"] = new JObject { ["code"] = status, ["message"] = "Not Found" } };
            }
            if (json != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(json.ToString(Formatting.None));
                ctx.Response.ContentType = "application/json; charset=UTF-8";
                ctx.Response.OutputStream.Write(data, 0, data.Length);
            }
            ctx.Response.Close();
        }
    }
}
